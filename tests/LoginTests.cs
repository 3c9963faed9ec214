using System.Collections.Generic;
using Xunit;

namespace Products.Tests
{
    public class LoginTests
    {
        [Fact]
        public void SignInPageShowsItsFieldsAndCancelEmptiesThem()
        {
            WebSession session = new WebSession();
            string html = session.Get("LoginPage.aspx");
            Assert.Contains("txtUserName", html);
            Assert.Contains("type=\"password\"", html);
            Assert.Contains("btnLogin", html);

            html = session.Post("btnCancel", new Dictionary<string, string> { { "txtUserName", "someone" } });
            Assert.DoesNotContain("someone", html);
            Assert.Contains("btnCancel", html);
        }
    }
}
