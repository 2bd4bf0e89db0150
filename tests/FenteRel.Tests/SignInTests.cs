using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BraveRen;
using Xunit;

namespace FenteRel.Tests
{
    public class SignInTests
    {
        private static void AssertRegisteredAs(string email)
        {
            Assert.Equal("1", Agent.Key("isr"));
            Assert.False(string.IsNullOrEmpty(Agent.Key("agt")));
            Assert.StartsWith("user-", Agent.Key("agun"));
            Assert.Equal(email, Agent.Key("email"));
        }

        [Fact]
        public void EmailAndPasswordSignInWithTheOneTimeCodeReachesTheConnectedView()
        {
            using (var agent = new Agent(new[] { "482913" }))
            {
                Agent.Eventually(() => agent.Visible("pnlLogin"));
                agent.Type("usernameFieldControlEmail", "bob@example.com");
                agent.Type("usernameFieldControlPassword", "bob-secret");
                agent.Click("btnLogin");
                // The connection status panel comes first; the connected view follows after
                // loading.
                Agent.Eventually(() => agent.Visible("pnlConnectionStatus"));
                AssertRegisteredAs("bob@example.com");
                Agent.Eventually(() => agent.Visible("pnlConnected") && !agent.Visible("pnlGLoading"));
                Assert.Equal("bob@example.com", agent.Text("lblEmailAddress"));
                // The stand-in's trial ends 14 days after the account's first registration.
                Assert.True(agent.Visible("pnlTrailExpirationTicker"));
                Assert.Equal("14 days left", agent.Text("lblLicRemainingDays"));
            }
        }

        [Fact]
        public void RejectedAndEmptySignInsShowTheirErrors()
        {
            using (var agent = new Agent(new string[0], false, "1.0.0", "isr", "1", "agt", "old", "agun", "user-1", "email", "ann@example.com"))
            {
                // Clicking with both fields empty must show both empty-field errors together.
                agent.Click("btnLogin");
                Assert.True(agent.Visible("pnlEmptyEmailError"));
                Assert.True(agent.Visible("pnlEmptyPasswordField"));

                agent.Type("usernameFieldControlEmail", "ann@example.com");
                agent.Type("usernameFieldControlPassword", "wrong");
                agent.Click("btnLogin");
                Agent.Eventually(() => agent.Visible("pnlLoginFailed"));
                Assert.Equal("Invalid email or password", agent.Text("lblLoginFailedError"));
                // The earlier empty-email error is cleared on the next attempt.
                Assert.False(agent.Visible("pnlEmptyEmailError"));
                Assert.False(agent.Visible("pnlGLoading"));
                // A rejected sign-in clears the registration the agent started with, leaving isr
                // at 0 and agt and email empty.
                Assert.Equal("0", Agent.Key("isr"));
                Assert.Equal("", Agent.Key("agt"));
                Assert.Equal("", Agent.Key("email"));
            }
        }

        [Theory]
        [InlineData("btnSignInWithGoogle")]
        [InlineData("btnSignInWithApple")]
        [InlineData("btnSSOLogin")]
        public void WebSignInRegistersOnceItsAddressIsOpened(string button)
        {
            using (var agent = new Agent(new string[0]))
            {
                Agent.Eventually(() => agent.Visible("pnlLogin"));
                if (button == "btnSSOLogin")
                {
                    agent.Click("btnSSOSign");
                    agent.Type("usernameFieldControlSSO", "ann@example.com");
                }
                agent.Click(button);
                // The cancel link shows while the web sign-in is pending and is hidden again once
                // registration completes.
                Assert.True(agent.Visible("lbCancelRegisterRequest"));
                Assert.Contains("You can close this page", Agent.OpenLoggedAddress());
                Agent.Eventually(() => agent.Visible("pnlConnected") && !agent.Visible("pnlGLoading"));
                AssertRegisteredAs("ann@example.com");
                Assert.False(agent.Visible("lbCancelRegisterRequest"));
            }
        }

        [Fact]
        public void SingleSignOnErrorsShowOnTheSsoViewAndCancelReturnsToSignIn()
        {
            using (var agent = new Agent(new string[0], service: false))
            {
                agent.Click("btnSSOSign");
                Assert.True(agent.Visible("pnlLoginSSO"));
                agent.Click("btnSSOLogin");
                // An empty SSO email must be caught before any address is opened.
                Assert.True(agent.Visible("pnlEmptyEmailAddressSSO"));

                agent.Type("usernameFieldControlSSO", "nobody@example.com");
                agent.Click("btnSSOLogin");
                Agent.OpenLoggedAddress();
                Agent.Eventually(() => agent.Visible("pnlErrorLoginSSO"));
                Assert.Equal("No single sign-on account for nobody@example.com", agent.Text("lblLoginFailedErrorSSO"));
                Assert.True(agent.Visible("pnlLoginSSO"));

                agent.Click("btnSSOLogin");
                // Cancels by calling the private link handler directly, with a null sender and
                // null event arguments.
                agent.OnUi(() => typeof(Form1).GetMethod("LbCancelRegisterRequest_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(agent.Form, new object[] { null, null }));
                Assert.True(agent.Visible("pnlLogin"));
                Assert.False(agent.Visible("lbCancelRegisterRequest"));
                // After cancelling, the address logged for that attempt can no longer be opened.
                Assert.Throws<System.Net.WebException>(() => Agent.OpenLoggedAddress());
            }
        }

        [Theory]
        [InlineData("btnCancelAction", "1")]
        [InlineData("btnConfirmAction", "0")]
        public void SignOutAsksFirstAndClearsTheRegistrationOnOk(string answer, string isr)
        {
            using (var agent = new Agent(new string[0], true, "1.0.0", "isr", "1", "agt", "token", "agun", "user-1", "email", "ann@example.com"))
            {
                Agent.Eventually(() => agent.Visible("pnlConnected"));
                // ClickLater lets the test go on to answer the prompt that the click opens.
                agent.ClickLater("logoutToolStripMenuItem1");
                PromptForm prompt = agent.OpenForm<PromptForm>();
                agent.OnUi(() => Agent.Field<Button>(prompt, answer).PerformClick());
                // Cancel must keep the connected view and isr at 1; confirm must clear isr to 0
                // and return to the sign-in view.
                Agent.Eventually(() => agent.OnUi(() => !Application.OpenForms.OfType<SignOutConfirmation>().Any()) && agent.Visible(isr == "1" ? "pnlConnected" : "pnlLogin"));
                Assert.Equal(isr, Agent.Key("isr"));
            }
        }

        [Fact]
        public void PastedTextGoesInTrimmed()
        {
            using (var agent = new Agent(new string[0], service: false))
            {
                agent.OnUi(() =>
                {
                    // The leading spaces and trailing newline are what the field must strip.
                    Clipboard.SetText("  bob@example.com \n");
                    Control textBox = agent.Get<UsernameFieldControl>("usernameFieldControlEmail").Controls.OfType<TextBox>().Single();
                    // Builds the paste message for the inner text box and hands it straight to
                    // Control.WndProc by reflection, so the text box handles it as a real paste
                    // from the clipboard.
                    Message paste = Message.Create(textBox.Handle, 0x0302, IntPtr.Zero, IntPtr.Zero);
                    typeof(TextBox).Assembly.GetType("System.Windows.Forms.Control").GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(textBox, new object[] { paste });
                });
                Assert.Equal("bob@example.com", agent.OnUi(() => agent.Get<UsernameFieldControl>("usernameFieldControlEmail").Value));
            }
        }
    }
}
