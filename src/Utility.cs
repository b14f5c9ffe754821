/*
 * Converts colours to and from six-digit RRGGBB hex text; alpha is dropped going out.
 */
using UnityEngine;

public class Utility
{
		// helper for data updating 
		public Utility ()
		{
		}
		
		public static string ColorToHex (Color32 color)
		{
				return color.r.ToString ("X2") + color.g.ToString ("X2") + color.b.ToString ("X2");
		}
		
		/// <summary>
		/// Reads the first six characters with no leading '#' and always sets alpha to 255, so
		/// "FF8000" gives (255,128,0). Input that is too short or holds bad digits throws.
		/// </summary>
		public static Color HexToColor (string hex)
		{
				byte r = byte.Parse (hex.Substring (0, 2), System.Globalization.NumberStyles.HexNumber);
				byte g = byte.Parse (hex.Substring (2, 2), System.Globalization.NumberStyles.HexNumber);
				byte b = byte.Parse (hex.Substring (4, 2), System.Globalization.NumberStyles.HexNumber);
				return new Color32 (r, g, b, 255);
		}


}
