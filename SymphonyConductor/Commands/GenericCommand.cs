using System;
using System.Runtime.InteropServices;

namespace Symphony.Conductor.Commands
{
    /// <summary>
    /// A named command, not tied to a view model, that raises CommandExecuted when executed
    /// </summary>
    public class GenericCommand : RoutedCommandBase
    {
        public delegate void CommandExecutedEventHander(object sender, string param);

        public event CommandExecutedEventHander CommandExecuted;

        private string mName;

        public GenericCommand([In] string name)
            : base(null)
        {
            this.mName = name;
        }

        public GenericCommand([In] string name, [In] CommandExecutedEventHander commandExecuted)
            : this(name)
        {
            this.CommandExecuted += commandExecuted;
        }

        public string Name
        {
            get { return this.mName; }
        }

        /// <summary>
        /// Implementation of the Execute method on ICommand, raises CommandExecuted with the parameter
        /// </summary>
        public override void Execute([In] Object sender)
        {
            // A local copy, so a handler removed between the null check and the call cannot cause
            // a null call.
            CommandExecutedEventHander handler = this.CommandExecuted;
            if (handler != null)
            {
                // The parameter is passed on as text; a null parameter gives a null string.
                handler(this, sender?.ToString());
            }
        }
    }
}
