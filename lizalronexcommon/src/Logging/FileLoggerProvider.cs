/*
 * Gives the logging framework a new FileLogger for each requested category, and all of them write
 * into the directory passed at construction. The category name is not passed on, so it does not
 * appear in entries.
 */
using Microsoft.Extensions.Logging;

namespace li.zalronex.common.Logging
{
    /// <summary>
    /// The "File" alias lets logging configuration refer to this provider by that name.
    /// </summary>
    [ProviderAlias("File")]
    public class FileLoggerProvider : ILoggerProvider
    {
        string path;

        public FileLoggerProvider(string _path)
        {
            path = _path;
        }

        /// <inheritdoc />
        public ILogger CreateLogger(string categoryName)
        {
            return new FileLogger(path);
        }

        /// <inheritdoc />
        public void Dispose()
        { }
    }
}
