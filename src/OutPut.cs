using System;
using System.IO;
using System.Text;

namespace XmlToMeteo
{
	public class OutPut
	{
		public void open(string file)
		{
			Encoding e = Encoding.GetEncoding("ISO-8859-1");
			// Passing false overwrites any existing file instead of appending to it.
			sw = new StreamWriter(file, false, e);
		}
		public void close()
		{
			sw.Close();
		}
		public void Write(string s)
		{
			sw.Write(Convert(s));
		}
		public void WriteLine(string s)
		{
			sw.WriteLine(Convert(s));
		}
		/// <summary>
		/// Characters outside Latin-1 are swapped for the encoding's replacement character here, so
		/// the writer never meets a character it cannot encode.
		/// </summary>
		public string Convert(string s)
		{
			Encoding iso = Encoding.GetEncoding("ISO-8859-1");
			Encoding utf8 = Encoding.UTF8;

			// Convert the string into a byte[].
			byte[] utf8Bytes = utf8.GetBytes(s);

			// Perform the conversion from one encoding to the other.		
			byte[] isoBytes = Encoding.Convert(utf8, iso, utf8Bytes) ;

			// Convert the new byte[] into a char[] and then into a string.
			char[] isoChars = new char[iso.GetCharCount(isoBytes, 0, isoBytes.Length)];
			iso.GetChars(isoBytes, 0, isoBytes.Length, isoChars, 0);
			return new string(isoChars);
		}

		/// <summary>
		/// This is null until open is called, so close, Write or WriteLine before open throws.
		/// </summary>
		private StreamWriter sw;

	}
}
