using System.Threading;

namespace Belveren.Platform.ASPHost.Util
{
    /// <summary>
    /// A named event shared between processes: the tray ASP host waits on the event named after its path and
    /// exits when it is set.
    /// </summary>
    public class KernelEvent
    {
        private readonly EventWaitHandle handle;

        public KernelEvent(string name)
        {
            // Backslashes and slashes become underscores, because a backslash in a kernel object
            // name marks a namespace. Manual reset keeps the event set for every waiter.
            handle = new EventWaitHandle(false, EventResetMode.ManualReset, name.Replace('\\', '/').Replace('/', '_'));
        }

        public void Set()
        {
            handle.Set();
        }
    }
}
