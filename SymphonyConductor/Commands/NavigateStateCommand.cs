/*
 * Routed command that moves the owning view model to the state named by its parameter.
 */
using System;
using Symphony.Conductor.ViewModel;
using System.Windows;

namespace Symphony.Conductor.Commands
{
    public class NavigateStateCommand : RoutedCommandBase
    {
        public NavigateStateCommand(BaseViewModel viewModel)
            : base(viewModel)
        { }

        public override void Execute(object parameter)
        {
            // Null throws; other values use their ToString text as the state name.
            if (parameter == null)
            {
                throw (new Exception("No navigation state name parameter defined for the command"));
            }

            mVM.MoveToState(parameter.ToString());
        }
    }
}
