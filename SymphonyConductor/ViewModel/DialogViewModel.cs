using Symphony.Conductor.Framework;
using Symphony.Conductor.Commands;  

namespace Symphony.Conductor.ViewModel
{
	/// <summary>
	/// DialogViewModel drives the UI for the DialogView.
	/// This exposes two Yes/No commands that will be raised by associated buttons.
	/// </summary>
	public class DialogViewModel : BaseViewModel
	{
		#region Data
		GenericCommand mYes;
		GenericCommand mNo;
		#endregion
		
		#region Constructors

		/// <summary>
		/// Both commands are created here, so Yes and No are non-null unless a caller assigns null
		/// through the setters.
		/// </summary>
		public DialogViewModel()
			: base()
		{
            mYes = new GenericCommand("Yes");
            mNo = new GenericCommand("No");
		}

		#endregion

		#region Properties
		  

        /// <summary>
        /// Assigning a new command raises no change notification from this class, so bindings made
        /// earlier keep the old one.
        /// </summary>
        public GenericCommand Yes
        {
            get { return mYes; }
            set { mYes = value; }
        }

        public GenericCommand No
        {
            get { return mNo; }
            set { mNo = value; }
        }

		#endregion
		
	}

}
