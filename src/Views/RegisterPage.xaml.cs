/*
 * Sign-up screen whose RegisterViewModel, set as binding context, reports the outcome through
 * events. A failure shows its message in an alert. A success confirms the new account, then pops
 * back to the page that pushed this one, such as LoginPage.
 */
using VallaTra.ViewModels;

namespace VallaTra.Views;

public partial class RegisterPage : ContentPage
{
    public RegisterPage()
    {
        InitializeComponent();
        var viewModel = new RegisterViewModel();
        viewModel.RegistrationFailed += ViewModel_RegistrationFailed;
        viewModel.RegistrationSuccess += ViewModel_RegistrationSuccess;
        BindingContext = viewModel;
    }

    private async void ViewModel_RegistrationFailed(object sender, string message)
    {
        await DisplayAlert("Registration Failed", message, "OK");
    }

    private async void ViewModel_RegistrationSuccess(object sender, EventArgs e)
    {
        await DisplayAlert("Registration Successful", "Your account has been created. Please log in.", "OK");
        await Navigation.PopAsync();
    }
}
