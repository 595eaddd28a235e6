/*
 * Tutorial message panel. Awake hides the panel, its button and the background. ShowTutorialText
 * shows them with the given text and binds the button, so a click hides all three and then runs
 * the callback.
 */
using UnityEngine;

public class TutorialUIViewCtrl : MonoBehaviour {
	
	private GameObject buttonGO;
	private GameObject panel;
	private GameObject bg;
	private UILabel label;
	
	public delegate void onClick();
	
	// Use this for initialization
	void Awake () {
		panel = transform.FindChild("Panel").gameObject;
		panel.SetActive(false);
		
		buttonGO = panel.transform.FindChild("EmptyButton").gameObject;
		buttonGO.SetActive(false);
		
		bg = transform.FindChild("Background").gameObject;
		bg.SetActive(false);
		
		label = panel.transform.FindChild("Label").GetComponent<UILabel>();
	}
	
	public void ShowTutorialText(string text, onClick callback = null, bool showBG = true)
	{
		buttonGO.SetActive(true);
		panel.SetActive(true);
		bg.SetActive(showBG);
		
		// The button handler bound next replaces any earlier one, so only the latest callback
		// runs.
		label.text = text;
		
		// ボタンに登録されているdelegateにメソッドを渡す
		EventDelegate.Set(
			buttonGO.GetComponent<UIButton>().onClick, 
			delegate() {
				// Hidden before the callback runs, so a callback that calls ShowTutorialText again
				// keeps its new panel visible.
				buttonGO.SetActive(false);
				panel.SetActive(false);
				bg.SetActive(false);
				if (callback != null)
				{
					callback();
				}
			}
		);
	}
}
