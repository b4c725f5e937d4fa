/*
 * Routed command whose execution reports the current state as aborted to the owning view model,
 * ignoring its argument.
 */
using System;
using Symphony.Conductor.ViewModel;
using System.Windows;

namespace Symphony.Conductor.Commands
{
    public class QuitStateCommand : RoutedCommandBase
    {
        //Delegate
        public delegate void GoToQuitStateEventHander();

        //Event
        public event GoToQuitStateEventHander GoToQuitState; 

        //Constructor
        public QuitStateCommand(BaseViewModel viewModel)
            :base(viewModel)
        { }

        //CommandExecution
        public override void Execute(object sender)
        {
            // Works with any view model, since StateAborted is a base member.
            mVM.StateAborted();
        }
    }
}
