/*
 * Routes each Unity lifecycle message to a pair of virtual hooks: the Run variant while the player
 * is playing, and the Edit variant otherwise. The ExecuteInEditMode attribute makes Unity send
 * these messages in the editor as well, so the Edit hooks really fire there. Subclasses such as
 * ClassNameSet and SingletonBase override only the hooks they need. Every default is empty, so an
 * unused hook costs nothing but the dispatch.
 */
using UnityEngine;


//このクラスを継承すると、AwakeRun と AwakeEdit のが実行できる
[ExecuteInEditMode]
public abstract class ExecInEditMode : MonoBehaviour {

	private void Awake(){
		if( Application.isPlaying )
			AwakeRun();
		else
			AwakeEdit();
	}
	private void Start(){
		if( Application.isPlaying )
			StartRun();
		else
			StartEdit();
	}
	private void Update(){
		if( Application.isPlaying )
			UpdateRun();
		else
			UpdateEdit();
	}
	private void LateUpdate(){
		if( Application.isPlaying )
			LateUpdateRun();
		else
			LateUpdateEdit();
	}
	private void OnGUI(){
		if( Application.isPlaying )
			OnGUIRun();
		else
			OnGUIEdit();
	}
	private void OnDestroy(){
		if( Application.isPlaying )
			OnDestroyRun();
		else
			OnDestroyEdit();
	}
	private void OnApplicationQuit(){
		if( Application.isPlaying )
			OnApplicationQuitRun();
		else
			OnApplicationQuitEdit();
	}
	/// <summary>
	/// aStat is Unity's pause flag and is passed unchanged to whichever hook runs.
	/// </summary>
	private void OnApplicationPause( bool aStat ){
		if( Application.isPlaying )
			OnApplicationPauseRun( aStat );
		else
			OnApplicationPauseEdit( aStat );
	}
	/// <summary>
	/// Empty defaults, so overriding one hook of a pair leaves the other mode doing nothing.
	/// </summary>
	protected virtual void AwakeEdit(){}
	protected virtual void AwakeRun(){}
	protected virtual void StartEdit(){}
	protected virtual void StartRun(){}
	protected virtual void UpdateEdit(){}
	protected virtual void UpdateRun(){}
	protected virtual void LateUpdateEdit(){}
	protected virtual void LateUpdateRun(){}
	protected virtual void OnGUIEdit(){}
	protected virtual void OnGUIRun(){}
	protected virtual void OnDestroyEdit(){}
	protected virtual void OnDestroyRun(){}
	protected virtual void OnApplicationQuitEdit(){}
	protected virtual void OnApplicationQuitRun(){}
	protected virtual void OnApplicationPauseEdit( bool aStat ){}
	protected virtual void OnApplicationPauseRun( bool aStat ){}
}
