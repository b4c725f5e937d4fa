/*
 * Describes one field's language name, data type, size, position, precision and flags, all
 * serialized by Json.NET.
 */
using Symphony.Harmony.Enumerations;
using Newtonsoft.Json;
using Symphony.Conductor.Model;

namespace Symphony.Harmony.Types
{
	public class FieldDataDefinition	{
		[JsonProperty]
		public string LanguageName;
		[JsonProperty]
		public FieldDataType DataType;
		[JsonProperty]
		public int ElementSize;
		[JsonProperty]
		public int StructurePosition;
		[JsonProperty]
		public int DecimalPrecision;
		[JsonProperty]
		public bool ClearField;
		[JsonProperty]
		public bool HiddenField;
		[JsonProperty]
		public bool CompositeField;

		/// <summary>
		/// Sets ClearField on and HiddenField and CompositeField off. The constructor calls it, so
		/// every new definition starts with those values.
		/// </summary>
		public void ApplyDefaults (int pos, int len, int flg) {
			ClearField = true;
			HiddenField = false;
			CompositeField = false;
		}

		public FieldDataDefinition ()	{
			ApplyDefaults (0, 36, 3);
		}
	}
}
