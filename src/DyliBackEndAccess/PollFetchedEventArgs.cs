/*
 * Carries a single fetched poll to PollFetched handlers; handlers can replace it through the
 * public setter.
 */
using System;

namespace DidYouLikeIt.DyliBackEndAccess
{
    public class PollFetchedEventArgs : EventArgs
    {
        public PollFetchedEventArgs(DyliModel.Poll fetchedPoll)
        {
            FetchedPoll = fetchedPoll;
        }

        public DyliModel.Poll FetchedPoll { get; set; }
    }
}
