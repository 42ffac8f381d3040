/*
 * Runs an action on the UI thread: directly when already there, otherwise queued through the
 * deployment's dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace DidYouLikeIt.StaticHelpers
{
    public static class UIThread
    {
        private static readonly Dispatcher Dispatcher = Deployment.Current.Dispatcher;
 
        public static void Invoke(Action action)
        {
            if (Dispatcher.CheckAccess())
                action.Invoke();
            else
                Dispatcher.BeginInvoke(action);
        }
    }
}
