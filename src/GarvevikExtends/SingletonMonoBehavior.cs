/*
 * Lazily creates the single T on the first Instance read. It loads the prefab at Resources path
 * Prefab/SingletonObject/ plus typeof(T).ToString(), instantiates it and caches the copy in the
 * static field. Later reads return that cached copy.
 */
using UnityEngine;
//Prefabから読み込んで生成する
public class SingletonMonoBehaviour<T> : MonoBehaviour where T:MonoBehaviour {
	protected static T instance;
	public static T  Instance
	{
		get
		{
			if( instance == null )
			{
				string tType = typeof ( T ).ToString(); // type名
				T t = Resources.Load<T>( "Prefab/SingletonObject/" + tType );

				Garvevik.KDebug.ASSERT(t != null , "Prefab を生成してください");


				instance = Instantiate( t ) as T;
				Garvevik.KDebug.ASSERT( instance != null,"CANT find SingletonMonoBehaviour Ojbect" );

				// Replaces the name Instantiate gives the copy with the prefab's name.
				instance.name = t.name;
				Debug.Log( tType + " is instantiate!" );
			}
			return instance;
		}
	}
}
