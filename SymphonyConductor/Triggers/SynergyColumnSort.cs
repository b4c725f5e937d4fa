namespace Symphony.Conductor.Triggers
{
    using Symphony.Conductor.Framework;
    using Symphony.Conductor.Model;
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>Methods/actions to do column sorting</summary>
    public class SynergyColumnSort : IComparer
    {
        private string mColumnName;
        private SynergySortOrder mSortDir;

        /// <summary>Initializes an instance of the SynergyColumnSort class</summary>
        /// <param name="sortDir">Sort direction</param>
        /// <param name="column">Column to sort on</param>
        public SynergyColumnSort(
            [In] SynergySortOrder sortDir,
            [In] DataGridBoundColumn column)
        {
            // The column binding must be a Binding with a path; a MultiBinding fails the cast, and
            // a null binding throws on Path.
            Binding db = (Binding)column.Binding;
            mColumnName = db.Path.Path;
            mSortDir = sortDir;
        }

        /// <summary>Initializes an instance of the SynergyColumnSort class</summary>
        /// <param name="sortDir">Sort direction</param>
        /// <param name="column">Column to sort on</param>
        public SynergyColumnSort(
            [In] SynergySortOrder sortDir,
            [In] DataGridComboBoxColumn column)
        {
            // Same rule as above, applied to the selected value binding.
            Binding db = (Binding)column.SelectedValueBinding;
            mColumnName = db.Path.Path;
            mSortDir = sortDir;
        }

        /// <summary>Initializes an instance of the SynergyColumnSort class</summary>
        /// <param name="sortDir">Sort direction</param>
        /// <param name="column">Column to sort on</param>
        public SynergyColumnSort(
            [In] SynergySortOrder sortDir,
            [In] DataGridTemplateColumn column)
        {
            // A template column has no binding to read, so its SortMemberPath is used as the
            // column name.
            mColumnName = column.SortMemberPath;
            mSortDir = sortDir;
        }

        /// <summary>Compares two objects</summary>
        /// <param name="obj1">Object 1 to compare</param>
        /// <param name="obj2">Object 2 to compare</param>
        /// <returns>Comparison result</returns>
        public int Compare(
            [In] object obj1,
            [In] object obj2)
        {
            // Both comparisons run on obj1's instance, so obj1 must be a non-null DataObjectBase
            // or this throws.
            int result = ((DataObjectBase)obj1).CompareObjects(obj1, obj2, mColumnName, mSortDir);
            // A result of -2 from CompareObjects sends the pair to CustomCompareObjects; any other
            // value is returned unchanged.
            if (result == -2)
            {
                result = ((DataObjectBase)obj1).CustomCompareObjects(obj1, obj2, mColumnName, mSortDir);
            }

            return result;
        }
    }
}
