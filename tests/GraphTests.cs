/*
 * Runs the Office 365 helpers of the shared Constants.class1Obj against a local Graph server.
 * Environment variables point the Graph and token URLs at that server. The credentials are static
 * fields of ConstantsDll. Because the constructor runs before each test, it resets them and takes
 * a fresh token every time. That undoes the wrong secret one test sets.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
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
            // Lookups need a token, so a failed first refresh stops the test here.
            Assert.True(helper.RefreshAdminTok());
        }

        [Fact]
        public async Task ANestedPathGivesTheIdOfItsLastFolder()
        {
            // The path is followed one segment at a time, and the id of its last folder is
            // returned. A segment with an apostrophe is looked up too.
            Assert.Equal("inbox-projects-2024", await helper.FindFolderId("Inbox/Projects/2024", User));
            Assert.Equal("inbox-o-brien", await helper.FindFolderId("Inbox/O'Brien", User));
        }

        [Fact]
        public async Task AMissingSegmentGivesNull()
        {
            Assert.Null(await helper.FindFolderId("Inbox/Nowhere/2024", User));
        }

        [Fact]
        public async Task AnExpiredTokenIsRefreshedAndTheLookupTriedAgain()
        {
            // Waiting six seconds lets the token expire first, so the lookup must refresh it and
            // try again.
            await Task.Delay(TimeSpan.FromSeconds(6));
            Assert.Equal("inbox-projects-2024", await helper.FindFolderId("Inbox/Projects/2024", User));
        }

        [Fact]
        public async Task ARefreshThatFailsGivesNull()
        {
            ConstantsDll.clientSecret = "wrong";
            await Task.Delay(TimeSpan.FromSeconds(6));
            // With the wrong secret the refresh fails, and the lookup gives null rather than
            // throwing.
            Assert.Null(await helper.FindFolderId("Inbox/Projects/2024", User));
        }

        [Fact]
        public async Task TheFetchersReturnTheFoldersItems()
        {
            // Each fetcher returns a response whose Value holds the folder's messages, contacts or
            // events.
            Assert.Equal(new[] { "Kick-off agenda", "Budget approved" }, (await helper.GetMailFromFolders("inbox-projects-2024")).Value.Select(m => m.Subject));
            Assert.Equal("Alice Example", (await helper.GetContactsFromFolders("contacts")).Value.Single().DisplayName);
            Assert.Equal("Weekly standup", (await helper.GetCalendarsFromFolders("calendar")).Value.Single().Subject);
        }
    }
}
