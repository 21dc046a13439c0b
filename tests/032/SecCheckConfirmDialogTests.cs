using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Melvato.BzProduct.Functional.SmartOperationManager.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.Common;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Tests
{
    /// <summary>
    /// The result viewer (run under xvfb-run -a): SecCheckConfirmDialog shows one grid row per checked item of a
    /// result file BzSecResult.xml written here, and a single placeholder row for a result without categories.
    /// </summary>
    public class SecCheckConfirmDialogTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "confirm-" + Guid.NewGuid().ToString("N"));

        public SecCheckConfirmDialogTests()
        {
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.MinimumFunction, null);
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private SecResultXml Load(string categories)
        {
            string path = Path.Combine(dir, "BzSecResult.xml");
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<BfSecResult>\n" +
                "  <Common><TotalResult>3</TotalResult><StartTime>2026-01-02T03:04:05</StartTime><ExecTime>2026-01-02T03:05:00</ExecTime>" +
                "<PolicyInfoID>7</PolicyInfoID><PolicyVersion>2</PolicyVersion></Common>\n" + categories + "</BfSecResult>\n");
            SecResultXml result;
            Assert.True(SecurityResultManager.LoadResultXMLFile(path, out result));
            return result;
        }

        /// <summary>Shows the dialog with the result, returns the rows of its grid as (code, title) and closes it.</summary>
        private static Tuple<object, object>[] Rows(SecResultXml result)
        {
            using (var dialog = new SecCheckConfirmDialog { _resultXml = result, _policyName = "Test", _policyVersion = "2" })
            {
                dialog.Show();
                var grid = (DataGridView)dialog.Controls.Find("dataGridView", true).Single();
                var rows = grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                    .Select(r => Tuple.Create(r.Cells[0].Value, r.Cells[2].Value)).ToArray();
                dialog.Close();
                return rows;
            }
        }

        [Fact]
        public void EachItemOfTheResultFileIsARow()
        {
            SecResultXml result = Load(
                "  <Category id=\"OS\">\n" +
                "    <Item><title_name>Welcome screen</title_name><title_code>SEC-6183</title_code><code>3</code><resultcode>SEC-3012</resultcode></Item>\n" +
                "    <Item><title_name>Guest account</title_name><title_code>SEC-6181</title_code><code>0</code><resultcode>SEC-3001</resultcode></Item>\n" +
                "  </Category>\n");

            Tuple<object, object>[] rows = Rows(result);

            Assert.Equal(new[] { Tuple.Create((object)3, (object)"Welcome screen"), Tuple.Create((object)0, (object)"Guest account") }, rows);
        }

        [Fact]
        public void ResultWithoutCategoriesShowsOnePlaceholderRow()
        {
            Tuple<object, object>[] rows = Rows(Load(""));

            Assert.Equal(1, Assert.Single(rows).Item1);
        }
    }
}
