/*
 * Holds one database object's name and its generated script text.
 */
namespace DatabaseScripter.Core
{
    public class DatabaseObjectScript
    {
        public string Name { get; set; }
        public string Text { get; set; }
    }
}
