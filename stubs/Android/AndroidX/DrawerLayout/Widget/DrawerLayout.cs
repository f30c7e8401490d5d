// Stands in for AndroidX's DrawerLayout: a side drawer that a swipe opens unless it is locked closed.
// It captures the swipe (intercept) and opens on the touch.
using Android.Content;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;

        int lockMode;
        bool open;

        public DrawerLayout(Context context) : base(context)
        {
        }

        public void SetDrawerLockMode(int lockMode)
        {
            this.lockMode = lockMode;
        }

        public bool IsDrawerVisible(int drawerGravity) => open;

        public virtual void OpenDrawer(int gravity)
        {
            open = true;
        }

        public virtual void CloseDrawer(int gravity)
        {
            open = false;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev) => lockMode != LockModeLockedClosed;

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (lockMode != LockModeLockedClosed)
            {
                OpenDrawer(AndroidX.Core.View.GravityCompat.Start);
            }
            return true;
        }
    }
}
