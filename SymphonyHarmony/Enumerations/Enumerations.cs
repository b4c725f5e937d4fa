/*
 * Defines enumerations for field data types, remote lock behaviour, data source choice, command
 * kind, and the internal where-clause operators, connectors and ordering direction. Members
 * without explicit values are numbered from zero in declaration order, so reordering them changes
 * their underlying values.
 */
using System.Runtime.Serialization;

namespace Symphony.Harmony.Enumerations
{
    #region Enumerations

    [DataContract]
    public enum FieldDataType
    {
        /// <summary>
        /// The explicit values 1, 2, 4 and 8 each occupy a single distinct bit.
        /// </summary>
        AlphaField = 1,
        DecimalField = 2,        
        ImpliedDecimal = 4,
        IntegerField = 8
    }

    public enum RemoteLockOptions
    {
        WaitOnLock,
        WaitSpecifiedTime,
        AbortLock
    }

    public enum DataSourceOption
    {
        RemoteService,
        SynergyDBMS,
        SQLServer,
        MySQL,
        Oracle,
        UseLogical
    }

    public enum TypeOfCommand
    {
        NoneSelected,
        Selection,
        Modification,
        Deletion,
        Insertion,
        StoreProcedure
    }

    internal enum WhereClauseOperator

    {

        EqualTo,

        NotEqualTo,

        LessThan,

        LessThanOrEqualTo,

        GreaterThan,

        GreaterThanOrEqualTo,

        IsLike,

        IsBetween,

        IsIn

    }



    internal enum WhereClauseConnector

    {

        Initial,

        AndOperator,

        NestedAndOperator,

        OrOperator,

        NestedOrOperator

    }

    internal enum OrderByDirection

    {
        Ascending,

        Descending,

    }

    #endregion
}
