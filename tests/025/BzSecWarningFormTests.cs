using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Melvato.Common;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Tests
{
    /// <summary>
    /// The warning window (run under xvfb-run -a): nScale 2 or 3 widens it to 300 or 350 and scales the
    /// warning picture, centred, with the message below it; other values keep the designer width.
    /// </summary>
    public class BzSecWarningFormTests
    {
        public BzSecWarningFormTests()
        {
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.MinimumFunction, null);
        }

        private static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void ScaleWidensTheWindowAndCentresTheScaledPicture()
        {
            int pictureWidth, designerWidth;
            using (var plain = new BzSecWarningForm(1))
            {
                pictureWidth = Find(plain, "pictNG").Width;
                designerWidth = plain.Width;
            }

            foreach (var scale in new[] { 2, 3 })
            {
                using (var form = new BzSecWarningForm(scale))
                {
                    Control picture = Find(form, "pictNG");
                    Control message = Find(form, "labelMessage");
                    Assert.Equal(scale == 2 ? 300 : 350, form.Width);
                    Assert.Equal(pictureWidth * scale, picture.Width);
                    Assert.Equal((form.Width - picture.Width) / 2, picture.Left);
                    Assert.Equal(picture.Bottom + 10, message.Top);
                }
            }
            using (var form = new BzSecWarningForm(4))
            {
                Assert.Equal(designerWidth, form.Width);
            }
        }

        [Fact]
        public void WindowLeavesTenPixelsBelowTheMessage()
        {
            foreach (var scale in new[] { 1, 2, 3 })
            {
                using (var form = new BzSecWarningForm(scale))
                {
                    Assert.Equal(Find(form, "labelMessage").Bottom + 10, form.ClientSize.Height);
                }
            }
        }

        [Fact]
        public void WarningPictureIsThePolicysImageOfTheNgResult()
        {
            // The policy names RESULT_NG.ico (Images for Japanese, Images\en for the rest). Its white placeholder is made red
            // (32x32 BGRA pixels after the 6-byte icon header, 16-byte entry and 40-byte bitmap header): the picture is red.
            string images = Path.Combine(NcEnvironment.ProgramDirectoryPathName, "Images");
            string[] files = { Path.Combine(images, "RESULT_NG.ico"), Path.Combine(images, "en", "RESULT_NG.ico") };
            byte[] blank = File.ReadAllBytes(files[0]);
            byte[] red = (byte[])blank.Clone();
            for (int i = 6 + 16 + 40; i < 6 + 16 + 40 + 32 * 32 * 4; i += 4)
            {
                red[i] = red[i + 1] = 0;
            }
            try
            {
                foreach (string file in files) File.WriteAllBytes(file, red);
                using (var form = new BzSecWarningForm(1))
                {
                    form.Show();
                    Assert.Equal(Color.Red.ToArgb(), ((Bitmap)((PictureBox)Find(form, "pictNG")).Image).GetPixel(0, 0).ToArgb());
                    form.Hide();
                }
            }
            finally
            {
                foreach (string file in files) File.WriteAllBytes(file, blank);
            }
        }
    }
}
