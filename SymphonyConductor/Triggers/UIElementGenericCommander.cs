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
                var me = this;
                return ((GenericCommand)me.GetValue(CommandProperty));
            }

            [param: In]
            set
            {
                var me = this;
                me.SetValue(CommandProperty, value);
            }
        }

        /// <summary>Gets or sets the CommandParameter dependency property</summary>
        public string CommandParameter
        {
            get 
            {
                var me = this;
                return ((string)me.GetValue(CommandParameterProperty));
            }

            [param: In]
            set
            {
                var me = this;
                me.SetValue(CommandParameterProperty, value);
            }
        }

        /// <summary>Gets or sets the HostDataContext dependency property</summary>
        public object HostDataContext
        {
            get 
            {
                var me = this;
                return (me.GetValue(HostDataContextProperty));
            }

            [param: In]
            set
            {
                var me = this;
                me.SetValue(HostDataContextProperty, value);
            }
        }
    }
}
