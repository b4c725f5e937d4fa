/*
 * Routed command that, when executed, only raises GoToListingState; the argument is ignored.
 */
using System;
using Symphony.Conductor.ViewModel;

namespace Symphony.Conductor.Commands
{
    public class ListingCommand : RoutedCommandBase
    {

        //Delegate
        public delegate void GoToListingStateEventHander();

        //Event
        public event GoToListingStateEventHander GoToListingState;

        //Constructor
        public ListingCommand(BaseViewModel vm)
            : base(vm)
        { }

        //Command Execution
        public override void Execute(object sender)
        {
            // Without subscribers the event is null, so this check makes execution a silent no-op.
            if (GoToListingState != null)
                GoToListingState();
        }
    }
}
