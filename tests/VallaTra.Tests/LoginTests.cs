/*
 * Checks the LoginPage and RegisterPage flows on a fresh phone: which message each bad input
 * gives, and what a successful login stores. Validation messages are read from Host.Alerts, and
 * every failure case also asserts that the page did not change. Restarts with newPhone: false rely
 * on what the earlier run stored, which is how remember-me is checked across starts. The deep-link
 * test stores a payment reference before login and expects the next login to redeem it.
 */
using Microsoft.Extensions.DependencyInjection;
using VallaTra.Helpers;
using VallaTra.Host;
using VallaTra.Models;
using VallaTra.RestAPI;
using VallaTra.Views;
using VallaTra.Views.Payments;

namespace VallaTra.Tests;

public class LoginTests : AppTest
{
    [Fact]
    public void Start_ShowsLoginPageInNavigationPage()
    {
        // The window's root is a NavigationPage with LoginPage on top.
        Assert.IsType<NavigationPage>(Host.Window.Page);
        Assert.IsType<LoginPage>(Page);
    }

    [Fact]
    public async Task Login_Success_StoresUserAndOpensMainPage()
    {
        await LogIn();
        // A successful login saves the user's id and first name in Preferences.
        Assert.Equal(UserId, Preferences.Get("Id", ""));
        Assert.Equal("Thandi", Preferences.Get("FirstName", ""));
        // The password is kept in secure storage, never in the plain preferences.
        Assert.False(Preferences.ContainsKey("Password"));
        Assert.Equal(Password, await SecureStorage.Default.GetAsync("Password"));
    }

    [Theory]
    [InlineData("", Password, "Please enter your email address")]
    [InlineData(Email, "", "Please enter your password")]
    [InlineData("thandi.example.com", Password, "Please enter a valid email address")]
    [InlineData(Email, "wrong", "Error Logging In.")]
    public async Task Login_Rejected_ShowsItsOwnMessage(string email, string password, string message)
    {
        // Each case breaks one rule and expects that rule's message, and a rejected login never
        // leaves LoginPage.
        Type("edtEmail", email);
        Type("edtPassword", password);
        Tap("Login");
        await AlertShown("Login Failed", message);
        Assert.IsType<LoginPage>(Page);
    }

    [Fact]
    public async Task RememberMe_FillsEmailAtNextStart_UntilUnticked()
    {
        Named<CheckBox>("chkRememberMe").IsChecked = true;
        await LogIn();
        Assert.True(Preferences.Get("IsLogin", false));
        // Starting again on the same phone, the ticked box makes the stored email fill the entry.
        Host = PhoneHost.Start(newPhone: false);
        Assert.Equal(Email, Named<Entry>("edtEmail").Text);

        Named<CheckBox>("chkRememberMe").IsChecked = false;
        await LogIn();
        Host = PhoneHost.Start(newPhone: false);
        // Unticking before the second login means the next start finds no email to fill.
        Assert.True(string.IsNullOrEmpty(Named<Entry>("edtEmail").Text));
    }

    [Theory]
    [InlineData(Email, "Password Reset")]
    [InlineData("nobody@example.com", "Reset Failed")]
    public async Task ForgotPassword_PromptsThenReportsReset(string email, string title)
    {
        // The answer is set before the tap, so the Forgot password prompt receives this email.
        Host.PromptAnswer = email;
        Tap("Forgot password");
        await AlertShown(title);
        // The prompt itself is recorded first in Host.Alerts, ahead of the result alert.
        Assert.Equal("Forgot Password", Host.Alerts[0].Title);
    }

    [Fact]
    public async Task Register_CreatesAccountAndGoesBackToLogIn()
    {
        Tap("Register");
        Assert.IsType<RegisterPage>(Page);
        Tap("View terms");
        await AlertShown("Terms and Conditions");
        FillRegistration("sipho@example.com");
        Tap("Register");
        await AlertShown("Registration Successful");
        await Until(() => Page is LoginPage, "LoginPage");
        // Logging in with the new email and password shows that the server created the account.
        await LogIn("sipho@example.com", Password);
    }

    [Fact]
    public async Task Register_Checks_StopAtFirstFailureInScreenOrder()
    {
        Tap("Register");
        FillRegistration("sipho@example.com");
        // Two fields are made invalid at once, yet only the phone message shows, because the
        // checks run in screen order and stop at the first failure.
        Type("edtPhoneNumber", "");
        Type("edtPassword", "short");
        Tap("Register");
        await AlertShown("Registration Failed", "Please enter your phone number");
        Type("edtPhoneNumber", "0831112222");
        Tap("Register");
        await AlertShown("Registration Failed", "Password must be at least 6 characters long");
        Type("edtPassword", Password);
        Named<CheckBox>("chkAcceptTerms").IsChecked = false;
        Tap("Register");
        await AlertShown("Registration Failed", "Please accept the terms and conditions");
    }

    [Fact]
    public async Task Register_RejectedByServer_ShowsErrorRegistering()
    {
        Tap("Register");
        // This email is already registered, so the server refuses it and the page stays open.
        FillRegistration(Email);
        Tap("Register");
        await AlertShown("Registration Failed", "Error Registering");
        Assert.IsType<RegisterPage>(Page);
    }

    [Fact]
    public async Task DeepLink_StoresRedeemId_AndNextLogInReceivesThatPayment()
    {
        var receiverId = await RegisterUser("sipho@example.com");
        // The signed-in user sends 120 under this reference, which the link then carries for the
        // receiver to redeem.
        await ClientRest.AddSendRequest(new SendRequests { FromUserId = UserId, AmountSent = 120, TransactionRef = "REF-DEEP-1" });
        var deepLinks = Host.MauiApp.Services.GetRequiredService<IDeepLinkService>();

        // A details link stores its id as RedeemId but leaves LoginPage showing.
        deepLinks.HandleDeepLink(new Uri("https://wallet.example/details?id=REF-DEEP-1"));
        Assert.Equal("REF-DEEP-1", Preferences.Get("RedeemId", ""));
        Assert.IsType<LoginPage>(Page);

        // Logging in as the receiver redeems the stored reference; the wait checks that RedeemId
        // is cleared as well as that MainPage shows.
        await LogIn("sipho@example.com", Password);
        await AlertShown("Success", "Payment Received Successfully!");
        await Until(() => Page is MainPage && Preferences.Get("RedeemId", "") == "", "back on MainPage");
        // The redeemed request now names the receiver as its ToUserId.
        Assert.Equal(receiverId, Store.SendRequests.Single().ToUserId);

        // A link with any other path stores no RedeemId, and LoginPage shows afterwards.
        deepLinks.HandleDeepLink(new Uri("https://wallet.example/other?id=REF-DEEP-2"));
        Assert.Equal("", Preferences.Get("RedeemId", ""));
        Assert.IsType<LoginPage>(Page);
    }

    /// <summary>
    /// Fills every field with valid values and ticks the terms, so a test can break one field and
    /// expect that field's message.
    /// </summary>
    void FillRegistration(string email)
    {
        Type("edtFirstName", "Sipho");
        Type("edtLastName", "Dlamini");
        Type("edtEmail", email);
        Type("edtPhoneNumber", "0831112222");
        Type("edtIdNumber", "9203035800081");
        Type("edtPassword", Password);
        Type("edtConfirmPassword", Password);
        Named<CheckBox>("chkAcceptTerms").IsChecked = true;
    }
}
