/*
 * Generates C# enum source from a string array and writes it to a file, so other code can use the
 * strings as enum members.
 */
using System.IO;
using System.Text;// Encoding

using UnityEngine;

//Enumについて便利メソッド
public static class EnumFunc{
	//EnumのファイルをString[]のリストで一発で書き込む
	//aFullPath : ファイルのフルのパス
	//CAL	: EnumFunc.WriteEnum( Application.persistentDataPath + "/HeroStatus.cs", "hero.status.enum", heroStats );
	public static void WriteEnum( string aFullPath ,string aEnumName,string[] aStrEnumArr ){
		string tStrEnumBody = string.Empty;
		string tStrEnum;
		string tStrFile;
		for( int i = 0; i < aStrEnumArr.Length; i++ ){
			tStrEnum = aStrEnumArr[i];
			tStrEnum = StringFunc.ReplaceNotLetterOrDigit( tStrEnum,'_' );
			// Each entry becomes e_<index>_<cleaned name>. The prefix keeps the identifier from
			// starting with a digit, and the index keeps entries unique even if two strings clean
			// to the same text; e.g. entry 2 "Max HP" becomes e_2_Max_HP.
			tStrEnumBody += "\te_" + i + "_";
			tStrEnumBody += tStrEnum ; 
			tStrEnumBody += ",";
			tStrEnumBody += "\n";
		}
		// The closing e_max member takes the value equal to the number of entries, e.g. 3 for a
		// three-element array.
		tStrEnumBody += "\te_";
		tStrEnumBody += "max";
		tStrEnumBody += ",";
		tStrEnumBody += "\n";

		tStrFile = "public enum " + StringFunc.ReplaceNotLetterOrDigit( aEnumName,'_' ) +"\n{\n" + tStrEnumBody + "}";
		// UTF8Encoding(true) writes a byte order mark at the start of the file.
		File.WriteAllText( aFullPath , tStrFile ,new UTF8Encoding( true ) );
	}
}
