namespace Nuro.Utils;

public static class UrlHelper
{
    /// <summary>The link without surrounding blanks, query or fragment, with forward slashes.</summary>
    public static string CleanUrl(string url)
    {
        url = url.Trim().Replace('\\', '/');
        int end = url.IndexOfAny(new[] { '?', '#' });
        return end < 0 ? url : url.Substring(0, end);
    }
}
