/*
 * Mutable event data for a search load, holding the load type and a count that both remain
 * settable by handlers.
 */
namespace Symphony.Conductor.ViewModel
{
    public class SearchLoadEventArgs
    {
        private SearchLoadType mLoadType;
        private int mCount;

        public SearchLoadEventArgs(SearchLoadType loadType)
        {
            mLoadType = loadType;
            // Count starts at zero; callers set it after construction.
            mCount = 0;
        }

        public SearchLoadType LoadType
        {
            get
            {
                return mLoadType;
            }
            set
            {
                mLoadType = value;
            }
        }

        public int Count
        {
            get
            {
                return mCount;
            }
            set
            {
                mCount = value;
            }
        }
    }
}
