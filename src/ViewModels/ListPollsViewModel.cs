/*
 * Holds the list of polls bound by the poll list page. FetchAllPolls creates a service, subscribes
 * to PollFetched and requests every poll; each event appends one PollViewModel, so the list fills
 * one poll at a time. It never clears the list itself; callers clear it first.
 */
using System.Collections.ObjectModel;
using DidYouLikeIt.DyliBackEndAccess;
using System.Windows;

namespace DidYouLikeIt.ViewModels
{ 
    public class ListPollsViewModel : ViewModelBase
    {
        private ObservableCollection<PollViewModel> polls;
        private DyliPollService dyliPollService;
 
        public ListPollsViewModel()
        { 
            polls = new ObservableCollection<PollViewModel>();
        }

        public void FetchAllPolls()
        {
            dyliPollService = new DyliPollService();
            dyliPollService.PollFetched += dyliPollService_PollFetched;
            dyliPollService.GetAllPolls();
        }

        private void dyliPollService_PollFetched(object sender, PollFetchedEventArgs e)
        {
            Polls.Add(new PollViewModel(e.FetchedPoll));
        }
 
        public ObservableCollection<PollViewModel> Polls
        {
            get { return polls; }
        }
    }
}
