/*
 * View model for a dialog that exposes style, message, title and icon for binding and turns the
 * button pressed into a DialogResult. Each property setter raises a change notification under its
 * own name. The dialog command is created lazily on first read and wired to commandDone, which
 * maps the command's string parameter to a result and raises DialogProcessed.
 */
using Symphony.Conductor.Commands;
using System.Windows;

namespace Symphony.Conductor.ViewModel
{
    public class DialogControlViewModel:BaseViewModel
    {
        #region PrivateFields
        private DialogStyle mStyle;
        private string mMessage;
        private string mTitle;
        private DialogIcon mIcon;
        /// <summary>
        /// Created on first read of DialogCommand, so the same instance and handler serve every
        /// later binding.
        /// </summary>
        private GenericCommand mDialogCommand;

        #endregion
        #region DialogProcessedHandler
        public delegate void DialogProcessedEventHandler(DialogResult result);

        public event DialogProcessedEventHandler DialogProcessed;
        #endregion
        #region Constructors
        public DialogControlViewModel(FrameworkElement sender)
            :base(sender)
        {
            // Defaults: an OK-style dialog with an exclamation icon until the Style and Icon
            // setters change them.
            mStyle = DialogStyle.OK;
            mIcon = DialogIcon.Exclamation;
        }
        #endregion
        #region Properties
        public DialogStyle Style
        {
            get{ 
                return mStyle;
            }

            set
            {
                mStyle = value;
                // The name passed must match the bound property name, otherwise the view is not
                // refreshed.
                this.RaisePropertyChanged("Style");
            }
        }

        public string Message
        {
            get
            {
                return mMessage;
            }

            set 
            {
                mMessage = value;
                this.RaisePropertyChanged("Message");
            }
        }

        public string Title
        {
            get
            {
                return mTitle;
            }

            set 
            {
                mTitle = value;
                this.RaisePropertyChanged("Title");
            }
        }

        public DialogIcon Icon
        {
            get
            {
                return mIcon;
            }

            set 
            {
                mIcon = value;
                this.RaisePropertyChanged("Icon");
            }
        }

        public GenericCommand DialogCommand
        {
            get
            {
                //If the GenericCommand doesn't exit, instantiate it.
                if (mDialogCommand == null)
                {
                    // The handler is attached only here, so reads after the first reuse the
                    // command without subscribing again.
                    mDialogCommand = new GenericCommand("CMD");
                    mDialogCommand.CommandExecuted += new GenericCommand.CommandExecutedEventHander(commandDone);
                }

                return mDialogCommand;
            }
        }
        #endregion
        #region Private methods
        /*
         *commandDone
         *simulation private event processor
         */
        private void commandDone(object sender, string param)
        {
            // Unmatched parameters keep this default, so for example "ok" in lower case or a null
            // parameter still raises DialogProcessed with default(DialogResult).
            DialogResult dialogResult = default(DialogResult);

            if (param == "OK")
            {
                dialogResult = DialogResult.OK;
            }
            else if (param == "YES")
            {
                dialogResult = DialogResult.Yes;
            }
            else if (param == "NO")
            {
                dialogResult = DialogResult.No;
            }
            else if (param == "CANCEL")
            {
                dialogResult = DialogResult.Cancel;
            }
            else if (param == "RETRY")
            {
                dialogResult = DialogResult.Retry;
            }
            
            // Raised even when no match was found; nothing is raised when there are no
            // subscribers.
            if (DialogProcessed !=null)DialogProcessed(dialogResult);
        }
        #endregion
    }
}
