// Stand-in for the single-instance helper WpfSingleInstanceByEventWaitHandle, which no registry
// serves here: only the one call that MainWindow makes.
using System;
using System.Reflection;
using System.Threading;

namespace WpfSingleInstanceByEventWaitHandle
{
    public static class WpfSingleInstance
    {
        /// <summary>
        /// Kept for the life of the process, so the name stays taken while this instance runs.
        /// </summary>
        private static EventWaitHandle instanceHandle;

        /// <summary>
        /// Ends the process when another instance of the program already runs for this user.
        /// </summary>
        public static void Make()
        {
            bool createdNew;
            string name = Assembly.GetEntryAssembly().GetName().Name + "_" + Environment.UserName;
            instanceHandle = new EventWaitHandle(false, EventResetMode.AutoReset, name, out createdNew);
            if (!createdNew)
            {
                Environment.Exit(0);
            }
        }
    }
}
