using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Symphony.Core;
using Symphony.Conductor.Static;
using Symphony.Conductor.Framework;
using Symphony.Conductor.Model;
using Symphony.Conductor.Commands;

namespace Symphony.Conductor.ViewModel
{
    /// <summary>
    /// This tracks the parent control's visual states on a UIStateStack, raises events around every
    /// move, and raises PropertyChanged through a shared dispatcher.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public BaseViewModel()
        {
            DebugView.Write("BaseViewModel ctor:");
        }

        /// <summary>
        /// States and commands are defined at once here, so the control's visual state groups must
        /// already exist.
        /// </summary>
        public BaseViewModel(System.Windows.FrameworkElement control)
            : this()
        {
            DebugView.Write("BaseViewModel ctor: received control parameter");
            mParentControl = control;
            defineBaseStates();
            defineBaseCommands();
        }

        #region State Signalling / Navigation Block

        // Event Handler Declarations
        public delegate void BeforeNavigateStateEventHander(NavigateToStateEventArgs eArgs);
        public delegate void AfterNavigateStateEventHander(NavigateFromStateEventArgs eArgs);
        public delegate void StateCompleteEventHander();
        public delegate void StoryBoardCompleteEventHander();

        // Event Handler Decarations related to the state navigation
        private BeforeNavigateStateEventHander BeforeNavigateStateEvent;
        private AfterNavigateStateEventHander AfterNavigateStateEvent;
        private StoryBoardCompleteEventHander StoryBoardCompleteEvent;
        private InitialStateEventHander InitialStateEvent;

        public event BeforeNavigateStateEventHander BeforeNavigateState
        {
            // Synchronized accessors lock the instance, so handlers added or removed from several
            // threads are not lost.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { BeforeNavigateStateEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { BeforeNavigateStateEvent -= value; }
        }

        public event AfterNavigateStateEventHander AfterNavigateState
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { AfterNavigateStateEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { AfterNavigateStateEvent -= value; }
        }

        public event StoryBoardCompleteEventHander StoryBoardComplete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { StoryBoardCompleteEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { StoryBoardCompleteEvent -= value; }
        }

        // The UIStateStack Class tracks the visual state of the UIState key
        private UIStateStack mStateStack;

        // List of provided States - against the UIState control
        // These need to be kept in the order they were defined for the templateController - i.e the template contract.
        private List<VisualState> mStates;

        // Base state
        private VisualState mBaseState;

        // parent control the contains the controllers
        private FrameworkElement mParentControl;

        /// <summary>
        /// This returns false and raises no events when no state in mStates has this name; the
        /// first match wins. The Before event is raised before the stack moves and the After event
        /// after it.
        /// </summary>
        public bool MoveToState(string state)
        {
            bool rValue = false;

            DebugView.Write("BaseViewModel MoveToState: state required : " + state);

            // This needs defineBaseStates to have found a visual state group, since mStates is
            // only assigned there.
            foreach (var vState in mStates)
            {
                if (vState.Name == state)
                {
                    DebugView.Write("BaseViewModel MoveToState: Found state in state list");

                    // Do the navigation events
                    NavigateToStateEventArgs eArgs = null;
                    // The current name is captured before ToState, because the stack's current
                    // state changes once it moves.
                    eArgs = new NavigateToStateEventArgs(mStateStack.CurrentState.Name, vState.Name, NavigationStateReason.NewState);
                    DebugView.Write("BaseViewModel MoveToState: raise the before navigate from state : " + mStateStack.CurrentState.Name);

                    if (BeforeNavigateStateEvent != null)
                        BeforeNavigateStateEvent(eArgs);

                    // now do the state change...

                    DebugView.Write("BaseViewModel MoveToState: move to new state");
                    mStateStack.ToState(vState);

                    // signal the out navigate event
                    NavigateFromStateEventArgs sArgs = null;
                    // The After event pairs the new state with the name captured in eArgs before
                    // the move.
                    sArgs = new NavigateFromStateEventArgs(vState.Name, eArgs.CurrentStateName, NavigationStateReason.NewState);
                    DebugView.Write("BaseViewModel MoveToState: raise the after navigate from state : " + mStateStack.CurrentState.Name);

                    if (AfterNavigateStateEvent != null)
                        AfterNavigateStateEvent(sArgs);

                    rValue = true;
                    break;
                }
            }

            return rValue;
        }


        /// <summary>
        /// forceUpdate is not read. This overload moves state, then keeps the current thread's
        /// dispatcher processing until the queued Background-priority callback has run.
        /// </summary>
        public bool MoveToState(string state, bool forceUpdate)
        {
            System.Windows.Threading.DispatcherFrame frame = new System.Windows.Threading.DispatcherFrame();

            bool rValue = MoveToState(state);

            
            // A Background callback runs only after higher-priority work already queued, then ends
            // the nested frame.
            Dispatcher.CurrentDispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new System.Windows.Threading.DispatcherOperationCallback(delegate(object f)
                    {
                        ((System.Windows.Threading.DispatcherFrame)f).Continue = false;
                        return null; // return value not used
                    }), frame);
            // This runs a nested message loop here until the callback clears Continue.
            Dispatcher.PushFrame(frame);
            return rValue;
        }
        
        public void StateCompleted()
        {
            DebugView.Write("BaseViewModel StateCompleted: State Completed");
            backAState(NavigationStateReason.StateCompleted);
        }

        public void StateAborted()
        {
            DebugView.Write("BaseViewModel StateAborted: State Aborted");
            backAState(NavigationStateReason.StateCanceled);
        }

        /// <summary>
        /// Before uses the names from before Back. After is built from the stack once Back has run,
        /// so both of its names come from the new position.
        /// </summary>
        private void backAState(NavigationStateReason backMode)
        {
            DebugView.Write("BaseViewModel backAState: back a state from : " + mStateStack.CurrentState.Name);


            NavigateToStateEventArgs eArgs = null;
            eArgs = new NavigateToStateEventArgs(mStateStack.CurrentState.Name, mStateStack.PreviousState.Name, backMode);
            if (BeforeNavigateStateEvent != null)
                BeforeNavigateStateEvent(eArgs);

            // now do the state change...
            mStateStack.Back();

            DebugView.Write("BaseViewModel backAState: to new state : " + mStateStack.CurrentState.Name);
            NavigateFromStateEventArgs sArgs = null;
            sArgs = new NavigateFromStateEventArgs(mStateStack.CurrentState.Name, mStateStack.PreviousState.Name, backMode);
            if (AfterNavigateStateEvent != null)
                AfterNavigateStateEvent(sArgs);
        }

        // The current state
        public string CurrentStateName
        {
            get
            {
                return mStateStack.CurrentState.Name;
            }
        }
        #endregion

        #region Initialisation handshake
        // Something to track if the view is in it's initial state
        public event InitialStateEventHander InitialState
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { InitialStateEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { InitialStateEvent -= value; }
        }

        // used to raise the initial state event
        public void RaiseInitialState()
        {
            // InitViewModel runs before subscribers hear InitialState, so they see an initialised
            // model.
            InitViewModel();

            // raise event for anonymous subcribers (views / controllers...)
            if (InitialStateEvent != null)
                InitialStateEvent();

        }

        // override to provide code that will initialise the base view model in the OnInitalState Event
        public virtual void InitViewModel()
        {
            // do nothing, over write to init things.
        }

        // do the delegate for initilisation events
        public delegate void InitialStateEventHander();
        #endregion

        #region PropertyChanged Notifications

        // property changed notifications delegate and event to which objects can subscribe
        public event PropertyChangedEventHandler PropertyChanged;

        // utility function to raise we'll make the call on the windows thread
        // any overrides to this framework class MUST call this as part of the 
        // OnPropertyChange Notifications...
        protected void RaisePropertyChanged(string name)
        {
            // The event is raised via ThreadSafe.BaseUIDispatcher, so handlers run on that
            // dispatcher's thread. The returned task is discarded, so the event may fire after
            // this method returns.
            Symphony.Conductor.Static.ThreadSafe.BaseUIDispatcher.Dispatch(() => { doRaisePropertyChanged(name); } );
        }

        private void doRaisePropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        public bool IsBaseState
        {
            // This requires the state stack built by defineBaseStates.
            get { return mStateStack.IsBaseState; }
        }

        /// <summary>
        /// The Before event names the previous state as target, although the stack returns to base;
        /// After reports NewState.
        /// </summary>
        public void RestoreBaseState()
        {
            DebugView.Write("BaseViewModel backAState: back a state from : " + mStateStack.CurrentState.Name);


            NavigateToStateEventArgs eArgs = null;
            eArgs = new NavigateToStateEventArgs(mStateStack.CurrentState.Name, mStateStack.PreviousState.Name, NavigationStateReason.StateCanceled);
            if (BeforeNavigateStateEvent != null)
                BeforeNavigateStateEvent(eArgs);

            // now do the state change...
            mStateStack.BackToBase();

            DebugView.Write("BaseViewModel backAState: to new state : " + mStateStack.CurrentState.Name);
            NavigateFromStateEventArgs sArgs = null;
            sArgs = new NavigateFromStateEventArgs(mStateStack.CurrentState.Name, mStateStack.PreviousState.Name, NavigationStateReason.NewState);
            if (AfterNavigateStateEvent != null)
                AfterNavigateStateEvent(sArgs);
        }

        // parent control that contains this base view model
        public System.Windows.FrameworkElement ParentView
        {
            get
            {
                return mParentControl;
            }
        }

        /// <summary>
        /// This can rebind to another control. Commands are created only while mQuitState is null,
        /// so existing command objects stay bound.
        /// </summary>
        public void BindViewStates(System.Windows.FrameworkElement control)
        {
            mParentControl = control;
            defineBaseStates();
            if (mQuitState == null)
                defineBaseCommands();
        }

        #region Base States

        // function to define the base states, must be called AFTER the UI has been initialised
        private void defineBaseStates()
        {
            try
            {
                DebugView.Write("BaseViewModel defineBaseStates: sort out the visual states...");

                // Only the first group is used, and its first state becomes the base state. With
                // no groups, mStates and mStateStack keep their earlier values.
                IList vSGroups = VisualStateManager.GetVisualStateGroups(mParentControl);
                if (vSGroups.Count == 0)
                {
                    vSGroups = null;
                }
                else
                {
                    VisualStateGroup vSGroup = (VisualStateGroup)vSGroups[0];

                    IList vStates = vSGroup.States;
                    mBaseState = (VisualState)vStates[0];

                    // add handlers...
                    if (mBaseState.Storyboard != null)
                        mBaseState.Storyboard.Completed += new EventHandler(storyboardCompleted_event);

                    // now define all state transitions
                    mStateStack = new UIStateStack();

                    // define the base state
                    mStateStack.Base(mParentControl, mBaseState);

                    // now create the states based off the state names in the visual state.
                    // these should then align with the view...

                    mStates = new List<VisualState>();
                    foreach (VisualState state in vStates)
                    {
                        mStates.Add(state);
                        // add event handler to each other state that has a storyboard (the base state has its handler)
                        if (state != mBaseState && state.Storyboard != null)
                            state.Storyboard.Completed += new EventHandler(storyboardCompleted_event);
                    }

                    // The stack starts at base, and After is raised with base as both names so
                    // subscribers see the initial state.
                    mStateStack.BackToBase();
                    // signal the out navigate event
                    NavigateFromStateEventArgs sArgs = null;
                    sArgs = new NavigateFromStateEventArgs(mBaseState.Name, mBaseState.Name, NavigationStateReason.NewState);
                    if (AfterNavigateStateEvent != null)
                        AfterNavigateStateEvent(sArgs);
                }
            }
            catch(Exception Ex)
            {
                // A bare throw rethrows with the original stack trace.
                throw;
            }
        }

        // called when a stroyboard completes
        // just raise an event that tell's them that the animation has completed
        private void storyboardCompleted_event(object sender, EventArgs eArgs)
        {
            DebugView.Write("BaseViewModel storyboardCompleted_event : raise an event that tell them the animation has completed");
            if (StoryBoardCompleteEvent != null)
                StoryBoardCompleteEvent();
        }

        #endregion

# region Base Commands

        /// <summary>
        /// A null mQuitState is what tells BindViewStates that the commands are still to be
        /// created.
        /// </summary>
        private QuitStateCommand mQuitState;  // Create a command object to return to the base state.
        private NavigateStateCommand mNavigateState;  // Create a command object to navigate to another state in the base state.

        #region Public Properties
        /// <summary>
        /// this will take the view back to base state when cancel is pressed.
        /// </summary>
        public QuitStateCommand QuitState
        {
          get { return this.mQuitState; }

          set { this.mQuitState = value; }
        }

        /// <summary>
        /// this will navigate to a recently defined state.
        /// </summary>
        public NavigateStateCommand NavigateState
        {
            get { return this.mNavigateState; }

            set { this.mNavigateState = value; }
        }



        #endregion 
      /// <summary>
      /// Each call replaces both command objects.
      /// </summary>
      private void defineBaseCommands()
        {
          mQuitState = new QuitStateCommand(this);
          mNavigateState = new NavigateStateCommand(this);
        }

#endregion

        #region "Inter process messaging"

        // multicast delegate that broadcasts a message to whom so ever is listening
        public delegate void MessageAndRespondEventHandler(ref MessageDetails message);

        // the event representing the delegate definition...
        private MessageAndRespondEventHandler MessageAndRespondEvent;

        /// <summary>
        /// Event that occurs when a child viewmodel (usually) wants to broadcast a message and receive a replay
        /// </summary>
        public event MessageAndRespondEventHandler MessageAndRespond
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { MessageAndRespondEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { MessageAndRespondEvent -= value; }
        }

        /// <summary>
        /// Method to call when you want to raise an inter process message and receive the respon
        /// </summary>
        /// <param name="messageText"></param>
        /// <param name="messageType"></param>
        /// <returns></returns>
        public MessageResponse RaiseMessageAndRespond(string messageText, MessageRequest messageType)
        {
          // The message is passed by ref so each handler in turn can set Response. The caller gets
          // what the last handler left, or the constructor's value when there are no subscribers.
          MessageDetails msg = new MessageDetails(messageType, messageText);
          if (MessageAndRespondEvent != null)
            MessageAndRespondEvent(ref msg);

          return msg.Response;
        }

        #endregion

        #region Topkit Menu Signalling

        // multicast delegate that broadcasts a message to whom so ever is listening
        public delegate void TKMenuSignalEventHandler(object sender, string menuName);

        // the event representing the delegate definition...
        private TKMenuSignalEventHandler TKMenuSignalEvent;

        /// <summary>
        /// This signal occurs when a viewmodel wants to signal that a menu in the TopKit shell has been selected.
        /// e.g.
        /// when user presses tab on the base view, we want to signal the shell for the tab menu to be displayed in topkit.
        /// </summary>
        public event TKMenuSignalEventHandler TKMenuSignal
        {
          [MethodImpl(MethodImplOptions.Synchronized)]
          add { TKMenuSignalEvent += value; }
          [MethodImpl(MethodImplOptions.Synchronized)]
          remove { TKMenuSignalEvent -= value; }
        }

        public void RaiseTKMenuSignal(string menuName)
        {
          // menuName must not be null whenever there are subscribers, since it is upper-cased
          // before the call.
          if (TKMenuSignalEvent != null)
            TKMenuSignalEvent(this, menuName.ToUpper());    // it's in uppercase because the menu signal has to be in uppercase
        }

        public void TKMenuSignalHandler(object sender, string param)
        {
          // we are going to to raise the signal that we receive from the control to our consumers..
          TKMenuSignalEventHandler localEvent = TKMenuSignalEvent;
          // localEvent is a snapshot, so an unsubscribe between the check and the call cannot
          // leave it null.
          if (localEvent != null)
            localEvent(this, param.ToUpper());    // it's in uppercase because the menu signal has to be in uppercase
        }

        #endregion
    }
}
