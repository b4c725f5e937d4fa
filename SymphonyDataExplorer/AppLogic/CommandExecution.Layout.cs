/*
 * Reflects over the data object assembly to list the concrete DataObjectBase types that can be
 * created without arguments. It also declares fixed-size byte layouts whose initial images
 * RecordImage.Create builds from layout strings.
 */
using Symphony.Conductor.Model;
using Symphony.Harmony;
using SymphonyDataExplorer.Model;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SymphonyDataExplorer.AppLogic
{
    public partial class CommandExecution
    {
        /// <summary>
        /// Lists the data object types of the data object assembly
        /// </summary>
        /// <returns>Public data object types with a parameterless constructor</returns>
        public ObservableCollection<AvailableDataObject> GetAvailableDataObjects()
        {
            ObservableCollection<AvailableDataObject> dataObjects = new ObservableCollection<AvailableDataObject>();
            // The assembly is loaded from mAssemblyName on every call. Only its public types are
            // inspected.
            foreach (System.Type objectType in Assembly.LoadFrom(mAssemblyName).GetExportedTypes())
            {
                // Types must derive from DataObjectBase, be concrete and have a public
                // parameterless constructor. The view model later creates instances with
                // Activator.CreateInstance and relies on all three.
                if (objectType.IsSubclassOf(typeof(DataObjectBase)) && !objectType.IsAbstract && objectType.GetConstructor(System.Type.EmptyTypes) != null)
                {
                    // A trailing "_Data" (5 characters) is dropped for the display name, so
                    // Customer_Data becomes Customer. Other names are kept as they are.
                    dataObjects.Add(new AvailableDataObject(objectType.Name.EndsWith("_Data") ? objectType.Name.Remove(objectType.Name.Length - 5) : objectType.Name, objectType));
                }
            }
            return dataObjects;
        }

        // itemStart, itemPosition [1000]i2, itemLength [1000]i1, itemType [1000]i1, itemCount, itemEnd, counter, tmpItem
        [StructLayout(LayoutKind.Explicit, Size = 4280)]
        private struct ItemTemplate
        {
        }

        private sealed partial class ItemBuffers
        {
            public static ItemTemplate Defaults = RecordImage.Create<ItemTemplate>("I4 I2000 I1000 I1000 I4 I4 I4 A255");
        }

        [StructLayout(LayoutKind.Explicit, Size = 32)]
        public struct ColumnTable
        {
        }

        [StructLayout(LayoutKind.Explicit, Size = 32)]
        public struct ColumnTemplate
        {
        }

        public sealed partial class ColumnBuffers
        {
            /// <summary>
            /// The single A32 entry covers all 32 bytes of ColumnTemplate.
            /// </summary>
            public static ColumnTemplate Defaults = RecordImage.Create<ColumnTemplate>("A32");
        }
    }
}
