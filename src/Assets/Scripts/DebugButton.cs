using UnityEngine;

public class DebugButton : MonoBehaviour
{
	[SerializeField] private GameObject debugPanel;

	// Use this for initialization
	void Awake()
	{
		// Hidden from the first frame, so the debug button stays out of view until another script
		// activates it.
		this.gameObject.SetActive(false);
	}

	public void OnClickDebug()
	{
		Debug.Log("On Click Debug Button");
		// The panel must be active before PrepareToShow runs, because PrepareToShow searches the
		// scene and changes the time scale.
		debugPanel.SetActive (true);
		debugPanel.GetComponent<DebugPanel>().PrepareToShow();
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
