/*
 * Describes one field of a Synergy record as plain settable properties: where it sits, its types,
 * state flags, handler method names and allowed range, which field validation reads.
 */
namespace Symphony.Conductor.Model
{
	using System.Windows.Data;

	/// <summary>
	/// Describes one field of the Synergy record held by a data object
	/// </summary>
	public class BaseFieldInformation
	{
		public string Name { get; set; }
		public string PropertyName { get; set; }
		public string ChangeMethodName { get; set; }
		public string ArriveMethodName { get; set; }
		public string LeaveMethodName { get; set; }
		public string FullPath { get; set; }
		/// <summary>
		/// StartPosition and Length are where ValidateField cuts the field out of the record with
		/// SysUtil.RelRange.
		/// </summary>
		public int StartPosition { get; set; }
		public int Length { get; set; }
		public int DimensionOne { get; set; }
		public int DimensionTwo { get; set; }
		public int DimensionThree { get; set; }
		public int Dimensionfour { get; set; }
		public BaseFieldType BaseType { get; set; }
		public ExposedFieldType ExposedType { get; set; }
		public bool IsRequired { get; set; }
		public bool CauseValidation { get; set; }
		public bool IsEnabledState { get; set; }
		public bool IsReadOnlyState { get; set; }
		public bool IsFocusedField { get; set; }
		/// <summary>
		/// When both are 0 for a decimal or integer field, ValidateField makes no sign or range
		/// check.
		/// </summary>
		public long MinValue { get; set; }
		public long MaxValue { get; set; }
		public UpdateSourceTrigger UpdateDataTrigger { get; set; }
	}
}
