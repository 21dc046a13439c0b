using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melvato.Util;
using Xunit;

namespace Melvato.Util.Tests
{
    public class CsvFileTests
    {
        [Fact]
        public void RowsWrittenAreReadBackFieldForField()
        {
            string path = Path.Combine(Path.GetTempPath(), "csv-" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                using (CsvFileWriter writer = new CsvFileWriter(path, Encoding.UTF8))
                {
                    writer.NullToString = "-";
                    writer.WriteCsvLine(new[] { "plain", "a,b", "say \"hi\"", null });
                    writer.WriteCsvLine(new List<string> { "two\nlines", " edge " });
                }

                using (CsvFileReader reader = new CsvFileReader(path, Encoding.UTF8))
                {
                    Assert.Equal(new List<string> { "plain", "a,b", "say \"hi\"", "-" }, reader.ReadCsvLine());
                    Assert.Equal(new List<string> { "two\nlines", "edge" }, reader.ReadCsvLine());
                    Assert.Null(reader.ReadCsvLine());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LineCountTakenMidwayLeavesReadingInPlace()
        {
            string path = Path.Combine(Path.GetTempPath(), "csv-" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                File.WriteAllText(path, "a,1\nb,2\nc,3\n");
                using (CsvFileReader reader = new CsvFileReader(path, Encoding.UTF8))
                {
                    Assert.Equal(new List<string> { "a", "1" }, reader.ReadCsvLine());
                    Assert.Equal(3, reader.NumberOfLines);
                    Assert.Equal(new List<string> { "b", "2" }, reader.ReadCsvLine());
                    Assert.Equal(new List<string> { "c", "3" }, reader.ReadCsvLine());
                    Assert.Null(reader.ReadCsvLine());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ReaderAllowingNewlinesCountsATrailingDelimiterWhenAsked()
        {
            string path = Path.Combine(Path.GetTempPath(), "csv-" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                File.WriteAllText(path, "a,b,\n");
                using (CsvFileReader reader = new CsvFileReader(path, Encoding.UTF8))
                {
                    reader.IsAllowNewline = true;
                    Assert.Equal(new List<string> { "a", "b", "" }, reader.ReadCsvLine(true, true));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ParsedTextEndsAFieldAtEachLineEnd()
        {
            Assert.Equal(new[] { "a", "b", "c", "d" }, Melvato.Util.Text.CsvParser.Parse("a,b\nc,d\n"));
        }
    }
}
