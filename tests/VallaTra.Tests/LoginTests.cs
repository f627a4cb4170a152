using VallaTra.Views;

namespace VallaTra.Tests;

public class LoginTests : AppTest
{
    [Fact]
    public void Start_ShowsLoginPageInNavigationPage()
    {
        Assert.IsType<NavigationPage>(Host.Window.Page);
        Assert.IsType<LoginPage>(Page);
    }

    [Fact]
    public async Task Login_EmptyEmail_AlertsAskForEmail()
    {
        Tap("Login");
        await AlertShown("Login Failed", "Please enter your email address");
    }
}
