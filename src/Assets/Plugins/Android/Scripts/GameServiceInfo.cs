using UnityEngine;

[System.Serializable]
public class GameServiceInfo
{
	public string	_Name;
	public string	_Id;

	public	GameServiceInfo( string aStrName, string aStrId )
	{
		_Name	= aStrName;
		_Id		= aStrId;
	}
}
