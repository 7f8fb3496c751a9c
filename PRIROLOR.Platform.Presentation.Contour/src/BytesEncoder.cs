/*
 * Converts float arrays to and from Base64 text by copying their raw bytes, four per float, and
 * pulls the Base64 payload out of a CDATA section in an XML string.
 */
using System;

namespace PRIROLOR.Platform.Presentation.Contour
{
	internal static class BytesEncoder
	{
    public static string ToBase64String(float[] floatArr)
    {
      var byteArr = new byte[floatArr.Length * 4];
      Buffer.BlockCopy(floatArr, 0, byteArr, 0, byteArr.Length);
      return Convert.ToBase64String(byteArr);
		}

    public static float[] FromBase64String(string s)
    {
      byte[] byteArr = Convert.FromBase64String(s);
      var floatArr = new float[byteArr.Length / 4];
      Buffer.BlockCopy(byteArr, 0, floatArr, 0, byteArr.Length);
      return floatArr;
    }

		public static bool FindBase64String(string xml, out string baseBin)
		{
			baseBin = null;

			if (String.IsNullOrEmpty(xml))
			{
				return false;
			}

			string trimmedXml = xml.Trim('\r', '\n', ' ');

			int start = trimmedXml.IndexOf("[CDATA[");

			if (start < 0)
			{
				return false;
			}

			int end = trimmedXml.LastIndexOf("]]");

			if (end < 0)
			{
				return false;
			}

			// Seven is the length of "[CDATA[", so the payload starts right after it and runs up
			// to the last "]]"; e.g. "<![CDATA[AAAA]]>" gives start 2, arrayStart 9, end 13 and
			// the payload "AAAA".
			int arrayStart = start + 7;
			int arrayEnd = end - 0;

			if (arrayEnd <= arrayStart)
			{
				return false;
			}

			int arrLength = arrayEnd - arrayStart;

			baseBin = trimmedXml.Substring(arrayStart, arrLength);

			return (!String.IsNullOrEmpty(baseBin) && !String.IsNullOrWhiteSpace(baseBin));
		}
	}
}
