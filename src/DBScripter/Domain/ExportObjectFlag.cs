/*
 * Bit flags choosing which database object kinds to export, combinable with bitwise OR.
 */
using System; 

namespace DBScripter.Domain
{ 
    [Flags]
    public enum ExportObjectFlag
    {
        None = 0,
        StoredProcedure = 1, 
        Table = 2,
        UserDefinedFunction = 4,
        UserDefinedAggregate = 8,
        View = 16,
        /// <summary>
        /// Combines every kind above, giving 31 (1+2+4+8+16).
        /// </summary>
        All = StoredProcedure | Table | UserDefinedFunction | UserDefinedAggregate | View
    }
}
