// Stand-in for System.Windows.Interactivity (the Blend behaviours assembly), which no registry serves.
// Compile-only: it holds just what the Symphony Conductor triggers use; WPF does not run here.
namespace System.Windows.Interactivity
{
    /// <summary>An action that a trigger invokes on an element of type T</summary>
    public abstract class TriggerAction<T> : DependencyObject
        where T : DependencyObject
    {
        /// <summary>Called when the trigger is invoked</summary>
        /// <param name="parameter">Event args object or whatever is required</param>
        protected abstract void Invoke(object parameter);
    }
}
