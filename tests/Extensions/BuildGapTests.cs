/*
 * Covers small helpers from the extensions and data libraries: the trace file that TraceX writes
 * under the local application folder, the HTML email skeleton, FILETIME conversion, the
 * localization string's type converter and the interval check. Tests in the TraceX collection
 * don't run in parallel with each other, because TraceX and the application folder are set through
 * static members.
 */
using System.ComponentModel;
using System.Xml;
using Bravelio.Applications.Zalridex.Data.Code;
using Pelranix.Components.Extensions.Classes.Ftp;
using Pelranix.Components.Extensions.Helpers;
using Pelranix.Components.Extensions.Settings;
using Pelranix.Components.Extensions.Tracing;
using Xunit;

namespace Zalridex.Tests.Extensions
{
    [Collection("TraceX")]
    public class BuildGapTests
    {
        [Fact]
        public void AddTraceFile_WritesTraceFileInLogFolder()
        {
            // A fresh temp folder per run, so no earlier trace file can satisfy the check.
            string root = Path.Combine(Path.GetTempPath(), "zx-trace-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Directories.SetLocalApplicationFolder(root);

            string fileName = TraceX.AddTraceFile();
            TraceX.WriteLine(TraceXLevel.Important, "trace file test line", "BuildGapTests");
            // Flush puts the line into the file before it is read. Removing the listeners releases
            // the file and keeps later traces out of it.
            TraceX.Flush();
            TraceX.RemoveTraceFileListeners();

            // The trace file lands in a "Log" subfolder of the application folder.
            Assert.Equal(Path.Combine(root, "Log"), Path.GetDirectoryName(fileName));
            Assert.Contains("trace file test line", File.ReadAllText(fileName));
        }

        [Fact]
        public void CreateDefaultEmailHeader_AddBodyAppendsBody()
        {
            XmlDocument doc = HtmlEmailGenerator.CreateDefaultEmailHeader();
            XmlElement body = HtmlEmailGenerator.AddBody(doc);

            Assert.Equal("html", doc.DocumentElement.Name);
            Assert.Same(doc.DocumentElement, body.ParentNode);
            // AddBody places the body directly under the html element and gives it lang "DE".
            Assert.Equal("DE", body.GetAttribute("lang"));
        }

        [Fact]
        public void FileTime_ToDateTime()
        {
            // A default FILETIME gives null instead of a date.
            Assert.Null(new WINAPI.FILETIME().ToDateTime());

            long ticks = new DateTime(2020, 5, 17, 8, 30, 0, DateTimeKind.Utc).ToFileTimeUtc();
            // The 64-bit file time is split into its high and low 32 bits. The low half goes
            // through uint first, so the cast to int keeps the bit pattern even when bit 31 is
            // set.
            WINAPI.FILETIME ft = new WINAPI.FILETIME { dwHighDateTime = (int)(ticks >> 32), dwLowDateTime = unchecked((int)(uint)ticks) };

            Assert.Equal(new DateTime(2020, 5, 17, 8, 30, 0, DateTimeKind.Utc), ft.ToDateTime());
        }

        [Fact]
        public void ZalridexLocalizationString_TypeConverterParses()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(ZalridexLocalizationString));

            // Entries are separated by "||", and each entry names its language before the colon.
            var text = Assert.IsType<ZalridexLocalizationString>(converter.ConvertFrom("de:Hallo||en:Hello"));

            Assert.Equal("Hallo", text.De);
            Assert.Equal("Hello", text.En);
        }

        [Fact]
        public void IntervallCheck_ElapsesAfterItsInterval()
        {
            var check = new IntervallCheck();
            check.SetIntervalM("key", TimeSpan.FromMilliseconds(200));

            // The first check after setting the interval counts as elapsed and starts a cycle, and
            // an immediate second check does not. After 300 ms, past the 200 ms interval, the
            // check counts as elapsed again.
            Assert.True(check.IsElapsedM("key"));
            Assert.False(check.IsElapsedM("key"));
            Thread.Sleep(300);
            Assert.True(check.IsElapsedM("key"));
        }
    }
}
