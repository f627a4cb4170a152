using Microsoft.Maui.Controls.Xaml;
using VallaTra.ViewModels;

namespace VallaTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Start page; InitializeComponent builds the compiled markup before the page is shown.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
        }
    }

}
