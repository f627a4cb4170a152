// Stand-in for the app's REST API server, which can't be had here: every call that LoginRest,
// UserAuthService and ClientRest make, answered from an in-memory store seeded from seed.json.
using System.Text.Json;
using VallaTra.Models;
using VallaTra.Models.Login;

namespace VallaTra.Server;

public class User
{
    public string Id { get; set; }
    public string UserName { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string IDNumber { get; set; }
    public string PhoneNumber { get; set; }
    public BankDetails BankDetails { get; set; }
    public Dictionary<string, byte[]> Documents { get; set; } = new();
}

public record Withdrawal(string UserId, double Amount);
public record Upload(string UserId, string DocumentType, string FileName, string FileContent);

public class Store
{
    public List<User> Users { get; set; } = new();
    public List<Transactions> Transactions { get; set; } = new();
    public Dictionary<string, byte[]> DepositSlips { get; set; } = new();
    public List<SendRequests> SendRequests { get; set; } = new();
    public List<Withdrawal> Withdrawals { get; set; } = new();
    public Dictionary<string, string> Company { get; set; }
    public double WithdrawFeeRate { get; set; }

    public User User(string id) => Users.FirstOrDefault(u => u.Id == id);

    public User ByEmail(string email) => Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

    public double PendingBalance(string userId) =>
        Transactions.Where(t => t.UserId == userId && t.Pending && !t.Cancelled).Sum(t => t.AmountPaid);

    // Processed top-ups, plus amounts received, less amounts sent that were received, less withdrawals.
    public double Balance(string userId) =>
        Transactions.Where(t => t.UserId == userId && t.Processed && !t.Cancelled).Sum(t => t.AmountPaid)
        + SendRequests.Where(s => s.ToUserId == userId && s.Received).Sum(s => s.AmountReceived ?? 0)
        - SendRequests.Where(s => s.FromUserId == userId && s.Received).Sum(s => s.AmountSent)
        - Withdrawals.Where(w => w.UserId == userId).Sum(w => w.Amount);
}

public static class ApiServer
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    public static void Main(string[] args) => Create(args.FirstOrDefault() ?? DefaultUrl).Run();

    public static WebApplication Create(string url)
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        builder.Services.AddSingleton(store);
        var app = builder.Build();
        // One request at a time, so the store needs no other locking.
        var gate = new SemaphoreSlim(1);
        app.Use(async (context, next) =>
        {
            await gate.WaitAsync();
            try { await next(); } finally { gate.Release(); }
        });
        MapAccount(app, store);
        MapClient(app, store);
        return app;
    }

    static object Public(User u) => new { u.Id, u.UserName, u.Email, u.FirstName, u.LastName, u.IDNumber, u.PhoneNumber };

    static void MapAccount(WebApplication app, Store store)
    {
        // The credentials come in the body, matched as the user name or e-mail and the password.
        app.MapPost("/Login", (User model) =>
            store.Users.FirstOrDefault(u => (u.Email == model.UserName || u.UserName == model.UserName) && u.Password == model.Password) is User u
                ? Results.Ok(Public(u)) : Results.Unauthorized());

        app.MapGet("/LoginByID", (string Id) => store.User(Id) is User u ? Results.Ok(Public(u)) : Results.NotFound());

        app.MapPost("/Register", (User model) =>
        {
            if (string.IsNullOrWhiteSpace(model.Email) || string.IsNullOrEmpty(model.Password))
                return Results.BadRequest("An e-mail address and a password are required.");
            if (store.ByEmail(model.Email) != null)
                return Results.BadRequest("An account with this e-mail address already exists.");
            model.Id = Guid.NewGuid().ToString();
            model.UserName = model.Email;
            store.Users.Add(model);
            return Results.Ok("Registration successful.");
        });

        app.MapPost("/UpdateUser", (string UserId, User model) =>
        {
            if (store.User(UserId) is not User u) return Results.NotFound("Unknown user.");
            (u.FirstName, u.LastName, u.Email, u.PhoneNumber, u.IDNumber) = (model.FirstName, model.LastName, model.Email, model.PhoneNumber, model.IDNumber);
            return Results.Text("User updated.");
        });

        app.MapPost("/UpdatePassword", (string UserId, ChangePassword model) =>
        {
            if (store.User(UserId) is not User u) return Results.NotFound("Unknown user.");
            if (u.Password != model.OldPassword) return Results.BadRequest("The old password is wrong.");
            u.Password = model.NewPassword;
            return Results.Text("Password updated.");
        });

        app.MapPost("/ForgotUserPassword", (ForgotPasswords model) =>
            store.ByEmail(model.Email) is User u ? Results.Ok($"A reset link has been sent to {u.Email}.") : Results.NotFound());

        app.MapPost("/api/UserAuth/ResetPassword", (ForgotPasswords model) =>
            store.ByEmail(model.Email) != null ? Results.Ok() : Results.NotFound());

        app.MapPost("/api/UserAuth/UploadDocument", (Upload model) =>
        {
            if (store.User(model.UserId) is not User u) return Results.NotFound();
            u.Documents[model.DocumentType + "/" + model.FileName] = Convert.FromBase64String(model.FileContent);
            return Results.Ok();
        });

        app.MapGet("/api/UserAuth/VerificationStatus/{UserId}", (string UserId) =>
            store.User(UserId) is User u
                ? Results.Ok(new
                {
                    IsVerified = u.Documents.Count > 0,
                    Status = u.Documents.Count > 0 ? "Verified" : "Unverified",
                    VerificationNotes = $"{u.Documents.Count} document(s) received."
                })
                : Results.NotFound());

        app.MapGet("/GetBankingDetails", (string UserId) =>
            store.User(UserId)?.BankDetails is { } details ? Results.Ok(details) : Results.NotFound());

        app.MapPost("/UpdateBankingDetails", (BankDetails model) =>
        {
            if (store.User(model.UserId) is not User u) return Results.NotFound();
            u.BankDetails = model;
            return Results.Ok("Bank details updated.");
        });

        app.MapGet("/GetCompanyBankingDetails", () => store.Company);

        app.MapPost("/ValidateAccountDetails", (BankAccount model) => Results.Json(
            string.IsNullOrEmpty(model.AccountNo) || !model.AccountNo.All(char.IsAsciiDigit)
                ? "The account number must hold digits only."
                : model.BranchCode?.Length != 6 || !model.BranchCode.All(char.IsAsciiDigit)
                    ? "The branch code must be 6 digits."
                    : "Success"));

        app.MapGet("/GetWithdrawFee", () => new { Rate = store.WithdrawFeeRate });

        app.MapPost("/api/WithdrawRequests", (Withdraws model) => Withdraw(store, model.ClientId, model.Amount, model));
    }

    // A withdrawal is taken from the balance, and refused past it.
    static IResult Withdraw(Store store, string userId, double amount, object model)
    {
        if (store.User(userId) == null) return Results.NotFound();
        if (amount <= 0 || amount > store.Balance(userId)) return Results.BadRequest("Insufficient funds.");
        store.Withdrawals.Add(new Withdrawal(userId, amount));
        return Results.Ok(model);
    }

    static void MapClient(WebApplication app, Store store)
    {
        app.MapPost("/AddTransaction", (Transactions model) =>
        {
            if (store.User(model.UserId) == null || model.AmountPaid <= 0) return Results.BadRequest();
            model.Pending = true;
            model.Processed = model.Cancelled = false;
            store.Transactions.Add(model);
            return Results.Ok(model);
        });

        app.MapGet("/PendingTransactions", (string UserId) =>
            store.Transactions.Where(t => t.UserId == UserId && t.Pending && !t.Cancelled));

        app.MapGet("/ProcessedTransactions", (string UserId) =>
            store.Transactions.Where(t => t.UserId == UserId && t.Processed));

        app.MapPost("/CancelTransaction", (string TransactionRef) =>
        {
            if (store.Transactions.FirstOrDefault(t => t.TransactionRef == TransactionRef && t.Pending) is not Transactions t)
                return Results.NotFound();
            (t.Pending, t.Cancelled, t.DateCancelled) = (false, true, DateTime.Now);
            return Results.Ok("Transaction cancelled.");
        });

        app.MapPost("/UploadDocument", (string TransactionRef, Upload model) =>
        {
            if (store.Transactions.FirstOrDefault(t => t.TransactionRef == TransactionRef) is not Transactions t)
                return Results.NotFound();
            store.DepositSlips[TransactionRef] = Convert.FromBase64String(model.FileContent);
            t.DocumentReference = model.FileName;
            return Results.Ok("Deposit slip uploaded.");
        });

        app.MapGet("/GetPendingBalance", (string UserId) => store.PendingBalance(UserId));

        app.MapGet("/GetUserAccountBalance", (string UserId) => store.Balance(UserId));

        app.MapPost("/AddWithdraw", (Withdraw model) => Withdraw(store, model.UserId, model.AmountRequested, model));

        app.MapPost("/AddSendRequest", (SendRequests model) =>
        {
            if (store.User(model.FromUserId) == null || model.AmountSent <= 0) return Results.BadRequest();
            model.id = store.SendRequests.Count + 1;
            model.Received = false;
            store.SendRequests.Add(model);
            return Results.Ok(model);
        });

        app.MapGet("/GetSendRequests", (string TransactionRef) =>
            store.SendRequests.FirstOrDefault(s => s.TransactionRef == TransactionRef) is SendRequests s ? Results.Ok(s) : Results.NotFound());

        // The receiver scans the reference: the request is marked received by that user.
        app.MapPost("/UpdateSendRequest", (string TransactionRef, SendRequests model) =>
        {
            if (store.SendRequests.FirstOrDefault(s => s.TransactionRef == TransactionRef && !s.Received) is not SendRequests s)
                return Results.NotFound();
            if (store.User(model.FromUserId) == null) return Results.BadRequest();
            (s.Received, s.AmountReceived, s.ToUserId, s.DateReceived, s.LastModified) = (true, s.AmountSent, model.FromUserId, DateTime.Now, DateTime.Now);
            return Results.Ok(s);
        });
    }
}
