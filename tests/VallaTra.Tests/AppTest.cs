extern alias server;
using Microsoft.AspNetCore.Builder;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core;
using Microsoft.Extensions.DependencyInjection;
using VallaTra.Host;
using VallaTra.Models.Login;
using VallaTra.RestAPI;
using server::VallaTra.Server;
using VallaTra.Views;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VallaTra.Tests;

/// <summary>Each test: a fresh API stand-in, and the app started on a new phone, used as a person would.</summary>
public abstract class AppTest : IAsyncLifetime
{
    protected const string Email = "thandi@example.com", Password = "Secret123", UserId = "b7e1c2a4-0001-4c6e-9d2a-5f1e2d3c4b5a";

    WebApplication server;
    protected PhoneHost Host;

    public async Task InitializeAsync()
    {
        server = ApiServer.Create(Configurations.Baseurl.TrimEnd('/'));
        await server.StartAsync();
        Host = PhoneHost.Start();
    }

    public async Task DisposeAsync() => await server.DisposeAsync();

    protected Store Store => server.Services.GetRequiredService<Store>();

    protected Page Page => Host.CurrentPage;

    protected T Named<T>(string name) => Page.FindByName<T>(name);

    protected static T Find<T>(Element scope, Func<T, bool> match) where T : Element =>
        scope.GetVisualTreeDescendants().OfType<T>().First(match);

    protected void Type(string entry, string text) => Named<Entry>(entry).Text = text;

    /// <summary>Taps the button with this text, on the page or inside the given popup.</summary>
    protected void Tap(string text, Element scope = null) =>
        ((IButtonController)Find<Button>(scope ?? Page, b => b.Text == text)).SendClicked();

    protected static async Task Until(Func<bool> condition, string what = "condition")
    {
        for (var waited = 0; !condition(); waited += 20)
        {
            Assert.True(waited < 10000, "timed out waiting for " + what);
            await Task.Delay(20);
        }
    }

    protected Task AlertShown(string title, string message = null) =>
        Until(() => Host.Alerts.ToArray().Any(a => a.Title == title && (message == null || a.Message == message)), $"alert {title}: {message}");

    /// <summary>Registers another user with the API stand-in and answers that user's id.</summary>
    protected async Task<string> RegisterUser(string email)
    {
        await LoginRest.RegisterUser(new RegistrationData { FirstName = "Sipho", LastName = "Dlamini", Email = email, Password = Password });
        return Store.ByEmail(email).Id;
    }

    /// <summary>The card of a list that shows this transaction reference, once the list holds it.</summary>
    protected static async Task<DXBorder> Card(Layout list, string reference)
    {
        // The list fills while it is read; a read that meets it changing looks again.
        Func<DXBorder> find = () =>
        {
            try
            {
                return list.Children.OfType<DXBorder>()
                    .FirstOrDefault(c => c.GetVisualTreeDescendants().Any(e => e is Label { Text: var text } && text == reference));
            }
            catch (InvalidOperationException) { return null; }
        };
        await Until(() => find() != null, "card " + reference);
        return find();
    }

    protected DXPopup Popup(string name) => Named<DXPopup>(name);

    /// <summary>Submits this amount in the popup: the amount error shows and the popup stays open for another try.</summary>
    protected async Task AmountRejected(string entry, string popup, string amount, string message)
    {
        Host.Alerts.Clear();
        Type(entry, amount);
        Tap("Submit", Popup(popup));
        await AlertShown("Error", message);
        Assert.True(Popup(popup).IsOpen);
    }

    /// <summary>Logs in and closes the wallet hint.</summary>
    protected async Task OpenMainPage()
    {
        await LogIn();
        Tap("Close", Popup("popupWalletCreated1"));
    }

    protected async Task LogIn(string email = Email, string password = Password)
    {
        Type("edtEmail", email);
        Type("edtPassword", password);
        Tap("Login");
        await Until(() => Page is MainPage, "MainPage");
    }
}
