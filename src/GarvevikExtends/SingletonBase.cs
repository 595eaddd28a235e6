/*
 * Holds one static gThis per concrete T, assigned in play-mode Awake. With _DontDestroyOnLoad, the
 * first instance persists across scenes and later duplicates destroy their own GameObjects.
 */
using UnityEngine;

//シングルトンクラス
public abstract class SingletonBase<T> : ClassNameSet where T:SingletonBase<T>{
	//シーン切替時に破棄するか
	public bool _DontDestroyOnLoad;
	public static SingletonBase<T> gThis;
	/// <summary>
	/// Casts through object so the base reference converts to T; it is null until some instance has
	/// awoken.
	/// </summary>
	public static T instance { get{ return (T)( (System.Object)gThis ); } }
	protected override void AwakeRun(){
		if( _DontDestroyOnLoad ){
			if( gThis != null ){
				if( gThis != this ){
					DestroyImmediate( gameObject );
				}
			}else{
				gThis = this;
				DontDestroyOnLoad( gameObject );
			}
		}else{
			gThis = this;
		}
	}
}
