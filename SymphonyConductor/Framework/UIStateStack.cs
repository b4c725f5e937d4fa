using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Symphony.Core;
using Synergex.SynergyDE;

namespace Symphony.Conductor.Framework
{
    /// <summary>
    /// Manages the application state for a GUI.
    /// </summary>
    public class UIStateStack
    {
        #region Private Variables
        // The element whose visual states are managed.
        private FrameworkElement mElement;

        // A Stack of previous states.
        private List<VisualState> mStatesStack;

        // The current state.
        private VisualState mCurrentState;
        /// <summary>
        /// This moves with mCurrentState on every transition. It holds the base state until the
        /// first ToState.
        /// </summary>
        private VisualState mPreviousState;

        // The base state.
        private VisualState mBaseState;
        
        #endregion

        #region Constructors

        /// <summary>Class constructor</summary>
        public UIStateStack()
        {
            DebugView.Write("UIStateStack base constructor");
            mStatesStack = new List<VisualState>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The current state of the application.
        /// </summary>
        public VisualState CurrentState
        {
            get 
            {
                // Base must be called first. Until then mCurrentState is null and reading Name
                // throws.
                DebugView.Write("UIStateStack return current state  : " + mCurrentState.Name);
                return (mCurrentState);
            }
        }

        /// <summary>
        /// The state of the application prior to the current state.
        /// </summary>
        public VisualState PreviousState
        {
            get
            {
                // mPreviousState is also null until Base has been called.
                DebugView.Write("UIStateStack return previous state  : " + mPreviousState.Name);
                return (mPreviousState);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>Set the control and base state immediately</summary>
        /// <param name="control">Control we are working with</param>
        /// <param name="baseState">Base state</param>
        public void Base(
            [In] FrameworkElement control,
            [In] VisualState baseState)
        {
            DebugView.Write("UIStateStack setting base state values");
            DebugView.Write("UIStateStack setting base state, Control = " + control.Name);
            mElement = control;
            DebugView.Write("UIStateStack setting base state, NewState = " + baseState.Name);
            // Current, previous and base all start as the same state. The stack is left as it is.
            mCurrentState = baseState;
            mBaseState = baseState;
            mPreviousState = baseState;
            DebugView.Write("UIStateStack moving to new state = " + mCurrentState.Name);
            VisualStateManager.GoToElementState(control, mCurrentState.Name, true);
        }

        /// <summary>Change visual state</summary>
        /// <param name="newState">New state required</param>
        /// <returns>VisualState for the new state</returns>
        public VisualState ToState(
            [In] VisualState newState)
        {
            DebugView.Write("UIStateStack ToState, current state = " + mCurrentState.Name);
            // The state being left is pushed so that Back can return to it. Each ToState call adds
            // one entry.
            mStatesStack.Add(mCurrentState);
            mPreviousState = mCurrentState;
            mCurrentState = newState;
            DebugView.Write("UIStateStack ToState, new state = " + mCurrentState.Name);
            // Transitions use the element stored by Base, so Base must run before ToState or Back.
            VisualStateManager.GoToElementState(mElement, mCurrentState.Name, true);
            return (newState);
        }
        
        /// <summary>
        /// Return to the last state.
        /// </summary>
        public void Back()
        {
            DebugView.Write("UIStateStack Back");
            int numStates = mStatesStack.Count;
            // With an empty stack Back does nothing, and current and previous stay unchanged.
            if (numStates > 0)
            {
                DebugView.Write("UIStateStack Back, from state = " + mCurrentState.Name);
                // PreviousState becomes the state just left, not the entry below it on the stack.
                mPreviousState = mCurrentState;
                mCurrentState = mStatesStack[numStates - 1];
                mStatesStack.RemoveAt(numStates - 1);
                DebugView.Write("UIStateStack Back, to state = " + mCurrentState.Name);
                VisualStateManager.GoToElementState(mElement, mCurrentState.Name, true);
            }
        }

        /// <summary>
        /// Back to the base state, no matter how many screens we have traversed.
        /// </summary>
        public void BackToBase()
        {
            DebugView.Write("UIStateStack Back tpo base state");
            
            int numStates;
            // Each Back pops one entry and runs its transition, so every intermediate visual state
            // is entered on the way down.
            while ((numStates = mStatesStack.Count) > 0)
            {
                DebugView.Write("UIStateStack Back, popping the next state off the stack");
                Back();
            }
        }

        public bool IsBaseState 
        { 
            get
            {
                DebugView.Write(("Stack count = " + SysRoutines.f_string(mStatesStack.Count)).ToString());
                // This tests only the stack count, not which state is current. It is true whenever
                // nothing is left to pop.
                return ((mStatesStack.Count == 0 ? true : false));
            }
        }
    }
    #endregion  // Public Methods
}
