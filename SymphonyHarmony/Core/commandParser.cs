/*
 * Turns a data-access request into Synergy select objects: a where clause, an order-by object, and
 * argument arrays of field slices cut from a record buffer. The constructors call
 * initCommandParser, which creates the lists, the field-mapper cache and the default order and
 * where objects that the other methods rely on. Callers fill the parallel where lists,
 * OrderByFields and OrderByDirection, then call buildWhereClause and buildOrderByObject with a
 * memory size and pointer. The private nested classes hold static descriptors that both builders
 * use to reach that memory. Members marked JsonProperty let the request be serialized.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Synergex.SynergyDE;
using Synergex.SynergyDE.Select;
using Symphony.Harmony.Types;
using Symphony.Harmony.Enumerations;
using Symphony.Core;
using Symphony.Conductor;
using Symphony.Conductor.Model;

namespace Symphony.Harmony.Core
{
	partial class commandParser
	{
        /// <summary>
        /// Backing field for CallMatrix; it starts as an empty Matrix_Data, so it is not null even
        /// under the parameterless constructor.
        /// </summary>
        private Symphony.Harmony.Model.Matrix_Data mCallMatrix = new Harmony.Model.Matrix_Data();
		[JsonIgnore]
		public Symphony.Harmony.Model.Matrix_Data CallMatrix
		{
			get { return mCallMatrix; }
			set { mCallMatrix = value; }
		}

        public static string GetVersion
        {
            get
            {
                System.Reflection.AssemblyName assemblyName = typeof(commandParser).Assembly.GetName();
                return String.Format("{0}.{1}.{2}",
                     assemblyName.Version.Major,
                     assemblyName.Version.Minor,
                     assemblyName.Version.Revision);
            }
        }

        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft does not serialize this internal field and
        /// a deserialized parser keeps whatever OrderObject it already had.
        /// </summary>
        internal OrderBy OrderObject;

        /// <summary>
        /// Newtonsoft only includes these non-public fields because each one carries JsonProperty.
        /// </summary>
        [JsonProperty()]
        internal DBConnector CoreInitializer = null;
        [JsonProperty()]
        internal string CommandToExecute = null;
        [JsonProperty()]
        internal TypeOfCommand CommandType;
        [JsonProperty()]
        internal List<string> BindingValues;
        [JsonProperty()]
        [JsonConverter(typeof(TypeConverter))]
        internal Type DataObject = null;
        [JsonProperty()]
        [JsonConverter(typeof(DataObjectConverter))]
        internal DataObjectBase DataObjectRecord = null;
        [JsonProperty()]
        internal List<FieldDataDefinition> AllFields = null;
        [JsonProperty()]
        internal List<FieldDataDefinition> SelectFields = null;
        [JsonProperty()]
        internal bool DoingAllFields = false;
        [JsonProperty()]
        internal string TableName = null;
        [JsonProperty()]
        internal string StructureName = null;
        [JsonProperty()]
        internal Dictionary<string, Int64> FieldMappingList;
        [JsonProperty()]
        internal List<FieldDataDefinition> WhereFieldsLeft = null;
        [JsonProperty()]
        internal List<WhereClauseOperator> WhereOperator = null;
        [JsonProperty()]
        internal List<string> WhereFieldsRight = null;
        [JsonProperty()]
        internal List<string> WhereFieldsRight2 = null;
        [JsonProperty()]
        internal List<WhereClauseConnector> WhereConnectors = null;
        [JsonProperty()]
        internal List<string> WhereInValues = null;
        [JsonProperty()]
        internal List<string> ValueItems = null;
        [JsonProperty()]
        internal Int32 TopCount = 0;
        [JsonProperty()]
        internal List<FieldDataDefinition> OrderByFields = null;
        [JsonProperty()]
        internal OrderByDirection OrderByDirection;
        [JsonProperty()]
        internal Where WhereClause = null;
        [JsonProperty()]
        internal List<Object> ArgumentObjects = null;
        [JsonProperty()]
        internal List<Type> ArgumentTypes = null;
        [JsonProperty()]
        internal string ClassSpecification;
        [JsonProperty()]
        internal string ClassAssemblyName;
        [JsonProperty()]
        internal bool ClassBasedProcedure = false;
        [JsonProperty()]
        internal string ClassLibraryLogical;
        [JsonProperty()]
        internal string StoredProcedureName;
        [JsonProperty()]
        internal string ClientGUID = null;
        [JsonProperty()]
        internal bool DoingInsertWithResponse = false;

        internal void InitBindVarialbes()
        {
            // BindingValues is created only in initCommandParser, so under the parameterless
            // constructor this call and AddBindVariable throw NullReferenceException.
            BindingValues.Clear();
        }

        internal void AddBindVariable(in string bindValue)
        {
            BindingValues.Add(bindValue);
        }

        //
        // Constructors
        // 

        public commandParser()
        {
        }

        internal commandParser(in Symphony.Harmony.DBConnector coreInitializer)
        {
            initCommandParser(coreInitializer);
        }

        internal commandParser(in Symphony.Harmony.DBConnector coreInitializer, in DataObjectBase dataObj)
        {
            // DataObject holds the runtime type of the record, which can be a subclass of
            // DataObjectBase; a null dataObj throws here, before any initialization.
            DataObject = dataObj.GetType();
            DataObjectRecord = dataObj;
            initCommandParser(coreInitializer);
        }

        private void initCommandParser(in Harmony.DBConnector connector)
        {
            ArgumentObjects = new List<object>();
            ArgumentTypes = new List<Type>();
            FieldMappingList = new Dictionary<string, Int64>();
            BindingValues = new List<string>();
            CoreInitializer = connector;
            // Default ordering, descending on key 0, which stays in place if buildOrderByObject is
            // never called or meets a direction other than Ascending or Descending.
            OrderObject = Synergex.SynergyDE.Select.OrderBy.DescendingKey(0);
            WhereClause = new Where();
        }

        /// <summary>
        /// buildWhereClause
        /// USED TO BUILD A WHERE CLAUSE BASED ON THE SINGLE ARRAY OF WHERE STATEMENTS
        /// THIS ROUTINE WILL PUT A SINGLE STATEMENT BEFORE A NESTED OPERATOR TO DETERMINE IF THE
        /// SELECT KEY CAN OR CANNOT BE USED BASED ON THE REQUEST OR THE ENVIRONMENT.
        /// KNOWN PROBLEM WITH THIS ALGORITHM IS THAT PARENTHESIS ARE ASSUMED IN A WHERE PHRASE
        /// WHICH COULD CAUSE ISSUES WHEN USED
        /// </summary>
        internal void buildWhereClause(in Int32 memSize, in Int32 memPointer)
        {
            // WhereConnectors, WhereOperator and WhereFieldsRight are read at the same index as
            // WhereFieldsLeft, so each must hold at least as many entries. When the list is empty,
            // the existing WhereClause is left unchanged.
            if (WhereFieldsLeft.Count != 0)
            {
                Int32 iii = 0;
                Int32 index1 = 0;
                Int32 index2 = 0;
                // Starting from a fresh Where keeps an earlier build from leaking in; the first
                // item is expected to carry the Initial connector, which replaces this base
                // anyway.
                WhereClause = new Where();
                for (var ii = 0; ii <= WhereFieldsLeft.Count - 1; ii += 1)
                {
                    //
                    // IF WE ARE DOING A BETWEEN WE NEED TO GET THE END TO THE BETWEEN VALUE
                    //
                    AlphaDesc endBetweenValue = new AlphaDesc(100);
                    // index2 advances only for IsBetween items, so WhereFieldsRight2 holds just
                    // the end values, in order. With operators Eq, IsBetween, Lt, IsBetween, the
                    // second item reads WhereFieldsRight2[0] and the fourth reads
                    // WhereFieldsRight2[1].
                    if (WhereOperator[index1] == WhereClauseOperator.IsBetween ) { 
                    endBetweenValue.Store(AlphaDesc.Cnvrt(WhereFieldsRight2[index2]));
                    index2++;
                        
                    }
                    //END
                    WhereClause = addWhereItem(WhereClause, (AlphaDesc)SysRoutines.hatm1((AlphaDesc)WhereMemMapper.MemPointerDesc.CopyDesc().RelRangeNC(1, memSize), memPointer),
                        WhereConnectors[index1], WhereFieldsLeft[index1],
                        WhereOperator[index1], AlphaDesc.Cnvrt(WhereFieldsRight[index1]),
                        endBetweenValue);
                    // index1 always ends equal to ii + 1, so each item reads the list entry at its
                    // own position.
                    iii = index1 + 1;
                    index1 = iii;
                };
            }
        }

        /// <summary>
        /// Looks up the routine named "&lt;table&gt;.get_field_mapper", with trailing spaces
        /// trimmed from the table name, and caches the value SysRoutines.f_xaddr returns for that
        /// name in FieldMappingList.
        /// </summary>
        private Int64 fieldMapperAddress(in string tableName)
        {
            Int64 mapAddress64 = 0;
            AlphaDesc findName = tableName.TrimEnd() + ".get_field_mapper";
            if (FieldMappingList.TryGetValue(findName.ToString(), out mapAddress64))
            {
                return mapAddress64;
            }
            else
            {
                AlphaDesc fieldMapperName = findName;
                try
                {
                    mapAddress64 = SysRoutines.f_xaddr(findName, VariantDesc.notPassedAlpha, VariantDesc.notPassedDecimal);
                }
                catch (Exception e)
                {
                    // Any lookup failure becomes a DataException coded HARMONY-METHNOTFOUND.
                    // Nothing is cached in that case, so the next call tries the lookup again.
                    throw new DataException("HARMONY-METHNOTFOUND", String.Format("The {0} method cannot be found.", fieldMapperName));
                }
                FieldMappingList.Add(findName.ToString(), mapAddress64);

                return mapAddress64;
            }
        }

        /// <summary>
        /// Folds one condition into the clause built so far. Initial discards baseWhere and starts
        /// a new clause, the two Or connectors join with |, and the two And connectors join with
        /// &amp;.
        /// </summary>
        private Where addWhereItem(in Where baseWhere, in AlphaDesc dataBuffer,
            in WhereClauseConnector connector, in FieldDataDefinition fieldDetails,
            in WhereClauseOperator theOperator, in AlphaDesc theValue, in AlphaDesc theValue2)
        {
            if (connector == WhereClauseConnector.Initial)
            {
                return (fieldWhereClause(dataBuffer, connector, fieldDetails, theOperator, theValue, theValue2));
            }
            else if (connector == WhereClauseConnector.OrOperator)
            {
                return (baseWhere | fieldWhereClause(dataBuffer, connector, fieldDetails, theOperator, theValue, theValue2));
            }
            else if (connector == WhereClauseConnector.NestedOrOperator)
            {
                // The nested connector combines exactly like plain Or here; no grouping is added.
                return (baseWhere | fieldWhereClause(dataBuffer, connector, fieldDetails, theOperator, theValue, theValue2));
            }
            else if (connector == WhereClauseConnector.AndOperator)
            {
                return (baseWhere & fieldWhereClause(dataBuffer, connector, fieldDetails, theOperator, theValue, theValue2));
            }
            else if (connector == WhereClauseConnector.NestedAndOperator)
            {
                return (baseWhere & fieldWhereClause(dataBuffer, connector, fieldDetails, theOperator, theValue, theValue2));
            }

            // A connector outside the five handled values yields null, which buildWhereClause
            // stores as the new WhereClause and passes as the base for the next item.
            Where whereClause = null;
            return whereClause;
        }

        //
        // NOW BUILD THE ORDER BY OBJECT
        // 
        internal void buildOrderByObject(in Int32 memSize, in Int32 memPointer)
        {
            // Rebuilds OrderObject from every non-composite field in OrderByFields, each one a
            // slice of the memory reached through OrderByMemMapper.
            switch (OrderByDirection)
            {
                case OrderByDirection.Ascending:
                    // CopyDesc is called before RelRangeNC, so the range is applied to the copy
                    // rather than directly to the shared static descriptor.
                    OrderObject = OrderBy.Ascending(buildVarArgArray((AlphaDesc)SysRoutines.hatm1((AlphaDesc)OrderByMemMapper.MemMapperDesc.CopyDesc().RelRangeNC(1, memSize), memPointer), OrderByFields));
                    break;
                case OrderByDirection.Descending:
                    OrderObject = OrderBy.Descending(buildVarArgArray((AlphaDesc)SysRoutines.hatm1((AlphaDesc)OrderByMemMapper.MemMapperDesc.CopyDesc().RelRangeNC(1, memSize), memPointer), OrderByFields));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Uses two passes: the first counts qualifying fields to size the array exactly, and the
        /// second fills it in the same order.
        /// </summary>
        internal VariantDesc[] buildVarArgArray(in AlphaDesc dataBuffer, in List<FieldDataDefinition> fieldArray)
        {
            bool andFieldIndicator = true;
            Int32 ii = 0;
            Int32 items = 0;
            FieldDataDefinition reDefinition;
            Int32 index1;
            FieldDataDefinition fieldDefinition;
            for (ii = 0; ii <= fieldArray.Count - 1; ii += 1)
            {
                fieldDefinition = fieldArray[ii];
                // By operator precedence this reads (!CompositeField) == true, so only
                // non-composite fields qualify. Fields A, B (composite) and C give an array of two
                // entries, for A and C.
                if ( ! fieldDefinition.CompositeField == andFieldIndicator)
                {
                    items++;
                }
            }
            VariantDesc[] varArgsCollection = new VariantDesc[items];
            items = 0;
            for (index1 = 0; index1 <= fieldArray.Count - 1; index1 += 1)
            {
                reDefinition = fieldArray[index1];
                if ( ! reDefinition.CompositeField == andFieldIndicator)
                {
                    // Each entry is the buffer range at the field's StructurePosition spanning
                    // ElementSize, so the result follows the field order of the list rather than
                    // the buffer order.
                    varArgsCollection[items] = (AlphaDesc)dataBuffer.RelRange(reDefinition.StructurePosition, reDefinition.ElementSize);
                    items++;
                }
            }
            return varArgsCollection;
        }

        internal void clearTheDataArea(in AlphaDesc dataBuffer)
        {
            FieldDataDefinition currentElement = null;
            for (var ii = 0; ii <= AllFields.Count - 1; ii += 1)
            {
                currentElement = AllFields[ii];
                // Only integer fields flagged ClearField are cleared; every other field in the
                // buffer keeps its contents.
                if (currentElement.DataType == FieldDataType.IntegerField &&
                    currentElement.ClearField == true)
                {
                    SysRoutines.H_ICSTU((AlphaDesc)dataBuffer.RelRange(currentElement.StructurePosition, currentElement.ElementSize)).Clear();
                }
            }
        }

        /// <summary>
        /// Both mapper classes hold a static descriptor created with CreateRelative(0, 1), one
        /// shared per class across all parsers. The builders re-range a copy of it to the memSize
        /// passed in.
        /// </summary>
        private sealed class WhereMemMapper
        {
            public static AlphaDesc MemPointerDesc = AlphaDesc.CreateRelative(0, 1);
        }

        private sealed class OrderByMemMapper
        {
            public static AlphaDesc MemMapperDesc = AlphaDesc.CreateRelative(0, 1);
        }
    }
}
