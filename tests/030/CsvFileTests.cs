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
    }
}
