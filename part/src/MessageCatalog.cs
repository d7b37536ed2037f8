// Stand-in for the program's hidden string catalog: it decodes nothing and only
// hands back the numeric key as text, so the callers compile and run.
internal static class MessageCatalog
{
    public static string GetString(int key) => key.ToString();

    public static string cgw(int key) => key.ToString();
}
