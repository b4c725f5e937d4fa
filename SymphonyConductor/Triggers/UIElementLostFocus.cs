using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interactivity;
using Symphony.Conductor.Model;

namespace Symphony.Conductor.Triggers
{
    /// <summary>General UIElement lost focus trigger</summary>
    public class UIElementLostFocus : TriggerAction<FrameworkElement>
    {
        // Using a DependencyProperty as the backing store for DataObject. This enables animation, styling, binding, etc...
        /// <summary>
        /// Using a DependencyProperty as the backing store for DataObject. 
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static DependencyProperty DataObjectProperty =
            DependencyProperty.Register("DataObject", typeof(DataObjectBase), typeof(UIElementLostFocus), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for FieldName. This enables animation, styling, binding, etc...
        /// <summary>
        /// Using a DependencyProperty as the backing store for FieldName. 
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static DependencyProperty FieldNameProperty =
            DependencyProperty.Register("FieldName", typeof(string), typeof(UIElementLostFocus), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for ValidateOnHost. This enables animation, styling, binding, etc...
        /// <summary>
        /// Using a DependencyProperty as the backing store for ValidateOnHost. 
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static DependencyProperty ValidateOnHostProperty =
            DependencyProperty.Register("ValidateOnHost", typeof(bool), typeof(UIElementLostFocus), new PropertyMetadata(false));

        /// <summary>Gets or sets the DataObject dependency property</summary>
        public DataObjectBase DataObject
        {
            get
            {
                // The default is null, and Invoke checks for that before using the object.
                return ((DataObjectBase)this.GetValue(DataObjectProperty));
            }

            [param: In]
            set
            {
                // This is the object that receives the lost-focus notification in Invoke.
                this.SetValue(DataObjectProperty, value);
            }
        }

        /// <summary>Gets or sets the FieldName dependency property</summary>
        public string FieldName
        {
            get
            {
                // The default is null, and a null name is passed on to RaiseFieldLostFocus as it
                // is.
                return ((string)this.GetValue(FieldNameProperty));
            }

            [param: In]
            set
            {
                this.SetValue(FieldNameProperty, value);
            }
        }

        /// <summary>Gets or sets the ValidateOnHost dependency property</summary>
        public bool ValidateOnHost
        { 
            get 
            { 
                // The default is registered as false, so the unboxing cast never meets a null.
                return ((bool)this.GetValue(ValidateOnHostProperty)); 
            }

            [param: In]
            set
            { 
                this.SetValue(ValidateOnHostProperty, value); 
            }
        }

        /// <summary>Invoke method - Called when the trigger is invoked</summary>
        /// <param name="parameter">Event args object or whatever is required</param>
        /// <seealso cref="System.Windows.Interactivity.TriggerAction"/>
        protected override void Invoke(
            [In] object parameter)
        {
            var me = this;

            // With no DataObject bound there is nothing to notify, so the trigger does nothing.
            if (me.DataObject != null)
            {
                // FieldName may still be null here. It is passed unchecked, together with the
                // ValidateOnHost flag.
                me.DataObject.RaiseFieldLostFocus(me.FieldName, me.ValidateOnHost);
            }
        }
    }
}
