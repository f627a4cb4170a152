/*
 * Shows a barcode and polls a REST endpoint for the send request with the given reference, closing
 * the page with a success alert once an amount has been received. The cancel and back buttons just
 * pop the page.
 */
using Microsoft.Maui.Controls.Xaml;
using VallaTra.Models;
namespace VallaTra.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Invite : ContentPage
{
    string Reference = "";
    /// <summary>
    /// Shared by the tick callback and OnDisappearing, so either one can stop polling.
    /// </summary>
    System.Threading.Timer process;
    public Invite()
    {
        InitializeComponent();
        BindingContext = this;
    }

    /// <summary>
    /// The reference is what each poll looks up; the parameterless constructor leaves it empty.
    /// </summary>
    public Invite(string TransactionRef)
    {
        InitializeComponent();
        Reference = TransactionRef;
        BindingContext = this;
    }

    protected override void OnAppearing()
    {
        xrbarcode.Value = "https://wallet.example/app";
        
        base.OnAppearing();

        // Checks the transfer every 2000 ms while the page is open; the timer is disposed once the
        // transfer is seen or the page disappears.
        process = new System.Threading.Timer((e) =>
        {
            
            Device.BeginInvokeOnMainThread(async () =>
            {
                SendRequests sendRequests = await RestAPI.ClientRest.GetSendRequests(Reference);
                if (sendRequests != null)
                {
                    // A null result, or a request with no amount yet, leaves the timer running for
                    // the next tick.
                    if (sendRequests.AmountReceived != null)
                    {
                        process.Dispose();
                        await DisplayAlert("Success", "Successfully Transferred to User", "Ok");
                        await Navigation.PopAsync();
                    }
                }
            });
        }, null, 2000, 2000);
    }

    protected override void OnDisappearing()
    {
        process?.Dispose();

        base.OnDisappearing();
    }


    protected override bool OnBackButtonPressed()
    {
        base.OnBackButtonPressed();
        Navigation.PopAsync();
        return true;
    }

    private void btnCancel_Clicked(object sender, EventArgs e)
    {
        Navigation.PopAsync();
    }
}
