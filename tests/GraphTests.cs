using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace MacMBoxExport.Tests
{
    /// <summary>The Office 365 helpers against the Graph stand-in of stubs/server.py (tokens live 5 seconds).</summary>
    public class GraphTests
    {
        const string User = "admin@contoso.example";
        readonly FolderNameLocalizer helper = Constants.class1Obj;

        public GraphTests()
        {
            Environment.SetEnvironmentVariable("MBX_GRAPH_URL", "http://127.0.0.1:8085/v1.0");
            Environment.SetEnvironmentVariable("MBX_TOKEN_URL", "http://127.0.0.1:8085/{0}/oauth2/v2.0/token");
            ConstantsDll.tenantId = "contoso";
            ConstantsDll.clientId = "example-client";
            ConstantsDll.clientSecret = "example-secret";
            ConstantsDll.userId = User;
            Assert.True(helper.RefreshAdminTok());
        }

        [Fact]
        public void ANestedPathGivesTheIdOfItsLastFolder()
        {
            Assert.Equal("inbox-projects-2024", helper.CreateFolder("Inbox/Projects/2024", User).Result);
            Assert.Equal("inbox-o-brien", helper.CreateFolder("Inbox/O'Brien", User).Result);
        }

        [Fact]
        public void AMissingSegmentGivesNull()
        {
            Assert.Null(helper.CreateFolder("Inbox/Nowhere/2024", User).Result);
        }

        [Fact]
        public void AnExpiredTokenIsRefreshedAndTheLookupTriedAgain()
        {
            Thread.Sleep(TimeSpan.FromSeconds(6));
            Assert.Equal("inbox-projects-2024", helper.CreateFolder("Inbox/Projects/2024", User).Result);
        }

        [Fact]
        public void ARefreshThatFailsGivesNull()
        {
            ConstantsDll.clientSecret = "wrong";
            Thread.Sleep(TimeSpan.FromSeconds(6));
            Assert.Null(helper.CreateFolder("Inbox/Projects/2024", User).Result);
        }

        [Fact]
        public void TheFetchersReturnTheFoldersItems()
        {
            Assert.Equal(new[] { "Kick-off agenda", "Budget approved" }, helper.GetMailFromFolders("inbox-projects-2024").Result.Value.Select(m => m.Subject));
            Assert.Equal("Alice Example", helper.GetContactsFromFolders("contacts").Result.Value.Single().DisplayName);
            Assert.Equal("Weekly standup", helper.GetCalendarsFromFolders("calendar").Result.Value.Single().Subject);
        }
    }
}
