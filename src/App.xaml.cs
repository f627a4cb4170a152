/*
 * Builds the app on a light theme, always starting at the login page, and listens to the injected
 * deep-link service. When a link arrives, it stores the link's "id" query value under the
 * "RedeemId" preference if the path contains "details", otherwise it clears that preference. In
 * both cases it then replaces the main page with a fresh login navigation stack, so the stored
 * value is set before the new login page is built.
 */
using VallaTra.Helpers;
using System.Web;
using VallaTra.Views;

namespace VallaTra
{
    public partial class App : Application
    {
        private readonly IDeepLinkService _deepLinkService;

        public App(IDeepLinkService deepLinkService)
        {
            InitializeComponent();
            Application.Current.UserAppTheme = AppTheme.Light;
            _deepLinkService = deepLinkService;
            _deepLinkService.OnDeepLinkReceived += OnDeepLinkReceived;
            Preferences.Get("RedeemId", "");
            MainPage = new NavigationPage(new LoginPage());
        }
        private async void OnDeepLinkReceived(object sender, Uri uri)
        {
            //Handle the URL based on its path
            System.Console.WriteLine($"Deep Link Received: {uri}");
            string scheme = uri.Scheme;
            string host = uri.Host;
            string path = uri.AbsolutePath;
            //Extract query parameters             
            var queryParams = HttpUtility.ParseQueryString(uri.Query);
            string referId = queryParams["id"];
            string names = queryParams["name"];
            // For example, a link with path /details and id=42 stores "42", while a /details link
            // with no id, or any other path, stores an empty string.
            if ((path.Contains("details")) && (!string.IsNullOrEmpty(referId)))
            {
                Preferences.Set("RedeemId", referId);
                MainPage = new NavigationPage(new LoginPage());
            }
            else
            {
                Preferences.Set("RedeemId", "");
                MainPage = new NavigationPage(new LoginPage());
            }
        }
    }
}
