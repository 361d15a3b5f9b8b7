/*
 * Tests CriteriaEdit and ColorBar directly, without the host. The editor test loads one criterion
 * from a list into the editor, along with a ScorecardFile and a bare project's filter names. It
 * then checks that each control writes back into that criterion and marks the file dirty. The
 * ColorBar tests check how loading sets the thresholds and colours the end bands by grading. They
 * also check how the threshold boxes refuse bad or out-of-order text when focus leaves them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using selterio.gui.criteria;
using selterio.gui.gauge;
using selterio.scorecard;
using Xunit;
using MSP = Interop.MSProject;

namespace Tests
{
    public class CriteriaEditTests
    {
        [Fact]
        public void EditsTheLoadedCriterion()
        {
            Criteria crit = new Criteria { Name = "Late", Description = "d", FilterName = "Critical" };
            List<Criteria> list = new List<Criteria> { new Criteria { Name = "Other", FilterName = "Critical" }, crit };
            ScorecardFile file = new ScorecardFile();
            CriteriaEdit edit = new CriteriaEdit();
            // A new Project gives the fixed filter names, which is all the editor needs for its
            // filter links.
            edit.Use(list, file, new MSP.Project().TaskFilterList);
            edit.loadCrit("Late");
            // The criterion is picked by name, so the second entry is loaded rather than "Other".
            Assert.Same(crit, edit.ActiveCrit);
            // The link text names the subset filter and the all-filter, which defaults to "All
            // Tasks".
            Assert.Equal("The number of Critical as a percentage of All Tasks", Ui.Find<LinkLabel>(edit, "linkLabel1").Text);

            int renamed = 0;
            edit.NameChanged += delegate { renamed++; };
            // A name edit takes effect at once: it raises one NameChanged, updates the field and
            // dirties the file, all without updateCrit.
            Ui.Find<TextBox>(edit, "txtCritName").Text = "Very late";
            Assert.Equal(1, renamed);
            Assert.Equal("Very late", crit.Name);
            Assert.True(file.isDirty);

            // The flag is reset between steps so that each assertion checks one control's write.
            file.isDirty = false;
            Ui.Find<RadioButton>(edit, "rbHigherIsBetter").Checked = true;
            Assert.Equal(Criteria.GRADING_HIGHER_IS_BETTER, crit.Grading);
            Assert.True(file.isDirty);
            file.isDirty = false;

            // These two values are asserted only after updateCrit has written them into the
            // criterion.
            Ui.Find<ColorBar>(edit, "colorBar").LeftVal = 10;
            Ui.Find<TextBox>(edit, "txtDesc").Text = "new";
            edit.updateCrit();
            Assert.Equal(10, crit.LeftValue);
            Assert.Equal("new", crit.Description);
            Assert.True(file.isDirty);
        }
    }

    public class ColorBarTests
    {
        /// <summary>
        /// Renders the band off screen and samples the middle of its bottom row.
        /// </summary>
        static Color BottomOf(Control band)
        {
            Bitmap bmp = new Bitmap(band.Width, band.Height);
            band.DrawToBitmap(bmp, new Rectangle(0, 0, band.Width, band.Height));
            return bmp.GetPixel(band.Width / 2, band.Height - 1);
        }

        [Fact]
        public void LoadColoursTheEndBandsByGrading()
        {
            ColorBar bar = new ColorBar { Width = 400 };
            bar.load(new Criteria { LeftValue = 20, MiddleValue = 60 });
            Assert.Equal("20", Ui.Find<TextBox>(bar, "txtLeft").Text);
            Assert.Equal(78, Ui.Find<Panel>(bar, "panel1").Width);
            // Under the default lower-is-better grading, the left band ends green and the right
            // band red. Higher-is-better swaps the two.
            Assert.True(BottomOf(Ui.Find<Panel>(bar, "panel1")).G > 100);
            Assert.True(BottomOf(Ui.Find<Panel>(bar, "panel3")).R > 200);

            bar.load(new Criteria { Grading = Criteria.GRADING_HIGHER_IS_BETTER });
            Assert.True(BottomOf(Ui.Find<Panel>(bar, "panel1")).R > 200);
            Assert.True(BottomOf(Ui.Find<Panel>(bar, "panel3")).G > 100);

            // A null criterion falls back to the thresholds 33 and 66.
            bar.load(null);
            Assert.Equal(new[] { 33, 66 }, new[] { bar.LeftVal, bar.MiddleVal });
        }

        [Fact]
        public void ThresholdsMustBeWholeNumbersInOrder()
        {
            Form form = new Form();
            ColorBar bar = new ColorBar { Width = 400 };
            form.Controls.Add(bar);
            // Focus changes take effect only in a shown form, and moving focus out of a box is
            // what triggers the checks below.
            form.Show();
            bar.load(new Criteria());
            TextBox left = Ui.Find<TextBox>(bar, "txtLeft");
            TextBox middle = Ui.Find<TextBox>(bar, "txtMiddle");

            left.Focus();
            // A non-number, a negative value and a value equal to MiddleValue 75 are each refused,
            // and the box goes back to 25.
            foreach (string bad in new[] { "x", "-1", "75" })
            {
                left.Text = bad;
                Assert.Equal(1, Ui.ClosingMessageBoxes(() => middle.Focus()));
                Assert.Equal("25", left.Text);
            }
            // 40 is below 75, so it is accepted. A middle value of 40 then equals the left value
            // and is refused, while 80 is accepted.
            left.Text = "40";
            Assert.Equal(0, Ui.ClosingMessageBoxes(() => middle.Focus()));
            middle.Text = "40";
            Assert.Equal(1, Ui.ClosingMessageBoxes(() => left.Focus()));
            middle.Text = "80";
            Assert.Equal(0, Ui.ClosingMessageBoxes(() => left.Focus()));
            // Both accepted values now show in the bar's LeftVal and MiddleVal.
            Assert.Equal(new[] { 40, 80 }, new[] { bar.LeftVal, bar.MiddleVal });
            form.Close();
        }
    }
}
