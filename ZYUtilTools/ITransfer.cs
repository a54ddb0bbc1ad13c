namespace ZYUtilTools
{
    /// <summary>
    /// A unit of work handed in by the library's caller: it keeps one helper per connection string
    /// and a queue of statements to run later.
    /// </summary>
    public interface ITransfer
    {
        bool LastOperationSuccess { get; set; }

        T GetWithAddHelper<T>(string connStr);

        void AddSqlScript(string connStr, ISqlScript sqlScript);
    }
}
