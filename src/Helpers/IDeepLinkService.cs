/*
 * Declares a service that accepts a link Uri and has an event carrying a Uri.
 */
namespace VallaTra.Helpers
{
    public interface IDeepLinkService
    {
        event EventHandler<Uri> OnDeepLinkReceived;

        void HandleDeepLink(Uri uri);
    }
}
