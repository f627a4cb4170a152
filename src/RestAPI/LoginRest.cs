/*
 * Static helpers that call the configured REST server with JSON for login, registration, profile,
 * password, banking and withdrawal requests. Every method builds its own HttpClient on
 * Configurations.Baseurl, asks for JSON, sends one request, and on a success status turns the body
 * into the return value. On a failure status it returns a default instead: an empty string, a new
 * empty object, or null. Both login methods cache the user's fields in Preferences, and UpdateUser
 * rewrites the same keys after an edit. Only the withdrawal and account-validation calls check
 * connectivity first.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using VallaTra.Models.Login;
using VallaTra.Models;
using Microsoft.Maui.Networking;
using System.Text.Json;
using Newtonsoft.Json;

namespace VallaTra.RestAPI
{
    /// <summary>
    /// Has no fields, so calls share no in-memory state; each client is created and disposed inside
    /// one method, and the only lasting effects are the Preferences and SecureStorage writes.
    /// </summary>
    public static class LoginRest
    {
        /// <summary>
        /// Posts the bank details to UpdateBankingDetails and returns the server's message, or an
        /// empty string on a failure status; there is no connectivity check or try/catch, so a
        /// failed connection reaches the caller as an exception.
        /// </summary>
        public static async Task<string> UpdateBankDetails(BankDetails model)
        {
            string EmpInfo = "";
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(Configurations.Baseurl);
                client.DefaultRequestHeaders.Clear();

                HttpContent content = new StringContent(JsonConvert.SerializeObject(model),
                              System.Text.Encoding.UTF8, "application/json");
                client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage response = await client.PostAsync("UpdateBankingDetails", content);
                if (response.IsSuccessStatusCode)
                {
                    string resp = await response.Content.ReadAsStringAsync();
                    // The body must be a JSON string literal: a reply of "\"Saved\"" yields Saved,
                    // while an unquoted body fails to parse and throws.
                    EmpInfo = JsonConvert.DeserializeObject<string>(resp);
                }
                return EmpInfo;
            }
        }

        /// <summary>
        /// Sends a withdrawal request and returns the server's version of it; when offline or on a
        /// failure status it returns a new empty Withdraws, so callers cannot tell those two cases
        /// apart by the result.
        /// </summary>
        public static async Task<Withdraws> CreateWithdrawRequestAsync(Withdraws model)
        {
            // Connectivity is read once up front, so a change of network during the call is not
            // seen here.
            NetworkAccess networkAccess = Connectivity.NetworkAccess;
            Withdraws EmpInfo = new Withdraws();
            using (HttpClient client = new HttpClient())
            {
                // Only full Internet access passes this test; ConstrainedInternet, Local or None
                // skip the request and return the empty default.
                if (networkAccess == NetworkAccess.Internet)
                {
                    client.BaseAddress = new Uri(Configurations.Baseurl);
                    client.DefaultRequestHeaders.Clear();

                    client.DefaultRequestHeaders.Accept.Add(
                     new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpContent content = new StringContent(JsonConvert.SerializeObject(model),
                                  System.Text.Encoding.UTF8, "application/json");

                    // The path is relative and is resolved against Baseurl, so it lands under the
                    // api segment of the configured server.
                    HttpResponseMessage response = await client.PostAsync("api/WithdrawRequests", content);
                    if (response.IsSuccessStatusCode)
                    {
                        string resp = await response.Content.ReadAsStringAsync();
                        // A body of null deserializes to null and replaces the empty default, so
                        // the caller can still receive null here.
                        EmpInfo = JsonConvert.DeserializeObject<Withdraws>(resp);
                    }
                }
                return EmpInfo;
            }
        }

        /// <summary>
        /// Fetches the current withdrawal fee with a GET; offline or on a failure status it returns
        /// a new WithdrawFee with default field values.
        /// </summary>
        public static async Task<WithdrawFee> GetWithdrawFeeRateAsync()
        {
            NetworkAccess networkAccess = Connectivity.NetworkAccess;
            WithdrawFee EmpInfo = new WithdrawFee();
            using (HttpClient client = new HttpClient())
            {
                if (networkAccess == NetworkAccess.Internet)
                {
                    client.BaseAddress = new Uri(Configurations.Baseurl);
                    client.DefaultRequestHeaders.Clear();

                    client.DefaultRequestHeaders.Accept.Add(
                     new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = await client.GetAsync("GetWithdrawFee");
                    if (response.IsSuccessStatusCode)
                    {
                        string resp = await response.Content.ReadAsStringAsync();
                        EmpInfo = JsonConvert.DeserializeObject<WithdrawFee>(resp);
                    }
                }
                return EmpInfo;
            }
        }

        /// <summary>
        /// The one synchronous method here: it blocks the calling thread until the reply arrives,
        /// and returns an empty string when offline or when the server answers with a failure
        /// status.
        /// </summary>
        public static String ValidateBankAccountDetails(BankAccount model)
        {
            NetworkAccess networkAccess = Connectivity.NetworkAccess;
            string Isvaild = "";
            using (HttpClient client = new HttpClient())
            {
                if (networkAccess == NetworkAccess.Internet)
                {
                    client.BaseAddress = new Uri(Configurations.Baseurl);
                    client.DefaultRequestHeaders.Clear();

                    client.DefaultRequestHeaders.Accept.Add(
                     new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpContent content = new StringContent(JsonConvert.SerializeObject(model),
                                  System.Text.Encoding.UTF8, "application/json");

                    // Because Result waits on the task, a network failure surfaces as an
                    // AggregateException wrapping the HttpRequestException rather than the
                    // exception itself.
                    HttpResponseMessage response = client.PostAsync(
                    "ValidateAccountDetails", content).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        string resp = response.Content.ReadAsStringAsync().Result;
                        // As in UpdateBankDetails, the reply must be a quoted JSON string; its
                        // text is returned as the validation verdict.
                        Isvaild = JsonConvert.DeserializeObject<string>(resp);
                    }
                }
                return Isvaild;
            }
        }

        /// <summary>
        /// Gets the company's banking details with no connectivity check; on a failure status the
        /// caller receives an empty CompanyBankDetails rather than null.
        /// </summary>
        public static async Task<CompanyBankDetails> GetCompanyBankDetails()
        {
            CompanyBankDetails EmpInfo = new CompanyBankDetails();
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(Configurations.Baseurl);
                client.DefaultRequestHeaders.Clear();

                client.DefaultRequestHeaders.Accept.Add(
                 new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage response = await client.GetAsync("GetCompanyBankingDetails");
                if (response.IsSuccessStatusCode)
                {
                    string resp = await response.Content.ReadAsStringAsync();
                    EmpInfo = JsonConvert.DeserializeObject<CompanyBankDetails>(resp);
                }
                return EmpInfo;
            }
        }

        /// <summary>
        /// Looks up one user's banking record; the id is appended to the query as given, e.g.
        /// UserId abc gives GetBankingDetails?UserId=abc, so the caller must pass a value that is
        /// already URL-safe.
        /// </summary>
        public static async Task<BankDetails> GetBankDetails(string UserId)
        {
            BankDetails EmpInfo = new BankDetails();
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(Configurations.Baseurl);
                client.DefaultRequestHeaders.Clear();

                client.DefaultRequestHeaders.Accept.Add(
                 new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage response = await client.GetAsync("GetBankingDetails?UserId=" + UserId);
                if (response.IsSuccessStatusCode)
                {
                    string resp = await response.Content.ReadAsStringAsync();
                    EmpInfo = JsonConvert.DeserializeObject<BankDetails>(resp);
                }
                return EmpInfo;
            }
        }

        /// <summary>
        /// Posts the forgot-password request and returns the server's decoded message, or an empty
        /// string on a failure status.
        /// </summary>
        public static async Task<string> ForgotPassword(ForgotPasswords model)
        {
            string EmpInfo = "";
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(Configurations.Baseurl);
                client.DefaultRequestHeaders.Clear();

                HttpContent content = new StringContent(JsonConvert.SerializeObject(model),
                              System.Text.Encoding.UTF8, "application/json");

                client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage response = await client.PostAsync("ForgotUserPassword", content);
                if (response.IsSuccessStatusCode)
                {
                    string resp = await response.Content.ReadAsStringAsync();
                    EmpInfo = JsonConvert.DeserializeObject<string>(resp);
                }
                return EmpInfo;
            }
        }

        /// <summary>
        /// Logs in from a stored id with no password; unlike the other lookups it returns null
        /// rather than an empty object on a failure status, so callers must check for null.
        /// </summary>
        public static async Task<AspNetUser> LoginUserWithID(string Id)
        {
            AspNetUser EmpInfo = new AspNetUser();
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(Configurations.Baseurl);
                client.DefaultRequestHeaders.Clear();

                client.DefaultRequestHeaders.Accept.Add(
                 new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage response = await client.GetAsync("LoginByID?Id="+Id);
                if (response.IsSuccessStatusCode)
                {
                    string resp = await response.Content.ReadAsStringAsync();
                    EmpInfo = JsonConvert.DeserializeObject<AspNetUser>(resp);

                    // These are the same keys LoginUserAsync and UpdateUser write, so a key
                    // renamed here must be renamed in all three; IDNumber is not refreshed on this
                    // path and keeps its previously cached value.
                    Microsoft.Maui.Storage.Preferences.Set("FirstName", EmpInfo.FirstName);
                    Microsoft.Maui.Storage.Preferences.Set("LastName", EmpInfo.LastName);
                    Microsoft.Maui.Storage.Preferences.Set("Username", EmpInfo.UserName);
                    Microsoft.Maui.Storage.Preferences.Set("Cellphone", EmpInfo.PhoneNumber);
                    Microsoft.Maui.Storage.Preferences.Set("Id", EmpInfo.Id);
                    Microsoft.Maui.Storage.Preferences.Set("Email", EmpInfo.Email);

                    return EmpInfo;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Unlike the other string-returning calls, the body is returned raw without JSON decoding,
        /// so a reply of "\"Done\"" comes back with its quotes.
        /// </summary>
        public static async Task<string> ChangePassword(string UserId, ChangePassword model)
        {
            string EmpInfo = "";
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(Configurations.Baseurl);
                client.DefaultRequestHeaders.Clear();

                HttpContent content = new StringContent(JsonConvert.SerializeObject(model),
                              System.Text.Encoding.UTF8, "application/json");

                client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage response = await client.PostAsync("UpdatePassword?UserId=" + UserId, content);
                if (response.IsSuccessStatusCode)
                {
                    EmpInfo = await response.Content.ReadAsStringAsync();
                }
                return EmpInfo;
            }
        }

        /// <summary>
        /// Logs in with a username and password; on success it caches the profile, stores the
        /// password and returns the user, and on a failure status it returns null.
        /// </summary>
        public static async Task<AspNetUser> LoginUserAsync(string Username, string Password)
        {
            AspNetUser EmpInfo = new AspNetUser();
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(Configurations.Baseurl);
                client.DefaultRequestHeaders.Clear();

                client.DefaultRequestHeaders.Accept.Add(
                 new MediaTypeWithQualityHeaderValue("application/json"));

                // The anonymous object serializes with its property names as keys, e.g.
                // {"Username":"ann","Password":"pw"}.
                HttpContent content = new StringContent(JsonConvert.SerializeObject(new { Username, Password }),
                              System.Text.Encoding.UTF8, "application/json");

                HttpResponseMessage response = await client.PostAsync("Login", content);
                if (response.IsSuccessStatusCode)
                {
                    // The response has already been awaited, but the body is read by blocking on
                    // Result rather than awaited.
                    string resp = response.Content.ReadAsStringAsync().Result;
                    EmpInfo = JsonConvert.DeserializeObject<AspNetUser>(resp);

                    Microsoft.Maui.Storage.Preferences.Set("FirstName", EmpInfo.FirstName);
                    Microsoft.Maui.Storage.Preferences.Set("LastName", EmpInfo.LastName);
                    Microsoft.Maui.Storage.Preferences.Set("Username", EmpInfo.UserName);
                    Microsoft.Maui.Storage.Preferences.Set("Cellphone", EmpInfo.PhoneNumber);
                    Microsoft.Maui.Storage.Preferences.Set("IDNumber", EmpInfo.IDNumber);
                    // The password goes to the platform's secure store rather than Preferences;
                    // this is awaited, so the method completes only after the write finishes.
                    await Microsoft.Maui.Storage.SecureStorage.Default.SetAsync("Password", Password);
                    Microsoft.Maui.Storage.Preferences.Set("Id", EmpInfo.Id);
                    Microsoft.Maui.Storage.Preferences.Set("Email", EmpInfo.Email);


                    return EmpInfo;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Sends profile changes for the given user and returns the raw reply body, or an empty
        /// string on a failure status.
        /// </summary>
        public static async Task<string> UpdateUser(string UserId, RegistrationData model)
        {
            string EmpInfo = "";
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(Configurations.Baseurl);
                client.DefaultRequestHeaders.Clear();

                HttpContent content = new StringContent(JsonConvert.SerializeObject(model),
                               System.Text.Encoding.UTF8, "application/json");

                client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage response = await client.PostAsync("UpdateUser?UserId=" + UserId, content);
                if (response.IsSuccessStatusCode)
                {
                    EmpInfo = await response.Content.ReadAsStringAsync();

                    // The cache is refreshed from the submitted model, not from the server's
                    // reply, so it holds exactly what was sent; Username and Id are left
                    // unchanged.
                    Microsoft.Maui.Storage.Preferences.Set("FirstName", model.FirstName);
                    Microsoft.Maui.Storage.Preferences.Set("LastName", model.LastName);
                    Microsoft.Maui.Storage.Preferences.Set("Email", model.Email);
                    Microsoft.Maui.Storage.Preferences.Set("Cellphone", model.PhoneNumber);
                    Microsoft.Maui.Storage.Preferences.Set("IDNumber", model.IdNumber);
                }
                return EmpInfo;
            }
        }

        /// <summary>
        /// Registers a new account; on success it returns the raw reply text without JSON decoding.
        /// </summary>
        public async static Task<string> RegisterUser(RegistrationData model)
        {
           
            string Res = "An Error Has Occured Registering Your Account.";
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(Configurations.Baseurl);
                client.DefaultRequestHeaders.Clear();

                HttpContent content = new StringContent(JsonConvert.SerializeObject(model),
                              System.Text.Encoding.UTF8, "application/json");
                client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));              

                HttpResponseMessage response = await client.PostAsync("Register", content);
                if (response.IsSuccessStatusCode)
                {
                    Res = await response.Content.ReadAsStringAsync();
                }
                else
                {
                    // A rejected registration answers null, which the caller reports as an error.
                    Res = null;
                }
                return Res;
            }
        }
    }
}
