namespace DBScripter.Domain
{
    /// <summary>
    /// What one run scripts: the login, the database, the output folder and the kinds of object.
    /// </summary>
    public class ScripterConfig
    {
        public string Server { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string Database { get; set; }
        public string OutputFolder { get; set; }
        public ExportObjectFlag ExportObjects { get; set; }
    }
}
