using DevExpress.Maui;
using VallaTra.Helpers;
using VallaTra.Services;
using ZXing.Net.Maui.Controls;

#if ANDROID
using Microsoft.Maui.Handlers;
using Android.App;
using Android.Content;
#endif

namespace VallaTra;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseBarcodeReader()
            .UseDevExpress(useLocalization: false)
            .UseDevExpressCollectionView()
            .UseDevExpressControls()
            .UseDevExpressDataGrid()
             
            .UseDevExpressEditors().ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
            });
        builder.Services.AddSingleton<IDeepLinkService, DeepLinkService>();
        builder.Services.AddSingleton<IGlobalExceptionHandler, GlobalExceptionHandler>();
#if ANDROID
        #region Customization for Android Platform
        // Use the ApplicationHandler to map deep links
        Microsoft.Maui.Handlers.ApplicationHandler.Mapper.AppendToMapping("IApplication", (handler, view) =>
        {
            if (handler.PlatformView is Android.App.Application androidApp)
            {
                // Register the Android lifecycle callbacks
                androidApp.RegisterActivityLifecycleCallbacks(new AndroidActivityLifecycleCallbacks(uri =>
                {
                    // When a deep link is intercepted, call HandleDeepLink on the IDeepLinkService
                    var deepLinkService = handler.MauiContext.Services.GetRequiredService<IDeepLinkService>();
                    deepLinkService.HandleDeepLink(uri);
                }));
            }
        });
        #endregion
#endif
        return builder.Build();
    }
}
