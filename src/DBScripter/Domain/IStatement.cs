namespace DBScripter.Domain
{
    /// <summary>
    /// One object's script: its name and its CREATE text.
    /// </summary>
    public interface IStatement
    {
        string Name { get; set; }
        string Text { get; set; }
    }
}
