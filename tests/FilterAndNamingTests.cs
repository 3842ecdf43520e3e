/*
 * Tests the per-message filter and file naming of FolderNameLocalizer directly, without a server.
 * Message builds a plain-text MIME message with Aspose.Email from header values. Passes forwards
 * to CheckMessageSave with every filter off by default, so each assertion turns on only the
 * filters it checks.
 */
using System;
using System.IO;
using System.Text;
using Aspose.Email;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class FilterAndNamingTests
    {
        readonly FolderNameLocalizer helper = new FolderNameLocalizer();

        /// <summary>
        /// The defaults give a sender with a display name and a send time of 16:45 UTC on 21 July
        /// 2023.
        /// </summary>
        static MailMessage Message(string subject, string from = "Carol <carol@example.net>", string date = "Fri, 21 Jul 2023 16:45:00 +0000", string body = "Hello")
            => MailMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes($"From: {from}\r\nTo: user1@example.com\r\nSubject: {subject}\r\nDate: {date}\r\nContent-Type: text/plain\r\n\r\n{body}\r\n")));

        /// <summary>
        /// The named arguments are passed on in CheckMessageSave's parameter order, so that order
        /// must match its parameters.
        /// </summary>
        bool Passes(MailMessage m, bool byDate = false, DateTime from = default, DateTime to = default, bool bySender = false, string sender = "",
            bool bySubject = false, bool byMinSize = false, bool byMaxSize = false, bool byAttachments = false, bool notBySender = false, bool notBySubject = false, string subject = "", double size = 0, int unit = 0)
            => helper.CheckMessageSave(m, byDate, from, to, bySender, sender, bySubject, byMinSize, byMaxSize, byAttachments, notBySender, notBySubject, subject, size, unit);

        [Fact]
        public void TheDateRangeTakesWholeDays()
        {
            var m = Message("Report");
            // A range of that same single day still takes a message sent at 16:45, so the bounds
            // cover whole days.
            Assert.True(Passes(m, byDate: true, from: new DateTime(2023, 7, 21), to: new DateTime(2023, 7, 21)));
            Assert.False(Passes(m, byDate: true, from: new DateTime(2023, 7, 22), to: new DateTime(2023, 12, 31)));
            Assert.False(Passes(m, byDate: true, from: new DateTime(2023, 1, 1), to: new DateTime(2023, 7, 20)));
        }

        [Fact]
        public void SenderAndSubjectTextsIncludeOrExcludeIgnoringCase()
        {
            var m = Message("Quarterly REPORT");
            Assert.True(Passes(m, bySender: true, sender: "CAROL"));
            Assert.False(Passes(m, bySender: true, sender: "bob"));
            Assert.False(Passes(m, notBySender: true, sender: "example.net"));
            Assert.True(Passes(m, bySubject: true, subject: "report"));
            Assert.False(Passes(m, notBySubject: true, subject: "report"));
            // With two filters on, a message must satisfy both, and here the subject fails.
            Assert.False(Passes(m, bySender: true, sender: "carol", bySubject: true, subject: "invoice"));
        }

        [Fact]
        public void TheSizeBoundsCountInTheChosenUnit()
        {
            // With about 3000 bytes of body, the message is at least 2 of unit 0 but under 1 of
            // unit 1.
            var m = Message("Big", body: new string('x', 3000));
            Assert.True(Passes(m, byMinSize: true, size: 2));
            Assert.False(Passes(m, byMaxSize: true, size: 2));
            Assert.False(Passes(m, byMinSize: true, size: 1, unit: 1));
            Assert.True(Passes(m, byMaxSize: true, size: 1, unit: 1));
        }

        [Fact]
        public void OnlyMessagesWithAttachmentsPassTheAttachmentFilter()
        {
            Assert.False(Passes(Message("Plain"), byAttachments: true));
            // With the filter off, the same message without attachments passes.
            Assert.True(Passes(Message("Plain")));
        }

        [Fact]
        public void EachNamingConventionJoinsItsPartsAndCleansTheName()
        {
            var m = Message("Re: plan/v2?");
            // Convention 0 uses the subject alone; ':', '/' and '?' become '_'. Conventions 1 to 3
            // prefix the date, the address or both.
            Assert.Equal("Re_ plan_v2_", helper.GetSavingName(null, m, 7, 0));
            Assert.Equal("2023-07-21_Re_ plan_v2_", helper.GetSavingName(null, m, 7, 1));
            Assert.Equal("carol@example.net_Re_ plan_v2_", helper.GetSavingName(null, m, 7, 2));
            Assert.Equal("2023-07-21_carol@example.net_Re_ plan_v2_", helper.GetSavingName(null, m, 7, 3));
            // An empty subject falls back to the number passed in, here 7.
            Assert.Equal("7", helper.GetSavingName(null, Message(""), 7, 0));
        }
    }
}
