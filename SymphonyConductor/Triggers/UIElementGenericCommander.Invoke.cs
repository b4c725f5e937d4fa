namespace Symphony.Conductor.Triggers
{
    using System.Runtime.InteropServices;

    /// <summary>Trigger to do generic commands</summary>
    public partial class UIElementGenericCommander
    {
        /// <summary>Invoke method - Called when the trigger is invoked</summary>
        /// <param name="parameter">Event args object or whatever is required</param>
        /// <seealso cref="System.Windows.Interactivity.TriggerAction"/>
        protected override void Invoke(
            [In] object parameter)
        {
            var me = this;

            // A null Command makes the trigger do nothing. CanExecute is checked first, so a bound
            // command that is currently disabled is never executed.
            if (me.Command != null && me.Command.CanExecute(me.CommandParameter))
            {
                me.Command.Execute(me.CommandParameter);
            }
        }
    }
}
