/*
 * Registers FileLoggerProvider with either the older ILoggerFactory API or an ILoggingBuilder,
 * pointing it at the given directory.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;

namespace li.zalronex.common.Logging
{
    public static class FileLoggerExtensions
    {
        public static ILoggerFactory AddFile(this ILoggerFactory factory, string logDirectory)
        {
            factory.AddProvider(new FileLoggerProvider(logDirectory));
            return factory;
        }

        public static ILoggingBuilder AddFile(this ILoggingBuilder builder, string logDirectory)
        {
            // TryAddEnumerable skips the registration when a FileLoggerProvider descriptor is
            // already present, so a second AddFile call on the same builder keeps the first
            // directory.
            builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<ILoggerProvider, FileLoggerProvider>(q => new FileLoggerProvider(logDirectory)));
            return builder;
        }
    }
}
