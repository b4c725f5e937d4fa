using System;
using System.Runtime.InteropServices;

namespace SymphonyDataExplorer.Model
{
    /// <summary>
    /// Model that represents an available data object and how to create an instance of it
    /// </summary>
    public class AvailableDataObject
    {
        /// <summary>
        /// Initializes a new AvailableDataObject
        /// </summary>
        /// <param name="name">Simple name for the data object type</param>
        /// <param name="objectType">Full type information for the data object type</param>
        public AvailableDataObject([In]string name, [In]System.Type objectType)
        {
            // Arguments are stored unchecked: a null or empty name and a null type are kept as
            // given, and both properties stay publicly settable afterwards.
            this.SimpleName = name;
            this.FullType = objectType;
        }

        /// <summary>
        /// Simple name for the data object type
        /// </summary>
        public string SimpleName { get; set; }
        /// <summary>
        /// Full type information for the data object type
        /// </summary>
        public System.Type FullType { get; set; }
    }
}
