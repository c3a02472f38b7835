using System.Collections.Generic;

namespace DBScripter.Domain
{
    /// <summary>
    /// The database's statements, one kind at a time.
    /// </summary>
    public interface IRepository
    {
        /// <summary>
        /// The statements of the objects of one kind; objectType holds a single flag.
        /// </summary>
        IEnumerable<IStatement> GetStatements(ExportObjectFlag objectType);
    }
}
