/*
 * Feeds the main window's survey readers hand-made files and checks the tables and coordinate
 * lists they build. Encrypted writes the line-by-line encrypted layout the readers decode, so each
 * test can list its rows as plain tab-separated text. The first row is a layout header wherever
 * the reader expects one. After each read, AssertClosed proves the reader released its file,
 * including when parsing throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using NUnit.Framework;

namespace NorreNo.Tests
{
    public class SurveyReaderTests
    {
        /// <summary>
        /// Writes a survey file as the readers expect it: line one holds sixteen IV bytes,
        /// encrypted with a zero IV, and every later line is encrypted with that IV.
        /// </summary>
        static string Encrypted(IEnumerable<string> lines)
        {
            byte[] iv = Enumerable.Range(1, 16).Select(b => (byte)(b * 7)).ToArray();
            string path = Path.GetTempFileName();
            // The IV is stored on line one as its sixteen byte values in tab-separated decimal
            // text, not as raw bytes.
            File.WriteAllLines(path, new[] { Encrypt(new byte[16], string.Join("\t", iv)) }.Concat(lines.Select(l => Encrypt(iv, l))));
            return path;
        }

        static string Encrypt(byte[] iv, string text)
        {
            // Aes.Create defaults to CBC with PKCS7 padding, so each line is padded and encrypted
            // on its own and kept as one Base64 line of the file.
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.ASCII.GetBytes("PLACEHOLDER_AES_KEY_32_BYTES_XXX");
                aes.IV = iv;
                byte[] plain = Encoding.ASCII.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        /// <summary>Fails while any reader still holds the file open.</summary>
        internal static void AssertClosed(string path)
        {
            // Opening with FileShare.None fails while any other handle to the file is open, so
            // success means the reader disposed its stream.
            Assert.DoesNotThrow(() => new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose(), path);
        }

        static List<double> Values(Form1 form, string list)
        {
            return Ui.Field<List<double>>(form, list);
        }

        [Test]
        public void RseFileInTheLseLayoutSkipsItsFirstDataRow()
        {
            // The LSE header sets lsefileVersion to 1 and the first data row (100) is dropped. In
            // each remaining row the fifth column divided by 100 becomes the easting (12345 gives
            // 123.45) and the last column becomes the northing.
            string path = Encrypted(new[] { "h\tLSE", "0\t0\t0\t0\t100\ts0\to0\t7", "0\t0\t0\t0\t12345\tOK\tNo\t1.5", "0\t0\t0\t0\t20000\tLow\tYes\t2.5" });
            using (Form1 form = Ui.Start())
            {
                DataTable table = form.createRSETable(path);

                Assert.AreEqual(1, form.lsefileVersion);
                Assert.AreEqual(2, table.Rows.Count);
                // Row items come out as easting, northing, then the sixth and seventh columns as
                // text.
                Assert.AreEqual(new object[] { 123.45, 1.5, "OK", "No" }, table.Rows[0].ItemArray);
                Assert.AreEqual(new[] { 123.45, 200 }, Values(form, "eastingValues"));
                Assert.AreEqual(new[] { 1.5, 2.5 }, Values(form, "northingValues"));
                AssertClosed(path);
            }
        }

        [Test]
        public void RseFileInTheOlderLayoutSkipsFifteenDataRows()
        {
            IEnumerable<string> skipped = Enumerable.Range(0, 15).Select(i => "0\t0\t9\t900\tx\ty");
            // With an RSE header the reader drops fifteen rows; in the kept row the fourth column
            // divided by 100 is the easting (5050 gives 50.5) and the third column is the
            // northing.
            string path = Encrypted(new[] { "h\tRSE" }.Concat(skipped).Concat(new[] { "0\t0\t3.5\t5050\tOK\tNo" }));
            using (Form1 form = Ui.Start())
            {
                DataTable table = form.createRSETable(path);

                Assert.AreEqual(0, form.lsefileVersion);
                Assert.AreEqual(new object[] { 50.5, 3.5, "OK", "No" }, table.Rows.Cast<DataRow>().Single().ItemArray);
                Assert.AreEqual(new[] { 50.5 }, Values(form, "eastingValues"));
                Assert.AreEqual(new[] { 3.5 }, Values(form, "northingValues"));
            }
        }

        [Test]
        public void GprFileSkipsItsHeaderLine()
        {
            // Only the header line of this file is dropped, leaving epochs 1, 2 and 3.
            string path = Path.Combine(new Session(0, 0).Gpr("S", 3).Dir, "FO_Files", "S", "grr.json");
            using (Form1 form = Ui.Start())
            {
                DataTable table = form.createGPRTable(path);

                Assert.AreEqual(new[] { 1.0, 2, 3 }, table.Rows.Cast<DataRow>().Select(r => r["Epoch"]));
                AssertClosed(path);
            }
        }

        /// <summary>
        /// Builds a sixteen-column row: the counter comes first and again last, depth 2.5 second,
        /// and the latitude eighth, followed by an empty column; the 8 in the twelfth column is
        /// what the reader maps to SpacingLast.
        /// </summary>
        static string GripRow(int counter, string latitude)
        {
            return string.Join("\t", counter, 2.5, 1, 2, 3, 4, 5, latitude, "", 6, 7, 8, "P", 90, 21, counter);
        }

        [Test]
        public void GripFileSkipsTheHeaderAndRebasesCountersOnTheGprHeaderRow()
        {
            string path = Encrypted(new[] { "Counter\tDepth", GripRow(999, ""), GripRow(1000, ""), GripRow(1050, "") });
            using (Form1 form = Ui.Start())
            {
                // gprHeaderRow is private, so it is set to 1000 by reflection before reading.
                // Epochs are the counter minus this value, so 1000 gives 0 and 1050 gives 50, and
                // the 999 row is not kept.
                typeof(Form1).GetField("gprHeaderRow", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, 1000);
                DataTable table = form.createGRIPTable(path);

                Assert.AreEqual(new[] { 0.0, 50 }, table.Rows.Cast<DataRow>().Select(r => r["Epoch"]));
                Assert.AreEqual(2.5, table.Rows[1]["Depth[ft]"]);
                // An empty latitude becomes DBNull rather than a parse error, while Counter keeps
                // its original text.
                Assert.AreEqual(DBNull.Value, table.Rows[1]["GPSLat"]);
                Assert.AreEqual(8, table.Rows[1]["SpacingLast"]);
                Assert.AreEqual("1050", table.Rows[1]["Counter"]);
                AssertClosed(path);
            }
        }

        [Test]
        public void CoordinatesAreRefusedWhileThePatternsStayHidden()
        {
            // A quoted latitude such as this is refused with ArgumentException both by the parser
            // directly and from inside createGRIPTable.
            Assert.Throws<ArgumentException>(() => Form1.ParseLatLonValue("\"51 30.5 N\""));
            string path = Encrypted(new[] { GripRow(5, "51 30.5 N") });
            using (Form1 form = Ui.Start())
                Assert.Throws<ArgumentException>(() => form.createGRIPTable(path));
            // Checked after the exception, so the reader must close its file on the failing path
            // too.
            AssertClosed(path);
        }
    }
}
