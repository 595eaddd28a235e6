using UnityEngine;

namespace TalreDor{
	class KDebug{
		public static void ASSERT( bool flg ,string info = "" ){
		}
	};
}
