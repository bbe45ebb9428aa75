using UnityEngine;
using System.Globalization;

public class Colorx
{
	/// <summary>
	/// A colour from "RRGGBB" or "RRGGBBAA" hex digits, with or without a leading '#'.
	/// </summary>
	public static Color Hex(string hex)
	{
		hex = hex.TrimStart('#');
		float r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
		float g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
		float b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
		float a = hex.Length >= 8 ? int.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
		return new Color(r, g, b, a);
	}
}
