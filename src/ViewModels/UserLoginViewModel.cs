/*
 * Runs the login screen's logic: the Login command checks the email and password, awaits
 * LoginRest.LoginUserAsync, and reports back through the LoginFailed and LoginSuccess events
 * instead of changing pages itself. The remember-me choice is kept in Preferences, and
 * CheckRememberedUser reads it back to prefill Email on a later start. ForgotPassword asks for an
 * address in a prompt and passes it to ResetPassword, which shows the outcome in alerts. IsBusy is
 * shared by these steps and stops a second login from starting while one is awaiting.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Net.Http;
using VallaTra.RestAPI;
using System.ComponentModel.DataAnnotations;
using System.Net.Mail;
using System.Threading.Tasks;
using VallaTra.Models.Login;
using VallaTra.Services;
using VallaTra.ViewModels.Base;

namespace VallaTra.ViewModels
{
    public partial class UserLoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by ResetPassword to start a password reset.
        /// </summary>
        private readonly UserAuthService _authService;
        private readonly UserService _UserService;
        private string _email;
        private string _password;
        private bool _rememberMe;
        private bool _isBusy;

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public bool RememberMe
        {
            get => _rememberMe;
            set => SetProperty(ref _rememberMe, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// The string is a message ready to show to the user, raised for each failed check, for a
        /// result without an Id, and for any exception during the call.
        /// </summary>
        public event EventHandler<string> LoginFailed;

        public event EventHandler LoginSuccess;
        public UserLoginViewModel()
        {
            _authService = new UserAuthService();
            _UserService = new UserService();
        }

        /// <summary>
        /// The checks run in a fixed order (blank email, blank password, email format) and the
        /// first one that fails raises LoginFailed and returns, so only one message is sent per
        /// attempt.
        /// </summary>
        [RelayCommand]
        private async Task Login()
        {
            // A tap while a call is still awaiting returns here with no event raised.
            if (IsBusy)
                return;

            // Basic validation
            if (string.IsNullOrWhiteSpace(Email))
            {
                LoginFailed?.Invoke(this, "Please enter your email address");
                return;
            }

            if (string.IsNullOrWhiteSpace(Password))
            {
                LoginFailed?.Invoke(this, "Please enter your password");
                return;
            }

            // Reached only with a non-blank email, so IsValidEmail never sees null or whitespace
            // from this path.
            if (!IsValidEmail(Email))
            {
                LoginFailed?.Invoke(this, "Please enter a valid email address");
                return;
            }

            // Set only after the checks pass, so the early returns above never leave the flag
            // stuck at true.
            IsBusy = true;

            try
            {
                // Call your Login REST method
                var result = await LoginRest.LoginUserAsync(Email, Password);

                // A null result and a result whose Id is null both count as a failed login.
                if (result?.Id != null)
                {
                    // Save login state if remember me is checked
                    if (RememberMe)
                    {
                        Preferences.Set("IsLogin", true);
                        Preferences.Set("RememberMe", true);
                        Preferences.Set("UserEmail", Email);
                    }
                    else
                    {
                        // Clearing the keys when the box is unchecked stops CheckRememberedUser
                        // from prefilling an email saved by an earlier login.
                        Preferences.Remove("IsLogin");
                        Preferences.Remove("RememberMe");
                        Preferences.Remove("UserEmail");
                    }

                    // Notify login success
                    LoginSuccess?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    LoginFailed?.Invoke(this, "Error Logging In.");
                }
            }
            catch (Exception ex)
            {
                // The exception text is passed to the listener as part of the message.
                LoginFailed?.Invoke(this, $"Login failed: {ex.Message}");
            }
            finally
            {
                // Runs on success, failure and exception alike, so the Login command can be used
                // again.
                IsBusy = false;
            }
        }

        [RelayCommand]
        private async Task ForgotPassword()
        {
            // Show dialog asking for email
            string email = await Application.Current.MainPage.DisplayPromptAsync(
                "Forgot Password",
                "Enter your email address to reset your password:",
                "Reset",
                "Cancel",
                keyboard: Keyboard.Email);

            // A cancelled prompt gives null and fails the blank check; an address that fails
            // IsValidEmail is dropped with no message.
            if (!string.IsNullOrWhiteSpace(email) && IsValidEmail(email))
            {
                await ResetPassword(email);
            }
        }

        /// <summary>
        /// Prefills Email only when the RememberMe flag is true and a non-empty UserEmail is
        /// stored; any error is written to the console and the screen keeps its current values.
        /// </summary>
        [RelayCommand]
        public async void CheckRememberedUser()
        {
            try
            {
                // Check if we have remembered credentials
                if (Preferences.Get("RememberMe", false))
                {
                    string savedEmail = Preferences.Get("UserEmail", string.Empty);
                    if (!string.IsNullOrEmpty(savedEmail))
                    {
                        Email = savedEmail;
                    }
                }
            }
            catch (Exception ex)
            {
                // Log error but don't crash
                System.Console.WriteLine($"Error checking remembered user: {ex.Message}");
            }
        }

        /// <summary>
        /// Several keys get the same value: UserToken, UserId and Id all hold UserInfo.Id,
        /// UserEmail and Email hold the email, and UserPhone and Cellphone hold the phone number.
        /// The password comes from the Password property, not from UserInfo, so it is whatever was
        /// typed on this screen.
        /// </summary>
        [RelayCommand]
        private async Task StoreUserInfo(AspNetUser UserInfo)
        {
            Preferences.Set("UserToken", UserInfo.Id);
            Preferences.Set("UserId", UserInfo.Id);
            Preferences.Set("UserEmail", UserInfo.Email);
            Preferences.Set("UserPhone", UserInfo.PhoneNumber);
            Preferences.Set("IsUserLoggedIn", true);
            Preferences.Set("FirstName", UserInfo.FirstName);
            Preferences.Set("LastName", UserInfo.LastName);
            Preferences.Set("Username", UserInfo.UserName);
            Preferences.Set("Cellphone", UserInfo.PhoneNumber);
            Preferences.Set("IDNumber", UserInfo.IDNumber);
            await SecureStorage.Default.SetAsync("Password", Password);
            Preferences.Set("Id", UserInfo.Id);
            Preferences.Set("Email", UserInfo.Email);
        }

        private async Task ResetPassword(string email)
        {
            try
            {
                // Call your backend API to initiate password reset
                string errorMessage = await _authService.ResetPasswordAsync(email);

                // A null or empty string from the service means the reset request was accepted;
                // any other text is shown as the reason it failed.
                if (string.IsNullOrEmpty(errorMessage))
                {
                    await Application.Current.MainPage.DisplayAlert(
                        "Password Reset",
                        "Password reset instructions have been sent to your email.",
                        "OK");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(
                        "Reset Failed",
                        errorMessage,
                        "OK");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert(
                    "Error",
                    $"Failed to reset password: {ex.Message}",
                    "OK");
            }
        }

        /// <summary>
        /// Returns true only when the string parses as a MailAddress and its Address part is
        /// exactly the input. Any parse exception, including one for null or empty input, gives
        /// false.
        /// </summary>
        private bool IsValidEmail(string email)
        {
            try
            {
                var addr = new MailAddress(email);
                // A string with a display name and the address in angle brackets still parses, but
                // Address holds only the bracketed part, so the comparison is false.
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }
    }
}
