// Replacement for NGUI's widgets and buttons (NGUI is outside code that can't be had here). Written from the game's calls.
// A click is the OnClick message that NGUI's camera sends to the object (the host sends it); OnPress(bool) likewise.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] Vector2 mClipOffset;
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();
	public OnDragNotification onDragStarted;
	public OnDragNotification onStoppedMoving;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>NGUI と同じく、コライダーがあればその有効/無効、なければコンポーネントの有効/無効</summary>
	public bool isEnabled
	{
		get { var col = GetComponent<Collider>(); return enabled && (col == null || col.enabled); }
		set
		{
			var col = GetComponent<Collider>();
			if (col != null) col.enabled = value; else enabled = value;
		}
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}
