// The stand-in phone itself (no Android type): its main thread, and what a host or a test does with it:
// launch an activity, run on the main thread, wait until the app has settled, press Back, swipe, pause,
// resume, and read the screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Xamarin.Forms;

namespace Android.Stub
{
    public static class Phone
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Thread main = new Thread(Loop) { IsBackground = true, Name = "main" };
        static long ran;
        static int requests;
        static volatile bool busy;

        static Phone()
        {
            main.Start();
            System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        /// <summary>
        /// The answer to the app's permission requests.
        /// </summary>
        public static bool GrantPermissions { get; set; } = true;

        /// <summary>
        /// The activity launched last.
        /// </summary>
        public static Activity Activity { get; private set; }

        /// <summary>
        /// What the main thread threw (on a phone, the app would have crashed).
        /// </summary>
        public static List<Exception> Crashes { get; } = new List<Exception>();

        internal static bool IsMainThread => Thread.CurrentThread == main;

        public static void Post(Action action) => queue.Add(action);

        public static T Run<T>(Func<T> func)
        {
            if (IsMainThread)
            {
                return func();
            }
            var done = new TaskCompletionSource<T>();
            Post(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public static void Run(Action action) => Run(() =>
        {
            action();
            return 0;
        });

        /// <summary>
        /// Starts the activity as Android does (created, then resumed) and makes it the current one.
        /// </summary>
        public static T Launch<T>() where T : Activity, new() => Run(() =>
        {
            var activity = new T();
            Activity = activity;
            activity.Create();
            activity.Resume();
            return activity;
        });

        /// <summary>
        /// Waits until the main thread and the thread pool have been idle, with no web request in
        /// flight, for half a second (and until holds, when given); false after the timeout. A pool
        /// thread that stays blocked through the wait (a test host's, a server's) is not app work.
        /// </summary>
        public static bool Settle(Func<bool> until = null, int timeoutMs = 20000)
        {
            var clock = Stopwatch.StartNew();
            long quietSince = 0, lastRan = -1;
            int fewestWorking = int.MaxValue;
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                bool quiet = !busy && queue.Count == 0 && requests == 0 && ran == lastRan && PoolIdle(ref fewestWorking);
                if (!quiet || (until != null && !Run(until)))
                {
                    quietSince = clock.ElapsedMilliseconds;
                }
                else if (clock.ElapsedMilliseconds - quietSince >= 500)
                {
                    return true;
                }
                lastRan = Interlocked.Read(ref ran);
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>
        /// No work queued on the thread pool, and no more threads at work there than the fewest seen
        /// during this wait.
        /// </summary>
        static bool PoolIdle(ref int fewestWorking)
        {
            ThreadPool.GetAvailableThreads(out int available, out _);
            ThreadPool.GetMaxThreads(out int max, out _);
            fewestWorking = Math.Min(fewestWorking, max - available);
            return max - available <= fewestWorking && ThreadPool.PendingWorkItemCount == 0;
        }

        public static void Back() => Run(() => Activity.OnBackPressed());

        public static void Pause() => Run(() => Activity.Pause());

        public static void Resume() => Run(() => Activity.Resume());

        /// <summary>
        /// A swipe in from the left edge of the screen; true when something took it.
        /// </summary>
        public static bool Swipe() => Run(() => Activity.ContentView?.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Move, 0, 1000, 0)) == true);

        /// <summary>
        /// The page on display: the flyout page's detail, a navigation page's current page.
        /// </summary>
        public static Page Page => Run(() => Shown(Xamarin.Forms.Application.Current?.MainPage));

        /// <summary>
        /// The texts an element shows, in order: labels, buttons and the items of its lists.
        /// </summary>
        public static List<string> Texts(Element element) => Run(() =>
        {
            var texts = new List<string>();
            Collect(element, texts);
            return texts;
        });

        /// <summary>
        /// The elements of type T in an element's tree.
        /// </summary>
        public static List<T> Find<T>(Element element) where T : Element => Run(() =>
        {
            var found = new List<T>();
            Walk(element);
            return found;

            void Walk(Element e)
            {
                if (e is T t)
                {
                    found.Add(t);
                }
                foreach (Element child in ((IElementController)e).LogicalChildren)
                {
                    Walk(child);
                }
            }
        });

        static Page Shown(Page page) => page is FlyoutPage flyout ? Shown(flyout.Detail)
            : page is NavigationPage navigation ? Shown(navigation.CurrentPage) : page;

        static void Collect(object item, List<string> texts)
        {
            switch (item)
            {
                case Label label when !string.IsNullOrEmpty(label.Text):
                    texts.Add(label.Text);
                    break;
                case Button button when !string.IsNullOrEmpty(button.Text):
                    texts.Add(button.Text);
                    break;
            }
            DataTemplate template = (item as ItemsView)?.ItemTemplate ?? (item as ListView)?.ItemTemplate;
            foreach (object data in template == null ? Array.Empty<object>() : (item as ItemsView)?.ItemsSource ?? (item as ListView)?.ItemsSource ?? Array.Empty<object>())
            {
                var content = (BindableObject)(template is DataTemplateSelector selector ? selector.SelectTemplate(data, (BindableObject)item) : template).CreateContent();
                content.BindingContext = data;
                Collect(content, texts);
            }
            if (item is IElementController element)
            {
                foreach (Element child in element.LogicalChildren)
                {
                    Collect(child, texts);
                }
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                busy = true;
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    lock (Crashes)
                    {
                        Crashes.Add(e);
                    }
                    Console.Error.WriteLine("[crash] " + e);
                }
                busy = false;
                Interlocked.Increment(ref ran);
            }
        }

        /// <summary>
        /// Counts the web requests in flight (HttpClient's start and stop events).
        /// </summary>
        sealed class HttpWatch : IObserver<System.Diagnostics.DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(System.Diagnostics.DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this);
                }
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref requests);
                }
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref requests);
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        /// <summary>
        /// Brings async continuations back to the main thread.
        /// </summary>
        sealed class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
