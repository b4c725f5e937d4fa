namespace Symphony.Conductor.Model
{
	/// <summary>
	/// The error reported against a field of a data object
	/// </summary>
	public class DataObjectErrorInfo
	{
		string mFieldName;
		string mErrorText;

		/// <summary>
		/// Both values are stored as given, with no null check, and cannot change afterwards.
		/// </summary>
		public DataObjectErrorInfo(string fieldName, string errorText)
		{
			mFieldName = fieldName;
			mErrorText = errorText;
		}

		public string FieldName
		{
			get
			{
				return mFieldName;
			}
		}

		public string ErrorText
		{
			get
			{
				return mErrorText;
			}
		}
	}
}
