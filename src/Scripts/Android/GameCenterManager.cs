/*
 * Wraps Google Play Games through Unity's Social API. Awake activates the Play Games platform and
 * can sign in at once. The other methods show the leaderboard and achievement screens or report
 * scores and achievement progress. Each of these checks Social.localUser.authenticated first and
 * returns without calling the service when signed out. Results from the service arrive in
 * callbacks that only write to the log.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;


/// <summary>
/// GMSサービスの統合管理
/// - ログイン/ログアウト
/// - 実績送信
/// - ランキング送信
/// - UIの表示
/// </summary>
public class GameCenterManager : SingletonMonoBehaviour<GameCenterManager>
{
	/// <summary>
	/// Awake reads this value, so it must be set, for example in the inspector, before the
	/// component wakes.
	/// </summary>
	public bool isAutoLogin;

	/// <summary>
	/// GMSの初期化
	/// </summary>
	private void Awake()
	{
		// Activate makes PlayGamesPlatform the Social.Active platform. Later Social calls and the
		// cast in ReportIncrementalProgress depend on this, so it runs before any auto-login.
		PlayGamesPlatform.Activate();
		if ( this.isAutoLogin )
		{
			Login();
		}
	}

	/// <summary>
	/// ログイン状態を取得
	/// </summary>
	/// <returns>ログインしているか</returns>
	public bool isLogin()
	{
		return Social.localUser.authenticated;
	}

	/// <summary>
	/// GMSにログイン
	/// </summary>
	public void Login( Action<bool> action = null )
	{
		// When the user is already signed in nothing happens and the given action is never called,
		// so callers cannot count on it for a result.
		if (!Social.localUser.authenticated)
		{
			// Without a caller action, ProcessAuthentication is used, and it only logs the
			// outcome.
			Social.localUser.Authenticate( action == null ? ProcessAuthentication : action );
		}
	}

	private void ProcessAuthentication( bool isSuccessed )
	{
		if ( isSuccessed )
		{
			Debug.Log( "Authenticated." );
		}
		else
		{
			Debug.Log( "Failed to authenticated!" );
		}
	}

	/// <summary>
	/// GMSからログアウト
	/// </summary>
	public void LogOut()
	{
		// Signs out through the Play Games instance directly, with no authenticated check.
		PlayGamesPlatform.Instance.SignOut();
		Debug.Log( "LogOut!" );
	}

	/// <summary>
	/// ランキングのUIを表示
	/// </summary>
	public void ShowLeaderBoard()
	{
		if (!Social.localUser.authenticated)
		{
			Garvevik.KDebug.ASSERT( false, "NOT authenticated. Failed to show leaderboard" );
			return;
		}
		Debug.Log( "Try to show LeaderBoardUI" );
		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// 実績のUIを表示
	/// </summary>
	public void ShowAchievements()
	{
		if (!Social.localUser.authenticated)
		{
			Garvevik.KDebug.ASSERT( false,  "NOT authenticated. Failed to show achievements" );
			return;
		}
		Debug.Log( "Try to show AchievementsUI" );
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// 実績をリセット用のコールバック
	/// </summary>
	/// <param name="param">リセットフラグ</param>
	private void CallbackResetAchievements( string param )
	{
		if ( ! ("1".Equals( param ) ) )
		{
			return;
		}
	}

	/// <summary>
	/// 実績をリセット
	/// </summary>
	public void ResetAllAchievements()
	{
		if (!Social.localUser.authenticated)
		{
			Debug.Log( "NOT authenticated. Failed to rest achievements" );
			return;
		}
		CallbackResetAchievements("1");
	}

	public void ReportScore( string leaderboardID, long score )
	{
		if ( !Social.localUser.authenticated)
		{
			Garvevik.KDebug.ASSERT( false, "NOT authenticated. Failed to report score" );
			return;
		}
		// The callback only logs, so a failure is not passed back to the caller.
		Social.ReportScore( score, leaderboardID, (bool isSuccessed )=>
		{
			Debug.Log( isSuccessed ? "Score reported" : "Failed to report score" );
		}
		);
	}

	/// <summary>
	/// Unity's Social API reads the value as percent complete, so the default of 100 marks the
	/// achievement as done.
	/// </summary>
	public void ReportProgress( string achievementID, double percentage = 100.0f )
	{
		if ( !Social.localUser.authenticated)
		{
			Debug.Log( "NOT authenticated. Failed to report progress" );
			return;
		}
		Debug.Log( "Try to report achievement " + achievementID + " with " + percentage );
		Social.ReportProgress( achievementID, percentage, (bool isSuccessed )=>
		{
			Debug.Log( isSuccessed ? string.Format( "Achievement {0} reported", achievementID ) :
										string.Format( "Failed to report achievement {0}", achievementID) );
		}
		);
	}

	/// <summary>
	/// deltaPercentage is passed unchanged as the increment amount for an incremental achievement.
	/// </summary>
	public void ReportIncrementalProgress( string achievementID, int deltaPercentage)
	{
		// Social.Active is cast to PlayGamesPlatform because IncrementAchievement is not part of
		// the generic Social API. The cast gives null unless Activate in Awake has run first.
		if ( !Social.localUser.authenticated)
		{
			Debug.Log( "NOT authenticated. Failed to report progress" );
			return;
		}
		( Social.Active as PlayGamesPlatform ).IncrementAchievement( achievementID, deltaPercentage, (bool isSuccessed )=>
		{
			Debug.Log( isSuccessed ? string.Format( "Incremental achievement {0} reported", achievementID ) :
										string.Format( "Failed to report incremental achievement {0}", achievementID) );
		}
		);
	}
}
