// Starts the API stand-in and the app under the phone-host stand-in, then prints the first screen.
extern alias server;
using VallaTra.Host;
using VallaTra.RestAPI;
using server::VallaTra.Server;

// Starts the API on Configurations.Baseurl without its trailing slash, then starts the app. It
// lists the top page's entry fields, checkboxes, labels and buttons, one line each; any other
// element in the visual tree prints nothing.
var server = ApiServer.Create(Configurations.Baseurl.TrimEnd('/'));
await server.StartAsync();
var host = PhoneHost.Start();
var page = host.CurrentPage;
// Prints the window's root page type, then the page shown on top of it.
Console.WriteLine($"{host.Window.Page.GetType().Name} > {page.GetType().Name} \"{page.Title}\"");
foreach (var element in page.GetVisualTreeDescendants())
{
    switch (element)
    {
        case Entry entry: Console.WriteLine($"  field    {entry.Placeholder}{(entry.IsPassword ? " (hidden)" : "")}"); break;
        case CheckBox: Console.WriteLine("  checkbox"); break;
        case Label label: Console.WriteLine($"  label    {label.Text}"); break;
        case Button button: Console.WriteLine($"  button   {button.Text}"); break;
    }
}
await server.StopAsync();
