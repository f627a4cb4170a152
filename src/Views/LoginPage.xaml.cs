/*
 * Login screen that reacts to UserLoginViewModel events. A failure shows the message in an alert.
 * A success pushes MainPage and then, when a redeem reference is stored, a ScanToPay page on top
 * of it. Each time the page appears, the view model checks for a remembered user.
 */
using VallaTra.ViewModels;
using VallaTra.Views.Payments;

namespace VallaTra.Views;

public partial class LoginPage : ContentPage
{
    private readonly UserLoginViewModel ViewModel;

    public LoginPage()
    {
        InitializeComponent();
        BindingContext = ViewModel = new UserLoginViewModel();
        ViewModel.LoginFailed += ViewModel_LoginFailed;
        ViewModel.LoginSuccess += ViewModel_LoginSuccess;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        ViewModel.CheckRememberedUser();
    }

    private async void ViewModel_LoginFailed(object sender, string message)
    {
        await DisplayAlert("Login Failed", message, "OK");
    }

    // A redeem reference kept from a deep link is received once the user is logged in.
    private async void ViewModel_LoginSuccess(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new MainPage());
        // An empty default means no reference is stored; the value is only read here, not removed.
        string redeemId = Preferences.Get("RedeemId", "");
        if (!string.IsNullOrEmpty(redeemId))
        {
            await Navigation.PushAsync(new ScanToPay(redeemId));
        }
    }

    private async void btnRegister_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new RegisterPage());
    }
}
