using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using DidYouLikeIt.ViewModels;
using DidYouLikeIt.DyliBackEndAccess;
using DidYouLikeIt.DyliBackEndAccess.DyliModel;
using System.Net.NetworkInformation;
using DidYouLikeIt.StaticHelpers;

namespace DidYouLikeIt.Pages
{
    public partial class ListPollsPage : PhoneApplicationPage
    {
        public ListPollsPage()
        {
            InitializeComponent();
 
            // Always clear old polls before fetching new polls. This is done to not flood
            // the user with old invalid data.
            App.PollsViewModel.Polls.Clear();
 
            // Set before FetchAllPolls so that polls arriving later show up through the bound
            // collection.
            DataContext = App.PollsViewModel;
 
            // Will refetch all polls but will not reinitialize the PollsViewModel
            App.PollsViewModel.FetchAllPolls();
        }
 
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If selected index is -1 (no selection) do nothing
            var listBox = sender as ListBox;
            // A null cast result or a null SelectedItem (as after the reset to -1 below) is
            // ignored, so the reset does not open a page again.
            if (listBox == null)
                return;
 
            var poll = listBox.SelectedItem as PollViewModel;
            if (poll == null)
                return;
 
            // The selected index is passed rather than the poll, because the response page looks
            // the poll up again by index in App.PollsViewModel.Polls.
            PollResponsePage.OpenPollResponsePage(listBox.SelectedIndex);
 
            // Reset selected index to return selection to "no selection"
            listBox.SelectedIndex = -1;
        }
    }
}
