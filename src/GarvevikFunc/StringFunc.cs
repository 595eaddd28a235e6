/*
 * String helpers: one removes blank lines and normalises line breaks to \n; the other makes text
 * identifier-safe, as EnumFunc uses it.
 */
using System;
using UnityEngine;

public class StringFunc {
	//改行コード付き文字列から空行を取り除く
	public static string RemoveEmptyLine( string aStr ,bool aTrim = true){
		string tStr = string.Empty;
		// Splitting on \r first handles both \r\n and \n input. For example, "a\r\n\r\nb" with
		// trimming becomes "a\n\nb\n" here and "a\nb\n" after the second pass.
		string[] tStrArr = aStr.Split( '\r' );
		//先に\r\nを消す
		for( int i = 0; i < tStrArr.Length; i++ ){
			if( !string.IsNullOrEmpty( tStrArr[i] ) ){
				if( aTrim )
					tStrArr[i] = tStrArr[i].Trim();
				tStr += tStrArr[i];
				tStr += "\n";
			}
		}

		tStrArr = tStr.Split( '\n' );
		tStr = string.Empty;

		//次に\nを消す
		for( int i = 0; i < tStrArr.Length; i++ ){
			// Lines that were whitespace only, and emptied by Trim in the first pass, are dropped
			// here. Any non-empty result ends with \n, and empty input returns empty.
			if( !string.IsNullOrEmpty( tStrArr[i] ) ){
				if( aTrim )
					tStrArr[i] = tStrArr[i].Trim();
				tStr += tStrArr[i];
				tStr += "\n";
			}
		}
		return tStr;
	}
	/// <summary>
	/// Replaces every character that is not a letter or digit; e.g. "hp-max!" with '_' becomes
	/// "hp_max_". Non-ASCII letters, such as Japanese, are kept.
	/// </summary>
	public static string ReplaceNotLetterOrDigit( string sStrSrc ,char aCReplace ){
		char[] tStrSrcArr = sStrSrc.ToCharArray();
		for( int i = 0; i < tStrSrcArr.Length ; i++ ){
			if( !char.IsLetterOrDigit( tStrSrcArr[i] ) )
				tStrSrcArr[i] = aCReplace;
		}
		string tStrOut = string.Empty;
		for( int i = 0; i < tStrSrcArr.Length ; i++ ){
			tStrOut += tStrSrcArr[i];
		}
		return tStrOut;
	}
}
