namespace DBScripter.Service
{
    public interface IScripterController
    {
        /// <summary>
        /// Scripts the database that the command line arguments name.
        /// </summary>
        void Script(string[] args);
    }
}
