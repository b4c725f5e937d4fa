namespace Symphony.Harmony
{
	/// <summary>
	/// Builds the default image of a record that SysRoutines.init copies over a record area
	/// </summary>
	public static class RecordImage
	{
		/// <summary>
		/// Build a record image from its layout, a blank separated list of field kind and length:
		/// A = alpha (blanks), D = decimal ('0'), I = integer or boolean (zero bytes), e.g. "A100 D8 I4"
		/// </summary>
		public static unsafe T Create<T>(string layout) where T : unmanaged
		{
			T image = default(T);
			byte* next = (byte*)&image;
			foreach (string field in layout.Split(' '))
			{
				// The fill is a blank for A, the character '0' for D, and a zero byte for any
				// other kind.
				byte fill = field[0] == 'A' ? (byte)' ' : field[0] == 'D' ? (byte)'0' : (byte)0;
				// Nothing bounds the writes, so the lengths must add up to no more than sizeof(T).
				// "A255 I1" fills 256 bytes.
				for (int count = int.Parse(field.Substring(1)); count > 0; count--)
					*next++ = fill;
			}
			return image;
		}
	}
}
