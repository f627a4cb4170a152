/*
 * Drives the main wallet screen through popups for topping up, withdrawing, sending, receiving,
 * uploading deposit slips and editing bank details, sending each request to the REST helpers. The
 * signed-in user's id, the profile fields, the "hint seen" flags and the chosen transaction
 * reference are all read from and written to Preferences, which connects handlers that run at
 * different times. A withdraw moves through fields shared between handlers: Withdraw loads the
 * balance into MaxAmount, the amount box writes value, the view button turns value into feetotal
 * and withdrawAmount, and the submit button sends all of them. Deposit slips follow the same
 * pattern: a pending transaction is picked first and its reference is stored, and the camera or
 * file upload then reads it back.
 */
using System;
using System.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using DevExpress.Maui.CollectionView;
using DevExpress.Maui.Controls;
using VallaTra.Models;
using VallaTra.RestAPI;
using VallaTra.Views.ViewModels;
using VallaTra.Views.Payments;
using Microsoft.Maui.Media;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using System.Collections.Generic;

namespace VallaTra.Views
{
    public partial class MainPage : ContentPage
    {
        // Withdraw limit, the amount entered, and the fee and paid-out amount of a withdraw request.
        double MaxAmount, value, feetotal, withdrawAmount;
        /// <summary>
        /// The view model behind the pending-transactions popup; a new one is created each time
        /// that popup opens.
        /// </summary>
        FilteringSessionsUIViewModel session;

        #region POPUP FUNCTIONS

        // SHOW PROFILE POPUP
        private void btnProfile_Clicked(object sender, EventArgs e)
        {
            // Settings is closed first so the profile popup is the only one open.
            popupSettings.IsOpen = false;

            // The profile fields are filled from the values kept in Preferences, with an empty
            // string when a key was never set.
            edtFirstname.Text = Preferences.Get("FirstName", "");
            edtLastname.Text = Preferences.Get("LastName", "");
            edtIDNumber.Text = Preferences.Get("IDNumber", "");
            edtEmail.Text = Preferences.Get("Email", "");
            edtCellNumber.Text = Preferences.Get("Cellphone", "");
            string customerId = Preferences.Get("Id", "");
            popupProfile.IsOpen = true;
        }

        // CLOSE WITHDRAW HINT
        private void btnCloseWithdrawHint_Clicked(object sender, EventArgs e)
        {
            if (chkWithdrawHint.IsChecked)
            {
                // The flag is stored as the text "true"; OpenWithHint and btnWithdraw show the
                // hint only while the stored text is exactly "false".
                Preferences.Set("WithdrawHint", "true");
            }
            popupWithdrawHint.IsOpen = false;
            // The hint stands in front of the real popup, so closing it goes on to open the
            // withdraw popup whether or not the box was ticked.
            Withdraw();
        }

        // CANCEL TOP UP POPUP
        private void btnCancelTopUp_Clicked(object sender, EventArgs e)
        {
            popupTopUp.IsOpen = false;
        }

        // CANCEL WITHDRAW VIEW POPUP
        private void btnCancelWithdrawView_Clicked(object sender, EventArgs e)
        {
            popupWithdrawView.IsOpen = false;
        }

        // SUBMIT TOP UP
        private async void btnSubmitTopUp_Clicked(object sender, EventArgs e)
        {
            // An empty or non-numeric amount counts as 0 and gets the amount error below.
            Double.TryParse(edtTopUpAmount.Text, out Double res);
            // Zero, negative and unparsable amounts all fail this test and go to the else branch.
            if (res > 0)
            {
                // The default Guid text is 32 hex digits split by hyphens; once the hyphens are
                // removed, the first 20 digits are kept and uppercased, giving a 20-character
                // payment reference that is shown to the user below.
                string TransactionId = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "").Substring(0, 20).ToUpper();
                // The top up is recorded as pending and unprocessed, with nothing paid yet; the
                // real payment is matched to it later through TransactionRef.
                var response = await ClientRest.AddTransaction(new Transactions
                {
                    UserId = Preferences.Get("Id", ""),
                    TransactionRef = TransactionId,
                    AmountPaid = res,
                    DateCreated = DateTime.Now,
                    Pending = true,
                    Processed = false,
                    LastModified = DateTime.Now,
                    ActualAmountPaid = 0,
                    DatePaid = null,
                    DateProcessed = null,
                    Cancelled = false,
                    DateCancelled = null,
                    DateUserNotified = null,
                    DateMivinixNotified = null,
                    DocumentReference = "",
                    ProcessedBy = "",
                    UserNotified = false,
                    MivinixNotified = false,
                });

                // A null response is treated as a failed request.
                if (response != null)
                {
                    // The company account the user must pay into is shown with the reference; if
                    // no details come back, those fields keep whatever they held before.
                    var bankDetails = await LoginRest.GetCompanyBankDetails();
                    if (bankDetails != null)
                    {
                        edtDispBankName.Text = bankDetails.Bank;
                        edtDispAccountHolder.Text = bankDetails.AccountHolder;
                        edtDispAccNo.Text = bankDetails.BankAccount;
                        edtDispBranchCode.Text = bankDetails.BranchCode;
                        edtDispAccountType.Text = bankDetails.AccountType;
                    }

                    popupPaymentReference.IsOpen = true;
                    edtReference.Text = TransactionId;
                    // "C" formats with the current culture's currency symbol; under a dollar
                    // culture, 1500 becomes "$1,500.00" and then "R1,500.00", while a culture
                    // without "$" is left unchanged.
                    edtDispAmount.Text = res.ToString("C").Replace("$", "R");

                    // The pending balance label is refreshed so the new top up appears in it.
                    var pendingBalance = ClientRest.GetPendingBalance(Preferences.Get("Id", ""));
                    if (pendingBalance != null)
                    {
                        lblPendingBalance.Text = Convert.ToDouble(pendingBalance).ToString("C").Replace("$", "R");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Error processing top up request. If this error persists, please contact support.", "Ok");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Please enter a amount greater than 0", "Ok");
                // TopUp reopens the top-up popup, which stays open for another try.
                TopUp();
                return;
            }
            // Runs once a request was made, whether it succeeded or not, so the top-up popup is
            // closed when this handler ends.
            popupTopUp.IsOpen = false;
        }

        // CLOSE TOP UP HINT POPUP
        private void btnCloseTopUpHint_Clicked(object sender, EventArgs e)
        {
            if (chkTopUpHint.IsChecked)
            {
                Preferences.Set("TopUpHint", "true");
            }
            popupTopUpHint.IsOpen = false;
            TopUp();
        }

        // WITHDRAW FUNDS POPUP
        public void Withdraw()
        {
            popupWithdraw.IsOpen = true;
            string customerId = Preferences.Get("Id", "");
            // The account balance becomes the withdraw limit, which numAmount_ValueChanged and
            // btnSubmitWithdraw_Clicked compare against.
            MaxAmount = Convert.ToDouble(ClientRest.GetUserAccountBalance(customerId));
            lblMax.Text = "Max Amount: " + MaxAmount.ToString("C").Replace("$", "R");
        }

        // TOP UP POPUP
        public async void TopUp()
        {
            // Opening the popup is the only work done here; the amount is read later by
            // btnSubmitTopUp_Clicked.
            popupTopUp.IsOpen = true;
        }

        // SEND AMOUNT
        public async void SendAmount()
        {
            // The entered amount is read later by btnSubmitSendAmount_Clicked.
            popupSendAmount.IsOpen = true;
        }

        // TOP UP, SEND AND RECEIVE - OPEN POPUP
        private void btnTopUp_Clicked(object sender, EventArgs e) => OpenWithHint("TopUpHint", popupTopUpHint, TopUp);

        private void btnSendAmount_Clicked(object sender, EventArgs e) => OpenWithHint("SendAmountHint", popupSendAmountHint, SendAmount);

        private void btnReceiveFunds_Clicked(object sender, EventArgs e) => OpenWithHint("ReceiveFundsHint", popupReceiveFundsHint, ReceiveFunds);

        // Like btnWithdraw: the hint shows until the user ticks "don't show again"; its close
        // handler then opens the job itself.
        private void OpenWithHint(string hintKey, DXPopup hintPopup, Action open)
        {
            // Preferences hold text, so the default "false" covers a key that was never written;
            // any other stored text skips the hint and runs the action at once.
            if (Preferences.Get(hintKey, "false") == "false")
            {
                hintPopup.IsOpen = true;
                return;
            }
            open();
        }

        // RECEIVE FUNDS - APPROVE PAYMENT
        public async void ReceiveFunds()
        {
            // Receiving is handled on its own pushed page, not in a popup.
            await Navigation.PushAsync(new ScanToPay());
        }

        #endregion

        #region WITHDRAW FUNDS

        // CANCEL WITHDRAW
        private void btnCancelWithdraw_Clicked(object sender, EventArgs e)
        {
            popupWithdraw.IsOpen = false;
        }

        // WITHDRAW AMOUNT CHANGED
        private void numAmount_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // An empty number box gives a null Value; that case is skipped and the last stored
                // amount is kept.
                if (numAmount.Value != null)
                {
                    // The value field set here is the one btnWithdrawView_Clicked uses to work out
                    // the fee.
                    value = Convert.ToDouble(numAmount.Value);
                    if (value > MaxAmount)
                    {
                        // Going over the limit only shows the label; the submit handler does the
                        // blocking.
                        lblError.Text = "Max Amount Exceeded.";
                        lblError.IsVisible = true;
                    }
                    else
                    {
                        lblError.IsVisible = false;
                    }
                }
            }
            catch
            {
                // Do Nothing
            }
        }

        // SUBMIT WITHDRAW AMOUNT
        private async void btnSubmitWithdraw_Clicked(object sender, EventArgs e)
        {
            // This local reads the box again and hides the value field, so the field is left
            // unchanged here.
            var value = Convert.ToDouble(numAmount.Value);
            if (value <= 0)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Cannot perform This Transaction", "Ok");
                popupWithdraw.IsOpen = false;
                return;
            }

            // A zero or negative balance means there is nothing to withdraw, whatever amount was
            // entered.
            if (MaxAmount <= 0)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Cannot perform This Transaction", "Ok");
                popupWithdraw.IsOpen = false;
                return;
            }

            // Over the limit, the popup stays open with the error label that
            // numAmount_ValueChanged has already shown.
            if (value > MaxAmount)
            {
                return;
            }

            // The pickers are zero-based, so the first account type or bank is sent as 1.
            var response = await ClientRest.AddWithdraw(new Withdraw
            {
                AmountRequested = value,
                UserId = Preferences.Get("Id", ""),
                DateCreated = DateTime.Now,
                LastModified = DateTime.Now,
                Processed = false,
                AccountNo = numAccountNumber.Text,
                BranchCode = numBranchCode.Text,
                AccountType = pkrAccountType.SelectedIndex + 1,
                Bank = pkrBank.SelectedIndex + 1,
                AccountHolder = edtAccountHolder.Text,
                AmountPaidOut = 0,
                DateTimeProcessed = null,
                ProcessedBy = "",
                TransactionReference = Guid.NewGuid().ToString()
            });

            if (response != null)
            {
                await Application.Current.MainPage.DisplayAlert("Success", "Your Withdraw Request has been submitted and is being processed.", "Ok");
                // The popup closes only on success; after an error it stays open so the user can
                // try again.
                popupWithdraw.IsOpen = false;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error", "An Error has Occured. Please Contact Support for more information.", "Ok");
            }
        }

        // TOGGLE DETAIL SOURCE
        private async void togDtailSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // The user id is read before the branch so the default-details lookup can use it.
                var UserId = Preferences.Get("Id", "");
                // A failure while loading the default details is shown, and the switch goes back
                // to custom details.
                if (togDtailSource != null)
                {
                    // PropertyChanged fires for every property of the switch, not only IsToggled,
                    // so the fields are reloaded or cleared each time any property changes.
                    if (togDtailSource.IsToggled)
                    {
                        lblDetailSource.Text = "Default Bank Detail";
                        var res = await LoginRest.GetBankDetails(UserId);
                        if (res != null)
                        {
                            edtAccountHolder.Text = res.AccountHolder;
                            numAccountNumber.Text = res.AccountNumber;
                            numBranchCode.Text = res.BranchCode;
                            if (res.AccountType != null)
                            {
                                // The account type is matched by its item text, not by its
                                // position.
                                pkrAccountType.SelectedItem = res.AccountType;
                            }
                            else
                            {
                                pkrAccountType.SelectedIndex = 0;
                            }

                            if (res.Bank != null)
                            {
                                // The stored bank number is used directly as the picker position;
                                // zero, negative or missing numbers select the first entry.
                                if (res.Bank > 0)
                                {
                                    pkrBank.SelectedIndex = res.Bank;
                                }
                                else
                                {
                                    pkrBank.SelectedIndex = 0;
                                }

                            }
                            else
                            {
                                pkrBank.SelectedIndex = 0;
                            }
                        }
                    }
                    else
                    {
                        // Custom mode empties every field and resets both pickers so the user
                        // starts from blank input.
                        lblDetailSource.Text = "Custom Bank Detail";
                        edtAccountHolder.Text = "";
                        numAccountNumber.Text = "";
                        numBranchCode.Text = "";
                        pkrAccountType.SelectedIndex = 0;
                        pkrBank.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Ok");
                togDtailSource.IsToggled = false;
            }
        }

        // WITHDRAW REQUEST - SHOW FEE AND OPEN VIEW
        private async void btnWithdrawView_Clicked(object sender, EventArgs e)
        {
            // The fee rate is a percentage of the amount entered; the rest is paid out.
            var fee = await LoginRest.GetWithdrawFeeRateAsync();
            // For example, an amount of 1000 with a rate of 2.5 gives a fee of 25 and a paid-out
            // amount of 975.
            feetotal = value * fee.Rate / 100;
            withdrawAmount = value - feetotal;
            lblTransactionFee.Text = "Fee: " + feetotal.ToString("C").Replace("$", "R");
            lblWithdrawAmount.Text = "Paid Out: " + withdrawAmount.ToString("C").Replace("$", "R");
            // The entry popup is swapped for the summary popup, whose submit button sends these
            // figures.
            popupWithdraw.IsOpen = false;
            popupWithdrawView.IsOpen = true;
        }

        // SUBMIT WITHDRAW REQUEST
        private async void btnSubmitRequest_Clicked(object sender, EventArgs e)
        {
            // The call returns true only for "Yes"; "No" skips straight to closing the popup.
            if (await Application.Current.MainPage.DisplayAlert("Warning", "Are you sure you want to continue...", "Yes", "No"))
            {
                // The result is compared with the text "Success"; any other text is shown to the
                // user as the error message.
                var resp = LoginRest.ValidateBankAccountDetails(new BankAccount
                {
                    AccountNo = numAccountNumber.Text,
                    AccountType = Convert.ToString(pkrAccountType.SelectedIndex + 1),
                    BranchCode = numBranchCode.Text
                });

                // Validation sends the account type as its position plus one, while the request
                // below sends the picker's item text.
                if (resp == "Success")
                {
                    // The request carries the amount, fee and paid-out figures worked out in
                    // btnWithdrawView_Clicked, so that handler must run first.
                    var response = await LoginRest.CreateWithdrawRequestAsync(new Withdraws
                    {
                        AccountHolder = edtAccountHolder.Text,
                        AccountReference = edtAccountHolder.Text,
                        TransactionReference = Guid.NewGuid().ToString(),
                        AccountType = pkrAccountType.SelectedItem.ToString(),
                        Amount = value,
                        BankName = pkrBank.SelectedItem.ToString(),
                        TransactionFee = feetotal,
                        WithdrawAmount = withdrawAmount,
                        Reject = false,
                        BankAccount = numAccountNumber.Text,
                        BranchCode = numBranchCode.Text,
                        ClientId = Preferences.Get("Id", ""),
                        DateCreated = DateTime.Now,
                        Processed = false,
                        Client = true
                    });

                    if (response != null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Success", "Your Request is being processed and can take up to two weeks.", "Ok");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "An Error has Occured. Please Contact Support for more information.", "Ok");
                    }

                    popupWithdrawView.IsOpen = false;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", resp, "Ok");
                    popupWithdrawView.IsOpen = false;
                }
            }
            // The summary popup is closed on every path, including when the user answers "No".
            popupWithdrawView.IsOpen = false;
        }

        #endregion

        #region SETTINGS

        // CANCEL PAYMENT REFERENCE POPUP
        private void btnCancelPaymentReference_Clicked(object sender, EventArgs e)
        {
            // Closing the payment reference returns the user to the settings popup.
            popupPaymentReference.IsOpen = false;
            popupSettings.IsOpen = true;
        }

        // OPEN SETTINGS
        private void btnSettings_Clicked(object sender, EventArgs e)
        {
            popupSettings.IsOpen = true;
        }

        // OPEN BANK SETTINGS
        private void btnBankSettings_Clicked(object sender, EventArgs e)
        {
            popupSettings.IsOpen = false;
            // Settings closes before bank settings opens, so only one popup is showing.
            popupBankSettings.IsOpen = true;
        }

        // OPEN TRANSACTION HISTORY
        private async void btnTransactionHistory_Clicked(object sender, EventArgs e)
        {
            popupSettings.IsOpen = false;
            // History is shown on its own pushed page once settings has closed.
            await Navigation.PushAsync(new TransactionHistory());
        }

        // CANCEL SETTINGS
        private void btnCancelSettings_Clicked(object sender, EventArgs e)
        {
            popupSettings.IsOpen = false;
        }

        // CANCEL PROFILE POPUP
        private void btnCancelProfile_Clicked(object sender, EventArgs e)
        {
            popupProfile.IsOpen = false;
        }

        #endregion

        #region WITHDRAW FUNDS POPUP

        // WITHDRAW FUNDS - OPEN POPUP
        private void btnWithdraw(object sender, EventArgs e)
        {
            // This repeats the OpenWithHint check for the withdraw hint, with the same stored key
            // that btnCloseWithdrawHint_Clicked writes.
            if (Preferences.Get("WithdrawHint", "false") == "false")
            {
                popupWithdrawHint.IsOpen = true;
                return;
            }
            Withdraw();
        }

        #endregion

        #region WALLET CREATION HINTS

        // CLOSE WALLET CREATION HINTS 1
        private void btnCloseWalletCreated_Clicked(object sender, EventArgs e)
        {
            // Unlike the other hints, there is no checkbox; closing this popup marks the hint as
            // seen.
            Preferences.Set("MainMenuHint", "true");
            popupWalletCreated1.IsOpen = false;
        }

        #endregion

        #region SEND AMOUNT

        // SUBMIT SEND AMOUNT POPUP
        private async void btnSubmitSendAmount_Clicked(object sender, EventArgs e)
        {
            Double.TryParse(edtSendAmount.Text, out Double sendAmount);
            if (sendAmount > 0)
            {
                // The full Guid text, hyphens included, is the reference for the send request and
                // is passed on to the Invite page.
                string TransactionId = Guid.NewGuid().ToString();

                // The recipient is left empty and nothing is marked received; only the sending
                // side is filled in.
                var sendRequest = await ClientRest.AddSendRequest(new SendRequests
                {
                    DateCreated = DateTime.Now,
                    FromUserId = Preferences.Get("Id", ""),
                    AmountSent = sendAmount,
                    AmountReceived = null,
                    Received = false,
                    Sent = true,
                    DateReceived = null,
                    DateSent = DateTime.Now,
                    ToUserId = null,
                    LastModified = DateTime.Now,
                    TransactionRef = TransactionId
                });

                // Only a request the server recorded is shown to the receiver.
                if (sendRequest != null)
                {
                    await Navigation.PushAsync(new Invite(TransactionId));
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "An Error has Occured. Please Contact Support for more information.", "Ok");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Please Enter a Amount Greater Than 0", "Ok");
                // The send popup stays open for another try.
                SendAmount();
                return;
            }
            // Reached after a request attempt, whether or not it succeeded.
            popupSendAmount.IsOpen = false;
        }

        // CANCEL SEND AMOUNT POPUP
        private void btnCancelSendAmount_Clicked(object sender, EventArgs e)
        {
            popupSendAmount.IsOpen = false;
        }

        #endregion

        #region SEND FUNDS HINTS

        // CLOSE SEND AMOUNT HINT
        private void btnCloseSendAmountHint_Clicked(object sender, EventArgs e)
        {
            if (chkSendAmountHint.IsChecked)
            {
                // This stores the same key that OpenWithHint checks for the send hint.
                Preferences.Set("SendAmountHint", "true");
            }
            popupSendAmountHint.IsOpen = false;
            SendAmount();
        }

        // RECEIVE FUNDS HINT
        private void btnCloseReceiveFundsHint_Clicked(object sender, EventArgs e)
        {
            if (chkReceiveFundsHint.IsChecked)
            {
                Preferences.Set("ReceiveFundsHint", "true");
            }
            popupReceiveFundsHint.IsOpen = false;
            // Closing the hint goes on to the scan page whether or not the box was ticked.
            ReceiveFunds();
        }

        #endregion

        #region UPLOAD DEPOSIT SLIP

        // DEPOSIT SLIP - OPEN POPUP
        private void btnDepositSlip_Clicked(object sender, EventArgs e)
        {
            // A new view model on each open means the pending list is built again every time.
            session = new FilteringSessionsUIViewModel();
            popupPendingTransactions.BindingContext = session;
            // The list is given the items directly as well as through the popup's binding context.
            collectionView.ItemsSource = session.ItemsSource;
            popupPendingTransactions.IsOpen = true;
        }

        // CANCEL UPLOAD DEPOSIT SLIP
        private void btnCancelPendingTransactions_Clicked(object sender, EventArgs e)
        {
            popupPendingTransactions.IsOpen = false;
        }

        // CANCEL UPLOAD DEPOSIT SLIP POPUP
        private void btnCancelUploadSlip_Clicked(object sender, EventArgs e)
        {
            popupUploadDepositSlip.IsOpen = false;
            popupPendingTransactions.IsOpen = true;
        }

        // UPLOAD DEPOSIT COMMAND
        private void UploadDepositCommand(object sender, EventArgs e)
        {
            // The button's CommandParameter carries the transaction of the row that was tapped.
            DevExpress.Maui.Core.DXButton btn = sender as DevExpress.Maui.Core.DXButton;
            if (btn != null)
            {
                Transactions transaction = btn.CommandParameter as Transactions;
                if (transaction != null)
                {
                    // The reference is kept in Preferences, and both upload handlers read it back
                    // when they send the file.
                    Preferences.Set("TransactionRef", transaction.TransactionRef);
                    popupPendingTransactions.IsOpen = false;
                    // The list closes and the upload choices open in its place; cancelling the
                    // upload reopens the list.
                    popupUploadDepositSlip.IsOpen = true;
                }
            }
        }

        // CAPTURE AND UPLOAD
        private async void btnCaptureImage_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (MediaPicker.IsCaptureSupported)
                {
                    // A null result means no photo was taken, so nothing is uploaded and no
                    // message is shown.
                    var result = await MediaPicker.CapturePhotoAsync();
                    if (result != null)
                    {
                        // The photo is uploaded from its local path under the reference stored by
                        // UploadDepositCommand.
                        await ClientRest.UploadDocument(Preferences.Get("TransactionRef", ""), result.FullPath);
                        await Application.Current.MainPage.DisplayAlert("Success", "Deposit Slip captured and uploaded successfully", "OK");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Camera is not supported on this device", "OK");
                }
            }
            catch (Exception ex)
            {
                // Any failure in capturing or uploading ends here and is shown with the
                // exception's message.
                await Application.Current.MainPage.DisplayAlert("Error", "Failed to capture and upload: " + ex.Message, "OK");
            }
        }

        // UPLOAD FROM FILE LIBRARY
        private async void btnUploadFromFile_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Each platform names the accepted types its own way: uniform type identifiers on
                // iOS, MIME types on Android and extensions on Windows, so images and PDFs are
                // offered on all three.
                var fileTypes = new FilePickerFileType(
                    new Dictionary<DevicePlatform, IEnumerable<string>>
                    {
                        { DevicePlatform.iOS, new[] { "public.image", "com.adobe.pdf" } },
                        { DevicePlatform.Android, new[] { "image/*", "application/pdf" } },
                        { DevicePlatform.WinUI, new[] { ".jpg", ".jpeg", ".png", ".pdf" } },
                    });

                var result = await FilePicker.PickAsync(new PickOptions
                {
                    PickerTitle = "Select Deposit Slip",
                    FileTypes = fileTypes,
                });

                // PickAsync returns null when the user cancels the picker, so nothing is uploaded
                // in that case.
                if (result != null)
                {
                    // The same stored transaction reference as the camera path is used here.
                    await ClientRest.UploadDocument(Preferences.Get("TransactionRef", ""), result.FullPath);
                    await Application.Current.MainPage.DisplayAlert("Success", "Deposit Slip uploaded successfully", "OK");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Failed to upload registration: " + ex.Message, "OK");
            }
        }

        #endregion

        #region ADD NEW BANK INFORMATION

        // SUBMIT NEW BANK INFORMATION
        private async void btnSubmitBank1_Clicked(object sender, EventArgs e)
        {
            string accountNumber = "";
            string accountHolder = "";
            string accountType = "";
            string branchCode = "";
            int bank = 0;

            // The bank is saved as its raw picker position, and togDtailSource_PropertyChanged
            // selects the bank by that same position when it loads default details.
            bank = pkrBank1.SelectedIndex;
            accountHolder = edtAccountHolder1.Text;
            // With no account type chosen, "Current/Cheque" is saved instead.
            if (pkrAccountType1.SelectedIndex >= 0)
            {
                accountType = pkrAccountType1.SelectedItem.ToString();
            }
            else
            {
                accountType = "Current/Cheque";
            }

            branchCode = edtBranchCode1.Text;
            accountNumber = edtAccountNumber1.Text;

            // The details are saved for the signed-in user, and togDtailSource_PropertyChanged
            // loads them back when default details are chosen.
            await LoginRest.UpdateBankDetails(new BankDetails
            {
                AccountHolder = accountHolder,
                Bank = bank,
                AccountType = accountType,
                BranchCode = branchCode,
                AccountNumber = accountNumber,
                UserId = Preferences.Get("Id", "")
            });

            // The popup closes once the update call has finished.
            popupBankSettings.IsOpen = false;
        }

        // CANCEL NEW BANK INFORMATION
        private void btnCancelBank1_Clicked(object sender, EventArgs e)
        {
            // Cancelling closes the popup and saves nothing; the entered text stays in the fields
            // until it is changed.
            popupBankSettings.IsOpen = false;
        }

        #endregion
    }
}
