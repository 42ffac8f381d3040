// Stand-in for the about page component (see DyliAboutPage.xaml).
namespace AboutDyli
{
    public partial class DyliAboutPage
    {
        public DyliAboutPage()
        {
            InitializeComponent();
        }
    }
}
