/*
 * Turns byte and Int16 arrays into hex text for logging. Bytes come out as hyphen-joined pairs,
 * and Int16 values as lowercase hex, each preceded by a space.
 */
using UnityEngine;
using System;

public class GameDebug
{
	public static string PrintByte2String( byte[] date )
	{ 
		return BitConverter.ToString(date);
	}

	public static string PrintByte2String( byte[] date , int leng)
	{
        return BitConverter.ToString(date, 0, leng); 
	}

	public static string PrintInt162String( Int16[] date , int leng)
	{
		string strRet = System.String.Empty;
		for( int i=0; i < leng; i++)
		{
			// For example, {1, -1} gives " 1 ffff". A leng past the array end throws.
			strRet += " " +date[i].ToString("x");
		}
		return strRet;
	}
	
	public static string PrintInt162String( Int16 [] date )
	{
        string strRet = System.String.Empty;
		for( int i=0; i < date.Length; i ++)
		{
			strRet += " " +date[i].ToString("x");
		}
		return strRet;
	}

}
