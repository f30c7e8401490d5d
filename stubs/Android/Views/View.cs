// Stands in for android.view.View and ViewGroup: id, size, children, touch dispatch, and drawing: an
// invalidated view that draws is drawn on the main thread onto a new canvas, kept as LastCanvas.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Stub;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        bool willNotDraw;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public int Id { get; set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>
        /// What the view drew last.
        /// </summary>
        public Canvas LastCanvas { get; private set; }

        public void Layout(int l, int t, int r, int b)
        {
            Width = r - l;
            Height = b - t;
        }

        public void SetWillNotDraw(bool willNotDraw)
        {
            this.willNotDraw = willNotDraw;
        }

        public void Invalidate() => Phone.Post(() =>
        {
            if (!willNotDraw)
            {
                var canvas = new Canvas(Bitmap.CreateBitmap(System.Math.Max(Width, 1), System.Math.Max(Height, 1), Bitmap.Config.Argb8888));
                OnDraw(canvas);
                LastCanvas = canvas;
            }
        });

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public virtual bool DispatchTouchEvent(MotionEvent e) => OnTouchEvent(e);

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public T FindViewById<T>(int id) where T : View => Find(id) as T;

        internal virtual View Find(int id) => Id == id ? this : null;
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
            SetWillNotDraw(true);
        }

        public void AddView(View child) => children.Add(child);

        /// <summary>
        /// An intercepted event goes to this group; otherwise to the children, then to this group if
        /// none of them takes it.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e) =>
            OnInterceptTouchEvent(e) ? OnTouchEvent(e) : children.Any(c => c.DispatchTouchEvent(e)) || OnTouchEvent(e);

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public class LayoutParams
        {
            public const int MatchParent = -1;
        }

        internal override View Find(int id) => base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    }
}
