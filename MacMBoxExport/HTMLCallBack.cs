using Aspose.Words.Loading;

namespace MacMBoxExport
{
    /// <summary>
    /// Decides for each resource of a message's HTML: the machine may be offline, so what lies on
    /// the web is skipped, and what the message or the disk holds is loaded.
    /// </summary>
    public class HTMLCallBack : IResourceLoadingCallback
    {
        public ResourceLoadingAction ResourceLoading(ResourceLoadingArgs args)
        {
            string uri = args.OriginalUri.ToLowerInvariant();
            return uri.StartsWith("http:") || uri.StartsWith("https:") || uri.StartsWith("//") ? ResourceLoadingAction.Skip : ResourceLoadingAction.Default;
        }
    }
}
