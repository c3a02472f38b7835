/*
 * Holds a name and text as settable properties implementing IStatement.
 */
using DBScripter.Domain;

namespace DBScripter.Data {
    public class Statement: IStatement {
        public string Name { get; set; }
        public string Text { get; set; }
    }
}
