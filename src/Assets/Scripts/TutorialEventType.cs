/*
 * Event kinds a tutorial trigger can report; ShowTutorial has no case for NONE, so NONE does
 * nothing.
 */
using UnityEngine;

public class TutorialEventType : MonoBehaviour
{
	public enum TYPE
	{
		NONE,
		
		SHOW_MESSAGE_FALLDOWN,			// 開始時にプレイヤーを落下しないようにしつつメッセージを表示
		SHOW_MESSAGE_MAKE_GRAVITY,		// 重力アタックの仕方のメッセージを表示
		SHOW_MESSAGE_STAR,				// 星を取るべき事を表すメッセージを表示
		SHOW_MESSAGE_DEADLINE,			// 死亡線に注意を促すメッセージを表示

		SHOW_ICON,						// クリックした場所にアイコンを表示
	}
}
