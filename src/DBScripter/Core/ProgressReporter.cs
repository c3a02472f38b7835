namespace DBScripter.Core
{
    /// <summary>
    /// Reports a progress message while scripting.
    /// </summary>
    /// <param name="progressMessage"></param>
    public delegate void ProgressReporter(string progressMessage);
}
