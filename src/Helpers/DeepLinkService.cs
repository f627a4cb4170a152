/*
 * Raises OnDeepLinkReceived with each non-null URI passed to HandleDeepLink, so subscribers can
 * react to incoming deep links.
 */
using System;

namespace VallaTra.Helpers
{
    public class DeepLinkService : IDeepLinkService
    {
        public event EventHandler<Uri> OnDeepLinkReceived;

        public void HandleDeepLink(Uri uri)
        {
            if (uri != null)
            {
                OnDeepLinkReceived?.Invoke(this, uri);
            }
        }
    }
}
