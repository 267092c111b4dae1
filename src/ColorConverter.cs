using UnityEngine;

public static class ColorConverter 
{
    /// <summary>
    /// Method to convert a Unity-color to a hexadecimal string.
    /// </summary>
    /// <param name="color">The Unity-color to convert.</param>
    /// <returns>The hexadecimal value, that equals the color.</returns>
    public static string ColorToHex (Color32 color)
    {
        // Alpha is dropped. The result is six uppercase digits with no prefix; for example, (255,
        // 128, 0) becomes "FF8000".
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");

        return hex;
    }

    /// <summary>
    /// Converts a hex string to a color.
    /// </summary>
    /// <param name="hex">A color as hex string.</param>
    /// <returns></returns>
    public static Color HexToColor(string hex)
    {
        // After the prefixes are removed, at least six hex digits are required, since shorter
        // strings make Substring throw. Exactly eight digits also set alpha; any other extra
        // length is ignored.
        hex = hex.Replace ("0x", "");//in case the string is formatted 0xFFFFFF
		hex = hex.Replace ("#", "");//in case the string is formatted #FFFFFF
		byte a = 255;//assume fully visible unless specified in hex
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		//Only use alpha if the string has enough characters
		if(hex.Length == 8){
			a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
		}
		// Converting through Color32 maps each byte from 0–255 to 0–1.
		return (Color)new Color32(r,g,b,a);
    }
}
