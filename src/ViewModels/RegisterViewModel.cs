/*
 * Backs the registration form: it holds each field as a bindable property and exposes
 * RegisterCommand and ViewTermsCommand through the toolkit's RelayCommand generator. Register
 * checks that no attempt is already running, validates the fields in a fixed order, then sends
 * name, contact, ID and password to LoginRest.RegisterUser. The outcome reaches the view only
 * through the RegistrationSuccess and RegistrationFailed events. Validation problems, a null
 * result and exceptions all raise RegistrationFailed with a message.
 */
using CommunityToolkit.Mvvm.Input;
using VallaTra.ViewModels.Base;
using VallaTra.RestAPI;
using VallaTra.Services;
using VallaTra.Models.Login;

namespace VallaTra.ViewModels
{
    public partial class RegisterViewModel : BaseViewModel
    {
        private readonly UserAuthService _authService;
        private string _firstName;
        private string _lastName;
        private string _email;
        private string _phoneNumber;
        private string _idNumber;
        private string _password;
        private string _confirmPassword;
        private string _vehicleModel;
        private string _licensePlate;
        private string _vehicleColor;
        /// <summary>
        /// Defaults are relative to the moment the view model is created: the current year, a
        /// license issued one year earlier, and expiry four years later.
        /// </summary>
        private int _manufacturingYear = DateTime.Now.Year;
        private string _licenseNumber;
        private DateTime _licenseIssueDate = DateTime.Now.AddYears(-1);
        private DateTime _licenseExpiryDate = DateTime.Now.AddYears(4);
        private bool _acceptTerms;
        private bool _showDocumentUpload;
        private bool _isBusy;

        public string FirstName { get => _firstName; set => SetProperty(ref _firstName, value); }
        public string LastName { get => _lastName; set => SetProperty(ref _lastName, value); }
        public string Email { get => _email; set => SetProperty(ref _email, value); }
        public string PhoneNumber { get => _phoneNumber; set => SetProperty(ref _phoneNumber, value); }
        public string IdNumber { get => _idNumber; set => SetProperty(ref _idNumber, value); }
        public string Password { get => _password; set => SetProperty(ref _password, value); }
        public string ConfirmPassword { get => _confirmPassword; set => SetProperty(ref _confirmPassword, value); }
        public string VehicleModel { get => _vehicleModel; set => SetProperty(ref _vehicleModel, value); }
        public string LicensePlate { get => _licensePlate; set => SetProperty(ref _licensePlate, value); }
        public string VehicleColor { get => _vehicleColor; set => SetProperty(ref _vehicleColor, value); }
        public int ManufacturingYear { get => _manufacturingYear; set => SetProperty(ref _manufacturingYear, value); }
        public string LicenseNumber { get => _licenseNumber; set => SetProperty(ref _licenseNumber, value); }
        public DateTime LicenseIssueDate { get => _licenseIssueDate; set => SetProperty(ref _licenseIssueDate, value); }
        public DateTime LicenseExpiryDate { get => _licenseExpiryDate; set => SetProperty(ref _licenseExpiryDate, value); }
        public bool AcceptTerms { get => _acceptTerms; set => SetProperty(ref _acceptTerms, value); }
        public bool ShowDocumentUpload { get => _showDocumentUpload; set => SetProperty(ref _showDocumentUpload, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }

        /// <summary>
        /// The view must subscribe to these events to learn the outcome, because the commands
        /// return nothing to their callers.
        /// </summary>
        public event EventHandler RegistrationSuccess;
        public event EventHandler<string> RegistrationFailed;

        public RegisterViewModel()
        {
            _authService = new UserAuthService();
        }

        [RelayCommand]
        private async Task Register()
        {
            // This guard drops repeated taps while a request is in flight. IsBusy is set only
            // after validation passes, so a failed validation leaves nothing to reset.
            if (IsBusy) return;

            if (!ValidateRegistration()) return;
            IsBusy = true;

            try
            {
                // Only identity, contact and password fields are sent; the vehicle, license and
                // terms properties are not part of this payload.
                var registrationData = new RegistrationData()
                {
                    FirstName = FirstName,
                    LastName = LastName,
                    Email = Email,
                    PhoneNumber = PhoneNumber,
                    IdNumber = IdNumber,
                    Password = Password
                };
                var result = await LoginRest.RegisterUser(registrationData);

                // A non-null result counts as success. A null result gets a generic message, while
                // exceptions pass their own message to RegistrationFailed.
                if (result != null)
                {
                    RegistrationSuccess?.Invoke(this, EventArgs.Empty);
                    return;
                }
                else
                {
                    RegistrationFailed?.Invoke(this, "Error Registering");
                    return;
                }

            }
            catch (Exception ex)
            {
                RegistrationFailed?.Invoke(this, $"Registration failed: {ex.Message}");
            }
            finally
            {
                // The finally block clears IsBusy on success, failure and exception alike, so the
                // command becomes usable again.
                IsBusy = false;
            }
        }

        [RelayCommand]
        private async Task ViewTerms()
        {
            await Application.Current.MainPage.DisplayAlert(
                "Terms and Conditions",
                "Please review our terms and conditions on our website.",
                "OK");
        }

        /// <summary>
        /// Checks run top to bottom and stop at the first failure, so each attempt reports exactly
        /// one message. For example, a blank last name is reported before a bad email is ever
        /// checked.
        /// </summary>
        private bool ValidateRegistration()
        {
            if (string.IsNullOrWhiteSpace(FirstName))
            {
                RegistrationFailed?.Invoke(this, "Please enter your first name");
                return false;
            }

            if (string.IsNullOrWhiteSpace(LastName))
            {
                RegistrationFailed?.Invoke(this, "Please enter your last name");
                return false;
            }

            if (string.IsNullOrWhiteSpace(Email) || !IsValidEmail(Email))
            {
                RegistrationFailed?.Invoke(this, "Please enter a valid email address");
                return false;
            }

            if (string.IsNullOrWhiteSpace(PhoneNumber))
            {
                RegistrationFailed?.Invoke(this, "Please enter your phone number");
                return false;
            }

            if (string.IsNullOrWhiteSpace(IdNumber))
            {
                RegistrationFailed?.Invoke(this, "Please enter your ID number");
                return false;
            }

            // The length is counted in characters: "abc12" (5) is rejected and "abc123" (6)
            // passes.
            if (string.IsNullOrWhiteSpace(Password) || Password.Length < 6)
            {
                RegistrationFailed?.Invoke(this, "Password must be at least 6 characters long");
                return false;
            }

            // The comparison is ordinal and case-sensitive, so "Secret1" and "secret1" count as a
            // mismatch.
            if (Password != ConfirmPassword)
            {
                RegistrationFailed?.Invoke(this, "Passwords do not match");
                return false;
            }

            if (!AcceptTerms)
            {
                RegistrationFailed?.Invoke(this, "Please accept the terms and conditions");
                return false;
            }

            return true;
        }

        private bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }
    }
}
