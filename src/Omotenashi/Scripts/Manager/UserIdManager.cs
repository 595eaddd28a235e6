/*
 * Exposes the player ID stored in this singleton's _StrUserId field through a static read-only
 * property.
 */
using UnityEngine;


/// <summary>
/// ユーザーID
/// </summary>
public class UserIdManager : SingletonBase<UserIdManager>
{
	// プレイヤーID
	public	string			_StrUserId			=string.Empty;	

	public static string user_id
	{
		get
		{
			return instance._StrUserId;
		}
	}
}
