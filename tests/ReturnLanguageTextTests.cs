/*
 * Tests FolderNameLocalizer.ReturnLanguageText, which takes a folder name by reference and a
 * language name. It returns a label and may rewrite the name it was given. A known non-English
 * name gets its English form written back into the variable. A known English name keeps its value.
 * An unknown name, or an unknown or empty language, gives an empty label.
 */
using Xunit;

namespace MacMBoxExport.Tests
{
    public class ReturnLanguageTextTests
    {
        readonly FolderNameLocalizer localizer = new FolderNameLocalizer();

        [Fact]
        public void TheFirstPassRewritesTheNameToEnglishAndTheSecondGivesTheLabel()
        {
            // The label is the last path segment of the Greek name, while the variable as a whole
            // becomes the English "Contacts".
            string name = "Αρχείο/Επαφές";
            Assert.Equal("Επαφές", localizer.ReturnLanguageText(ref name, "Greek"));
            Assert.Equal("Contacts", name);

            // The name is already English, so the variable is left unchanged and only the Turkish
            // label comes back.
            string english = "Shared/ADDRESSES";
            Assert.Equal("Kişiler", localizer.ReturnLanguageText(ref english, "Turkish"));
            Assert.Equal("Shared/ADDRESSES", english);
        }

        [Fact]
        public void LongerSuffixesAreTestedBeforeTheirShorterEndings()
        {
            // The name must become "Daily Calendar" as a whole, not just have its second word
            // translated.
            string name = "Dagliga Kalender";
            Assert.Equal("Dagliga Kalender", localizer.ReturnLanguageText(ref name, "Swedish"));
            Assert.Equal("Daily Calendar", name);

            // For Dutch the label is the input name itself.
            string dutch = "Dag Agenda";
            Assert.Equal("Dag Agenda", localizer.ReturnLanguageText(ref dutch, "Dutch"));
        }

        [Fact]
        public void AnUnknownLanguageOrNameGivesAnEmptyLabel()
        {
            string name = "Contacts";
            // An unknown language returns "" and leaves the name unchanged.
            Assert.Equal("", localizer.ReturnLanguageText(ref name, "Klingon"));
            Assert.Equal("Contacts", name);

            // The language is known but the name is not, which also gives "".
            string other = "Projects";
            Assert.Equal("", localizer.ReturnLanguageText(ref other, "Norwegian"));

            string inbox = "Inbox";
            Assert.Equal("", localizer.ReturnLanguageText(ref inbox, ""));
            Assert.Equal("Inbox", inbox);
        }
    }
}
