// Stands in for android.app.Fragment and FragmentManager/FragmentTransaction: a transaction committed on
// the main thread adds fragments to the activity (and runs their start-up) or removes them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Stub;
using Android.Views;

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; private set; }

        public string Tag { get; private set; }

        public bool IsAdded => Activity != null;

        public View View { get; private set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnDetach()
        {
        }

        /// <summary>
        /// Added: attached to the activity, its parts and view made, then started.
        /// </summary>
        internal virtual void Attach(Activity activity, string tag)
        {
            Activity = activity;
            Tag = tag;
            CreateParts();
            View = OnCreateView(LayoutInflater.From(activity), null, null);
            OnActivityCreated(null);
            OnStart();
        }

        internal virtual void CreateParts()
        {
        }

        internal virtual void Detach()
        {
            // Only OnDetach runs on removal in this stub, whereas Android first calls OnStop,
            // OnDestroyView and OnDestroy.
            OnDetach();
            Activity = null;
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Activity activity;

        internal FragmentManager(Activity activity)
        {
            this.activity = activity;
        }

        internal List<Fragment> Fragments { get; } = new List<Fragment>();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => Fragments.FirstOrDefault(f => f.Tag == tag);

        internal void Add(Fragment fragment, string tag)
        {
            // A fragment that is already added is listed and started again in this stub, whereas
            // Android throws IllegalStateException.
            Fragments.Add(fragment);
            fragment.Attach(activity, tag);
        }

        internal void Remove(Fragment fragment)
        {
            if (Fragments.Remove(fragment))
            {
                fragment.Detach();
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> steps = new List<Action>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Add(Fragment fragment, string tag)
        {
            steps.Add(() => manager.Add(fragment, tag));
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            steps.Add(() => manager.Remove(fragment));
            return this;
        }

        /// <summary>
        /// Runs the steps in order on the main thread, later (as Android does).
        /// </summary>
        public int Commit()
        {
            // A second Commit of the same transaction queues its steps again in this stub, whereas
            // Android throws IllegalStateException.
            Phone.Post(() => steps.ForEach(step => step()));
            return -1;
        }
    }
}
