/*
 * Calls the REST API for top-ups, balances, withdrawals, transfers and deposit slips. Each public
 * method builds a path relative to Configurations.Baseurl and passes it to GetAsync, PostAsync or
 * GetText. Each of those makes a new HttpClient and asks for JSON. A non-success status becomes a
 * default: null for objects, lists and text, and false for UploadDocument. Query values are
 * appended to the path as given.
 */
using System.Net.Http.Headers;
using VallaTra.Models;
using Newtonsoft.Json;

namespace VallaTra.RestAPI
{
    public static class ClientRest
    {
        /// <summary>
        /// Returns the transaction as the server sends it back, or null when the status is not a
        /// success.
        /// </summary>
        public static async Task<Transactions> AddTransaction(Transactions model)
        {
            return await PostAsync<Transactions>("AddTransaction", model);
        }

        /// <summary>
        /// Null, not an empty list, on failure (ProcessedTransactions likewise), so callers must
        /// check before enumerating.
        /// </summary>
        public static async Task<List<Transactions>> PendingTransactions(string UserId)
        {
            return await GetAsync<List<Transactions>>("PendingTransactions?UserId=" + UserId);
        }

        public static async Task<List<Transactions>> ProcessedTransactions(string UserId)
        {
            return await GetAsync<List<Transactions>>("ProcessedTransactions?UserId=" + UserId);
        }

        public static async Task<string> CancelTransaction(string TransactionRef)
        {
            // The reference travels in the query, and the body is the JSON literal null. The reply
            // is parsed as a JSON string, so a reply that is not valid JSON throws.
            return await PostAsync<string>("CancelTransaction?TransactionRef=" + TransactionRef, null);
        }

        // Synchronous, like ValidateBankAccountDetails: the balance's text, or null when the call fails.
        public static string GetPendingBalance(string UserId)
        {
            // The body is returned unparsed, so a balance of 150 arrives as the text "150".
            return GetText("GetPendingBalance?UserId=" + UserId);
        }

        /// <summary>
        /// Blocks the calling thread until the reply arrives, because GetText waits on the task.
        /// </summary>
        public static string GetUserAccountBalance(string UserId)
        {
            return GetText("GetUserAccountBalance?UserId=" + UserId);
        }

        /// <summary>
        /// Null on refusal; ApiServer refuses an unknown user, or an amount that is zero, negative
        /// or above the balance.
        /// </summary>
        public static async Task<Withdraw> AddWithdraw(Withdraw model)
        {
            return await PostAsync<Withdraw>("AddWithdraw", model);
        }

        public static async Task<SendRequests> AddSendRequest(SendRequests model)
        {
            // The returned copy carries the id the server assigned; it is null when the post is
            // refused.
            return await PostAsync<SendRequests>("AddSendRequest", model);
        }

        public static async Task<SendRequests> GetSendRequests(string TransactionRef)
        {
            // Null when no transfer has this reference, because that answer is not a success
            // status.
            return await GetAsync<SendRequests>("GetSendRequests?TransactionRef=" + TransactionRef);
        }

        // A failed update answers an empty request, whose id is null.
        public static async Task<SendRequests> UpdateSendRequest(string TransactionRef, SendRequests model)
        {
            return await PostAsync<SendRequests>("UpdateSendRequest?TransactionRef=" + TransactionRef, model) ?? new SendRequests();
        }

        public static async Task<bool> UploadDocument(string TransactionRef, string filePath)
        {
            // Reads the whole file into memory and sends it Base64-encoded, which grows it by a
            // third: 3 MB becomes 4 MB of text. A missing file throws before any request is made.
            var fileBytes = await File.ReadAllBytesAsync(filePath);
            // True only when the post succeeds and its body parses to a non-null string.
            return await PostAsync<string>("UploadDocument?TransactionRef=" + TransactionRef, new
            {
                FileName = Path.GetFileName(filePath),
                FileContent = Convert.ToBase64String(fileBytes)
            }) != null;
        }

        private static HttpClient NewClient()
        {
            HttpClient client = new HttpClient();
            // Read on each call, so a change to Baseurl applies to the next request. Relative
            // paths keep its whole path only when it ends with '/'; otherwise its last segment is
            // replaced.
            client.BaseAddress = new Uri(Configurations.Baseurl);
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Accept.Add(
             new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        private static async Task<T> GetAsync<T>(string path)
        {
            using (HttpClient client = NewClient())
            {
                // Transport errors are not caught here; they reach the caller as exceptions.
                HttpResponseMessage response = await client.GetAsync(path);
                if (response.IsSuccessStatusCode)
                {
                    string resp = await response.Content.ReadAsStringAsync();
                    // Newtonsoft deserialization; a body holding JSON null gives null.
                    return JsonConvert.DeserializeObject<T>(resp);
                }
                return default;
            }
        }

        private static async Task<T> PostAsync<T>(string path, object model)
        {
            using (HttpClient client = NewClient())
            {
                // The model is serialized with Newtonsoft and sent as UTF-8 application/json; a
                // null model becomes the text null.
                HttpContent content = new StringContent(JsonConvert.SerializeObject(model),
                              System.Text.Encoding.UTF8, "application/json");

                HttpResponseMessage response = await client.PostAsync(path, content);
                if (response.IsSuccessStatusCode)
                {
                    string resp = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<T>(resp);
                }
                return default;
            }
        }

        private static string GetText(string path)
        {
            using (HttpClient client = NewClient())
            {
                // Blocking wait: failures surface wrapped in an AggregateException rather than as
                // the HttpRequestException itself.
                HttpResponseMessage response = client.GetAsync(path).Result;
                if (response.IsSuccessStatusCode)
                {
                    return response.Content.ReadAsStringAsync().Result;
                }
                return null;
            }
        }
    }
}
