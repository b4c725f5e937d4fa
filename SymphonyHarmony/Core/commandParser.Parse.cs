/*
 * Tokenizes an SQL-like command with a regular expression and walks the tokens with one shared
 * cursor, filling the field, table, where, value and order-by lists, which parseCommand resets on
 * each call. Field names resolve against AllFields, read by reflection from a data object's
 * private field information, so DataObject must already be set, which dataObjectInitializer does,
 * unless DataObjectRecord is given. fieldWhereClause later turns each parsed condition into a
 * Where over the record buffer, fieldDescriptor and fieldValue cast buffer slices and literals to
 * the field's type, and applyValueItems writes INSERT and UPDATE values into the record.
 * releaseResources frees what a command held.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Synergex.SynergyDE;
using Synergex.SynergyDE.Select;
using Symphony.Harmony.Types;
using Symphony.Harmony.Enumerations;
using Symphony.Harmony.Security;
using Symphony.Conductor.Model;
using _NS_SymphonyHarmony;

namespace Symphony.Harmony.Core
{
	partial class commandParser
	{
        /// <summary>
        /// Keys are upper case, because operator tokens are upper-cased before lookup. Both
        /// "&lt;&gt;" and "!=" mean NotEqualTo.
        /// </summary>
        private static readonly Dictionary<string, WhereClauseOperator> sWhereOperators = new Dictionary<string, WhereClauseOperator>
        {
            { "=", WhereClauseOperator.EqualTo }, { "<>", WhereClauseOperator.NotEqualTo }, { "!=", WhereClauseOperator.NotEqualTo },
            { "<", WhereClauseOperator.LessThan }, { "<=", WhereClauseOperator.LessThanOrEqualTo },
            { ">", WhereClauseOperator.GreaterThan }, { ">=", WhereClauseOperator.GreaterThanOrEqualTo },
            { "LIKE", WhereClauseOperator.IsLike }, { "BETWEEN", WhereClauseOperator.IsBetween }, { "IN", WhereClauseOperator.IsIn }
        };

        /// <summary>
        /// Holds only the six plain comparisons. LIKE, BETWEEN and IN have their own branches in
        /// fieldWhereClause.
        /// </summary>
        private static readonly Dictionary<WhereClauseOperator, Func<VariantDesc, VariantDesc, Where>> sComparisons = new Dictionary<WhereClauseOperator, Func<VariantDesc, VariantDesc, Where>>
        {
            { WhereClauseOperator.EqualTo, Where.EQ }, { WhereClauseOperator.NotEqualTo, Where.NE }, { WhereClauseOperator.LessThan, Where.LT },
            { WhereClauseOperator.LessThanOrEqualTo, Where.LE }, { WhereClauseOperator.GreaterThan, Where.GT }, { WhereClauseOperator.GreaterThanOrEqualTo, Where.GE }
        };

        /// <summary>
        /// Token list and cursor shared by all parse helpers. They are valid only during one
        /// parseCommand call.
        /// </summary>
        private List<string> mTokens;
        private int mTokenIndex;
        /// <summary>
        /// Cursor into WhereInValues. It advances across successive fieldWhereClause calls and
        /// resets at each Initial condition.
        /// </summary>
        private int mInValueIndex;

        /// <summary>
        /// parseCommand
        /// SPLITS A SELECT, INSERT, UPDATE, DELETE OR EXEC COMMAND INTO THE FIELD, TABLE, WHERE, VALUE AND
        /// ORDER BY LISTS. BIND VARIABLES (:1, :2 ...) TAKE THEIR VALUES FROM BindingValues. WHEN LOCAL THE
        /// TABLE NAME IS MAPPED TO ITS FILE THROUGH THE CONNECTOR'S MAPPER METHOD.
        /// </summary>
        internal void parseCommand(string command, bool isLocal)
        {
            // Quoted strings stay whole with their quotes, two-character operators are matched
            // before single ones, and ( ) , = < > * are single tokens. Any other run of characters
            // is a word. For example, "WHERE id>=:1" gives WHERE, id, >=, :1. A quoted string
            // cannot contain its own quote character.
            mTokens = Regex.Matches(command, @"'[^']*'|""[^""]*""|<>|<=|>=|!=|[(),=<>*]|[^\s(),=<>*!'""]+").Cast<Match>().Select(token => token.Value).ToList();
            mTokenIndex = 0;
            SelectFields = new List<FieldDataDefinition>();
            OrderByFields = new List<FieldDataDefinition>();
            OrderByDirection = OrderByDirection.Ascending;
            WhereFieldsLeft = new List<FieldDataDefinition>();
            WhereOperator = new List<WhereClauseOperator>();
            WhereFieldsRight = new List<string>();
            WhereFieldsRight2 = new List<string>();
            WhereConnectors = new List<WhereClauseConnector>();
            WhereInValues = new List<string>();
            ValueItems = new List<string>();
            DoingAllFields = false;
            TopCount = 0;

            // An empty command yields "" here, which falls to the default case as NoneSelected.
            string verb = nextToken().ToUpper();
            if (verb != "EXEC")
                loadAllFields(DataObjectRecord ?? (DataObjectBase)Activator.CreateInstance(DataObject));

            switch (verb)
            {
                case "SELECT":
                    CommandType = TypeOfCommand.Selection;
                    if (isWord("TOP"))
                        TopCount = int.Parse(nextValue());
                    parseFieldList(SelectFields, "HARMONY-SELFLDNOTFND", "FROM");
                    // FROM is optional: when absent, the next token is taken as the table name.
                    isWord("FROM");
                    setTableName(nextToken(), isLocal);
                    parseWhere();
                    // One direction applies to the whole list. ASC only ends the list and leaves
                    // the default Ascending.
                    if (isWord("ORDER") && isWord("BY"))
                    {
                        parseFieldList(OrderByFields, "HARMONY-ORDFLDNOTFND", "ASC", "DESC");
                        if (isWord("DESC"))
                            OrderByDirection = OrderByDirection.Descending;
                    }
                    break;
                case "INSERT":
                    CommandType = TypeOfCommand.Insertion;
                    isWord("INTO");
                    setTableName(nextToken(), isLocal);
                    // Without a column list, INSERT targets every field in AllFields order, and
                    // the VALUES items pair with them by position.
                    if (isWord("("))
                    {
                        parseFieldList(SelectFields, "HARMONY-SELFLDNOTFND", ")");
                        isWord(")");
                    }
                    else
                        addAllFields(SelectFields);
                    if (isWord("VALUES"))
                        ValueItems.AddRange(valueList());
                    break;
                case "UPDATE":
                    CommandType = TypeOfCommand.Modification;
                    setTableName(nextToken(), isLocal);
                    isWord("SET");
                    // "SET a = 1, b = 'x' WHERE ..." adds fields a and b to SelectFields and "1"
                    // and "x" to ValueItems at the same indexes. The "=" and "," words are skipped
                    // when present.
                    while (!atEnd("WHERE"))
                    {
                        addField(SelectFields, nextToken(), "HARMONY-SELFLDNOTFND");
                        isWord("=");
                        ValueItems.Add(nextValue());
                        isWord(",");
                    }
                    parseWhere();
                    break;
                case "DELETE":
                    CommandType = TypeOfCommand.Deletion;
                    isWord("FROM");
                    setTableName(nextToken(), isLocal);
                    parseWhere();
                    break;
                case "EXEC":
                    // EXEC [logical:][Namespace.Class.]method(arguments); the first part of the class names its assembly
                    CommandType = TypeOfCommand.StoreProcedure;
                    // For "LIB:Asm.Utils.Run('a')" the logical is LIB, the class is Asm.Utils, the
                    // assembly is Asm and the procedure is Run. With no dot, the whole token
                    // becomes the procedure name and ClassBasedProcedure is false.
                    string procedure = nextToken();
                    int logicalEnd = procedure.IndexOf(':');
                    // A colon in first position gives logicalEnd 0, so it is not read as a logical
                    // name.
                    if (logicalEnd > 0)
                    {
                        ClassLibraryLogical = procedure.Substring(0, logicalEnd);
                        procedure = procedure.Substring(logicalEnd + 1);
                    }
                    int classEnd = procedure.LastIndexOf('.');
                    ClassBasedProcedure = classEnd > 0;
                    StoredProcedureName = procedure.Substring(classEnd + 1);
                    if (ClassBasedProcedure)
                    {
                        ClassSpecification = procedure.Substring(0, classEnd);
                        ClassAssemblyName = ClassSpecification.Split('.')[0];
                    }
                    // Literal arguments are used when no bind variables were passed
                    if (ArgumentObjects.Count == 0)
                        foreach (string argument in valueList())
                        {
                            // Each literal argument is passed as a string.
                            ArgumentObjects.Add(argument);
                            ArgumentTypes.Add(typeof(string));
                        }
                    break;
                default:
                    CommandType = TypeOfCommand.NoneSelected;
                    break;
            }
            // A composite field has no data of its own, so it cannot take a value (INSERT column list, UPDATE SET)
            FieldDataDefinition composite = SelectFields.Find(field => field.CompositeField);
            if (composite != null && (CommandType == TypeOfCommand.Insertion || CommandType == TypeOfCommand.Modification))
                throw new DataException("HARMONY-SELFLDNOTFND", String.Format("Field {0} is not found/valid.", composite.LanguageName));
        }

        //
        // THE FIELDS OF THE DATA OBJECT, FROM ITS FIELD INFORMATION
        //
        private void loadAllFields(DataObjectBase dataObj)
        {
            AllFields = new List<FieldDataDefinition>();
            // Reads DataObjectBase's private mfieldArray by reflection. A data object that has
            // none gives an empty AllFields.
            List<BaseFieldInformation> fieldArray = (List<BaseFieldInformation>)typeof(DataObjectBase).GetField("mfieldArray", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dataObj);
            foreach (BaseFieldInformation info in fieldArray ?? new List<BaseFieldInformation>())
            {
                AllFields.Add(new FieldDataDefinition
                {
                    LanguageName = info.PropertyName,
                    DataType = info.BaseType == BaseFieldType.Decimal ? FieldDataType.DecimalField
                        : info.BaseType == BaseFieldType.impliedDecimal ? FieldDataType.ImpliedDecimal
                        : info.BaseType == BaseFieldType.Integer ? FieldDataType.IntegerField : FieldDataType.AlphaField,
                    ElementSize = info.Length,
                    StructurePosition = info.StartPosition,
                    // The implied places are the digits the integer part of the maximum value leaves over
                    DecimalPrecision = info.BaseType == BaseFieldType.impliedDecimal ? info.Length - (info.MaxValue == 0 ? 0 : info.MaxValue.ToString().Length) : 0
                });
            }
        }

        private FieldDataDefinition findField(string name)
        {
            // Matching ignores case, and the first field with the name wins.
            return AllFields.Find(field => string.Equals(field.LanguageName, name, StringComparison.OrdinalIgnoreCase));
        }

        //
        // ADD A FIELD (READ, SO NOT CLEARED) TO A LIST. A COMPOSITE FIELD IS A PROPERTY NAMING ITS MEMBER
        // FIELDS: IT IS ADDED AS A MARKER, FOLLOWED BY ITS MEMBERS AS HIDDEN FIELDS
        //
        private void addField(List<FieldDataDefinition> fields, string name, string errorCode)
        {
            FieldDataDefinition field = findField(name);
            if (field != null)
            {
                // The AllFields entry itself is marked and added, so several lists can share one
                // FieldDataDefinition instance.
                field.ClearField = false;
                fields.Add(field);
                return;
            }
            // Not a plain field, so the name must be a public property of DataObject carrying
            // CompositeFieldAttribute. Otherwise the error code the caller passed is raised.
            PropertyInfo property = DataObject.GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            CompositeFieldAttribute composite = property == null ? null : property.GetCustomAttribute<CompositeFieldAttribute>();
            if (composite == null)
                throw new DataException(errorCode, String.Format("Field {0} is not found/valid.", name));
            fields.Add(new FieldDataDefinition { LanguageName = property.Name, CompositeField = true, ClearField = false });
            foreach (string memberName in composite.CompositeFieldList)
            {
                FieldDataDefinition member = findField(memberName);
                if (member == null)
                    throw new DataException(errorCode, String.Format("Field {0} is not found/valid.", memberName));
                member.ClearField = false;
                // Members are copied rather than shared, so HiddenField is set only on these
                // copies. The AllFields entry is still marked as read.
                fields.Add(new FieldDataDefinition { LanguageName = member.LanguageName, DataType = member.DataType, ElementSize = member.ElementSize,
                    StructurePosition = member.StructurePosition, DecimalPrecision = member.DecimalPrecision, ClearField = false, HiddenField = true });
            }
        }

        private void parseFieldList(List<FieldDataDefinition> fields, string errorCode, params string[] stopWords)
        {
            // Stops at a stop word or at the end of the tokens. Commas between names are skipped.
            while (!atEnd(stopWords))
            {
                string name = nextToken();
                // "*" expands to every field and may be mixed with named fields.
                if (name == "*")
                    addAllFields(fields);
                else if (name != ",")
                    addField(fields, name, errorCode);
            }
        }

        private void addAllFields(List<FieldDataDefinition> fields)
        {
            // Records that the list was filled from "*" or from a column-less INSERT.
            DoingAllFields = true;
            foreach (FieldDataDefinition field in AllFields)
                addField(fields, field.LanguageName, "HARMONY-SELFLDNOTFND");
        }

        //
        // WHERE field operator value [AND|OR ...]; A CONDITION OPENING WITH A PARENTHESIS AFTER AND/OR IS NESTED
        //
        private void parseWhere()
        {
            if (!isWord("WHERE"))
                return;
            // The first condition gets Initial. The connector is not reset after each condition,
            // so a condition with no AND or OR before it repeats the previous connector.
            WhereClauseConnector connector = WhereClauseConnector.Initial;
            while (!atEnd("ORDER"))
            {
                string word = nextToken();
                switch (word.ToUpper())
                {
                    // Parentheses are otherwise ignored. Nesting is recorded only by a "(" right
                    // after AND or OR.
                    case "(":
                    case ")":
                        break;
                    case "AND":
                        connector = isWord("(") ? WhereClauseConnector.NestedAndOperator : WhereClauseConnector.AndOperator;
                        break;
                    case "OR":
                        connector = isWord("(") ? WhereClauseConnector.NestedOrOperator : WhereClauseConnector.OrOperator;
                        break;
                    default:
                        FieldDataDefinition field = findField(word);
                        if (field == null)
                            throw new DataException("HARMONY-SELFLDNOTFND", String.Format("Field {0} is not found/valid.", word));
                        // An operator word missing from sWhereOperators raises
                        // KeyNotFoundException.
                        WhereClauseOperator whereOperator = sWhereOperators[nextToken().ToUpper()];
                        WhereConnectors.Add(connector);
                        WhereFieldsLeft.Add(field);
                        WhereOperator.Add(whereOperator);
                        // For "City IN ('A','B','C')", WhereInValues gains A, B and C and the
                        // right side holds "3". fieldWhereClause reads the values back by that
                        // count.
                        if (whereOperator == WhereClauseOperator.IsIn)
                        {
                            // The IN values go to WhereInValues, the right side holds how many there are
                            List<string> inValues = valueList();
                            WhereInValues.AddRange(inValues);
                            WhereFieldsRight.Add(inValues.Count.ToString());
                        }
                        else
                        {
                            WhereFieldsRight.Add(nextValue());
                            if (whereOperator == WhereClauseOperator.IsBetween)
                            {
                                // The AND inside BETWEEN x AND y is consumed here, so the loop
                                // does not read it as a connector.
                                isWord("AND");
                                WhereFieldsRight2.Add(nextValue());
                            }
                        }
                        break;
                }
            }
        }

        //
        // THE NEXT VALUE: A QUOTED LITERAL, A BIND VARIABLE (:n) OR A PLAIN WORD OR NUMBER
        //
        private string nextValue()
        {
            string token = nextToken();
            // ":2" returns BindingValues[1], because bind numbers count from 1. A number past the
            // count raises HARMONY-NOBINDVARS.
            if (token.StartsWith(":"))
            {
                int bindNumber = int.Parse(token.Substring(1));
                if (bindNumber > BindingValues.Count)
                    throw new DataException("HARMONY-NOBINDVARS", "Not enough binding variables assigned to the command.");
                return BindingValues[bindNumber - 1];
            }
            // The first and last characters are dropped, so 'abc' becomes abc. Unquoted words and
            // numbers are returned as they are.
            if (token.Length > 1 && (token[0] == '\'' || token[0] == '"'))
                return token.Substring(1, token.Length - 2);
            return token;
        }

        // A parenthesised, comma separated list of values
        private List<string> valueList()
        {
            List<string> values = new List<string>();
            // The opening parenthesis is optional. Values are read until ")" or the end of the
            // tokens, and commas are skipped.
            isWord("(");
            while (!atEnd(")"))
            {
                if (!isWord(","))
                    values.Add(nextValue());
            }
            isWord(")");
            return values;
        }

        private string nextToken()
        {
            // Past the end this returns "" instead of throwing, so lookups and conversions receive
            // an empty name or value.
            return mTokenIndex < mTokens.Count ? mTokens[mTokenIndex++] : "";
        }

        // Skip the next token when it is the given word
        private bool isWord(string word)
        {
            // word must be given in upper case, because the token is upper-cased before the
            // comparison.
            if (mTokenIndex >= mTokens.Count || mTokens[mTokenIndex].ToUpper() != word)
                return false;
            mTokenIndex++;
            return true;
        }

        private bool atEnd(params string[] stopWords)
        {
            return mTokenIndex >= mTokens.Count || stopWords.Contains(mTokens[mTokenIndex].ToUpper());
        }

        private void setTableName(string name, bool isLocal)
        {
            StructureName = name;
            // StructureName keeps the name as written. TableName is mapped to a file only for
            // local access with a mapper method configured.
            TableName = isLocal && !string.IsNullOrEmpty(CoreInitializer.DBMapperMethod) ? mapTableToFile(name) : name;
        }

        //
        // THE CONNECTOR'S MAPPER METHOD (Assembly.Namespace.Class.Method, OR THE DEFAULT ASSEMBLY) GIVES THE FILE
        // OF A TABLE. A MISSING METHOD RAISES THE InvalidOperationException THE CALLERS REPORT AS HARMONY-TMMNOTFOUND
        //
        private string mapTableToFile(string name)
        {
            // The default assembly, when set, takes precedence over the mapper assembly.
            Assembly mapperAssembly = Assembly.Load(string.IsNullOrEmpty(CoreInitializer.DBDefaultAssembly) ? CoreInitializer.DBMapperAssembly : CoreInitializer.DBDefaultAssembly);
            Type mapperClass = mapperAssembly.GetType(CoreInitializer.DBMapperClass);
            if (mapperClass == null)
                throw new DataException("HARMONY-TMCNOTFOUND", "Table mapping class can not be found: " + CoreInitializer.DBMapperClass);
            // First throws InvalidOperationException when the class has no method with that name.
            MethodInfo mapperMethod = mapperClass.GetMethods().First(method => method.Name == CoreInitializer.DBMapperMethod);
            // An instance method runs on a new instance created with the parameterless
            // constructor. The result is converted to a string and trimmed.
            return Convert.ToString(mapperMethod.Invoke(mapperMethod.IsStatic ? null : Activator.CreateInstance(mapperClass), new object[] { name })).Trim();
        }

        /// <summary>
        /// fieldWhereClause
        /// ONE WHERE CONDITION ON THE FIELD'S DATA IN THE RECORD BUFFER. THE VALUES OF AN IN CONDITION ARE TAKEN
        /// IN TURN FROM WhereInValues (theValue HOLDS HOW MANY), STARTING AGAIN WITH THE INITIAL CONDITION
        /// </summary>
        private Where fieldWhereClause(in AlphaDesc dataBuffer, in WhereClauseConnector connector, in FieldDataDefinition fieldDetails,
            in WhereClauseOperator theOperator, in AlphaDesc theValue, in AlphaDesc theValue2)
        {
            VariantDesc field = fieldDescriptor(dataBuffer, fieldDetails);
            string value = SysRoutines.f_atrim(theValue).ToString();
            // Conditions are built in the order parseWhere stored them, so restarting at Initial
            // makes the IN values line up with their conditions again.
            if (connector == WhereClauseConnector.Initial)
                mInValueIndex = 0;
            switch (theOperator)
            {
                case WhereClauseOperator.IsLike:
                    // LIKE always compares the raw alpha bytes of the field's slice, whatever the
                    // field's type.
                    return Where.Like((AlphaDesc)dataBuffer.RelRange(fieldDetails.StructurePosition, fieldDetails.ElementSize), AlphaDesc.Cnvrt(value));
                case WhereClauseOperator.IsBetween:
                    return Where.Between(field, fieldValue(fieldDetails, value), fieldValue(fieldDetails, SysRoutines.f_atrim(theValue2).ToString()));
                case WhereClauseOperator.IsIn:
                    // For IN, value holds the count stored by parseWhere, for example "3", and
                    // that many values are consumed from WhereInValues.
                    VariantDesc[] inValues = new VariantDesc[int.Parse(value)];
                    for (int ii = 0; ii < inValues.Length; ii++)
                        inValues[ii] = fieldValue(fieldDetails, WhereInValues[mInValueIndex++]);
                    return Where.In(field, inValues);
                default:
                    return sComparisons[theOperator](field, fieldValue(fieldDetails, value));
            }
        }

        //
        // THE FIELD'S DATA IN THE RECORD BUFFER: ALPHA, INTEGER, OR DECIMAL DIGITS (ALSO FOR AN IMPLIED DECIMAL)
        //
        private VariantDesc fieldDescriptor(AlphaDesc dataBuffer, FieldDataDefinition field)
        {
            // StructurePosition and ElementSize select the field's bytes within the record buffer.
            AlphaDesc fieldData = (AlphaDesc)dataBuffer.RelRange(field.StructurePosition, field.ElementSize);
            if (field.DataType == FieldDataType.AlphaField)
                return fieldData;
            if (field.DataType == FieldDataType.IntegerField)
                return SysRoutines.H_ICSTU(fieldData);
            return SysRoutines.H_DCAST(fieldData);
        }

        //
        // A COMMAND VALUE AS THE FIELD HOLDS IT: ALPHA, OR A NUMBER (AN IMPLIED DECIMAL SCALED TO ITS DIGITS)
        //
        private VariantDesc fieldValue(FieldDataDefinition field, string value)
        {
            if (field.DataType == FieldDataType.AlphaField)
                return AlphaDesc.Cnvrt(value);
            DecimalDesc number = new DecimalDesc(28);
            // An implied decimal is scaled to its stored digits. With 2 places, "12.34" becomes
            // 1234. The invariant culture makes "." the decimal separator whatever the machine's
            // locale.
            number.Store(decimal.Parse(value, CultureInfo.InvariantCulture) * (field.DataType == FieldDataType.ImpliedDecimal ? (decimal)Math.Pow(10, field.DecimalPrecision) : 1));
            return number;
        }

        //
        // STORE THE VALUE ITEMS (INSERT ... VALUES, UPDATE ... SET) IN THEIR FIELDS OF THE RECORD
        //
        internal void applyValueItems(AlphaDesc dataBuffer)
        {
            // Values pair with SelectFields by index. Fields beyond the last value keep their
            // current data in the record.
            for (int ii = 0; ii < ValueItems.Count; ii++)
                fieldDescriptor(dataBuffer, SelectFields[ii]).Store(fieldValue(SelectFields[ii], ValueItems[ii]));
        }

        /// <summary>
        /// dataObjectInitializer (SHARED BY DataSelect, DataInsert, DataUpdate AND DataDelete)
        /// SETS THE DATA OBJECT TYPE AND LOADS THE RECORD (OF THE COMMAND'S DATA OBJECT WHEN IT HAS ONE) INTO A
        /// NEW MEMORY HANDLE OF THE STRUCTURE SIZE
        /// </summary>
        internal int dataObjectInitializer(in DataObjectBase dataObject, in MemHandles memHandles, out int structureSize)
        {
            DataObject = dataObject.GetType();
            // The command's own DataObjectRecord takes precedence over the passed object. Its
            // record text sets both the size and the content.
            string record = (DataObjectRecord ?? dataObject).SynergyRecord;
            structureSize = record.Length;
            int memPointer = SysRoutines.memproc(memHandles, Literals.DecimalLiteral51, IntegerDesc.Cnvrt(structureSize), VariantDesc.notPassedDecimal);
            ((AlphaDesc)SysRoutines.hatm1(WhereMemMapper.MemPointerDesc.CopyDesc().RelRangeNC(1, structureSize), memPointer)).Store(record);
            // The caller owns this handle and frees it through releaseResources.
            return memPointer;
        }

        //
        // RELEASE WHAT A DATA COMMAND HOLDS: ITS SELECT, FROM, OPEN CHANNEL AND MEMORY HANDLES
        //
        internal static void releaseResources(Select selectObject, From fromObject, int channel, MemHandles memHandles)
        {
            if (selectObject != null)
                selectObject.Dispose();
            if (fromObject != null)
                fromObject.Dispose();
            // Channel 0 means no channel was opened. The memory handles are disposed in every
            // case.
            if (channel != 0)
                SysRoutines.ioclose(channel);
            SysRoutines.disposeHandles(memHandles);
        }

	}
}
