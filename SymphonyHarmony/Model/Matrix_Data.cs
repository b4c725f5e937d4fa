/*
 * Wraps one fixed-size Synergy record in unmanaged memory and exposes its fields as .NET
 * properties that raise change notifications and are marked for JSON. Each constructor allocates
 * the record buffer, builds the RecordView/MatrixView wrappers over it and creates the value
 * converters, then loads record text. Each property getter reads a field through the views and
 * converts it to a CLR value. Each setter converts back and stores only when the value differs.
 * SerializableSynergyRecord packs every property into a length-prefixed byte array and unpacks it
 * in the same fixed order. The finalizer frees the buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Symphony.Conductor.Converters;
using Symphony.Conductor.Model;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    [JsonObject(MemberSerialization.OptIn)]
    public partial class Matrix_Data : DataObjectBase
    {
        /// <summary>
        /// Built once in the static constructor; it holds a single entry, the reflected
        /// SerializableSynergyRecord property.
        /// </summary>
        public static List<MemberInfo> SynergyMemberInfo;
        /// <summary>
        /// Both values are fixed by SetStructureInfo, which the static constructor calls before any
        /// instance exists.
        /// </summary>
        public static string RPSStructureName;
        public static int RPSStructureSize;

        /// <summary>
        /// Shared by all property accessors of this instance. They stay null until InitConverters
        /// runs, so any property read or write before that throws.
        /// </summary>
        private SynergyDecimalDateConverter mDateConveter;
        private SynergyAlphaConverter mAlphaConveter;
        private SynergyDecimalConverter mDecimalConveter;
        private SynergyImpliedDecimalConverter mImpliedDecimalConveter;
        private SynergyIntConverter mIntegerConveter;
        private SynergyLongConverter mLongConveter;

        /// <summary>
        /// Start of a 3944-byte unmanaged block from AllocateRecord, released only by the
        /// finalizer. Record and every property read and write through it.
        /// </summary>
        public IntPtr RecordPointer;
        /// <summary>
        /// View objects created over the buffer at RecordPointer; all properties except
        /// Error_occured reach their fields through Record.View.matrix_main.
        /// </summary>
        public RecordView Record;

        /// <summary>
        /// All three arguments are ignored; every call sets the same name and the size 3943.
        /// </summary>
        public static void SetStructureInfo(int pos, int len, int flg)
        {
            RPSStructureName = "MATRIX";
            RPSStructureSize = 3943;
        }

        /// <summary>
        /// Runs before first use of the type, so RPSStructureName, RPSStructureSize and
        /// SynergyMemberInfo are already set when any instance or static member is touched.
        /// </summary>
        static Matrix_Data()
        {
            SetStructureInfo(0, 20, 3);
            SynergyMemberInfo = new List<MemberInfo>() { typeof(Matrix_Data).GetRuntimeProperty("SerializableSynergyRecord") };
        }

        /// <summary>
        /// The arguments are ignored. This must run before any property is used, because every
        /// getter and setter except Error_occured calls one of these converters.
        /// </summary>
        public void InitConverters(int pos, int len, int flg)
        {
            mDateConveter = new SynergyDecimalDateConverter();
            mAlphaConveter = new SynergyAlphaConverter();
            mDecimalConveter = new SynergyDecimalConverter();
            mImpliedDecimalConveter = new SynergyImpliedDecimalConverter();
            mIntegerConveter = new SynergyIntConverter();
            mLongConveter = new SynergyLongConverter();
        }

        /// <summary>
        /// Starts from a blank record: buffer allocated and zeroed, record text set empty, then
        /// fields initialised through InitData.
        /// </summary>
        public Matrix_Data()
        {
            // RecordPointer has no initialiser, so it is still zero on entry to a constructor and
            // this block runs for each new instance.
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                // MakeRef gives a managed reference to the RecordBuffer in unmanaged memory, so
                // the views read and write that block directly rather than a copy.
                Record = new RecordView(ref SysUtil2.MakeRef<RecordBuffer>(RecordPointer));
                InitConverters(0, 3944, 3);
            }
            // The record text is stored first and InitData then runs InitializeFields over the
            // same 3943 bytes.
            SynergyRecord = "";
            InitData();
            extendedConstructor();
        }

        /// <summary>
        /// Loads the record from the descriptor text of an existing structure wrapper. Unlike the
        /// default constructor it does not call InitData, so the fields come only from that text.
        /// </summary>
        public Matrix_Data([In] Gen_Couple<MatrixStructure, MatrixStructureView> strRec)
        {
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                Record = new RecordView(ref SysUtil2.MakeRef<RecordBuffer>(RecordPointer));
                InitConverters(0, 3944, 3);
            }
            // The descriptor's string form is stored into the whole matrix_main area through the
            // SynergyRecord setter.
            SynergyRecord = strRec.wrapper.Descriptor.ToString();
            extendedConstructor();
        }

        /// <summary>
        /// Same setup as the other constructors, but the caller supplies the raw record text
        /// directly.
        /// </summary>
        public Matrix_Data([In] string strRec)
        {
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                Record = new RecordView(ref SysUtil2.MakeRef<RecordBuffer>(RecordPointer));
                InitConverters(0, 3944, 3);
            }
            // The text goes through the SynergyRecord setter, so it fills matrix_main from offset
            // 0; InitData is not called here either.
            SynergyRecord = strRec;
            extendedConstructor();
        }

        //Start of Property Encapsulation for field: call_type

        [JsonProperty]
        public int Call_type
        {
            // The field is decimal in the record; its DecimalDesc copy is passed to the integer
            // converter and cast to int.
            get
            {
                return (int)mIntegerConveter.Convert((DecimalDesc)Record.View.matrix_main.STRCALL_TYPE.ValueCopy(), null, null, null);
            }
            set
            {
                // The int is turned back into an IntegerDesc and then a DecimalDesc, so it
                // compares in the field's own type. The converter runs twice, once to compare and
                // once to store. PropertyChanged is raised only when the stored value actually
                // changes.
                if (Record.View.matrix_main.STRCALL_TYPE != ((VariantDesc)(IntegerDesc)mIntegerConveter.ConvertBack(value, null, null, null)).CnvrtToDecimalDesc())
                {
                    Record.View.matrix_main.STRCALL_TYPE.Store(((VariantDesc)(IntegerDesc)mIntegerConveter.ConvertBack(value, null, null, null)).CnvrtToDecimalDesc());
                    RaisePropertyChanged("Call_type");
                }
            }
        }

        //End of Property Encapsulation for field: call_type


        //Start of Property Encapsulation for field: method_name

        [JsonProperty]
        public string Method_name
        {
            get
            {
                // Alpha field pattern: a copy of the field's descriptor goes through the alpha
                // converter to give a string. The same pattern is used by each string property
                // below.
                return (string)mAlphaConveter.Convert((AlphaDesc)Record.View.matrix_main.STRMETHOD_NAME.ValueCopy(), null, null, null);
            }
            set
            {
                // op_NES compares the stored alpha with the converted new value. An equal value
                // neither writes nor raises PropertyChanged.
                if (AlphaDesc.op_NES(Record.View.matrix_main.STRMETHOD_NAME, (AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null)))
                {
                    Record.View.matrix_main.STRMETHOD_NAME.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Method_name");
                }
            }
        }

        //End of Property Encapsulation for field: method_name


        //Start of Property Encapsulation for field: logging_folder

        [JsonProperty]
        public string Logging_folder
        {
            get
            {
                // Same alpha read pattern as Method_name.
                return (string)mAlphaConveter.Convert((AlphaDesc)Record.View.matrix_main.STRLOGGING_FOLDER.ValueCopy(), null, null, null);
            }
            set
            {
                if (AlphaDesc.op_NES(Record.View.matrix_main.STRLOGGING_FOLDER, (AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null)))
                {
                    Record.View.matrix_main.STRLOGGING_FOLDER.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Logging_folder");
                }
            }
        }

        //End of Property Encapsulation for field: logging_folder


        //Start of Property Encapsulation for field: logging_full_file_spec

        [JsonProperty]
        public string Logging_full_file_spec
        {
            get
            {
                // Same alpha read pattern as Method_name.
                return (string)mAlphaConveter.Convert((AlphaDesc)Record.View.matrix_main.STRLOGGING_FULL_FILE_SPEC.ValueCopy(), null, null, null);
            }
            set
            {
                if (AlphaDesc.op_NES(Record.View.matrix_main.STRLOGGING_FULL_FILE_SPEC, (AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null)))
                {
                    Record.View.matrix_main.STRLOGGING_FULL_FILE_SPEC.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Logging_full_file_spec");
                }
            }
        }

        //End of Property Encapsulation for field: logging_full_file_spec


        //Start of Property Encapsulation for field: select_logging_file_spec

        [JsonProperty]
        public string Select_logging_file_spec
        {
            get
            {
                // Same alpha read pattern as Method_name.
                return (string)mAlphaConveter.Convert((AlphaDesc)Record.View.matrix_main.STRSELECT_LOGGING_FILE_SPEC.ValueCopy(), null, null, null);
            }
            set
            {
                if (AlphaDesc.op_NES(Record.View.matrix_main.STRSELECT_LOGGING_FILE_SPEC, (AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null)))
                {
                    Record.View.matrix_main.STRSELECT_LOGGING_FILE_SPEC.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Select_logging_file_spec");
                }
            }
        }

        //End of Property Encapsulation for field: select_logging_file_spec


        //Start of Property Encapsulation for field: error_occured

        [JsonProperty]
        public bool Error_occured
        {
            get
            {
                // Unlike the other properties, this bypasses Record and the converters and reads
                // the bool straight from the RecordBuffer at RecordPointer.
                return SysUtil2.MakeRef<RecordBuffer>(RecordPointer).Buffer.matrix_main.STRERROR_OCCURED;
            }
            set
            {
                // The write also goes straight into the unmanaged buffer; the notification is
                // skipped when the flag already holds the value.
                if (SysUtil2.MakeRef<RecordBuffer>(RecordPointer).Buffer.matrix_main.STRERROR_OCCURED != value)
                {
                    SysUtil2.MakeRef<RecordBuffer>(RecordPointer).Buffer.matrix_main.STRERROR_OCCURED = value;
                    RaisePropertyChanged("Error_occured");
                }
            }
        }

        //End of Property Encapsulation for field: error_occured


        //Start of Property Encapsulation for field: error_mnemonic

        [JsonProperty]
        public string Error_mnemonic
        {
            get
            {
                // Same alpha read pattern as Method_name.
                return (string)mAlphaConveter.Convert((AlphaDesc)Record.View.matrix_main.STRERROR_MNEMONIC.ValueCopy(), null, null, null);
            }
            set
            {
                if (AlphaDesc.op_NES(Record.View.matrix_main.STRERROR_MNEMONIC, (AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null)))
                {
                    Record.View.matrix_main.STRERROR_MNEMONIC.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Error_mnemonic");
                }
            }
        }

        //End of Property Encapsulation for field: error_mnemonic


        //Start of Property Encapsulation for field: error_text

        [JsonProperty]
        public string Error_text
        {
            get
            {
                // Same alpha read pattern as Method_name.
                return (string)mAlphaConveter.Convert((AlphaDesc)Record.View.matrix_main.STRERROR_TEXT.ValueCopy(), null, null, null);
            }
            set
            {
                if (AlphaDesc.op_NES(Record.View.matrix_main.STRERROR_TEXT, (AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null)))
                {
                    Record.View.matrix_main.STRERROR_TEXT.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Error_text");
                }
            }
        }

        //End of Property Encapsulation for field: error_text


        //Start of Property Encapsulation for field: error_http_code

        [JsonProperty]
        public int Error_http_code
        {
            get
            {
                // Integer field: the IntegerDesc copy goes through the integer converter, and
                // Convert.ToInt32 turns the boxed result into an int.
                return Convert.ToInt32(mIntegerConveter.Convert((IntegerDesc)Record.View.matrix_main.STRERROR_HTTP_CODE.ValueCopy(), null, null, null));
            }
            set
            {
                // Both sides are compared as VariantDesc numeric values. The stored side goes
                // through ToNumericParam before the comparison.
                if ((VariantDesc)((VariantDesc)Record.View.matrix_main.STRERROR_HTTP_CODE).ToNumericParam() != (VariantDesc)(IntegerDesc)mIntegerConveter.ConvertBack(value, null, null, null))
                {
                    Record.View.matrix_main.STRERROR_HTTP_CODE.Store((IntegerDesc)mIntegerConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Error_http_code");
                }
            }
        }

        //End of Property Encapsulation for field: error_http_code


        //Start of Property Encapsulation for field: error_http_info

        [JsonProperty]
        public string Error_http_info
        {
            get
            {
                // Same alpha read pattern as Method_name.
                return (string)mAlphaConveter.Convert((AlphaDesc)Record.View.matrix_main.STRERROR_HTTP_INFO.ValueCopy(), null, null, null);
            }
            set
            {
                if (AlphaDesc.op_NES(Record.View.matrix_main.STRERROR_HTTP_INFO, (AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null)))
                {
                    Record.View.matrix_main.STRERROR_HTTP_INFO.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Error_http_info");
                }
            }
        }

        //End of Property Encapsulation for field: error_http_info


        //Start of Property Encapsulation for field: session_timeout

        [JsonProperty]
        public int Session_timeout
        {
            get
            {
                // Read the same way as Call_type: a decimal field passed through the integer
                // converter.
                return (int)mIntegerConveter.Convert((DecimalDesc)Record.View.matrix_main.STRSESSION_TIMEOUT.ValueCopy(), null, null, null);
            }
            set
            {
                // Same decimal compare-and-store path as Call_type.
                if (Record.View.matrix_main.STRSESSION_TIMEOUT != ((VariantDesc)(IntegerDesc)mIntegerConveter.ConvertBack(value, null, null, null)).CnvrtToDecimalDesc())
                {
                    Record.View.matrix_main.STRSESSION_TIMEOUT.Store(((VariantDesc)(IntegerDesc)mIntegerConveter.ConvertBack(value, null, null, null)).CnvrtToDecimalDesc());
                    RaisePropertyChanged("Session_timeout");
                }
            }
        }

        //End of Property Encapsulation for field: session_timeout


        //Start of Property Encapsulation for field: execution_time

        [JsonProperty]
        public decimal Execution_time
        {
            get
            {
                // Implied-decimal field, so the converter keeps the fractional digits and the
                // result is a .NET decimal.
                return (decimal)mImpliedDecimalConveter.Convert((ImpliedDecimalDesc)Record.View.matrix_main.STREXECUTION_TIME.ValueCopy(), null, null, null);
            }
            set
            {
                // The compare and the store both use the ImpliedDecimalDesc from ConvertBack, so
                // the stored scale is the field's own.
                if (Record.View.matrix_main.STREXECUTION_TIME != (ImpliedDecimalDesc)mImpliedDecimalConveter.ConvertBack(value, null, null, null))
                {
                    Record.View.matrix_main.STREXECUTION_TIME.Store((ImpliedDecimalDesc)mImpliedDecimalConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Execution_time");
                }
            }
        }

        //End of Property Encapsulation for field: execution_time


        //Start of Property Encapsulation for field: bytes_received

        [JsonProperty]
        public long Bytes_received
        {
            get
            {
                // Integer field read through the long converter and widened with Convert.ToInt64.
                return Convert.ToInt64(mLongConveter.Convert((IntegerDesc)Record.View.matrix_main.STRBYTES_RECEIVED.ValueCopy(), null, null, null));
            }
            set
            {
                // Compared like the integer fields; the store goes through a VariantDesc cast of
                // the field rather than the field's own Store.
                if ((VariantDesc)((VariantDesc)Record.View.matrix_main.STRBYTES_RECEIVED).ToNumericParam() != (VariantDesc)(IntegerDesc)mLongConveter.ConvertBack(value, null, null, null))
                {
                    ((VariantDesc)Record.View.matrix_main.STRBYTES_RECEIVED).Store((VariantDesc)(IntegerDesc)mLongConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Bytes_received");
                }
            }
        }

        //End of Property Encapsulation for field: bytes_received


        //Start of Property Encapsulation for field: bytes_sent

        [JsonProperty]
        public long Bytes_sent
        {
            get
            {
                // Same long read as Bytes_received.
                return Convert.ToInt64(mLongConveter.Convert((IntegerDesc)Record.View.matrix_main.STRBYTES_SENT.ValueCopy(), null, null, null));
            }
            set
            {
                if ((VariantDesc)((VariantDesc)Record.View.matrix_main.STRBYTES_SENT).ToNumericParam() != (VariantDesc)(IntegerDesc)mLongConveter.ConvertBack(value, null, null, null))
                {
                    ((VariantDesc)Record.View.matrix_main.STRBYTES_SENT).Store((VariantDesc)(IntegerDesc)mLongConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Bytes_sent");
                }
            }
        }

        //End of Property Encapsulation for field: bytes_sent


        //Start of Property Encapsulation for field: select_optimized

        [JsonProperty]
        public int Select_optimized
        {
            get
            {
                // Integer field, read and compared the same way as Error_http_code.
                return Convert.ToInt32(mIntegerConveter.Convert((IntegerDesc)Record.View.matrix_main.STRSELECT_OPTIMIZED.ValueCopy(), null, null, null));
            }
            set
            {
                if ((VariantDesc)((VariantDesc)Record.View.matrix_main.STRSELECT_OPTIMIZED).ToNumericParam() != (VariantDesc)(IntegerDesc)mIntegerConveter.ConvertBack(value, null, null, null))
                {
                    Record.View.matrix_main.STRSELECT_OPTIMIZED.Store((IntegerDesc)mIntegerConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Select_optimized");
                }
            }
        }

        //End of Property Encapsulation for field: select_optimized


        //Start of Property Encapsulation for field: select_order_by

        [JsonProperty]
        public int Select_order_by
        {
            get
            {
                // Same integer pattern as Select_optimized.
                return Convert.ToInt32(mIntegerConveter.Convert((IntegerDesc)Record.View.matrix_main.STRSELECT_ORDER_BY.ValueCopy(), null, null, null));
            }
            set
            {
                if ((VariantDesc)((VariantDesc)Record.View.matrix_main.STRSELECT_ORDER_BY).ToNumericParam() != (VariantDesc)(IntegerDesc)mIntegerConveter.ConvertBack(value, null, null, null))
                {
                    Record.View.matrix_main.STRSELECT_ORDER_BY.Store((IntegerDesc)mIntegerConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Select_order_by");
                }
            }
        }

        //End of Property Encapsulation for field: select_order_by


        //Start of Property Encapsulation for field: select_query_string

        [JsonProperty]
        public string Select_query_string
        {
            get
            {
                // Same alpha read pattern as Method_name.
                return (string)mAlphaConveter.Convert((AlphaDesc)Record.View.matrix_main.STRSELECT_QUERY_STRING.ValueCopy(), null, null, null);
            }
            set
            {
                if (AlphaDesc.op_NES(Record.View.matrix_main.STRSELECT_QUERY_STRING, (AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null)))
                {
                    Record.View.matrix_main.STRSELECT_QUERY_STRING.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
                    RaisePropertyChanged("Select_query_string");
                }
            }
        }

        //End of Property Encapsulation for field: select_query_string


        public override string SynergyRecord
        {
            get
            {
                // The whole matrix_main area as one string, covering every field in record layout.
                return Record.View.matrix_main.Descriptor.ToString();
            }
            set
            {
                // Overwrites matrix_main from its start, and the constructors rely on this. No
                // PropertyChanged is raised for the fields it replaces.
                Record.View.matrix_main.Descriptor.Store(value);
            }
        }

        /// <summary>
        /// Runs InitializeFields over the 3943-byte structure and then the base class
        /// initialisation, in that order.
        /// </summary>
        public override void InitData()
        {
            Record.View.matrix_main.InitializeFields(0, 3943, 3);
            base.InitData();
        }

        /// <summary>
        /// Left empty; this class adds no validation.
        /// </summary>
        public override void InitialValidateData()
        {
        }

        /// <summary>
        /// Left empty; this class keeps no focus state.
        /// </summary>
        public override void SetFieldFocusFlag([In] string fieldName)
        {
        }

        /// <summary>
        /// The single member in SynergyMemberInfo. It carries the whole record as bytes: the getter
        /// snapshots the properties and the setter restores them.
        /// </summary>
        [JsonProperty]
        public byte[] SerializableSynergyRecord
        {
            get
            {
                clsstrMatrix strMatrix;
                // Every property getter runs here, so this needs the converters and the buffer
                // from the constructors.
                strMatrix.csCall_type = Call_type;
                strMatrix.csMethod_name = Method_name;
                strMatrix.csLogging_folder = Logging_folder;
                strMatrix.csLogging_full_file_spec = Logging_full_file_spec;
                strMatrix.csSelect_logging_file_spec = Select_logging_file_spec;
                strMatrix.csError_occured = Error_occured;
                strMatrix.csError_mnemonic = Error_mnemonic;
                strMatrix.csError_text = Error_text;
                strMatrix.csError_http_code = Error_http_code;
                strMatrix.csError_http_info = Error_http_info;
                strMatrix.csSession_timeout = Session_timeout;
                strMatrix.csExecution_time = Execution_time;
                strMatrix.csBytes_received = Bytes_received;
                strMatrix.csBytes_sent = Bytes_sent;
                strMatrix.csSelect_optimized = Select_optimized;
                strMatrix.csSelect_order_by = Select_order_by;
                strMatrix.csSelect_query_string = Select_query_string;

                // The byte order is set by structureToByteArray and must match what
                // byteArrayToStructure reads.
                return structureToByteArray(strMatrix);
            }
            set
            {
                // Throws if the bytes are truncated or a numeric or bool text fails to parse.
                // Properties already assigned before the failure stay changed.
                clsstrMatrix strMatrix = byteArrayToStructure(value);
                // Assigning through the properties runs their setters, so only fields whose values
                // differ are written and raise PropertyChanged.
                Call_type = strMatrix.csCall_type;
                Method_name = strMatrix.csMethod_name;
                Logging_folder = strMatrix.csLogging_folder;
                Logging_full_file_spec = strMatrix.csLogging_full_file_spec;
                Select_logging_file_spec = strMatrix.csSelect_logging_file_spec;
                Error_occured = strMatrix.csError_occured;
                Error_mnemonic = strMatrix.csError_mnemonic;
                Error_text = strMatrix.csError_text;
                Error_http_code = strMatrix.csError_http_code;
                Error_http_info = strMatrix.csError_http_info;
                Session_timeout = strMatrix.csSession_timeout;
                Execution_time = strMatrix.csExecution_time;
                Bytes_received = strMatrix.csBytes_received;
                Bytes_sent = strMatrix.csBytes_sent;
                Select_optimized = strMatrix.csSelect_optimized;
                Select_order_by = strMatrix.csSelect_order_by;
                Select_query_string = strMatrix.csSelect_query_string;
            }
        }

        /// <summary>
        /// Writes each member as a BinaryWriter length-prefixed string, formatting numbers and the
        /// bool with ToString. The order of writes defines the format byteArrayToStructure expects.
        /// </summary>
        private static byte[] structureToByteArray([In] clsstrMatrix tmpSTRUCT)
        {
            BinaryWriter binWriter = null;
            MemoryStream ms = new MemoryStream();

            try
            {
                binWriter = new BinaryWriter(ms);

                // Example: Call_type 5 is written as "5", a length byte 0x01 followed by the UTF-8
                // byte 0x35. A string member that is null makes BinaryWriter.Write throw
                // ArgumentNullException.
                binWriter.Write(tmpSTRUCT.csCall_type.ToString());
                binWriter.Write(tmpSTRUCT.csMethod_name);
                binWriter.Write(tmpSTRUCT.csLogging_folder);
                binWriter.Write(tmpSTRUCT.csLogging_full_file_spec);
                binWriter.Write(tmpSTRUCT.csSelect_logging_file_spec);
                binWriter.Write(tmpSTRUCT.csError_occured.ToString());
                binWriter.Write(tmpSTRUCT.csError_mnemonic);
                binWriter.Write(tmpSTRUCT.csError_text);
                binWriter.Write(tmpSTRUCT.csError_http_code.ToString());
                binWriter.Write(tmpSTRUCT.csError_http_info);
                binWriter.Write(tmpSTRUCT.csSession_timeout.ToString());
                // Formatted with the current culture, so reading it back needs the same decimal
                // separator.
                binWriter.Write(tmpSTRUCT.csExecution_time.ToString());
                binWriter.Write(tmpSTRUCT.csBytes_received.ToString());
                binWriter.Write(tmpSTRUCT.csBytes_sent.ToString());
                binWriter.Write(tmpSTRUCT.csSelect_optimized.ToString());
                binWriter.Write(tmpSTRUCT.csSelect_order_by.ToString());
                binWriter.Write(tmpSTRUCT.csSelect_query_string);
            }
            finally
            {
                // Disposing the writer also closes the MemoryStream.
                if (binWriter != null)
                    binWriter.Dispose();
            }

            // MemoryStream.ToArray still returns the written bytes after the stream is closed.
            return ms.ToArray();
        }

        /// <summary>
        /// Reads strings back in exactly the order structureToByteArray wrote them and parses the
        /// non-string members. Any change to the order must be made in both methods.
        /// </summary>
        private static clsstrMatrix byteArrayToStructure([In] byte[] bytearray)
        {
            BinaryReader binReader = null;
            MemoryStream ms = new MemoryStream(bytearray);
            clsstrMatrix mystruct = new clsstrMatrix();
            string str;

            try
            {
                binReader = new BinaryReader(ms);

                // ReadString throws EndOfStreamException if the array ends early, and
                // Convert.ToInt32 throws FormatException on non-numeric text.
                str = binReader.ReadString();
                mystruct.csCall_type = Convert.ToInt32(str);

                mystruct.csMethod_name = binReader.ReadString();
                mystruct.csLogging_folder = binReader.ReadString();
                mystruct.csLogging_full_file_spec = binReader.ReadString();
                mystruct.csSelect_logging_file_spec = binReader.ReadString();

                str = binReader.ReadString();
                // bool.ToString writes "True" or "False", which Convert.ToBoolean accepts
                // regardless of case.
                mystruct.csError_occured = Convert.ToBoolean(str);

                mystruct.csError_mnemonic = binReader.ReadString();
                mystruct.csError_text = binReader.ReadString();

                str = binReader.ReadString();
                mystruct.csError_http_code = Convert.ToInt32(str);

                mystruct.csError_http_info = binReader.ReadString();

                str = binReader.ReadString();
                mystruct.csSession_timeout = Convert.ToInt32(str);

                str = binReader.ReadString();
                // Parsed with the current culture; for example "1.5" read under a culture whose
                // decimal separator is a comma does not give 1.5.
                mystruct.csExecution_time = Convert.ToDecimal(str);

                str = binReader.ReadString();
                mystruct.csBytes_received = Convert.ToInt64(str);

                str = binReader.ReadString();
                mystruct.csBytes_sent = Convert.ToInt64(str);

                str = binReader.ReadString();
                mystruct.csSelect_optimized = Convert.ToInt32(str);

                str = binReader.ReadString();
                mystruct.csSelect_order_by = Convert.ToInt32(str);

                // Any bytes left after this read are ignored.
                mystruct.csSelect_query_string = binReader.ReadString();
            }
            finally
            {
                if (binReader != null)
                    binReader.Dispose();
            }

            return mystruct;
        }

        /// <summary>
        /// Matches the 3943 bytes of MatrixBuffer and the InitializeFields length; the allocated
        /// block is one byte larger.
        /// </summary>
        public override int StructureSize
        {
            get
            {
                return 3943;
            }
        }

        /// <summary>
        /// Allocates the unmanaged block sized to RecordBuffer, 3944 bytes.
        /// </summary>
        private void AllocateRecord()
        {
            RecordPointer = SysRoutines.malloc2(3944);
            // Assigning the default struct through the reference clears every byte before the
            // views are built over it.
            SysUtil2.MakeRef<RecordBuffer>(RecordPointer) = default(RecordBuffer);
        }

        /// <summary>
        /// Frees the block with the same 3944 length it was allocated with. Record and the views
        /// must not be used once this has run.
        /// </summary>
        ~Matrix_Data()
        {
            SysRoutines.free2(RecordPointer, 3944);
        }

        /// <summary>
        /// Plain CLR container used only as a staging copy between the properties and the byte
        /// array. Its members follow the order of serialization.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 144)]
        private struct clsstrMatrix
        {
            public int csCall_type;
            public string csMethod_name;
            public string csLogging_folder;
            public string csLogging_full_file_spec;
            public string csSelect_logging_file_spec;
            public bool csError_occured;
            public string csError_mnemonic;
            public string csError_text;
            public int csError_http_code;
            public string csError_http_info;
            public int csSession_timeout;
            public decimal csExecution_time;
            public long csBytes_received;
            public long csBytes_sent;
            public int csSelect_optimized;
            public int csSelect_order_by;
            public string csSelect_query_string;
        }

        /// <summary>
        /// Top-level view of the record; its single member gives typed access to the structure at
        /// offset 0.
        /// </summary>
        [SynRecord(md = -2147483648, sz = 3943, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Matrix_Data.#1")]
        public sealed class MatrixView
        {
            [SynLoad(tp = 44, of = 0, tn = "Symphony.Harmony.Model.STRMatrix", ac = 1)]
            public MatrixStructureView matrix_main;

            /// <summary>
            /// The structure view is built over the buffer's own matrix_main by reference, so
            /// writes through it land in unmanaged memory.
            /// </summary>
            public MatrixView(ref MatrixBuffer ptr)
            {
                matrix_main = new MatrixStructureView(ref ptr.matrix_main);
            }
        }

        /// <summary>
        /// Adds one more level so a view can be created from a RecordBuffer reference, as the
        /// constructors do.
        /// </summary>
        public sealed class RecordView
        {
            public MatrixView View;

            public RecordView(ref RecordBuffer buffer)
            {
                View = new MatrixView(ref buffer.Buffer);
            }
        }

        /// <summary>
        /// Explicit layout pinning matrix_main at offset 0 inside a 3943-byte region.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 3943)]
        [SynRecord(md = -2147483648, sz = 3943, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Matrix_Data.#1")]
        public struct MatrixBuffer
        {
            [FieldOffset(0)]
            public MatrixStructure matrix_main;
        }

        /// <summary>
        /// Outer 3944-byte layout matching the allocation size; MatrixBuffer sits at offset 0.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 3944)]
        public struct RecordBuffer
        {
            [FieldOffset(0)]
            public MatrixBuffer Buffer;
        }
    }
}
