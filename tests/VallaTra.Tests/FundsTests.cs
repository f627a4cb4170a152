/*
 * Drives the wallet's money flows through the app's pages and checks each outcome in the API
 * server's Store or through ClientRest and LoginRest calls. Each test starts with the signed-in
 * user at a balance of 1000, so expected balances are 1000 plus or minus the test's amounts. The
 * send and receive tests pair the phone's taps with a second registered user who acts through
 * direct API calls. The last test calls the account endpoints and UserAuthService with no page
 * involved.
 */
using Microsoft.Extensions.DependencyInjection;
using VallaTra.Models;
using VallaTra.Models.Login;
using VallaTra.RestAPI;
using VallaTra.Services;
using VallaTra.Views;
using VallaTra.Views.Payments;

namespace VallaTra.Tests;

public class FundsTests : AppTest
{
    [Fact]
    public async Task Send_InviteSeesPaymentReceivedLater_AndGoesBack()
    {
        // The receiver must exist on the server before a transfer can be credited to its id.
        var receiverId = await RegisterUser("sipho@example.com");
        await OpenMainPage();
        Tap("Send");
        Tap("Continue", Popup("popupSendAmountHint"));
        // A zero amount and an empty amount give the same error and keep the popup open, so each
        // is checked in turn before a valid amount is typed.
        foreach (var amount in new[] { "0", "" })
            await AmountRejected("edtSendAmount", "popupSendAmount", amount, "Please Enter a Amount Greater Than 0");

        Type("edtSendAmount", "150");
        Tap("Submit", Popup("popupSendAmount"));
        await Until(() => Page is Invite, "Invite");
        Assert.NotNull(Named<ZXing.Net.Maui.Controls.BarcodeGeneratorView>("xrbarcode").Value);
        // Not yet received when the page first asks; the receiver scans a while later.
        await Task.Delay(2500);
        // Single also asserts that the submit recorded exactly one send request.
        var reference = Store.SendRequests.Single().TransactionRef;
        // The Invite page sees this update on a later check, reports success and goes back to
        // MainPage.
        await ClientRest.UpdateSendRequest(reference, new SendRequests { FromUserId = receiverId, TransactionRef = reference });

        await AlertShown("Success", "Successfully Transferred to User");
        await Until(() => Page is MainPage, "back on MainPage");
        // 1000 less the 150 sent gives 850.
        Assert.Equal("850", ClientRest.GetUserAccountBalance(UserId));

        // A send request the server does not record opens no Invite page.
        Store.Users.RemoveAll(u => u.Id == UserId);
        // With the signed-in user removed from the Store, the server cannot record this send, so
        // the submit ends on the generic error and the page stays MainPage.
        Tap("Send");
        Tap("Continue", Popup("popupSendAmountHint"));
        Type("edtSendAmount", "50");
        Tap("Submit", Popup("popupSendAmount"));
        await AlertShown("Error", "An Error has Occured. Please Contact Support for more information.");
        Assert.IsType<MainPage>(Page);
    }

    [Fact]
    public async Task Receive_ScannedReference_ReceivedOnce()
    {
        var senderId = await RegisterUser("sipho@example.com");
        // This pending 75 request is the only reference the server knows, so any other scanned
        // value fails.
        await ClientRest.AddSendRequest(new SendRequests { FromUserId = senderId, AmountSent = 75, TransactionRef = "REF-SCAN-1" });
        await OpenMainPage();
        Tap("Receive");
        Tap("Continue", Popup("popupReceiveFundsHint"));
        Assert.IsType<ScanToPay>(Page);

        // The camera sees the same code in two frames: it is sent once, then a retry is possible.
        Host.Scan("REF-UNKNOWN");
        // The identical second frame must not raise a second request; Assert.Single below finds
        // only one Failed alert for both frames.
        Host.Scan("REF-UNKNOWN");
        await AlertShown("Failed", "Payment Failed. Try Again!");
        Assert.IsType<ScanToPay>(Page);

        Host.Scan("REF-SCAN-1");
        await AlertShown("Success", "Payment Received Successfully!");
        await Until(() => Page is MainPage, "back on MainPage");
        Assert.Single(Host.Alerts, a => a.Title == "Failed");
        // 1000 plus the 75 received gives 1075.
        Assert.Equal("1075", ClientRest.GetUserAccountBalance(UserId));

        // A reference already received is not paid again.
        Tap("Receive");
        Tap("Continue", Popup("popupReceiveFundsHint"));
        // Clearing the alerts keeps the earlier Failed alert from satisfying the wait below.
        Host.Alerts.Clear();
        Host.Scan("REF-SCAN-1");
        await AlertShown("Failed", "Payment Failed. Try Again!");
    }

    [Fact]
    public async Task TransactionHistory_CancelTransaction_RemovesItsCard()
    {
        foreach (var reference in new[] { "TOPUPREF1", "TOPUPREF2" })
            await ClientRest.AddTransaction(new Transactions { UserId = UserId, TransactionRef = reference, AmountPaid = 50, Pending = true });
        await OpenMainPage();
        Tap("Settings");
        Tap("Transaction History", Popup("popupSettings"));
        Assert.IsType<TransactionHistory>(Page);
        var list = Named<Layout>("collectionView");
        // Waiting for the second card first means both cards are in the list before one is
        // cancelled.
        await Card(list, "TOPUPREF2");

        // The button is looked up inside the TOPUPREF1 card only, so the other card's button of
        // the same text is not tapped.
        Tap("Cancel Transaction", await Card(list, "TOPUPREF1"));
        await Until(() => list.Children.Count == 1, "one card left");
        await Card(list, "TOPUPREF2");
        // Two pending top-ups of 50 make 100; cancelling one leaves 50.
        Assert.Equal("50", ClientRest.GetPendingBalance(UserId));
    }

    [Fact]
    public async Task FailingWork_EndsOnCrashReportShowingException()
    {
        var handler = Host.MauiApp.Services.GetRequiredService<IGlobalExceptionHandler>();
        await handler.HandleExceptionAsync(async () =>
        {
            // Yielding first makes the exception come from the awaited task rather than while the
            // delegate starts, so the handler's asynchronous path is the one tested.
            await Task.Yield();
            throw new InvalidOperationException("ledger unavailable");
        });
        Assert.IsType<CrashReportPage>(Page);
        Assert.Contains("ledger unavailable", Named<Label>("ExceptionDetailsLabel").Text);
    }

    [Fact]
    public async Task AccountCalls_AnsweredByServer()
    {
        // A known id returns that user; an unknown id returns null.
        var user = await LoginRest.LoginUserWithID(UserId);
        Assert.Equal(Email, user.Email);
        Assert.Null(await LoginRest.LoginUserWithID("unknown"));

        Assert.Equal("User updated.", await LoginRest.UpdateUser(UserId, new RegistrationData { FirstName = "Thandiwe", LastName = "Mokoena", Email = Email, PhoneNumber = "0820000000", IdNumber = "9001015800087" }));
        Assert.Equal("Thandiwe", (await LoginRest.LoginUserWithID(UserId)).FirstName);

        // A wrong old password returns an empty string and changes nothing; the right one changes
        // it, which the login with the new password confirms.
        Assert.Equal("", await LoginRest.ChangePassword(UserId, new ChangePassword { OldPassword = "wrong", NewPassword = "Other456" }));
        Assert.Equal("Password updated.", await LoginRest.ChangePassword(UserId, new ChangePassword { OldPassword = Password, NewPassword = "Other456" }));
        Assert.NotNull(await LoginRest.LoginUserAsync(Email, "Other456"));

        // ForgotPassword returns text naming the address for a registered email, and an empty
        // string otherwise.
        Assert.Contains(Email, await LoginRest.ForgotPassword(new ForgotPasswords { Email = Email }));
        Assert.Equal("", await LoginRest.ForgotPassword(new ForgotPasswords { Email = "nobody@example.com" }));

        var auth = new UserAuthService();
        var document = Path.GetTempFileName();
        // The temp file is given content so the upload has bytes to send.
        File.WriteAllText(document, "id");
        // Verification reads false until a document is uploaded for this user, then true; an
        // upload for an unknown id returns false.
        Assert.False(await auth.CheckUserVerificationStatus(UserId));
        Assert.True(await auth.UploadUserDocument(UserId, "ID", document));
        Assert.True(await auth.CheckUserVerificationStatus(UserId));
        Assert.False(await auth.UploadUserDocument("unknown", "ID", document));
    }
}
