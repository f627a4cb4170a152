/*
 * Exercises MainPage's buttons and popups after login: the one-time hints, profile, bank settings,
 * top-up, withdrawal and deposit slips. Most tests reach a popup through Open, which ticks the
 * hint's "don't show again" box, so later taps on the same button go straight to the popup, even
 * after a restart on the same phone. Results are read from the page's labels and entries, then
 * from the server's Store or through LoginRest and ClientRest. The signed-in user starts at a
 * balance of 1000, so withdrawals are checked as 1000 minus the amount.
 */
extern alias server;
using DevExpress.Maui.Editors;
using VallaTra.Host;
using VallaTra.Models;
using VallaTra.RestAPI;
using server::VallaTra.Server;

namespace VallaTra.Tests;

public class MainPageTests : AppTest
{
    /// <summary>Taps a main button, ticks "don't show again" on its hint and continues.</summary>
    void Open(string button, string hint, string check)
    {
        // The hint must be open before its box is ticked; ticking it and then continuing is what
        // suppresses the hint on later taps.
        Tap(button);
        Assert.True(Popup(hint).IsOpen);
        Named<CheckBox>(check).IsChecked = true;
        Tap("Continue", Popup(hint));
    }

    [Fact]
    public async Task WalletHint_ShowsUntilClosedOnce()
    {
        await LogIn();
        // After the first login the wallet hint opens by itself.
        Assert.True(Popup("popupWalletCreated1").IsOpen);
        Tap("Close", Popup("popupWalletCreated1"));
        Assert.False(Popup("popupWalletCreated1").IsOpen);

        // After a restart on the same phone and a second login, the hint closed once stays closed.
        Host = PhoneHost.Start(newPhone: false);
        await LogIn();
        Assert.False(Popup("popupWalletCreated1").IsOpen);
    }

    [Fact]
    public async Task Profile_ShowsSignedInUser()
    {
        await OpenMainPage();
        Tap("Settings");
        Tap("Profile", Popup("popupSettings"));
        Assert.True(Popup("popupProfile").IsOpen);
        // Compared in order: first name, last name, ID number, email and cell number of the
        // signed-in user.
        Assert.Equal(new[] { "Thandi", "Mokoena", "9001015800087", Email, "0821234567" },
            new[] { "edtFirstname", "edtLastname", "edtIDNumber", "edtEmail", "edtCellNumber" }.Select(n => Named<Entry>(n).Text));
    }

    [Fact]
    public async Task BankSettings_SavedAndReturnedByGetBankDetails()
    {
        await OpenMainPage();
        Tap("Settings");
        Tap("Bank Settings", Popup("popupSettings"));
        // Index 2 of the bank picker is stored as Bank 2, and index 1 of the account type picker
        // is stored as the text Savings.
        Named<Picker>("pkrBank1").SelectedIndex = 2;
        Named<Picker>("pkrAccountType1").SelectedIndex = 1;
        Type("edtAccountHolder1", "T Mokoena");
        Type("edtBranchCode1", "250655");
        Type("edtAccountNumber1", "62000000001");
        Tap("Submit", Popup("popupBankSettings"));
        // The details are read back only once the popup has closed, so the submit has finished
        // first.
        await Until(() => !Popup("popupBankSettings").IsOpen, "bank settings closed");

        var details = await LoginRest.GetBankDetails(UserId);
        Assert.Equal((2, "Savings", "T Mokoena", "250655", "62000000001"),
            (details.Bank, details.AccountType, details.AccountHolder, details.BranchCode, details.AccountNumber));
    }

    [Fact]
    public async Task TopUp_ShowsReferencePopupWithCompanyBankAndPendingBalance()
    {
        await OpenMainPage();
        Open("Top Up", "popupTopUpHint", "chkTopUpHint");
        // Zero and empty amounts each show the error and keep the top-up popup open.
        foreach (var amount in new[] { "0", "" })
            await AmountRejected("edtTopUpAmount", "popupTopUp", amount, "Please enter a amount greater than 0");

        Type("edtTopUpAmount", "250");
        Tap("Submit", Popup("popupTopUp"));
        // The pending balance label is filled separately from the popup opening, so the wait
        // requires both.
        await Until(() => Popup("popupPaymentReference").IsOpen && Named<Label>("lblPendingBalance").Text != null, "reference popup");
        Assert.False(Popup("popupTopUp").IsOpen);
        // The bank, account number and branch shown are the company's, not the user's.
        Assert.Equal(("FNB", "62812345678", "250655"),
            (Named<Entry>("edtDispBankName").Text, Named<Entry>("edtDispAccNo").Text, Named<Entry>("edtDispBranchCode").Text));
        // The reference shown is that of the transaction this submit just added, the last one in
        // the Store.
        Assert.Equal(Store.Transactions.Last().TransactionRef, Named<Entry>("edtReference").Text);
        Assert.Contains("250.00", Named<Entry>("edtDispAmount").Text);
        // The 250 top-up shows as pending both in the popup and on the page.
        Assert.Contains("250.00", Named<Label>("lblPendingBalance").Text);

        // The hint was ticked away: Top Up now opens the amount popup itself.
        Tap("Close", Popup("popupPaymentReference"));
        Tap("Top Up");
        Assert.True(Popup("popupTopUp").IsOpen);
        Assert.False(Popup("popupTopUpHint").IsOpen);
    }

    [Fact]
    public async Task Withdraw_UpToBalance_ReachesServer()
    {
        await OpenMainPage();
        Open("Withdraw", "popupWithdrawHint", "chkWithdrawHint");
        // The withdrawal maximum is the whole balance of 1000.
        Assert.Contains("1,000.00", Named<Label>("lblMax").Text);

        Named<NumericEdit>("numAmount").Value = 1500;
        // An amount over the maximum shows the error at once, before any submit.
        Assert.Equal("Max Amount Exceeded.", Named<Label>("lblError").Text);
        Assert.True(Named<Label>("lblError").IsVisible);
        // This submit over the maximum takes nothing: the balance later ends at 700, which is only
        // the 300 withdrawal taken from 1000.
        Tap("Submit", Popup("popupWithdraw"));

        Named<NumericEdit>("numAmount").Value = 300;
        Assert.False(Named<Label>("lblError").IsVisible);
        FillBankFields("62000000001", "250655");
        Tap("Submit", Popup("popupWithdraw"));
        await AlertShown("Success", "Your Withdraw Request has been submitted and is being processed.");
        // 1000 less 300 gives 700.
        Assert.Equal("700", ClientRest.GetUserAccountBalance(UserId));
    }

    [Fact]
    public async Task Withdraw_ZeroAmountOrNoBalance_CannotPerform()
    {
        await OpenMainPage();
        Open("Withdraw", "popupWithdrawHint", "chkWithdrawHint");
        // No amount has been set, so this submit gives the error, and the popup closes.
        Tap("Submit", Popup("popupWithdraw"));
        await AlertShown("Error", "Cannot perform This Transaction");
        Assert.False(Popup("popupWithdraw").IsOpen);

        var email = "sipho@example.com";
        await RegisterUser(email);
        // On the same phone the Withdraw hint stays ticked away, so the new user's tap opens the
        // withdraw popup directly.
        Host = PhoneHost.Start(newPhone: false);
        await LogIn(email, Password);
        Tap("Withdraw");
        // The new user has no balance, so even 10 cannot be withdrawn and nothing reaches the
        // Store.
        Named<NumericEdit>("numAmount").Value = 10;
        Tap("Submit", Popup("popupWithdraw"));
        await AlertShown("Error", "Cannot perform This Transaction");
        Assert.Empty(Store.Withdrawals);
    }

    [Fact]
    public async Task WithdrawRequest_FeeFromRate_DefaultBankDetails_Submitted()
    {
        // The details are saved through the API first, so switching the detail source has default
        // details to load.
        await LoginRest.UpdateBankDetails(new BankDetails { UserId = UserId, Bank = 2, AccountType = "Savings", AccountHolder = "T Mokoena", AccountNumber = "62000000001", BranchCode = "250655" });
        await OpenMainPage();
        Open("Withdraw", "popupWithdrawHint", "chkWithdrawHint");
        Named<NumericEdit>("numAmount").Value = 400;
        Named<Switch>("togDtailSource").IsToggled = true;
        // The default details load after the toggle, so the test waits for the account number
        // before it reads the pickers.
        await Until(() => Named<Entry>("numAccountNumber").Text == "62000000001", "default bank details");
        // The stored bank index 2 and account type Savings come back as the pickers' selected
        // items.
        Assert.Equal(("Default Bank Detail", "Savings", "FNB"),
            (Named<Label>("lblDetailSource").Text, (string)Named<Picker>("pkrAccountType").SelectedItem, (string)Named<Picker>("pkrBank").SelectedItem));

        Tap("Request with fee", Popup("popupWithdraw"));
        await Until(() => Popup("popupWithdrawView").IsOpen, "withdraw view");
        // For 400 the view shows a 10.00 fee and 390.00 to pay out, which is 400 less 10.
        Assert.Contains("10.00", Named<Label>("lblTransactionFee").Text);
        Assert.Contains("390.00", Named<Label>("lblWithdrawAmount").Text);
        Tap("Submit Request", Popup("popupWithdrawView"));
        await AlertShown("Success", "Your Request is being processed and can take up to two weeks.");
        // The Store records the withdrawal at the full 400, not the 390 left after the fee.
        Assert.Equal(new Withdrawal(UserId, 400), Store.Withdrawals.Single());
    }

    [Fact]
    public async Task WithdrawRequest_MalformedAccount_ShowsServerMessage()
    {
        await OpenMainPage();
        Open("Withdraw", "popupWithdrawHint", "chkWithdrawHint");
        Named<NumericEdit>("numAmount").Value = 100;
        // A four-digit branch code gets through the app, the server refuses it with its own
        // message, and no withdrawal is stored.
        FillBankFields("62000000001", "2506");
        Tap("Request with fee", Popup("popupWithdraw"));
        await Until(() => Popup("popupWithdrawView").IsOpen, "withdraw view");
        Tap("Submit Request", Popup("popupWithdrawView"));
        await AlertShown("Error", "The branch code must be 6 digits.");
        Assert.Empty(Store.Withdrawals);
    }

    [Fact]
    public async Task DepositSlip_FromFileAndCamera_KeptForTransaction()
    {
        await ClientRest.AddTransaction(new Transactions { UserId = UserId, TransactionRef = "TOPUPREF1", AmountPaid = 80, Pending = true });
        // The file is set before the page opens; its bytes are what the Store keeps as the slip,
        // and its name becomes the transaction's document reference.
        PhoneHost.ChosenFile = Path.GetTempFileName();
        File.WriteAllText(PhoneHost.ChosenFile, "slip");
        await OpenMainPage();
        Tap("Settings");
        Tap("Deposit Slips", Popup("popupSettings"));
        var card = await Card(Named<Layout>("collectionView"), "TOPUPREF1");
        // The card labels this transaction as Top Up.
        Assert.Contains(card.GetVisualTreeDescendants(), e => e is Label { Text: "Top Up" });
        // The amount stands in the card's second column, beside the details.
        Assert.Equal(1, Grid.GetColumn(Find<Label>(card, l => l.Text == "Amount Deposited").Parent));

        // The upload button is found inside this card, so the slip popup opens for TOPUPREF1.
        Tap("Upload Deposit Slip", card);
        Assert.True(Popup("popupUploadDepositSlip").IsOpen);
        Tap("Choose File", Popup("popupUploadDepositSlip"));
        await AlertShown("Success", "Deposit Slip uploaded successfully");
        Tap("Take Photo", Popup("popupUploadDepositSlip"));
        await AlertShown("Success", "Deposit Slip captured and uploaded successfully");
        // After both uploads, the slip kept for TOPUPREF1 holds the chosen file's bytes.
        Assert.Equal("slip"u8.ToArray(), Store.DepositSlips["TOPUPREF1"]);
        Assert.Equal(Path.GetFileName(PhoneHost.ChosenFile), Store.Transactions.Single(t => t.TransactionRef == "TOPUPREF1").DocumentReference);
    }

    /// <summary>
    /// Fills the withdraw popup's bank fields and selects the first account type and bank; the
    /// amount is left to the caller.
    /// </summary>
    void FillBankFields(string accountNumber, string branchCode)
    {
        Type("edtAccountHolder", "T Mokoena");
        Type("numAccountNumber", accountNumber);
        Type("numBranchCode", branchCode);
        Named<Picker>("pkrAccountType").SelectedIndex = 0;
        Named<Picker>("pkrBank").SelectedIndex = 0;
    }
}
