/*
 * Builds every server address from one base URL chosen by build state: staging when the staging
 * flag is on, otherwise the development URL in debug builds, otherwise the production URL.
 * ProjectName follows the same branch order, so the api query parameter always names the project
 * whose URL is in use. The endpoint members only append a path or query string to baseUrl, and
 * each is rebuilt on every read.
 */
using UnityEngine;


/// <summary>
/// サーバーURLマネージャー
/// </summary>
public class ServerUrlManager : SingletonBase<ServerUrlManager>
{
	// ステージングに接続するかどうか
	public	bool			staging				=false;

	// ステージングURL
	public	string			_UrlStaging			="http://stg.example.gamestudio.example/";

	// 本番URL
	public	string			_UrlProduct			="https://example.gameservice.example/";
	
	// 開発URL
	public	string			_UrlDevelopment		="http://dev01.example.gamestudio.example/";
	
	// プロジェクト名
	public	string			_ProjectName		=string.Empty;

	// 開発プロジェクト名
	public	string			_DevProjectName		=string.Empty;


	// ベースURL
	public static string baseUrl
	{
		get
		{
			// Staging is tested first, so it wins even in a debug build.
			if( instance.staging == true )
			{
				// Replace swaps every occurrence of the token, not just the first, and the project
				// name is then appended with no slash between. baseUrl therefore ends in the name:
				// for name abc, KiyakuUrl ends in /abc/kiyaku.
				return instance._UrlStaging.Replace("example",instance._ProjectName)+instance._ProjectName;
			}

			if( Debug.isDebugBuild == true )
			{
				return instance._UrlDevelopment.Replace("example",instance._DevProjectName)+instance._DevProjectName;
			}

			return instance._UrlProduct.Replace("example",instance._ProjectName)+instance._ProjectName;
		}
	}
	
	
	// プロジェクト名
	public static string ProjectName
	{
		get
		{
			if( instance.staging == false && Debug.isDebugBuild == true )
			{
				return instance._DevProjectName;
			}

			return instance._ProjectName;
		}
	}
	//ユーザー確認URLヘッダ
	public static string UserCheckUrlHeader
	{
		get{ return baseUrl + "/tool/status_check"; }
	}
	//ユーザー登録URL
	public static string SignUpUrl
	{
		get{ return baseUrl + "/tool/signup?api="+ProjectName+"&version="+BundleVersion.version+"&UUID="+SystemInfo.deviceUniqueIdentifier+"&resource=1"; }
	}
	
	//ユーザー確認URL
	public static string UserCheckUrl(string id)
	{
		return baseUrl + "/tool/status_check?api="+ProjectName+"&version="+BundleVersion.version+"&usrId="+id+"&UUID="+SystemInfo.deviceUniqueIdentifier+"&resource=1";
	}
	//利用規約URL
	public static string KiyakuUrl
	{
		get{ return baseUrl + "/kiyaku"; }
	}
	//ユーザー著作権URL
	public static string CopyRightUrl
	{
		get{ return baseUrl + "/right"; }
	}
	//プロジェクトのページ(ツイートのリンク)
	public static string ProjURL
	{
		get{ return baseUrl; }
	}
	//引き継ぎ記録URL
	public static string GetSuccessionRecordURL()
	{
		return baseUrl + "/succession/record";
	}
	//引き継ぎ読み込みURL
	public static string GetSuccessionReadURL()
	{
		return baseUrl + "/succession/read";
	}
}
