/*
 * Shows a modal-style uGUI dialog. On Awake it makes sure an EventSystem and a canvas exist and
 * places itself under that canvas. One of the Init methods then sets the title, text and button
 * labels, positions the buttons and wires their click listeners. Each click destroys the dialog.
 * The choice is then reported either by SendMessage with "1" or "0" to a target GameObject, or by
 * calling an Action<bool>.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Garvevik{

	/// <summary>
	/// Dialog manager.
	/// </summary>
	public class DialogManager : MonoBehaviour {
	
		public GameObject GO_Title;
		public GameObject GO_Text;
		public GameObject GO_Button1;
		public GameObject GO_Button2;
		public GameObject GO_Button3;
	
		void Awake(){
			// uGUI buttons receive clicks only through an EventSystem, so one is created from a
			// prefab when the scene has none.
			if (FindObjectOfType (typeof(UnityEngine.EventSystems.EventSystem)) == null) {
				var eventsys = Instantiate (Resources.Load ("Prefab/EventSystem"), Vector3.zero, Quaternion.identity) as GameObject;
				eventsys.transform.parent = GarvevikSystem.Instance.transform;
				eventsys.name = "EventSystem";
			}

			// With no canvas at that path, the root prefab is instantiated at y = -144 and the
			// dialog joins its Canvas child; otherwise it joins the existing canvas.
			if(GameObject.Find("UGUIRootObject/Canvas") == null){
				var canvas = Instantiate (Resources.Load ("Prefab/UGUIRootObject"), new Vector3(0f, -144f, 0f), Quaternion.identity) as GameObject;
				canvas.name = "UGUIRootObject";			
				transform.SetParent (canvas.transform.FindChild("Canvas"));
			} else {
				transform.SetParent (GameObject.Find("UGUIRootObject/Canvas").transform);
			}
		}
		
		/// <summary>
		/// テキスト内容、ダイアログのボタン。
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="text">Text.</param>
		/// <param name="callbackTargetGameObject">Callback target game object.</param>
		/// <param name="callbackMethod">Callback method.</param>
		/// <param name="buttonLabel1">Button label1.</param>
		/// <param name="buttonLabel2">Button label2.</param>
		public void Init (string title, string text, GameObject callbackTargetGameObject = null, string callbackMethod = "", string buttonLabel1 = "", string buttonLabel2 = "")
		{
			GO_Title.GetComponent<Text>().text = title;
			GO_Text.GetComponent<Text>().text  = text;
			// An empty label falls back to the platform OK label.
			GO_Button1.transform.FindChild("Text").GetComponent<Text>().text = string.IsNullOrEmpty (buttonLabel1) ? Native.BUTTON_OK_LABEL : buttonLabel1;
			// Single-button layout: the button is centred 45 units below the middle, and the other
			// two buttons are hidden.
			GO_Button1.transform.localPosition = new Vector3(0f, -45f, 0f);
			GO_Button2.SetActive(false);
			GO_Button3.SetActive(false);
		
			// Without a target, the button only closes the dialog.
			if (callbackTargetGameObject == null) {
				GO_Button1.GetComponent<Button>().onClick.AddListener(
					() => {
						Destroy(this.gameObject);
					}
				);
			} else {
				GO_Button1.GetComponent<Button>().onClick.AddListener(
					() => {						
						Destroy(this.gameObject);
						if (callbackTargetGameObject != null) {
							Debug.Log ("onClick " + callbackTargetGameObject.name + " " + callbackMethod);
							// Calls the named method on the target's components, passing "1" as
							// the result.
							callbackTargetGameObject.SendMessage (callbackMethod, "1");
						}
					}
				);
			}
		}

		/// <summary>
		/// テキスト内容、ダイアログのボタン。
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="text">Text.</param>
		/// <param name="callbackTargetGameObject">Callback target game object.</param>
		/// <param name="callbackMethod">Callback method.</param>
		/// <param name="buttonLabel1">Button label1.</param>
		/// <param name="buttonLabel2">Button label2.</param>
		public void InitWithOKCancel (string title, string text, GameObject callbackTargetGameObject, string callbackMethod, string buttonLabel1 = "", string buttonLabel2 = "")
		{
			GO_Title.GetComponent<Text>().text = title;
			GO_Text.GetComponent<Text>().text  = text;
			GO_Button1.transform.FindChild("Text").GetComponent<Text>().text = string.IsNullOrEmpty (buttonLabel1) ? Native.BUTTON_OK_LABEL : buttonLabel1;
			// The two buttons sit symmetrically: OK at x = -45 and Cancel at x = +45.
			GO_Button1.transform.localPosition = new Vector3(-45f, -45f, 0f);
			GO_Button2.transform.FindChild("Text").GetComponent<Text>().text = string.IsNullOrEmpty (buttonLabel2) ? Native.BUTTON_Cancel_LABEL : buttonLabel2;
			GO_Button2.transform.localPosition = new Vector3(45f, -45f, 0f);
			GO_Button3.SetActive(false);
		
			GO_Button1.GetComponent<Button>().onClick.AddListener(
				() => {
					Destroy(this.gameObject);
					if (callbackTargetGameObject != null) {
						// The first button reports "1" and the second reports "0" through the same
						// method.
						callbackTargetGameObject.SendMessage (callbackMethod, "1");
					}
				}
			);
			GO_Button2.GetComponent<Button>().onClick.AddListener(
				() => {
					Destroy(this.gameObject);
					if (callbackTargetGameObject != null) {
						callbackTargetGameObject.SendMessage (callbackMethod, "0");
					}
				}
			);
		}
		
		/// <summary>
		/// Delegate form: the labels are always the platform OK and Cancel labels, and the result
		/// arrives as true or false.
		/// </summary>
		public void InitWithOKCancel (string title, string text, Action<bool> action)
		{			
			GO_Title.GetComponent<Text>().text = title;
			GO_Text.GetComponent<Text>().text  = text;
			GO_Button1.transform.FindChild("Text").GetComponent<Text>().text = Native.BUTTON_OK_LABEL;
			GO_Button1.transform.localPosition = new Vector3(-45f, -45f, 0f);
			GO_Button2.transform.FindChild("Text").GetComponent<Text>().text = Native.BUTTON_Cancel_LABEL;
			GO_Button2.transform.localPosition = new Vector3(45f, -45f, 0f);
			GO_Button3.SetActive(false);
			
			GO_Button1.GetComponent<Button>().onClick.AddListener(
				() => {
					// Unity defers Destroy until the end of the frame, so the action still runs
					// after this call.
					Destroy(this.gameObject);
					action(true);
				}
			);
			GO_Button2.GetComponent<Button>().onClick.AddListener(
				() => {
					Destroy(this.gameObject);
					action(false);
				}
			);
		}
	}

}
