using Microsoft.Extensions.Logging;

internal static class b
{
    public static void gi<T>(EventHandler<T> handler, object sender, T args, ILogger logger)
    {
        try
        {
            handler(sender, args);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Event handler failed");
        }
    }
}
