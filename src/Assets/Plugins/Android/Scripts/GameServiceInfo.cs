/*
 * A serializable name and ID pair whose constructor takes the ID first.
 */
using UnityEngine;

[System.Serializable]
public class GameServiceInfo
{
	public string	_Name;
	public string	_Id;

	public	GameServiceInfo( string aStrId, string aStrName )
	{
		_Name	= aStrName;
		_Id		= aStrId;
	}
}
