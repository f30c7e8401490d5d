// Stands in for Xamarin.Forms' Android activity: it starts the app, puts the renderer of its main page
// on screen, hands Back to the page (finishing when the page does not take it) and sends Sleep and
// Resume to the app when paused and resumed.
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        Application application;
        bool paused;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            application.SendStart();
            SetContentView(Platform.CreateRendererWithContext(application.MainPage, this)?.View);
        }

        public override void OnBackPressed()
        {
            if (application?.MainPage?.SendBackButtonPressed() != true)
            {
                base.OnBackPressed();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            paused = true;
            application?.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (paused)
            {
                paused = false;
                application?.SendResume();
            }
        }
    }
}
