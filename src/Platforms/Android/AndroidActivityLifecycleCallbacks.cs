using Android.App;
using Android.OS;

namespace VallaTra
{
    /// <summary>
    /// Hands the link an activity was launched with, as a System.Uri, to the callback it was made
    /// with; activities started without a link are passed over.
    /// </summary>
    public class AndroidActivityLifecycleCallbacks : Java.Lang.Object, Android.App.Application.IActivityLifecycleCallbacks
    {
        private readonly Action<Uri> _onDeepLink;

        public AndroidActivityLifecycleCallbacks(Action<Uri> onDeepLink)
        {
            _onDeepLink = onDeepLink;
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            var data = activity.Intent?.Data;
            if (data != null)
            {
                _onDeepLink(new Uri(data.ToString()));
            }
        }

        public void OnActivityDestroyed(Activity activity) { }

        public void OnActivityPaused(Activity activity) { }

        public void OnActivityResumed(Activity activity) { }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }

        public void OnActivityStarted(Activity activity) { }

        public void OnActivityStopped(Activity activity) { }
    }
}
