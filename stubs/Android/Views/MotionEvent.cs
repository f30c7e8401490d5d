// Stands in for android.view.MotionEvent: a touch.
namespace Android.Views
{
    public sealed class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; private set; }

        /// <summary>
        /// Times, coordinates and meta state are dropped; only the action is kept, unlike Android.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent { Action = action };
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }
}
