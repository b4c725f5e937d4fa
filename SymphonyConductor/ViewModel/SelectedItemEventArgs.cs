/*
 * Carries the index and data object of a selected item as read-only values, both fixed by the
 * constructor.
 */
using Symphony.Conductor.Model;

namespace Symphony.Conductor.ViewModel
{
    public class SelectedItemEventArgs
    {
        private int mSelectedIndex;
        private DataObjectBase mSelectedItem;

        /// <summary>
        /// Both values are stored as given. A null item or any index value is accepted.
        /// </summary>
        public SelectedItemEventArgs(int index, DataObjectBase item)
        {
            mSelectedIndex = index;
            mSelectedItem = item;
        }

        public int SelectedIndex
        {
            get
            {
                return mSelectedIndex;
            }
        }

        public DataObjectBase SelectedItem
        {
            get
            {
                return mSelectedItem;
            }
        }
    }
}
