/*
 * Starts the program in a fresh home, opens the batch dialog and quits, checking that the demo
 * title is printed and no exception appears.
 */
using Xunit;

namespace MacMBoxExport.Tests
{
    public class StartTests
    {
        [Fact]
        public void AStartedProgramShowsTheDemoTitleAndEndsOnQuit()
        {
            string output = ProgramRun.Run(ProgramRun.NewHome(), "segue BatchModeDlg", "quit");
            Assert.Contains("Title: " + ConstantsDll.PRODUCTNAMEDEMO, output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
