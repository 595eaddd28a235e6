/*
 * In edit mode, ticking _AutoName renames the GameObject to its concrete class name once, then
 * unticks itself.
 */
using UnityEngine;


//編集時にクラス名を取得する
public abstract class ClassNameSet : ExecInEditMode {
	public bool _AutoName = false;
	protected override void UpdateEdit(){
		//クラス名を取得はゲーム中にすると重いので、編集時だけ
		if( _AutoName ){
			name = GetType().ToString();
			_AutoName = false;
		}
	}
}
