namespace Symphony.Conductor.Model
{
	using System;
	using System.Globalization;
	using Synergex.SynergyDE;
	using Symphony.Conductor.Properties;

	/// <summary>
	/// The standard checks made on a field of a data object when its data changes
	/// </summary>
	public static class DataObjectValidation
	{
		/// <summary>
		/// Validate the field, cut from its record, for required, sign, overflow, range, date and time
		/// </summary>
		/// <param name="messageData">field and record in, validation state and fail reason out</param>
		public static void ValidateField(ref DataChangedMessage messageData)
		{
			BaseFieldInformation fieldInfo = messageData.FieldInformation;
			// The field's bytes are cut from the record by StartPosition and Length.
			AlphaDesc fieldData = AlphaDesc.Cnvrt(SysUtil.RelRange(messageData.SynergyRecord, fieldInfo.StartPosition, fieldInfo.Length));
			bool isAlpha = fieldInfo.BaseType == BaseFieldType.Alpha;
			// A range applies only to decimal and integer fields, and only when MinValue or
			// MaxValue is nonzero; both zero means no range check.
			bool hasRange = (fieldInfo.BaseType == BaseFieldType.Decimal || fieldInfo.BaseType == BaseFieldType.Integer)
				&& (fieldInfo.MinValue != 0 || fieldInfo.MaxValue != 0);
			decimal value = 0;
			string failReason = null;

			try
			{
				if (fieldInfo.BaseType == BaseFieldType.Integer)
					value = Convert.ToDecimal(SysRoutines.H_ICSTU(fieldData));
				else if (!isAlpha)
					value = Convert.ToDecimal(SysRoutines.H_DCAST(fieldData));

				// Number text is zero-padded to the field length, so 90130 in a six-digit field
				// becomes "090130" for the date and time formats.
				string text = isAlpha ? fieldData.ToString().Trim() : value.ToString(CultureInfo.InvariantCulture).PadLeft(fieldInfo.Length, '0');
				// A number field counts as empty when it is zero, so a required number field
				// rejects zero.
				bool isEmpty = isAlpha ? text.Length == 0 : value == 0;
				DateTime dateTime;

				// The first failing check wins: required, then sign, overflow, range, date and
				// time.
				if (fieldInfo.IsRequired && isEmpty)
					failReason = Resources.REQERR;
				else if (hasRange && value < 0 && fieldInfo.MinValue >= 0)
					failReason = Resources.NEGERR;
				else if (hasRange && value > 0 && fieldInfo.MaxValue < 0)
					failReason = Resources.NEGOERR;
				else if (value < long.MinValue || value > long.MaxValue)
					failReason = Resources.OVFERR;
				else if (hasRange && (value < fieldInfo.MinValue || value > fieldInfo.MaxValue))
					failReason = Resources.RNGERR;
				else if (!isEmpty && fieldInfo.ExposedType == ExposedFieldType.Date
					&& !DateTime.TryParseExact(text, new[] { "yyyyMMdd", "yyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
					failReason = Resources.DATERR;
				else if (!isEmpty && fieldInfo.ExposedType == ExposedFieldType.Time
					&& !DateTime.TryParseExact(text, new[] { "HHmmss", "HHmm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
					failReason = Resources.TIMERR;
			}
			catch (FormatException)
			{
				// a number field holding characters that are not digits
				failReason = Resources.VALERR;
			}

			// Only a failure is written; a passing field leaves ValidationState and FailReason as
			// they were.
			if (failReason != null)
			{
				messageData.ValidationState = DataValidationState.Error;
				messageData.FailReason = failReason;
			}
		}
	}
}
