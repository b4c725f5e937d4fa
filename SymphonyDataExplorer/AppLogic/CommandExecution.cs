/*
 * Runs query-language statements against a Harmony DBConnector and builds DataGrid text columns
 * for select results. Each Execute method turns line breaks in the command into spaces. It creates
 * a fresh instance of the requested data object type and passes both, with the shared Connection,
 * to the matching Harmony Run call. The synchronous variants block on the task's Result. All of
 * them except ExecuteSelect rethrow failures as a plain Exception, using the inner exception's
 * message when there is one. BuildResultLayout parses the command into items held in a
 * fixed-offset byte layout, read through Synergy descriptors, and turns that item list into
 * columns bound by name.
 */
using Symphony.Conductor.Model;
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SymphonyDataExplorer.AppLogic
{
    /// <summary>
    /// Handles execution of data query language statements
    /// </summary>
    public partial class CommandExecution
    {
        /// <summary>
        /// Initializes a new CommandExecution
        /// </summary>
        /// <param name="connectString">Connect string</param>
        /// <param name="assemblyName">Data Object assembly name</param>
        public CommandExecution([In]string connectString, [In]string assemblyName)
        {
            // Every Execute method uses this one connector through the Connection property, so it
            // must be set up before any statement runs.
            Connection = new Symphony.Harmony.DBConnector(connectString, Symphony.Harmony.HostServiceType.Direct);
            Connection.ForceJSON = false;
            mAssemblyName = assemblyName;
        }

        private string mAssemblyName;

        /// <summary>
        /// Connection
        /// </summary>
        public Symphony.Harmony.DBConnector Connection
        {
            // The setter is public, so replacing Connection changes the connector for every later
            // Execute call on this instance.
            get;
            set;
        }

        /// <summary>
        /// Builds the layout based on the object type and columns in the results
        /// </summary>
        /// <param name="command">Command being executed</param>
        /// <param name="objectType">Object type that results are being built for</param>
        /// <param name="columnCollection">Column collection to populate</param>
        /// <param name="outputWidth">Width of gridview output window</param>
        public void BuildResultLayout([In]string command, [In]System.Type objectType, [In]ObservableCollection<DataGridColumn> columnCollection, [In]double outputWidth)
        {
            // The descriptors built by LayoutContext address the memory of this local struct.
            // Direct struct writes such as itemStart and counter land in the same bytes that the
            // descriptors read.
            CommandLayout layout = new CommandLayout();
            LayoutContext context = new LayoutContext(ref layout);
            // Line breaks become spaces so a multi-line command is parsed as a single line of
            // items.
            context.Items.tempCommand = command.Replace(Environment.NewLine, " ");
            // The columns are cleared before the data object is created, so a failing type lookup
            // leaves the grid with no columns rather than stale ones.
            columnCollection.Clear();

            DataObjectBase dataObject = locateDataObjectType(objectType);

            // This is set after the context is built because the ItemBuffers constructor
            // re-initializes the whole 4280-byte item table, which would overwrite an earlier
            // value. Parsing starts at character 1.
            layout.Items.itemStart = 1;
            // Splits tempCommand into items. It fills the position, length and type arrays from
            // their first element, then stores the item count and end in itemCount and itemEnd,
            // which the loop below reads.
            Synergex.SynergyDE.SysRoutines.s_s_parse(
                Synergex.SynergyDE.AlphaDesc.Cnvrt(context.Items.tempCommand),
                context.Items.itemStart,
                (Synergex.SynergyDE.NumericParam)Synergex.SynergyDE.AlphaDesc.Cnvrt("\\"),
                ((Synergex.SynergyDE.IntegerDesc)((Synergex.SynergyDE.IArrayDesc)context.Items.itemPosition).GetElement(1)).ToNumericParam(),
                ((Synergex.SynergyDE.IntegerDesc)((Synergex.SynergyDE.IArrayDesc)context.Items.itemLength).GetElement(1)).ToNumericParam(),
                ((Synergex.SynergyDE.IntegerDesc)((Synergex.SynergyDE.IArrayDesc)context.Items.itemType).GetElement(1)).ToNumericParam(),
                context.Items.itemCount,
                context.Items.itemEnd,
                (Synergex.SynergyDE.NumericParam)Synergex.SynergyDE.AlphaDesc.Cnvrt("\""));
            Synergex.SynergyDE.AlphaDesc tmpItem = context.Items.tmpItem;
            // Every column gets this same Auto-sized width.
            System.Windows.Controls.DataGridLength itemWidthMax = new System.Windows.Controls.DataGridLength(100, System.Windows.Controls.DataGridLengthUnitType.Auto);
            System.Windows.Controls.DataGridLength itemWidth = itemWidthMax;
            int tempCount;
            DataGridTextColumn dgtc = null;
            // A value of -1 means no keyword skip is in progress. Any other value counts items
            // since a "c" item.
            tempCount = -1;
            int itemCount = layout.Items.itemCount;
            // The loop counter lives in the item table at offset 4012 and runs from 1 to
            // itemCount, matching the 1-based array elements filled by the parse.
            for(layout.Items.counter = 1; layout.Items.counter <= itemCount; layout.Items.counter++)
            {
                int position = (int)(Synergex.SynergyDE.IntegerDesc)((Synergex.SynergyDE.IArrayDesc)context.Items.itemPosition).GetElement(layout.Items.counter);
                int length = (int)(Synergex.SynergyDE.IntegerDesc)((Synergex.SynergyDE.IArrayDesc)context.Items.itemLength).GetElement(layout.Items.counter);
                // Copies the item's text out of the command into the 255-character tmpItem buffer,
                // which pads it with trailing blanks.
                tmpItem.Store((Synergex.SynergyDE.VariantDesc)Synergex.SynergyDE.AlphaDesc.Cnvrt(Synergex.SynergyDE.SysUtil.RelRange(context.Items.tempCommand, position, length)));
                Synergex.SynergyDE.AlphaDesc.ToLower(tmpItem);
                // Lowercases the item and then capitalizes its first letter, so "CUSTNAME" becomes
                // "Custname". This form is used for both the keyword tests and the column names.
                Synergex.SynergyDE.AlphaDesc.ToUpper((Synergex.SynergyDE.AlphaDesc)tmpItem.RelRange(1, 1));
                if(tmpItem == "c")
                {
                    tempCount = 1;
                }

                // Worked trace: a "c" item sets 1, then 2, and is skipped. The next three items
                // reach 3, 4 and 5 and are also skipped. The fourth item after it reaches 6, is
                // reset to -1 on the next line, and is handled normally.
                tempCount = (tempCount != -1) ? tempCount + 1 : -1;
                tempCount = (tempCount >= 6) ? -1 : tempCount;

                // Items matching "s", "f" or "e", and items inside a "c" skip window, add no
                // column.
                if(tmpItem == "s" || tmpItem == "f" || tmpItem == "e" || tempCount != -1)
                {
                    continue;
                }
                else if(tmpItem=="a")
                {
                    // An "a" item ends the column list; later items are ignored.
                    break;
                }
                else if(tmpItem=="r")
                {
                    // An "r" item adds one column for each field name of the data object, then
                    // stops processing any further items.
                    foreach (string currentField in dataObject.FieldNames)
                    {
                        // fieldName is a 32-character buffer, so the name is blank-padded here.
                        // f_atrim strips that padding before it is used as header and binding
                        // path.
                        context.Columns.fieldName.Store((Synergex.SynergyDE.VariantDesc)Synergex.SynergyDE.AlphaDesc.Cnvrt(currentField));
                        dgtc = new DataGridTextColumn();
                        dgtc.Header = ((Synergex.SynergyDE.VariantDesc)(Synergex.SynergyDE.SysRoutines.f_atrim(context.Columns.fieldName) + "")).ValueCopy();
                        dgtc.Width = itemWidth;
                        // The binding path is the trimmed field name, so each cell shows the row
                        // property of that name.
                        dgtc.Binding = new Binding(Synergex.SynergyDE.SysRoutines.f_atrim(context.Columns.fieldName).ToString());
                        columnCollection.Add(dgtc);
                    }
                    break;
                }
                else
                {
                    tempCount = -1;
                    dgtc = new DataGridTextColumn();
                    // Any other item becomes one column whose header and binding path are both the
                    // trimmed, case-adjusted item text, e.g. "Custname".
                    dgtc.Header = ((Synergex.SynergyDE.VariantDesc)(Synergex.SynergyDE.SysRoutines.f_atrim(tmpItem) + "")).ValueCopy();
                    dgtc.Width = itemWidth; 
                    dgtc.Binding = new Binding(Synergex.SynergyDE.SysRoutines.f_atrim(tmpItem).ToString());
                    columnCollection.Add(dgtc);
                }
            }
        }

        /// <summary>
        /// Executes a select statement
        /// </summary>
        /// <param name="command">Command being executed</param>
        /// <param name="objectType">Object type</param>
        /// <returns></returns>
        public Symphony.Harmony.DataSelect ExecuteSelect([In]string command, [In]System.Type objectType)
        {
            // Blocks on Result. There is no try/catch here, so a failure reaches the caller as the
            // task's AggregateException, and a bad objectType throws directly from the instance
            // creation.
            return Symphony.Harmony.DataSelect.RunDataSelect(Connection, command.Replace(Environment.NewLine, " "), locateDataObjectType(objectType)).Result;
        }

        /// <summary>
        /// Executes a select statement asynchronously
        /// </summary>
        /// <param name="command">Command being executed</param>
        /// <param name="objectType">Object type</param>
        /// <returns></returns>
        public async Task<Symphony.Harmony.DataSelect> ExecuteSelectAsync([In]string command, [In]System.Type objectType)
        {
            // The async variants await the task, which already rethrows the original exception.
            // InnerException is therefore one level below that original error.
            try
            {
                return await Symphony.Harmony.DataSelect.RunDataSelect(Connection, command.Replace(Environment.NewLine, " "), locateDataObjectType(objectType));
            }
            catch (Exception ex)
            {
                // Uses the innermost single level of message. If the error X has inner error Y,
                // the caller sees only Y's message.
                var message = ex.Message;
                if (ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                }
                // The new exception carries only the message text, not the original type or stack,
                // so callers can only catch System.Exception.
                throw new System.Exception(message);
            }
        }

        /// <summary>
        /// Executes an update statement
        /// </summary>
        /// <param name="command">Command being executed</param>
        /// <param name="objectType">Object type</param>
        public long ExecuteUpdate([In]string command, [In]System.Type objectType)
        {
            try
            {
                // Result wraps failures in an AggregateException, so taking InnerException's
                // message here yields the underlying error's message.
                return Symphony.Harmony.DataUpdate.RunDataUpdate(Connection, command.Replace(Environment.NewLine, " "), locateDataObjectType(objectType)).Result;
            }
            catch(Exception ex)
            {
                var message = ex.Message;
                if(ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                }
                throw new System.Exception(message);
            }
        }

        /// <summary>
        /// Executes an update statement asynchronously
        /// </summary>
        /// <param name="command">Command being executed</param>
        /// <param name="objectType">Object type</param>
        public async Task<long> ExecuteUpdateAsync([In]string command, [In]System.Type objectType)
        {
            try
            {
                // The instance creation sits inside the try, so an invalid objectType is also
                // rethrown as a plain Exception with its message.
                return await Symphony.Harmony.DataUpdate.RunDataUpdate(Connection, command.Replace(Environment.NewLine, " "), locateDataObjectType(objectType));
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                if (ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                }
                throw new System.Exception(message);
            }
        }

        /// <summary>
        /// Executes an insert statement
        /// </summary>
        /// <param name="command">Command being executed</param>
        /// <param name="objectType">Object type</param>
        public int ExecuteInsert([In]string command, [In]System.Type objectType)
        {
            try
            {
                // The insert result is narrowed to int by this cast.
                return (int)Symphony.Harmony.DataInsert.RunDataInsert(Connection, command.Replace(Environment.NewLine, " "), locateDataObjectType(objectType)).Result;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                if (ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                }
                throw new System.Exception(message);
            }
        }
        
        /// <summary>
        /// Executes an insert statement asynchronously
        /// </summary>
        /// <param name="command">Command being executed</param>
        /// <param name="objectType">Object type</param>
        public async Task<int> ExecuteInsertAsync([In]string command, [In]System.Type objectType)
        {
            try
            {
                // The awaited result is cast to int, as in the synchronous ExecuteInsert.
                return (int)await Symphony.Harmony.DataInsert.RunDataInsert(Connection, command.Replace(Environment.NewLine, " "), locateDataObjectType(objectType));
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                if (ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                }
                throw new System.Exception(message);
            }
        }

        /// <summary>
        /// Executes a delete statement
        /// </summary>
        /// <param name="command">Command being executed</param>
        /// <param name="objectType">Object type</param>
        public long ExecuteDelete([In]string command, [In]System.Type objectType)
        {
            try
            {
                // Returns the delete result as a long, with the same message unwrapping as
                // ExecuteUpdate.
                return Symphony.Harmony.DataDelete.RunDataDelete(Connection, command.Replace(Environment.NewLine, " "), locateDataObjectType(objectType)).Result;
            }
            catch(Exception ex)
            {
                var message = ex.Message;
                if(ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                }
                throw new System.Exception(message);
            }
        }

        /// <summary>
        /// Executes a delete statement asynchronously
        /// </summary>
        /// <param name="command">Command being executed</param>
        /// <param name="objectType">Object type</param>
        public async Task<long> ExecuteDeleteAsync([In]string command, [In]System.Type objectType)
        {
            try
            {
                return await Symphony.Harmony.DataDelete.RunDataDelete(Connection, command.Replace(Environment.NewLine, " "), locateDataObjectType(objectType));
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                if (ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                }
                throw new System.Exception(message);
            }
        }

        /// <summary>
        /// Executes an exec statement
        /// </summary>
        /// <param name="command">Command being executed</param>
        /// <param name="objectType">Object type</param>
        public Symphony.Harmony.DataExecute ExecuteExec([In]string command, [In]System.Type objectType)
        {
            try
            {
                // Returns the DataExecute object produced by the run, after blocking on Result.
                return Symphony.Harmony.DataExecute.RunDataExecute(Connection, command.Replace(Environment.NewLine, " "), locateDataObjectType(objectType)).Result;
            }
            catch(Exception ex)
            {
                var message = ex.Message;
                if(ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                }
                throw new System.Exception(message);
            }
        }

        /// <summary>
        /// Executes an exec statement asynchronously
        /// </summary>
        /// <param name="command">Command being executed</param>
        /// <param name="objectType">Object type</param>
        public async Task<Symphony.Harmony.DataExecute> ExecuteExecAsync([In]string command, [In]System.Type objectType)
        {
            try
            {
                return await Symphony.Harmony.DataExecute.RunDataExecute(Connection, command.Replace(Environment.NewLine, " "), locateDataObjectType(objectType));
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                if (ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                }
                throw new System.Exception(message);
            }
        }

        private DataObjectBase locateDataObjectType([In]System.Type objectType)
        {
            // Creates a new instance on every call using the type's public parameterless
            // constructor. The cast throws if objectType does not derive from DataObjectBase.
            return (DataObjectBase)Activator.CreateInstance(objectType);
        }

        /// <summary>
        /// Groups the two descriptor sets that view the item and column parts of one CommandLayout.
        /// </summary>
        private sealed class LayoutContext
        {
            public ItemBuffers Items;
            public ColumnBuffers Columns;
            public LayoutContext(ref CommandLayout layout)
            {
                // Passes each part by ref so the buffers take the address of that part inside the
                // caller's layout.
                Items = new ItemBuffers(ref layout.Items);
                Columns = new ColumnBuffers(ref layout.Columns);
            }
        }

        private sealed partial class ItemBuffers
        {
            public Synergex.SynergyDE.IntegerDesc itemStart;
            public Synergex.SynergyDE.AlphaDesc tmpItem;
            public Synergex.SynergyDE.IArrayIntegerDesc itemPosition;
            public Synergex.SynergyDE.IntegerDesc itemEnd;
            public Synergex.SynergyDE.IArrayIntegerDesc itemLength;
            public Synergex.SynergyDE.IArrayIntegerDesc itemType;
            public string tempCommand;
            public Synergex.SynergyDE.IntegerDesc itemCount;
            private IntPtr _baseptr;
            /// <summary>
            /// Maps Synergy descriptors onto fixed offsets of an ItemTable. The positions are 1000
            /// two-byte slots at 4, the lengths and types are 1000 one-byte slots at 2004 and 3004,
            /// the count sits at 4004, the end at 4008, and tmpItem occupies 255 bytes at 4016.
            /// </summary>
            public ItemBuffers(ref ItemTable ptr)
            {
                IntPtr address;
                address = Synergex.SynergyDE.SysUtil2.MakePtr<ItemTable>(ref ptr);
                itemStart = new Synergex.SynergyDE.IntegerDesc(address, 0, 4);
                tmpItem = new Synergex.SynergyDE.AlphaDesc(address, 4016, 255);
                // At most 1000 parsed items fit, since each array region holds 1000 elements.
                itemPosition = new Synergex.SynergyDE.ArrayDesc(Synergex.SynergyDE.IntegerDesc.CreateRelative(4, 2), address, 4, 1000);
                itemEnd = new Synergex.SynergyDE.IntegerDesc(address, 4008, 4);
                itemLength = new Synergex.SynergyDE.ArrayDesc(Synergex.SynergyDE.IntegerDesc.CreateRelative(2004, 1), address, 2004, 1000);
                itemType = new Synergex.SynergyDE.ArrayDesc(Synergex.SynergyDE.IntegerDesc.CreateRelative(3004, 1), address, 3004, 1000);
                itemCount = new Synergex.SynergyDE.IntegerDesc(address, 4004, 4);
                _baseptr = address;
                // Initializes the whole 4280-byte table from the defaults template. Fields written
                // before this call would be reset.
                InitItems(0, 4280, 3);
            }
            public void InitItems(int pos, int len, int flg)
            {
                // Initializes len bytes starting at offset pos from the base address, using the
                // matching part of the defaults template.
                Synergex.SynergyDE.SysRoutines.init(_baseptr + pos, Synergex.SynergyDE.SysUtil2.MakePtr<ItemTemplate>(ref ItemBuffers.Defaults), pos, len);
            }
        }

        public sealed partial class ColumnBuffers
        {
            public Synergex.SynergyDE.AlphaDesc fieldName;
            private IntPtr _baseptr;
            [System.Runtime.CompilerServices.SpecialName]
            public static void InitStatics()
            {
            }
            public ColumnBuffers(ref ColumnTable ptr)
            {
                IntPtr address;
                address = Synergex.SynergyDE.SysUtil2.MakePtr<ColumnTable>(ref ptr);
                // The column table holds only this 32-byte field name at offset 0.
                fieldName = new Synergex.SynergyDE.AlphaDesc(address, 0, 32);
                _baseptr = address;
                // Initializes the full 32-byte column buffer from its defaults template.
                InitFields(0, 32, 3);
            }
            public void InitFields(int pos, int len, int flg)
            {
                Synergex.SynergyDE.SysRoutines.init(_baseptr + pos, Synergex.SynergyDE.SysUtil2.MakePtr<ColumnTemplate>(ref ColumnBuffers.Defaults), pos, len);
            }
        }

        /// <summary>
        /// The size must cover every descriptor region, including tmpItem ending at 4271. Only the
        /// integers that C# reads or writes directly are declared as fields here.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size=4280)]
        private struct ItemTable
        {
            [FieldOffset(0)]
            public int itemStart;
            /// <summary>
            /// Holds the loop counter of BuildResultLayout, between itemEnd at 4008 and tmpItem at
            /// 4016.
            /// </summary>
            [FieldOffset(4012)]
            public int counter;
            [FieldOffset(4008)]
            public int itemEnd;
            [FieldOffset(4004)]
            public int itemCount;
        }

        /// <summary>
        /// 4312 is the 4280-byte item table followed by the 32-byte column table.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 4312)]
        private struct CommandLayout
        {
            [FieldOffset(0)]
            public ItemTable Items;
            /// <summary>
            /// Starts exactly where ItemTable ends, so the two regions do not overlap.
            /// </summary>
            [FieldOffset(4280)]
            public ColumnTable Columns;
        }
    }
}
