namespace AP_Tool
{
    /// <summary>
    /// Levels of log entries; an entry is shown where its level is at most the chosen one.
    /// </summary>
    enum LogLevel
    {
        Error,
        Warning,
        Info,
        Debug
    }
}
