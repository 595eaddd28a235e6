/*
 * Provides debug helpers for a Unity app. Log builds a two-line entry with the frame number, the
 * chain of callers and the joined arguments, adds it to a shared static list and sends it to the
 * Unity console. Button draws immediate-mode GUI buttons stacked in the order their labels were
 * first seen. DrawCross and DrawWireCube draw scene-view line gizmos. Log and Button read their
 * settings from the singleton instance set up in AwakeRun, so Button needs that instance to exist
 * and, like any GUI.Button call, must run inside OnGUI.
 */
using UnityEngine;

using System.Collections.Generic;

public class DebugManager : SingletonBase<DebugManager>
{
	/// <summary>
	/// AwakeRun sets this false in non-debug builds. While it is false Log returns at once, but
	/// Button still draws.
	/// </summary>
	public bool				_Enable 		= true;
	public int				_FontSize		= 15;
	/// <summary>
	/// These are pixel values used by Button. Each button is _Width wide and _FontSize + 2 *
	/// _Margin tall, and each slot is spaced _Between below the one before it.
	/// </summary>
	public int				_Margin			= 5;
	public int				_OffsetY		= 10; 
	public int				_OffsetX		= 10; 
	public int				_Between		= 10; 
	public int				_Width			= 150; 
	public Color			_FontColorNortmal	= Color.white;
	public Color			_FontColorActive	= Color.green;
	public Color			_BGColor			= new Color( 0.5f, 0.5f, 0.5f, 0.5f );
	/// <summary>
	/// This 1x1 texture is built in AwakeRun and used as the background for both the normal and the
	/// pressed button state.
	/// </summary>
	private Texture2D 		_Tex2;

	/// <summary>
	/// This is the slot index given to the next label seen for the first time. It only grows.
	/// </summary>
	private static int		gBtnCnt;
	/// <summary>
	/// Maps each button label to a fixed vertical slot. Two calls with the same label share one
	/// slot and draw in the same place.
	/// </summary>
	public static Dictionary< string, int >	gBtnDic;
	/// <summary>
	/// Holds every entry Log has produced. It is created on the first Log call, and this class only
	/// ever adds to it.
	/// </summary>
	public static List< string >		gStrDebList	= null; 
	
	protected override void AwakeRun()
	{
		base.AwakeRun();
		// Non-development builds turn logging off whatever the inspector value is.
		if( Debug.isDebugBuild == false )
		{
			_Enable	= false;
		}
		_Tex2	= new Texture2D( 1, 1 );
		_Tex2.SetPixel( 1, 1, _BGColor );
		_Tex2.Apply();

		// The first log entry records the operating system, device name, model and device type.
		Log( SystemInfo.operatingSystem, 
				SystemInfo.deviceName,
				SystemInfo.deviceModel,
				SystemInfo.deviceType );
	}

	public static void Log( params object[] aObjArr )
	{ 
		// Testing instance first lets Log run, unfiltered, before the singleton exists. Logging is
		// skipped only when an instance exists and has _Enable off.
		if( instance && !instance._Enable )
		{
			return;
		}
		// Frame 0 is Log itself, so the loop reads GetFrame(i + 1), starting at the direct caller.
		// It walks up at most 10 callers and skips any null frames.
		var	trace	= new System.Diagnostics.StackTrace( true ); 
		var frames	= new System.Diagnostics.StackFrame[10];
		string	strFuncArr	= string.Empty;
		// The frame number is right-aligned in 6 characters, so frame 42 gives "deb:    42".
		strFuncArr	+= "deb:" + string.Format( "{0, 6}",  Time.frameCount ) + " \t";
		for( int i = 0; i < frames.Length; i++ )
		{
			frames[ i ]	= trace.GetFrame( i + 1 );
			if( frames[ i ] != null )
			{
				// Each frame adds "Class.Method() < ", innermost first, so the line reads caller <
				// its caller < and so on.
				string	strClassName	= frames[ i ].GetMethod().ReflectedType.Name; 
				string	strFuncName		= frames[ i ].GetMethod().Name + "()";
				strFuncArr	+= strClassName + "."	+ strFuncName;
				strFuncArr	+= " < ";
			}
		}
		strFuncArr	+= "\n";
		strFuncArr	+= "deb:" + string.Format( "{0, 6}",  Time.frameCount ) + " \t";
		string	strLog	= string.Empty;
		// Arguments are joined with "  :  ". A null argument prints "null", and "UnityEngine." and
		// "System." are removed, so the text "UnityEngine.GameObject" shows as "GameObject".
		for( int i = 0; i < aObjArr.Length; i++ )
		{
			if( aObjArr[ i ] == null )
			{ 
				strLog	+= "null";
			}
			else
			{
				var		strTemp	= aObjArr[ i ].ToString();
				strTemp	= strTemp.Replace( "UnityEngine.", string.Empty );
				strTemp	= strTemp.Replace( "System.", string.Empty );
				strLog	+= strTemp;
			}
			if( i != aObjArr.Length - 1 )
			{
	        	strLog += "  :  ";
			}
		}
		strFuncArr += "\t";
		strFuncArr += strLog;

		// The list is created lazily, so Log works on its very first call.
		if( gStrDebList == null )
		{
			gStrDebList	= new List<string>();
		}
		gStrDebList.Add( strFuncArr );

		Debug.Log( strFuncArr );
	}

	public static void Button( string aStrBttonLabel, System.Action aAction )
	{
		if( gBtnDic == null )
		{
			gBtnDic	= new Dictionary<string, int>();
		}
		// A label seen for the first time takes the current gBtnCnt as its permanent slot.
		if ( !gBtnDic.ContainsKey( aStrBttonLabel ) )
		{
			gBtnDic.Add( aStrBttonLabel, gBtnCnt );
			gBtnCnt++;
		}

		// The style is rebuilt on every call from the instance settings, so inspector changes show
		// on the next GUI pass.
		GUIStyle	style	= new GUIStyle();
		style.fontSize		= instance._FontSize;
		style.alignment		= TextAnchor.MiddleCenter;
		style.normal.textColor	= instance._FontColorNortmal;
		style.normal.background	= instance._Tex2;
		style.active.textColor	= instance._FontColorActive;
		style.active.background	= instance._Tex2;

		// y = _OffsetY + slot * (_FontSize + _Between + 2 * _Margin). With the defaults 15, 10 and
		// 5, each button is 25 px tall and slots are 35 px apart, so slot 2 sits at y = 10 + 70 =
		// 80.
		Rect	rect 	= 	new Rect( 	instance._OffsetX,
										instance._OffsetY + gBtnDic[ aStrBttonLabel ] * ( style.fontSize + instance._Between + instance._Margin * 2 ),
										instance._Width,
										style.fontSize + instance._Margin * 2 );
		// GUI.Button returns true on the pass where the click completes, and the action runs right
		// then, inside the GUI call.
		if( GUI.Button( rect, aStrBttonLabel, style ) )
		{
			aAction.Invoke();
		}
	}

	/// <summary>
	/// Draws two lines of length 2 * aSize through the point, one along world up and one along
	/// world right, with no line along the forward axis. A duration of 0 draws for a single frame.
	/// </summary>
	public static void DrawCross( Vector3 aV3WorldPos, float aSize, Color aColor, float aDuration = 0 )
	{
		Debug.DrawLine( aV3WorldPos + ( Vector3.up * aSize ),		aV3WorldPos - ( Vector3.up * aSize ),		aColor, aDuration );
		Debug.DrawLine( aV3WorldPos + ( Vector3.right * aSize ),	aV3WorldPos - ( Vector3.right * aSize ),	aColor, aDuration );
	}

	/// <summary>
	/// Draws the 12 edges: four around the top face (y = +1), four around the bottom face (y = -1)
	/// and four verticals joining them. Corners are given as ±1 unit coordinates.
	/// </summary>
	public static void DrawWireCube( Vector3 aV3WorldPos, Vector3 aV3Size, Color aColor, float aDuration = 0 )
	{
		DrawWireCubeSub( new Vector3( 1, 1, 1 ),	new Vector3( 1, 1, -1 ),	aV3WorldPos, aV3Size, aColor, aDuration );
		DrawWireCubeSub( new Vector3( 1, 1, -1 ),	new Vector3( -1, 1, -1 ),	aV3WorldPos, aV3Size, aColor, aDuration );
		DrawWireCubeSub( new Vector3( -1, 1, -1 ),	new Vector3( -1, 1, 1 ),	aV3WorldPos, aV3Size, aColor, aDuration );
		DrawWireCubeSub( new Vector3( -1, 1, 1 ),	new Vector3( 1, 1, 1 ),		aV3WorldPos, aV3Size, aColor, aDuration );

		DrawWireCubeSub( new Vector3( 1, -1, 1 ),	new Vector3( 1, -1, -1 ),	aV3WorldPos, aV3Size, aColor, aDuration );
		DrawWireCubeSub( new Vector3( 1, -1, -1 ),	new Vector3( -1, -1, -1 ),	aV3WorldPos, aV3Size, aColor, aDuration );
		DrawWireCubeSub( new Vector3( -1, -1, -1 ),	new Vector3( -1, -1, 1 ),	aV3WorldPos, aV3Size, aColor, aDuration );
		DrawWireCubeSub( new Vector3( -1, -1, 1 ),	new Vector3( 1, -1, 1 ),	aV3WorldPos, aV3Size, aColor, aDuration );

		DrawWireCubeSub( new Vector3( 1, 1, 1 ),	new Vector3( 1, -1, 1 ),	aV3WorldPos, aV3Size, aColor, aDuration );
		DrawWireCubeSub( new Vector3( 1, 1, -1 ),	new Vector3( 1, -1, -1 ),	aV3WorldPos, aV3Size, aColor, aDuration );
		DrawWireCubeSub( new Vector3( -1, 1, -1 ),	new Vector3( -1, -1, -1 ),	aV3WorldPos, aV3Size, aColor, aDuration );
		DrawWireCubeSub( new Vector3( -1, 1, 1 ),	new Vector3( -1, -1, 1 ),	aV3WorldPos, aV3Size, aColor, aDuration );
	}
	/// <summary>
	/// Halves each ±1 corner to ±0.5 and scales it per axis, so aV3Size is the full edge length
	/// centred on aV3WorldPos. For example, size (2, 4, 6) puts corner (1, 1, 1) at offset (1, 2,
	/// 3).
	/// </summary>
	private static void DrawWireCubeSub( Vector3 aV3A, Vector3 aV3B, Vector3 aV3WorldPos, Vector3 aV3Size, Color aColor, float aDuration )
	{
		Vector3	v3A	= aV3A / 2;		
		Vector3	v3B	= aV3B / 2;		
		v3A.x	*= aV3Size.x;
		v3A.y	*= aV3Size.y;
		v3A.z	*= aV3Size.z;
		v3B.x	*= aV3Size.x;
		v3B.y	*= aV3Size.y;
		v3B.z	*= aV3Size.z;
		Debug.DrawLine( aV3WorldPos + v3A,	aV3WorldPos + v3B,		aColor, aDuration );
	}
}
