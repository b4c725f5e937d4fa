using System;

namespace Symphony.Conductor.Model
{
	/// <summary>
	/// Value to be used when a choice is required for the base type of a SynergyDE element.
	/// </summary>
	public enum BaseFieldType
	{
		/// <summary>
		/// Alpha is the zero value, so an unset base type reads as Alpha.
		/// </summary>
		Alpha,
		Decimal,
		impliedDecimal,
		Integer,
		Boolean
	}
	
}
