/*
 * Parses achievement and leaderboard id lists from text assets for Android and iOS into
 * GameServiceInfo lists, and regenerates enum source files from the parsed ids. UpdateEdit runs
 * the Android, iOS and Editor passes in that order. Each pass rebuilds its lists, then rewrites an
 * enum file only when the source text differs from its cached copy or _ForceUpdateEnum is set,
 * wrapping the file in a platform #if. AwakeRun keys the Android lists by the enum name for each
 * index, and the static lookups search the Android lists by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class GameServiceIdManager : SingletonBase<GameServiceIdManager> {

	public TextAsset _AndroidAchievmentIdText;
	public TextAsset _AndroidLeaderBoardIdText;

	public TextAsset _IOSAchievmentIdText;	
	public TextAsset _IOSLeaderBoardIdText;

	/// <summary>
	/// Rebuilt from the text assets on every UpdateEdit pass; AwakeRun and the static lookups read
	/// only the Android pair.
	/// </summary>
	public List<GameServiceInfo> _AndroidAchievmentInfoList = new List<GameServiceInfo>();
	public List<GameServiceInfo> _AndroidLeaderBoardInfoList = new List<GameServiceInfo>();

	public List<GameServiceInfo> _IOSAchievmentInfoList = new List<GameServiceInfo>();
	public List<GameServiceInfo> _IOSLeaderBoardInfoList = new List<GameServiceInfo>();

	/// <summary>
	/// Keyed by the enum member name for each list index, filled once in AwakeRun from the Android
	/// lists.
	/// </summary>
	public Dictionary<string, GameServiceInfo> _AchievmentInfoDic = new Dictionary<string, GameServiceInfo>();
	public Dictionary<string, GameServiceInfo> _LeaderBoardInfoDic = new Dictionary<string, GameServiceInfo>();

	/// <summary>
	/// Last source text each generated enum file was written from; these start null, so the first
	/// pass writes every file whose assets are set.
	/// </summary>
	private string _StrAndroidAchievmentIdTextLast;
	private string _StrAndroidLeaderBoardIdTextLast;
	private string _StrIOSAchievmentIdTextLast;
	private string _StrIOSLeaderBoardIdTextLast;
	private string _StrEditorAchievmentIdTextLast;
	private string _StrEditorLeaderBoardIdTextLast;

	/// <summary>
	/// When set, the next UpdateEdit rewrites all enum files even if the text is unchanged;
	/// UpdateEdit clears it afterwards.
	/// </summary>
	public bool _ForceUpdateEnum;

	protected override void AwakeRun()
	{
		base.AwakeRun();

		// Index i becomes enum value i, so list order must match the member order of the generated
		// AchievmentEnum; an index past the last member gives its number as the key.
		for (int i=0; i<_AndroidAchievmentInfoList.Count; ++i)
		{
			AchievmentEnum aEnum = (AchievmentEnum)i;
			_AchievmentInfoDic.Add(aEnum.ToString(), _AndroidAchievmentInfoList[i]);
		}
		for (int i=0; i<_AndroidLeaderBoardInfoList.Count; ++i)
		{
			LeaderBoardEnum aEnum = (LeaderBoardEnum)i;
			_LeaderBoardInfoDic.Add(aEnum.ToString(), _AndroidLeaderBoardInfoList[i]);
		}
	}

	public void Init() {
	}

	protected override void UpdateEdit() {
		base.UpdateEdit();

		DebugManager.Log();
		SetAndroidInfo();
		SetIOSInfo();
		SetEditorInfo();

		// Cleared only after all three passes, so a forced update reaches every platform's files.
		_ForceUpdateEnum = false;
	}

	private static string path {
		get {
			// Generated enum files go into this folder under the process working directory.
			return Directory.GetCurrentDirectory() + "/Assets/GarvevikFramework/Scripts/";
		}
	}

	private void SetAndroidInfo()
	{
		DebugManager.Log();
		
		// Both assets are required; if either is missing, neither Android list is rebuilt and no
		// Android file is written.
		if (!_AndroidAchievmentIdText) { return; }
		if (!_AndroidLeaderBoardIdText) { return; }

		_AndroidAchievmentInfoList = new List<GameServiceInfo>();
		_AndroidLeaderBoardInfoList = new List<GameServiceInfo>();

		string[] StrLineArr;
		string StrId = string.Empty;
		string StrName = string.Empty;
		string StrAndroidAchievment = _AndroidAchievmentIdText.text;
		string StrAndroidLeaderBoard = _AndroidLeaderBoardIdText.text;

		List<string> StrEnumNameList = new List<string>();
		List<string> StrLeaderBoardEnumNameList = new List<string>();

		// achievmentEnum;
		{
			// Line endings are normalised to \n first, so Split yields one entry per line for
			// CRLF, CR and LF files alike.
			StrAndroidAchievment = StrAndroidAchievment.Replace("\r\n", "\n");
			StrAndroidAchievment = StrAndroidAchievment.Replace("\r", "\n");
			if (!string.IsNullOrEmpty(StrAndroidAchievment))
			{
				StrLineArr = StrAndroidAchievment.Split('\n');
				for (int i=0; i<StrLineArr.Length; ++i)
				{
					if (i%12 == 3) {
						StrId = StrLineArr[i].Trim();
						StrEnumNameList.Add(StrId);
					}
					if (i%12 == 5)
					{
						StrName = StrLineArr[i].Trim();
						_AndroidAchievmentInfoList.Add(new GameServiceInfo(StrId, StrName));
					}
				}
			}
		}

		// leaderBoardEnum
		{
			StrAndroidLeaderBoard = StrAndroidLeaderBoard.Replace("\r\n", "\n");
			StrAndroidLeaderBoard = StrAndroidLeaderBoard.Replace("\r", "\n");
			if (!string.IsNullOrEmpty(StrAndroidLeaderBoard))
			{
				StrLineArr = StrAndroidLeaderBoard.Split('\n');
				for (int i=0; i<StrLineArr.Length; ++i)
				{
					// Leaderboard records are 10 lines long with the id at offset 3 and the name
					// at offset 5, e.g. indexes 13 and 15 form the second entry.
					if (i%10 == 3) {
						StrId = StrLineArr[i].Trim();
						StrLeaderBoardEnumNameList.Add(StrId);
					}
					if (i%10 == 5)
					{
						StrName = StrLineArr[i].Trim();
						_AndroidLeaderBoardInfoList.Add(new GameServiceInfo(StrId, StrName));
					}
				}
			}
		}

		// The enum is written from the id list, read back, and saved again wrapped in #if
		// UNITY_ANDROID ... #endif, so this copy of AchievmentEnum only compiles for Android. The
		// cache is updated last, so if a file call throws, the cache is not updated and the write
		// is tried again on the next pass.
		if (_StrAndroidAchievmentIdTextLast != _AndroidAchievmentIdText.text || _ForceUpdateEnum)
		{
			EnumFunc.WriteEnum(path + "AndroidAchievmentEnum.cs", "AchievmentEnum", StrEnumNameList.ToArray());
			string StrAchievmentEnumText = File.ReadAllText(path + "AndroidAchievmentEnum.cs");

			string StrResult = string.Empty;
			StrLineArr = StrAchievmentEnumText.Split('\n');

			StrResult += "#if UNITY_ANDROID\n";
			StrResult += StrAchievmentEnumText + "\n";
			StrResult += "#endif";

			// UTF8Encoding(true) writes a byte order mark at the start of the file.
			File.WriteAllText(path + "AndroidAchievmentEnum.cs",  StrResult, new System.Text.UTF8Encoding(true));

			DebugManager.Log("AndroidAchievmentEnum write success");
			_StrAndroidAchievmentIdTextLast = _AndroidAchievmentIdText.text;
		}

		// Same generate-and-wrap step for LeaderBoardEnum, tracked by its own cached text.
		if (_StrAndroidLeaderBoardIdTextLast != _AndroidLeaderBoardIdText.text || _ForceUpdateEnum)
		{
			EnumFunc.WriteEnum(path + "AndroidLeaderBoardEnum.cs", "LeaderBoardEnum", StrLeaderBoardEnumNameList.ToArray());
			string StrLeaderBoardEnumText = File.ReadAllText(path + "AndroidLeaderBoardEnum.cs");

			string StrResult = string.Empty;
			StrLineArr = StrLeaderBoardEnumText.Split('\n');

			StrResult += "#if UNITY_ANDROID\n";
			StrResult += StrLeaderBoardEnumText + "\n";
			StrResult += "#endif";

			File.WriteAllText(path + "AndroidLeaderBoardEnum.cs",  StrResult, new System.Text.UTF8Encoding(true));

			DebugManager.Log("AndroidLeaderBoardEnum write success");
			_StrAndroidLeaderBoardIdTextLast = _AndroidLeaderBoardIdText.text;
		}
	}

	/// <summary>
	/// Works like the Android pass, except the text is TrimStart-ed first so leading blank lines do
	/// not shift the record offsets, and iOS records start at offset 0.
	/// </summary>
	private void SetIOSInfo()
	{
		if (!_IOSAchievmentIdText) { return; }
		if (!_IOSLeaderBoardIdText) { return; }

		_IOSAchievmentInfoList = new List<GameServiceInfo>();
		_IOSLeaderBoardInfoList = new List<GameServiceInfo>();

		string[] StrLineArr;
		string StrId = string.Empty;
		string StrName = string.Empty;
		string StrIOSAchievment = _IOSAchievmentIdText.text;
		string StrIOSLeaderBoard = _IOSLeaderBoardIdText.text;

		List<string> StrEnumNameList = new List<string>();
		List<string> StrLeaderBoardEnumNameList = new List<string>();

		// achievmentEnum;
		{
			StrIOSAchievment = StrIOSAchievment.TrimStart();
			StrIOSAchievment = StrIOSAchievment.Replace("\r\n", "\n");
			StrIOSAchievment = StrIOSAchievment.Replace("\r", "\n");
			if (!string.IsNullOrEmpty(StrIOSAchievment))
			{
				StrLineArr = StrIOSAchievment.Split('\n');
				for (int i=0; i<StrLineArr.Length; ++i)
				{
					if (i%5 == 0) {
						StrId = StrLineArr[i].Trim();
						StrEnumNameList.Add(StrId);
					}
					if (i%5 == 1)
					{
						StrName = StrLineArr[i].Trim();
						_IOSAchievmentInfoList.Add(new GameServiceInfo(StrId, StrName));
					}
				}
			}
		}

		// leaderBoardEnum
		{
			StrIOSLeaderBoard = StrIOSLeaderBoard.TrimStart();
			StrIOSLeaderBoard = StrIOSLeaderBoard.Replace("\r\n", "\n");
			StrIOSLeaderBoard = StrIOSLeaderBoard.Replace("\r", "\n");
			if (!string.IsNullOrEmpty(StrIOSLeaderBoard))
			{
				StrLineArr = StrIOSLeaderBoard.Split('\n');
				for (int i=0; i<StrLineArr.Length; ++i)
				{
					// Leaderboard records are 6 lines with the id at offset 0 and the name at
					// offset 1, e.g. indexes 6 and 7 form the second entry.
					if (i%6 == 0) {
						StrId = StrLineArr[i].Trim();
						StrLeaderBoardEnumNameList.Add(StrId);
					}
					if (i%6 == 1)
					{
						StrName = StrLineArr[i].Trim();
						_IOSLeaderBoardInfoList.Add(new GameServiceInfo(StrId, StrName));
					}
				}
			}
		}

		if (_StrIOSAchievmentIdTextLast != _IOSAchievmentIdText.text || _ForceUpdateEnum)
		{
			EnumFunc.WriteEnum(path + "IOSAchievmentEnum.cs", "AchievmentEnum", StrEnumNameList.ToArray());
			string StrAchievmentEnumText = File.ReadAllText(path + "IOSAchievmentEnum.cs");

			string StrResult = string.Empty;
			StrLineArr = StrAchievmentEnumText.Split('\n');

			// UNITY_IPHONE guards the iOS copy so it does not clash with the Android and Editor
			// files, which define the same enum name.
			StrResult += "#if UNITY_IPHONE\n";
			StrResult += StrAchievmentEnumText + "\n";
			StrResult += "#endif";

			File.WriteAllText(path + "IOSAchievmentEnum.cs",  StrResult, new System.Text.UTF8Encoding(true));

			DebugManager.Log("IOSAchievmentEnum write success");
			_StrIOSAchievmentIdTextLast = _IOSAchievmentIdText.text;
		}

		if (_StrIOSLeaderBoardIdTextLast != _IOSLeaderBoardIdText.text || _ForceUpdateEnum)
		{
			EnumFunc.WriteEnum(path + "IOSLeaderBoardEnum.cs", "LeaderBoardEnum", StrLeaderBoardEnumNameList.ToArray());
			string StrLeaderBoardEnumText = File.ReadAllText(path + "IOSLeaderBoardEnum.cs");

			string StrResult = string.Empty;
			StrLineArr = StrLeaderBoardEnumText.Split('\n');

			StrResult += "#if UNITY_IPHONE\n";
			StrResult += StrLeaderBoardEnumText + "\n";
			StrResult += "#endif";

			File.WriteAllText(path + "IOSLeaderBoardEnum.cs",  StrResult, new System.Text.UTF8Encoding(true));

			DebugManager.Log("IOSLeaderBoardEnum write success");
			_StrIOSLeaderBoardIdTextLast = _IOSLeaderBoardIdText.text;
		}
	}

	/// <summary>
	/// Parses the iOS text assets again and refills the iOS lists, but compares against and writes
	/// the Editor enum files, so the editor copy gets the iOS ids.
	/// </summary>
	private void SetEditorInfo()
	{
		if (!_IOSAchievmentIdText) { return; }
		if (!_IOSLeaderBoardIdText) { return; }

		_IOSAchievmentInfoList = new List<GameServiceInfo>();
		_IOSLeaderBoardInfoList = new List<GameServiceInfo>();

		string[] StrLineArr;
		string StrId = string.Empty;
		string StrName = string.Empty;
		string StrIOSAchievment = _IOSAchievmentIdText.text;
		string StrIOSLeaderBoard = _IOSLeaderBoardIdText.text;

		List<string> StrEnumNameList = new List<string>();
		List<string> StrLeaderBoardEnumNameList = new List<string>();

		// achievmentEnum;
		{
			StrIOSAchievment = StrIOSAchievment.TrimStart();
			StrIOSAchievment = StrIOSAchievment.Replace("\r\n", "\n");
			StrIOSAchievment = StrIOSAchievment.Replace("\r", "\n");
			if (!string.IsNullOrEmpty(StrIOSAchievment))
			{
				StrLineArr = StrIOSAchievment.Split('\n');
				for (int i=0; i<StrLineArr.Length; ++i)
				{
					if (i%5 == 0) {
						StrId = StrLineArr[i].Trim();
						StrEnumNameList.Add(StrId);
					}
					if (i%5 == 1)
					{
						StrName = StrLineArr[i].Trim();
						_IOSAchievmentInfoList.Add(new GameServiceInfo(StrId, StrName));
					}
				}
			}
		}

		// leaderBoardEnum
		{
			StrIOSLeaderBoard = StrIOSLeaderBoard.TrimStart();
			StrIOSLeaderBoard = StrIOSLeaderBoard.Replace("\r\n", "\n");
			StrIOSLeaderBoard = StrIOSLeaderBoard.Replace("\r", "\n");
			if (!string.IsNullOrEmpty(StrIOSLeaderBoard))
			{
				StrLineArr = StrIOSLeaderBoard.Split('\n');
				for (int i=0; i<StrLineArr.Length; ++i)
				{
					if (i%6 == 0) {
						StrId = StrLineArr[i].Trim();
						StrLeaderBoardEnumNameList.Add(StrId);
					}
					if (i%6 == 1)
					{
						StrName = StrLineArr[i].Trim();
						_IOSLeaderBoardInfoList.Add(new GameServiceInfo(StrId, StrName));
					}
				}
			}
		}
		
		// Uses its own cache field, so the Editor files are regenerated independently of the iOS
		// ones even though both come from the same assets.
		if (_StrEditorAchievmentIdTextLast != _IOSAchievmentIdText.text  || _ForceUpdateEnum)
		{
			EnumFunc.WriteEnum(path + "EditorAchievmentEnum.cs", "AchievmentEnum", StrEnumNameList.ToArray());
			string StrAchievmentEnumText = File.ReadAllText(path + "EditorAchievmentEnum.cs");

			string StrResult = string.Empty;
			StrLineArr = StrAchievmentEnumText.Split('\n');

			// The guard excludes the iOS and Android symbols, so the Editor copy is compiled only
			// in the editor when the build target is neither of those platforms.
			StrResult += "#if UNITY_EDITOR && !UNITY_IPHONE && !UNITY_ANDROID\n";
			StrResult += StrAchievmentEnumText + "\n";
			StrResult += "#endif";

			File.WriteAllText(path + "EditorAchievmentEnum.cs",  StrResult, new System.Text.UTF8Encoding(true));

			DebugManager.Log("EditorAchievmentEnum write success");
			_StrEditorAchievmentIdTextLast = _IOSAchievmentIdText.text;
		}

		if (_StrEditorLeaderBoardIdTextLast != _IOSLeaderBoardIdText.text  || _ForceUpdateEnum)
		{
			EnumFunc.WriteEnum(path + "EditorLeaderBoardEnum.cs", "LeaderBoardEnum", StrLeaderBoardEnumNameList.ToArray());
			string StrLeaderBoardEnumText = File.ReadAllText(path + "EditorLeaderBoardEnum.cs");

			string StrResult = string.Empty;
			StrLineArr = StrLeaderBoardEnumText.Split('\n');

			StrResult += "#if UNITY_EDITOR && !UNITY_IPHONE && !UNITY_ANDROID\n";
			StrResult += StrLeaderBoardEnumText + "\n";
			StrResult += "#endif";

			File.WriteAllText(path + "EditorLeaderBoardEnum.cs",  StrResult, new System.Text.UTF8Encoding(true));

			DebugManager.Log("EditorLeaderBoardEnum write success");
			_StrEditorLeaderBoardIdTextLast = _IOSLeaderBoardIdText.text;
		}
	}

	/// <summary>
	/// Returns the index of the first Android achievement with this id, else its index in the
	/// Android leaderboard list, else -1; the result alone does not say which list matched, and iOS
	/// lists are not searched.
	/// </summary>
	public static int GetListNumber(string aStrId)
	{
		for (int i=0; i<instance._AndroidAchievmentInfoList.Count; ++i)
		{
			if (instance._AndroidAchievmentInfoList[i]._Id == aStrId)
			{
				return i;
			}
		}
		for (int i=0; i<instance._AndroidLeaderBoardInfoList.Count; ++i)
		{
			if (instance._AndroidLeaderBoardInfoList[i]._Id == aStrId)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Searches in the same order as GetListNumber and returns null when neither Android list
	/// contains the id.
	/// </summary>
	public static GameServiceInfo GetGameServiceInfo(string aStrId)
	{
		for (int i=0; i<instance._AndroidAchievmentInfoList.Count; ++i)
		{
			if (instance._AndroidAchievmentInfoList[i]._Id == aStrId)
			{
				return instance._AndroidAchievmentInfoList[i];
			}
		}
		for (int i=0; i<instance._AndroidLeaderBoardInfoList.Count; ++i)
		{
			if (instance._AndroidLeaderBoardInfoList[i]._Id == aStrId)
			{
				return instance._AndroidLeaderBoardInfoList[i];
			}
		}
		
		return null;
	}

}
