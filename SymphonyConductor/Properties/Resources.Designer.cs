namespace Symphony.Conductor.Properties
{
	using System.Runtime.InteropServices;

	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
		private static System.Resources.ResourceManager resourceMan;
		private static System.Globalization.CultureInfo resourceCulture;

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Symphony.Conductor.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			[param: In()]
			set
			{
				resourceCulture = value;
			}
		}

		internal static string DATERR
		{
			get
			{
				return ResourceManager.GetString("DATERR", resourceCulture);
			}
		}

		internal static string FileIODuplicateKey
		{
			get
			{
				return ResourceManager.GetString("FileIODuplicateKey", resourceCulture);
			}
		}

		internal static string FileIOEndOfFile
		{
			get
			{
				return ResourceManager.GetString("FileIOEndOfFile", resourceCulture);
			}
		}

		internal static string FileIONoRecordLocked
		{
			get
			{
				return ResourceManager.GetString("FileIONoRecordLocked", resourceCulture);
			}
		}

		internal static string FileIORecordLocked
		{
			get
			{
				return ResourceManager.GetString("FileIORecordLocked", resourceCulture);
			}
		}

		internal static string FileIORecordNotFound
		{
			get
			{
				return ResourceManager.GetString("FileIORecordNotFound", resourceCulture);
			}
		}

		internal static string FileIOUnknownError
		{
			get
			{
				return ResourceManager.GetString("FileIOUnknownError", resourceCulture);
			}
		}

		internal static string LSTERR
		{
			get
			{
				return ResourceManager.GetString("LSTERR", resourceCulture);
			}
		}

		internal static string NEGERR
		{
			get
			{
				return ResourceManager.GetString("NEGERR", resourceCulture);
			}
		}

		internal static string NEGOERR
		{
			get
			{
				return ResourceManager.GetString("NEGOERR", resourceCulture);
			}
		}

		internal static string OVFERR
		{
			get
			{
				return ResourceManager.GetString("OVFERR", resourceCulture);
			}
		}

		internal static string REQERR
		{
			get
			{
				return ResourceManager.GetString("REQERR", resourceCulture);
			}
		}

		internal static string RNGERR
		{
			get
			{
				return ResourceManager.GetString("RNGERR", resourceCulture);
			}
		}

		internal static string TIMERR
		{
			get
			{
				return ResourceManager.GetString("TIMERR", resourceCulture);
			}
		}

		internal static string VALERR
		{
			get
			{
				return ResourceManager.GetString("VALERR", resourceCulture);
			}
		}
	}
}
