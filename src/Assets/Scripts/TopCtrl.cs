/*
 * Title-screen controller that finds its child buttons and version label by name in Awake, then
 * passes visibility, enable state and the version string on to them. ButtonsVisible and
 * ButtonsEnable act on the ButtonCtrl components in buttonList, in list order. ShowButtonAchive
 * activates the achievement button and appends it to the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TopCtrl : MonoBehaviour
{
	private GameObject buttonAchive;
	private ID_VersionLabelCtrl labelID_Version;
	private IList<ButtonCtrl> buttonList;
	
	void Awake()
	{
		labelID_Version = transform.FindChild("ID_Version").GetComponent<ID_VersionLabelCtrl>();
		buttonAchive = transform.FindChild("ButtonAchive").gameObject;
		
		buttonList = new List<ButtonCtrl>();
		buttonList.Add(transform.FindChild("ButtonMenu").GetComponent<ButtonCtrl>());
		buttonList.Add(transform.FindChild("ButtonStart").GetComponent<ButtonCtrl>());
		buttonList.Add(transform.FindChild("ButtonDortedor").GetComponent<ButtonCtrl>());
		buttonList.Add(transform.FindChild("ButtonGarvevik").GetComponent<ButtonCtrl>());
		buttonList.Add(transform.FindChild("ButtonAchive").GetComponent<ButtonCtrl>());
		buttonList.Add(buttonAchive.GetComponent<ButtonCtrl>());
	}
	
	public void ShowButtonAchive()
	{
		buttonAchive.SetActive(true);
		buttonList.Add(buttonAchive.GetComponent<ButtonCtrl>());
	}
	
	/// <summary>
	/// Called with no argument, the label receives 0.0.0.
	/// </summary>
	public void SetID_Version(string version = "0.0.0")
	{
		labelID_Version.SetID_Version(version);
	}
	
	public void ButtonsVisible(bool  myBool)
	{
		for(int i = 0; i < buttonList.Count; i++)
		{
			buttonList[i].Visible(myBool);
		}
	}
	
	
	public void ButtonsEnable(bool myBool)
	{
		for(int i = 0; i < buttonList.Count; i++)
		{
			buttonList[i].Enable(myBool);
		}
	}


}
