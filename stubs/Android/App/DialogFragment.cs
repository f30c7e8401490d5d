// Stands in for android.app.DialogFragment and Dialog: the fragment's dialog is made before its view,
// holds that view once the activity is created, shows when started, and a dismissed dialog (Back)
// removes the fragment.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        public int Show(FragmentTransaction transaction, string tag) => transaction.Add(this, tag).Commit();

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.SetContentView(View);
        }

        public override void OnStart()
        {
            Dialog.Show();
        }

        public virtual void Dismiss()
        {
            Activity?.FragmentManager.BeginTransaction().Remove(this).Commit();
        }

        internal override void CreateParts()
        {
            Dialog = OnCreateDialog(null);
            Dialog.Owner = this;
        }

        internal override void Detach()
        {
            Dialog?.Dismiss();
            base.Detach();
        }
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        internal DialogFragment Owner { get; set; }

        public Context Context { get; }

        public Window Window { get; } = new Window();

        public bool IsShowing { get; private set; }

        /// <summary>
        /// The view the dialog shows.
        /// </summary>
        public View ContentView { get; private set; }

        public void SetContentView(View view)
        {
            ContentView = view;
        }

        public void Show()
        {
            IsShowing = true;
        }

        public void Dismiss()
        {
            if (IsShowing)
            {
                IsShowing = false;
                Owner?.Dismiss();
            }
        }

        public virtual void OnBackPressed() => Dismiss();
    }
}
