/*
 * Keeps a background in step with a scrolled panel. It also reports whether a drag is in progress,
 * from the start of the drag until the scroll view stops moving.
 */
using UnityEngine;

public class StageSelectScrollCtrl : MonoBehaviour
{
	/// <summary>
	/// 背景
	/// </summary>
	[SerializeField] private GameObject		background;
	private UIPanel panel;
	private float initPosY;
	private UIScrollView	scrollView;

	public bool isScrollMoving { get; private set; }

	void Awake()
	{
		panel = GetComponent<UIPanel>();
		initPosY = background.transform.localPosition.y;

		scrollView = GetComponent<UIScrollView> ();
		scrollView.onDragStarted = () => {
			isScrollMoving = true;
		};
		scrollView.onStoppedMoving = () => {
			isScrollMoving = false;
		};
	}

	void Update()
	{
		// Shifts the background by the panel's clip offset. For example, an initial y of 100 with
		// a clip offset y of -300 gives 400.
		background.transform.localPosition = new Vector3(0.0f, (initPosY - panel.clipOffset.y), 0.0f);
	}

	public void ResetScroll()
	{
		transform.localPosition = Vector2.zero;
		panel.clipOffset = Vector2.zero;
	}

}
