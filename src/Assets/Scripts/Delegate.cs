//===============================
//	汎用のデリゲート置き場
//===============================
public class Delegate
{
	// 引数なし、戻り値なし
	public delegate void VVDelegate();
}
