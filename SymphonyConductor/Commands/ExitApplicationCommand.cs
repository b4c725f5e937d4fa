/*
 * Executing the command raises GoToExitState with the data object's modified flag, so subscribers
 * decide how to exit and whether to confirm. With no subscribers, Execute does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using Symphony.Conductor.ViewModel;
using Symphony.Conductor.Model;

namespace Symphony.Conductor.Commands
{
  public class ExitApplicationCommand : RoutedCommandBase
  {
    private DataObjectBase mData;  // reference to the data object so we can interogate the modified flag..
    public delegate void GoToExitStateEventHander(bool displayConfirmation);

    private GoToExitStateEventHander GoToExitStateEvent;

    public event GoToExitStateEventHander GoToExitState
    {
      // Synchronized accessors lock on this instance, so concurrent subscribe and unsubscribe
      // calls cannot lose a handler.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { GoToExitStateEvent += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { GoToExitStateEvent -= value; }
    }

    public ExitApplicationCommand(BaseViewModel viewModel, DataObjectBase dataObject)
      : base(viewModel)
    {
      this.mData = dataObject;
    }
    
    public override void Execute(object sender)
    {
      // IsDataModified is passed as displayConfirmation, so modified data requests a confirmation.
      if (GoToExitStateEvent != null)
        GoToExitStateEvent(mData.IsDataModified);
    }

  }
}
