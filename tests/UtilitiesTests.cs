/*
 * Checks the shared library: settings and column-layout files, version comparison, removal of
 * settings folders, the cipher, the common user record and the wave image. Tests that touch files
 * use a TestEnv so that the per-user and common folders start empty. The grid layout test needs a
 * display. The wave test compares raw pixel bytes of successive frames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Utilities;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 共通ライブラリの規則 (JOBS 13)
    /// </summary>
    public class UtilitiesTests
    {
        [Fact]
        public void SettingClass_SerializeAndDeserialize_KeepValues()
        {
            using var env = new TestEnv();
            // The parameterless Deserialize reads the current user's Settings.xml, so that file is
            // written first.
            TestEnv.WriteSettings();
            var file = Path.Combine(env.Temp, "Settings.xml");
            var setting = SettingClass.Deserialize();
            setting.ShowNotify = false;
            setting.Splash.FadeIn = 0.5F;
            setting.Database.Instance = "TestInstance";
            setting.ColumnList.Add(new ColumnClass { Name = "Price", Width = 80 });

            // Serialize returns 1 after writing to the given file.
            Assert.Equal(1, setting.Serialize(file));
            var read = SettingClass.Deserialize(file);

            Assert.False(read.ShowNotify);
            Assert.Equal(0.5F, read.Splash.FadeIn);
            // The instance name set through Database reads back through Instance.
            Assert.Equal("TestInstance", read.Instance);
            Assert.Equal(80, read.ColumnList[0].Width);
        }

        /// <summary>
        /// The parts are compared as numbers, so 10 is greater than 9. An empty version is lower
        /// than any version, and two non-numeric strings compare as equal.
        /// </summary>
        [Theory]
        [InlineData("1.0.0.10", "1.0.0.9", 1)]
        [InlineData("1.2.3.4", "1.2.3.4", 0)]
        [InlineData("1.0.0.0", "2.0.0.0", -1)]
        [InlineData("1.0.0.0", "", 1)]
        [InlineData("", "1.0.0.0", -1)]
        [InlineData("x", "y", 0)]
        public void SettingClass_CheckVersion_ComparesFourParts(string ver1, string ver2, int sign)
        {
            Assert.Equal(sign, Math.Sign(SettingClass.CheckVersion(ver1, ver2)));
        }

        [Fact]
        public void SettingClass_DeleteFile_RemovesProductAndOnlyEmptyCompanyFolder()
        {
            using var env = new TestEnv();
            TestEnv.WriteSettings();

            // 2 means both the product folder and the company folder, which is then empty, were
            // deleted.
            Assert.Equal(2, SettingClass.DeleteFile());
            Assert.False(Directory.Exists(SettingClass.CompDir));

            // 同じ会社の別の製品があるときは会社のフォルダを残す
            TestEnv.WriteSettings();
            var other = Path.Combine(SettingClass.CompDir, "OtherProduct");
            Directory.CreateDirectory(other);

            // With another product in the company folder, only the product folder is deleted, so
            // the count is 1.
            Assert.Equal(1, SettingClass.DeleteFile());
            Assert.False(Directory.Exists(SettingClass.ProdDir));
            Assert.True(Directory.Exists(other));
        }

        [Fact]
        public void CipherClass_RoundTripAndWrongIndex()
        {
            var text = CipherClass.Encrypt("落札 auto", 7);

            Assert.Equal("落札 auto", CipherClass.Decrypt(text, 7));
            // Index 10 is not accepted. Encrypt then returns an empty string, and Decrypt returns
            // its input unchanged.
            Assert.Equal(string.Empty, CipherClass.Encrypt("auto", 10));
            Assert.Equal(text, CipherClass.Decrypt(text, 10));
        }

        [Fact]
        public void ColumnClass_FileRoundTrip()
        {
            using var env = new TestEnv();
            var file = Path.Combine(env.Temp, "ColumnList.xml");
            var list = new List<ColumnClass> { new ColumnClass { Name = "Price", Index = 3, Text = "価格", Format = "N0", Alignment = DataGridViewContentAlignment.MiddleRight } };

            ColumnClass.Serialize(file, list);
            var read = ColumnClass.Deserialize(file);

            // The static ColumnClass.Equals compares the written and the read entries.
            Assert.True(ColumnClass.Equals(list[0], read[0]));
        }

        [Fact]
        [Trait("Display", "Xvfb")]
        public void ColumnClass_SetColumnList_AppliesLayoutToGrid()
        {
            using var grid = new DataGridView();
            // Only Price has an entry in the list, so the Title column must stay as it is.
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Title", HeaderText = "Title" });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Price", HeaderText = "Price" });
            var list = new List<ColumnClass> { new ColumnClass { Name = "Price", Index = 0, Text = "価格", Width = 120, MinWidth = 10, Format = "N0" } };

            ColumnClass.SetColumnList(grid, list);

            // The entry is matched to the grid column whose data property is Price, and its
            // header, width and format are applied to that column.
            var price = grid.Columns[1];
            Assert.Equal("価格", price.HeaderText);
            Assert.Equal(120, price.Width);
            Assert.Equal("N0", price.DefaultCellStyle.Format);
            Assert.Equal("Title", grid.Columns[0].HeaderText);
        }

        [Fact]
        public void CommonClass_CheckUserAndKeyHash()
        {
            using var env = new TestEnv();
            TestEnv.CreateCommonDir();
            // With the common folder present but no record saved, CheckUser returns true.
            Assert.True(CommonClass.CheckUser());

            // The record made with the temp folder as program path holds the current user, and one
            // key hash is added to it.
            var common = new CommonClass(env.Temp);
            common.UserData.KeyHash.Add("hash1");
            common.Serialize();

            // Once the current user is recorded, CheckUser returns false. The HashSet lookup shows
            // that UserClass equality depends only on the user name.
            Assert.False(CommonClass.CheckUser());
            Assert.Contains(new UserClass(Environment.UserName), new HashSet<UserClass> { CommonClass.Deserialize().UserData });
            // A hash already recorded fails CheckKeyHash, and a new hash passes.
            Assert.False(CommonClass.CheckKeyHash("hash1"));
            Assert.True(CommonClass.CheckKeyHash("hash2"));
        }

        [Fact]
        public void WaveSolver_GetImage_ChangesFromFrameToFrame()
        {
            // Each GetImage call moves the wave on by one frame, so two successive calls give
            // different pixels.
            var solver = new WaveSolver();
            var first = GetBytes((Bitmap)solver.GetImage());
            var second = GetBytes((Bitmap)solver.GetImage());

            Assert.NotEqual(first, second);
            // カラーは 32bpp の画像で返る
            Assert.Equal(PixelFormat.Format32bppArgb, solver.GetColorImage().PixelFormat);
        }

        /// <summary>
        /// Copies the locked pixel rows, including the stride padding, so that two frames can be
        /// compared byte by byte.
        /// </summary>
        private static byte[] GetBytes(Bitmap bitmap)
        {
            var rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            var bd = bitmap.LockBits(rect, ImageLockMode.ReadOnly, bitmap.PixelFormat);
            var bytes = new byte[bd.Stride * bitmap.Height];
            Marshal.Copy(bd.Scan0, bytes, 0, bytes.Length);
            bitmap.UnlockBits(bd);
            return bytes;
        }
    }
}
