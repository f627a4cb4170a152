/*
 * Confirms receipt of a payment by marking a send request as received through
 * ClientRest.UpdateSendRequest. The transaction reference comes either from the constructor
 * argument, in which case the update starts at once, or from the first one-dimensional barcode the
 * camera reads. Both paths record the user from the stored "Id" preference, show a success or
 * failure alert, leave the page on success, and clear the stored "RedeemId".
 */
using System.Linq;
using VallaTra.RestAPI;
using ZXing.Net.Maui;
using VallaTra.Models;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;

namespace VallaTra.Views.Payments;

public partial class ScanToPay : ContentPage
{
    public ScanToPay(string TransactionId)
	{
		InitializeComponent();

        // Reads only one-dimensional formats, accepts rotated codes and allows several codes in
        // one frame, which is why the handler below takes only the first result.
        cameraBarcodeReaderView.Options = new BarcodeReaderOptions
        {
            Formats = BarcodeFormats.OneDimensional,
            AutoRotate = true,
            Multiple = true
        };

        // The constructor does not wait for the request, because the lambda hands control back at
        // its first await.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (!string.IsNullOrEmpty(TransactionId))
            {
                SendRequests UpdateModel = new()
                {
                    FromUserId = Preferences.Get("Id", String.Empty),
                    DateCreated = DateTime.Now,
                    Received = true,
                    TransactionRef = TransactionId
                };

                SendRequests createdRequest = await ClientRest.UpdateSendRequest(TransactionId, UpdateModel);

                // A returned request with a null id is treated as a failed payment.
                if (createdRequest.id != null)
                {
                    await DisplayAlert("Success", "Payment Received Successfully!", "OK");
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Failed", "Payment Failed. Try Again!", "OK");
                }

                Preferences.Set("RedeemId", "");
                TransactionId = "";
            }
        });
    }

    public ScanToPay()
	{
		InitializeComponent();
        cameraBarcodeReaderView.Options = new BarcodeReaderOptions
        {
            Formats = BarcodeFormats.OneDimensional,
            AutoRotate = true,
            Multiple = true
        };
    }

    /// <summary>
    /// Returning true marks the back press as handled, so the page is closed only by the PopAsync
    /// call here.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        base.OnBackButtonPressed();
        Navigation.PopAsync();
        return true;
    }

    protected async void BarcodesDetected(object sender, BarcodeDetectionEventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            var first = e.Results?.FirstOrDefault();
            // Needs a non-empty value and a reader that is still detecting, so frames that arrive
            // during a pending update are ignored.
            if (!string.IsNullOrEmpty(first?.Value) && cameraBarcodeReaderView.IsDetecting)
            {
                // Detection stops while this code is handled, so later frames of it send nothing.
                cameraBarcodeReaderView.IsDetecting = false;
                SendRequests UpdateModel = new()
                {
                    FromUserId = Preferences.Get("Id", String.Empty),
                    DateCreated = DateTime.Now,
                    Received = true,
                    TransactionRef = first.Value
                };

                // The scanned value is used both as the id of the request to update and as its
                // TransactionRef.
                SendRequests createdRequest = await ClientRest.UpdateSendRequest(first.Value, UpdateModel);

                if (createdRequest.id != null)
                {
                    await DisplayAlert("Success", "Payment Received Successfully!", "OK");
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Failed", "Payment Failed. Try Again!", "OK");
                    // Detection resumes only after a failure, so the user can scan again; on
                    // success the page is closed instead.
                    cameraBarcodeReaderView.IsDetecting = true;
                }
            }

            // Runs on every detection callback, including ones with no usable result or ones
            // skipped while detection is off.
            Preferences.Set("RedeemId", "");
        });
    }
}
