/*
 * Parses six- or eight-digit hex color strings into Unity colors and holds a fixed palette of
 * eight-digit strings.
 */
using UnityEngine;
using System.Globalization;
using System;



public static class Colors {


	public static Color HexToColor(string hex)
	{
		hex = hex.Replace ("0x", string.Empty);
		hex = hex.Replace ("#", string.Empty);
		byte a = 255;
		byte r = byte.Parse(hex.Substring(0,2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), NumberStyles.HexNumber);
		// Only an exact eight-digit string supplies alpha; six digits keep 255, e.g. "#00FF80"
		// gives (0, 255, 128, 255).
		if (hex.Length == 8) {
			a = byte.Parse (hex.Substring (6, 2), NumberStyles.HexNumber);
		}
		return new Color32 (r,g,b,a);
	}

	/// <summary>
	/// Every entry has eight digits, so HexToColor reads an alpha from each one.
	/// </summary>
	public static string[] colors = new string[]{
		"FF7B7B96",
		"9AFF7B96",//(154, 255, 123)
		"857BFF96",//(133, 123, 255)
		"7BF9FF96",//(123, 249, 255)
		"FFF57B96",//(255, 245, 123)
		"FF00ED96",//(255, 0, 237)
		"19FA0B9E",
		"FA7214A4",
		"BFF90D9F",
		"FF8E0064",
		"0001FF96",
		"008AFF96",
		"0800FF96",
		"FF7BEA64",
		"00FF4B64",
		"81323264",
		"BD985764",
		"486E2964",
		"286A5F64",
		"41397F64"
	};
}
