/*
 * Registers the logging pipeline. Seq is added when an ApiKey entry exists under the Seq section.
 * The console provider uses ElnetixConsoleFormatter, a file provider is optional, and Microsoft
 * categories get an Error-level floor. Both ElnetixAddLogging overloads end by wrapping every
 * ILoggerProvider registered so far in ElnetixEnrichingLoggerProvider. Providers added after that
 * call are not wrapped unless it runs again.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Seq.Extensions.Logging;
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging.Console;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System.Runtime.CompilerServices;

namespace li.zalronex.common.Logging;



public static class ElnetixWebLoggerExtension
{

    public static IServiceCollection ElnetixAddLogging(this IServiceCollection services, IConfigurationSection? seqConfig = null, bool logToFile = false)
    {
        services.AddLogging(loggingBuilder =>
        {
            if (seqConfig == null)
            {
                // With no section passed, a temporary service provider is built from the
                // registrations made so far, only to read IConfiguration. If none is registered,
                // Seq is skipped.
                var config = services.BuildServiceProvider().GetService<IConfiguration>();
                if (config != null)
                {
                    seqConfig = config.GetSection("Seq");
                }
            }

            if (seqConfig != null)
            {
                var apiKey = seqConfig.GetSection("ApiKey")?.Value;
                // Seq is added whenever the ApiKey key exists, even with an empty value. Without
                // the key, no Seq provider is registered.
                if (apiKey != null)
                {
                    loggingBuilder.AddSeq(seqConfig);
                }
            }

            loggingBuilder.AddConsole(options =>
            {
                // Must match the name passed to the ConsoleFormatter base constructor, or the
                // console provider cannot find the formatter.
                options.FormatterName = "elnetixConsoleFormatter";
            });

            loggingBuilder.AddConsoleFormatter<ElnetixConsoleFormatter, ConsoleFormatterOptions>();

            if (logToFile)
            {
                loggingBuilder.AddFile("logs");
            }

            // Categories whose names start with Microsoft log only at Error level and above.
            loggingBuilder.AddFilter("Microsoft", LogLevel.Error);
        });

        // Runs after AddLogging so the providers registered above are already in the collection
        // when it wraps them.
        EnrichProvidersWithGlobalProperties(services);

        return services;
    }

    public static ILoggingBuilder ElnetixAddLogging(this ILoggingBuilder loggingBuilder, IConfigurationSection? seqConfig, bool logToFile =false, string logPath = "logs")
    {

        if (seqConfig != null)
        {
            var apiKey = seqConfig.GetSection("ApiKey")?.Value;
            if (apiKey != null)
            {
                loggingBuilder.AddSeq(seqConfig);
            }
        }

        loggingBuilder.AddConsole(options =>
        {
            options.FormatterName = "elnetixConsoleFormatter";
        });

        loggingBuilder.AddConsoleFormatter<ElnetixConsoleFormatter, ConsoleFormatterOptions>();

        if (logToFile)
        {
            loggingBuilder.AddFile(logPath);
        }

        loggingBuilder.AddFilter("Microsoft", LogLevel.Error);

        EnrichProvidersWithGlobalProperties(loggingBuilder.Services);

        return loggingBuilder;
    }

    /// <summary>
    /// Wraps every registered <see cref="ILoggerProvider"/> in
    /// <see cref="ElnetixEnrichingLoggerProvider"/> so <see cref="ElnetixLoggerExtension.GetCachedProperties"/>
    /// is attached to every log entry. The original descriptor is kept and materialized
    /// inside the wrapping factory.
    /// </summary>
    private static void EnrichProvidersWithGlobalProperties(IServiceCollection services)
    {
        for (var i = 0; i < services.Count; i++)
        {
            var descriptor = services[i];
            if (descriptor.ServiceType != typeof(ILoggerProvider)) continue;
            // Skips descriptors this method already replaced. Repeated calls, such as using both
            // overloads, therefore wrap each provider once.
            if (descriptor.ImplementationType == typeof(ElnetixEnrichingLoggerProvider) || Wrappers.TryGetValue(descriptor, out _)) continue;

            // Replaced in place with a factory descriptor of the same lifetime. The closure keeps
            // the original descriptor, so the real provider is created only when the wrapper is
            // resolved.
            services[i] = ServiceDescriptor.Describe(
                typeof(ILoggerProvider),
                sp => new ElnetixEnrichingLoggerProvider(MaterializeProvider(sp, descriptor)),
                descriptor.Lifetime);
            Wrappers.Add(services[i], null);
        }
    }

    // The wrapping descriptors are factories with no implementation type, so they are known by
    // reference and not wrapped again.
    private static readonly ConditionalWeakTable<ServiceDescriptor, object> Wrappers = new();

    /// <summary>
    /// Builds the provider the original descriptor describes, trying in order a ready instance,
    /// then a factory, then the implementation type created by ActivatorUtilities with constructor
    /// arguments resolved from sp.
    /// </summary>
    private static ILoggerProvider MaterializeProvider(IServiceProvider sp, ServiceDescriptor descriptor)
    {
        if (descriptor.ImplementationInstance is ILoggerProvider instance) return instance;
        if (descriptor.ImplementationFactory != null) return (ILoggerProvider)descriptor.ImplementationFactory(sp);
        return (ILoggerProvider)ActivatorUtilities.CreateInstance(sp, descriptor.ImplementationType!);
    }
}
