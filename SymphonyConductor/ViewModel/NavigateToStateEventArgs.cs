/*
 * Immutable description of a state transition: the state being left, the state being entered and
 * the reason for moving, all set once in the constructor.
 */
namespace Symphony.Conductor.ViewModel
{
    public class NavigateToStateEventArgs
    {
        private string mCurrentStateName;
        private string mNewStateName;
        private NavigationStateReason mNavigationMode;

        /// <summary>
        /// Argument order matters: cState is the current state and nState the target; swapping them
        /// reverses the reported direction.
        /// </summary>
        public NavigateToStateEventArgs(string cState, string nState, NavigationStateReason moveMode)
        {
            mCurrentStateName = cState;
            mNewStateName = nState;
            mNavigationMode = moveMode;
        }

        public string CurrentStateName
        {
            get
            {
                return mCurrentStateName;
            }
        }

        public string NewStateName
        {
            get
            {
                return mNewStateName;
            }
        }

        public NavigationStateReason NavigationMode
        {
            get
            {
                return mNavigationMode;
            }
        }
    }
}
