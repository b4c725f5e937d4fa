namespace Symphony.Conductor.Triggers
{
    using Symphony.Conductor.Commands;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interactivity;

    /// <summary>Trigger to do generic commands</summary>
    public partial class UIElementGenericCommander : TriggerAction<FrameworkElement>
    {
        // Using a DependencyProperty as the backing store for Command. This enables animation, styling, binding, etc...
        /// <summary>
        /// Using a DependencyProperty as the backing store for Command. 
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(GenericCommand), typeof(UIElementGenericCommander), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for CommandParameter. This enables animation, styling, binding, etc...
        /// <summary>
        /// Using a DependencyProperty as the backing store for CommandParameter. 
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(string), typeof(UIElementGenericCommander), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for HostDataContext. This enables animation, styling, binding, etc...
        /// <summary>
        /// Using a DependencyProperty as the backing store for HostDataContext. 
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static DependencyProperty HostDataContextProperty =
            DependencyProperty.Register("HostDataContext", typeof(object), typeof(UIElementGenericCommander), new PropertyMetadata(null));

        /// <summary>Gets or sets the Command dependency property</summary>
        public GenericCommand Command
        {
            get
            {
                // The property is registered as GenericCommand with a null default, so an unbound
                // trigger returns null here.
                return ((GenericCommand)this.GetValue(CommandProperty));
            }

            [param: In]
            set
            {
                // This sets a local value, which takes precedence over a value coming from a
                // style.
                this.SetValue(CommandProperty, value);
            }
        }

        /// <summary>Gets or sets the CommandParameter dependency property</summary>
        public string CommandParameter
        {
            get 
            {
                // The property is registered as string with a null default, and Invoke passes that
                // null unchanged to CanExecute and Execute.
                return ((string)this.GetValue(CommandParameterProperty));
            }

            [param: In]
            set
            {
                // Only strings can be stored, because the registered type is string.
                this.SetValue(CommandParameterProperty, value);
            }
        }

        /// <summary>Gets or sets the HostDataContext dependency property</summary>
        public object HostDataContext
        {
            get 
            {
                // No cast is needed, since the property is registered with type object.
                return (this.GetValue(HostDataContextProperty));
            }

            [param: In]
            set
            {
                // Any value is accepted, because the registered type is object.
                this.SetValue(HostDataContextProperty, value);
            }
        }
    }
}
