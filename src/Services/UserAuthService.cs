/*
 * Sends user account requests to a REST backend whose base address comes from
 * Configurations.Baseurl: password reset, document upload and verification status lookup. Each
 * method builds its request on one shared HttpClient and turns every outcome, including thrown
 * exceptions, into a plain return value instead of letting it escape. ErrorResponse and
 * VerificationStatus are the JSON shapes involved, and VerificationStatus is read by the status
 * check.
 */
using Newtonsoft.Json;
using VallaTra.RestAPI;
using System.Net.Http.Json;
using System.Text;

namespace VallaTra.Services
{
    public class UserAuthService
    {
        private readonly HttpClient _httpClient;

        public UserAuthService()
        {
            _httpClient = new HttpClient();
            _httpClient.BaseAddress = new Uri(Configurations.Baseurl);
        }

        /// <summary>
        /// Returns an empty string when the server answers with a success status, and otherwise a
        /// human-readable error message, so callers test for emptiness to detect success.
        /// </summary>
        public async Task<string> ResetPasswordAsync(string email)
        {
            try
            {
                var content = new StringContent(
                    JsonConvert.SerializeObject(new { Email = email }),
                    Encoding.UTF8,
                    "application/json");

                var response = await _httpClient.PostAsync("api/UserAuth/ResetPassword", content);
                return response.IsSuccessStatusCode ? "" : "Failed to reset password";
            }
            catch (Exception ex)
            {
                return $"Password reset failed: {ex.Message}";
            }
        }

        public async Task<bool> UploadUserDocument(string UserId, string documentType, string filePath)
        {
            try
            {
                // The whole file is loaded into memory and Base64-encoded, which grows it by a
                // third: a 3,000-byte file becomes a 4,000-character string in the JSON body.
                var fileBytes = await File.ReadAllBytesAsync(filePath);
                var fileContent = Convert.ToBase64String(fileBytes);

                var content = new StringContent(
                    JsonConvert.SerializeObject(new
                    {
                        UserId = UserId,
                        DocumentType = documentType,
                        FileContent = fileContent,
                        FileName = Path.GetFileName(filePath)
                    }),
                    Encoding.UTF8,
                    "application/json");

                var response = await _httpClient.PostAsync("api/UserAuth/UploadDocument", content);
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Document upload failed: {ex.Message}");
                return false;
            }
        }

        public async Task<bool> CheckUserVerificationStatus(string UserId)
        {
            try
            {
                var response = await _httpClient.GetAsync($"api/UserAuth/VerificationStatus/{UserId}");
                // A non-success status, a JSON body of null, and any exception all end up as
                // false, so false cannot tell "not verified" apart from "check failed".
                if (!response.IsSuccessStatusCode) return false;

                var status = JsonConvert.DeserializeObject<VerificationStatus>(await response.Content.ReadAsStringAsync());
                return status?.IsVerified ?? false;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Verification check failed: {ex.Message}");
                return false;
            }
        }
    }

    public class ErrorResponse
    {
        public string Message { get; set; }
    }

    public class VerificationStatus
    {
        public bool IsVerified { get; set; }
        public string Status { get; set; }
        public string VerificationNotes { get; set; }
    }
}
