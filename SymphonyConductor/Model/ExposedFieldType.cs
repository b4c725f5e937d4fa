using System;

namespace Symphony.Conductor.Model
{
	/// <summary>
	/// This dictates the data type of the field that is to represent a SynergyDE base element.
	/// </summary>
	public enum ExposedFieldType
	{
		/// <summary>
		/// Names and order differ from BaseFieldType, so convert between the two by name, not by
		/// numeric value.
		/// </summary>
		Alpha,
		Decimal,
		ImpliedDecimal,
		Date,
		JulianDate,
		Intenger,
        Boolean,
		Time
	}
	
}
