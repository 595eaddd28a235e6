/*
 * Holds the fixed mapping from the game's leaderboard and achievement enum values to the ID
 * strings used by the social service. GetID turns an achievement enum value into its string.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCenterID : ScriptableObject
{
	private static readonly Dictionary< LEADBOARD_ID,	string > leaderboardID_ = new Dictionary< LEADBOARD_ID, string >()
														{
															{ LEADBOARD_ID.e_Leaderboard,	"YOUR_LEADERBOARD_ID"  },
														};

	/// <summary>
	/// Every ACHIEVE_ID except e_max has an entry here. A new enum member needs a matching entry,
	/// or GetID returns null for it.
	/// </summary>
	private static readonly Dictionary< ACHIEVE_ID,	string > achievementsID_ = new Dictionary< ACHIEVE_ID, string >()
														{
															{ ACHIEVE_ID.e_0_ようこそDortedorへ,			"YOUR_ACHIEVEMENT_ID_0"  },
															{ ACHIEVE_ID.e_1_ようこそちょゲつくへ,		"YOUR_ACHIEVEMENT_ID_1"  },
															{ ACHIEVE_ID.e_2_出発準備完了,				"YOUR_ACHIEVEMENT_ID_2"  },
															{ ACHIEVE_ID.e_3_地球への旅立ち,				"YOUR_ACHIEVEMENT_ID_3"  },
															{ ACHIEVE_ID.e_4_月が遠くなってきた,			"YOUR_ACHIEVEMENT_ID_4"  },
															{ ACHIEVE_ID.e_5_あと半分,					"YOUR_ACHIEVEMENT_ID_5"  },
															{ ACHIEVE_ID.e_6_地球まであと少し,			"YOUR_ACHIEVEMENT_ID_6"  },
															{ ACHIEVE_ID.e_7_地球への帰還,				"YOUR_ACHIEVEMENT_ID_7"  },
															{ ACHIEVE_ID.e_8_スタービギナー,				"YOUR_ACHIEVEMENT_ID_8"  },
															{ ACHIEVE_ID.e_9_スターコレクター,			"YOUR_ACHIEVEMENT_ID_9"  },
															{ ACHIEVE_ID.e_10_スターマスター,				"YOUR_ACHIEVEMENT_ID_10"  },
														};

	/// <summary>
	/// e_max comes after the last real member, so its value is the member count (1 here, 11 in
	/// ACHIEVE_ID), and it has no dictionary entry.
	/// </summary>
	public enum LEADBOARD_ID
	{
		e_Leaderboard = 0,
		e_max
	}
	
	public enum ACHIEVE_ID
	{
		e_0_ようこそDortedorへ,
		e_1_ようこそちょゲつくへ,
		e_2_出発準備完了,
		e_3_地球への旅立ち,
		e_4_月が遠くなってきた,
		e_5_あと半分,
		e_6_地球まであと少し,
		e_7_地球への帰還,
		e_8_スタービギナー,
		e_9_スターコレクター,
		e_10_スターマスター,
		e_max,
	}
	public static string GetID( ACHIEVE_ID idx )
	{
		string	strID	= string.Empty;
		try
		{
			// TryGetValue always overwrites strID, so a missing key such as e_max returns null
			// rather than the empty string set above.
			achievementsID_.TryGetValue( idx, out strID );
		}
		catch
		{ 
			Garvevik.KDebug.ASSERT( false, "FAILED to find GameCenter key!" );
		}
		return strID;
	}
}
