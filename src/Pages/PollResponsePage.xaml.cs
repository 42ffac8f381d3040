/*
 * Shows one poll, picked by its index in App.PollsViewModel.Polls, and lets the user vote on it.
 * OpenPollResponsePage navigates here with the index in the query string; OnNavigatedTo parses it
 * and sets ViewModel, whose setter rebuilds the vote buttons. Clicking a button stores the option
 * id and sends the vote; when the service raises ResponseSubmitted, ShowUserResponse swaps the
 * buttons for a results chart and a thank-you panel. A poll that already has a selected option
 * goes straight to the results view.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using DidYouLikeIt.DyliBackEndAccess;
using DidYouLikeIt.DyliBackEndAccess.DyliModel;
using DidYouLikeIt.ViewModels;
using DidYouLikeIt.StaticHelpers;

namespace DidYouLikeIt.Pages
{
    public partial class PollResponsePage
    {
        public PollViewModel ViewModel
        {
            get { return _viewModel; }
            // Smiley polls get image buttons only for 2 or 4 options, with no buttons for other
            // counts; all other polls get one wrapped-text button per option. Each button's Tag
            // carries the option Id.
            private set
            {
                _viewModel = value;

				
				DataContext = _viewModel;
				PageTitle.Text = _viewModel.PollTitle;
				ContentPanel.Children.Clear();

				if (_viewModel.Smilies) {
					if (_viewModel.PollOptions.Length == 2) {
						// Image order matches the names PollViewModel gives smiley options: the
						// first option is the happiest face.
						AddSmileyButton ("/Images/happy.png", _viewModel.PollOptions [0].Id);
						AddSmileyButton ("/Images/sad.png",   _viewModel.PollOptions [1].Id);
					} else if (_viewModel.PollOptions.Length == 4) {

						AddSmileyButton ("/Images/really_happy.png", _viewModel.PollOptions [0].Id);
						AddSmileyButton ("/Images/happy.png",        _viewModel.PollOptions [1].Id);
						AddSmileyButton ("/Images/soso.png",         _viewModel.PollOptions [2].Id);
						AddSmileyButton ("/Images/sad.png",          _viewModel.PollOptions [3].Id);
					}
				} else {
					foreach (var p in _viewModel.PollOptions) {
						var button = BasicVoteButton (p.Id);
						TextBlock txt = new TextBlock ();
						txt.TextWrapping = System.Windows.TextWrapping.Wrap;
						txt.Text = p.Name;
						button.Content = txt;
						ContentPanel.Children.Add (button);

					}

				}

            }
        }
    
        /// <summary>
        /// The Id is stored boxed in Tag and unboxed as Int32 in VoteButtonClicked, which every
        /// vote button shares.
        /// </summary>
        private Button BasicVoteButton(int pollOptionId){
            Button b = new Button();
            b.Tag = pollOptionId;
            b.Click += new RoutedEventHandler(VoteButtonClicked);
            return b;
        }

        private void AddSmileyButton(string imageUri, int pollOptionId){
            var button = BasicVoteButton (pollOptionId);
            var smileyUri = new Uri(imageUri, UriKind.Relative);

            var img = new ThemeableImage ();
            img.Source = new BitmapImage (smileyUri);
            img.Height = 100;
            img.Width = 100;

            button.Content = img;
			ContentPanel.Children.Add (button);

		}

        private PollViewModel _viewModel;
        // The thank-you panel last added to row 1, taken away when the vote is shown again.
        private StackPanel _responsePanel;

        public PollResponsePage()
        {
            InitializeComponent();
        }
 
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
 
            // Note: Using NavigationContext because this is brought to foreground after being tombestoned.
            //       Setting DataContext in constructor catches only the first time the page is created.
            string pollIndexStr = "";
            // Invariant culture matches the format used by OpenPollResponsePage. A non-numeric
            // value makes Parse throw, and an index outside the current Polls list throws from the
            // collection.
            if (NavigationContext.QueryString.TryGetValue("pollIdx", out pollIndexStr))
            {
                Int32 pollIdx = Int32.Parse(pollIndexStr, CultureInfo.InvariantCulture); 
                ViewModel = App.PollsViewModel.Polls[pollIdx];
				// The constructor's -1 means no vote yet; any other value shows the results
				// instead of the buttons, so a returning user sees their earlier vote.
				if (_viewModel.SelectedPollOption >= 0)
					ShowUserResponse (this, new EventArgs ());
            }
            else
            {
                throw new UriFormatException("Wrong or missing query parameters when constructing PollResponsePage");
            }
        } 

        private void VoteButtonClicked(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
                return;
            // Set before the request so ShowUserResponse can find the chosen option's name.
            _viewModel.SelectedPollOption = (Int32)button.Tag;

            DyliPollService dyli = new DyliPollService ();
            // A new service per vote; only its ResponseSubmitted event leads to the results view.
            dyli.ResponseSubmitted += ShowUserResponse;
            dyli.RespondToPoll(_viewModel.Id, _viewModel.SelectedPollOption);
        }

        /// <summary>
        /// Hides the button panel, binds a column series of option Name against Count, and adds the
        /// thank-you panel in row 1 of LayoutRoot.
        /// </summary>
        private void ShowUserResponse(object sender, EventArgs e){
            ContentPanel.Children.Clear ();
            ContentPanel.Visibility = System.Windows.Visibility.Collapsed;
            pollStatusChart.Visibility = System.Windows.Visibility.Visible;
            // The counts come from the back end's answer, which replaced the poll before this runs.
            pollStatusChart.Series.Clear();
            pollStatusChart.Series.Add(new ColumnSeries { ItemsSource = _viewModel.PollOptions, IndependentValuePath = "Name", DependentValuePath = "Count" });

            var sp = new StackPanel (); 
            Grid.SetRow (sp, 1);
            if (_responsePanel != null)
                LayoutRoot.Children.Remove (_responsePanel);
            LayoutRoot.Children.Add (_responsePanel = sp);

			TextBlock tHeader = new TextBlock();
			tHeader.Text = DyliAppResources.PollResponsePageThankForVoting;
			tHeader.Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"];
			sp.Children.Add(tHeader);

            TextBlock tName = new TextBlock ();
            PollOption option = null;
            // Linear search by Id; if no option matches, the thank-you header is shown without an
            // option name.
            for (int i = 0; i < _viewModel.PollOptions.Length; ++i) {
                if(_viewModel.PollOptions[i].Id == _viewModel.SelectedPollOption){
                    option = _viewModel.PollOptions[i];
                    break;
                }
            }
            if (option == null)
                return;
			tName.Text = option.Name;
			tName.Style = (Style)Application.Current.Resources["PhoneTextLargeStyle"];
			sp.Children.Add(tName);
        } 

        /// <summary>
        /// Static so the list page can open a poll by index; for index 3 the URI ends in pollIdx=3.
        /// It navigates through the root frame rather than a page's NavigationService.
        /// </summary>
        public static void OpenPollResponsePage(int pollIndexInPollsViewModel)
        {
            var pageRelativeUri = new Uri(string.Format(CultureInfo.InvariantCulture, "/Pages/PollResponsePage.xaml?pollIdx={0}", pollIndexInPollsViewModel), UriKind.Relative); 
            ((PhoneApplicationFrame)Application.Current.RootVisual).Navigate(pageRelativeUri); 
        }
    }
}
