/*
 * Drives ScorecardForm against an in-memory project. Criteria saved through ScorecardFile are
 * scored into the lvScore rows, and the selected row's grading is edited through the form's
 * controls. Closing with unsaved edits prompts once and keeps the form open until btnSave writes
 * the edits back. The expected percentages follow from the five tasks built below.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using selterio.gui.gauge;
using selterio.gui.scorecard;
using selterio.scorecard;
using Xunit;
using MSP = Interop.MSProject;

namespace Tests
{
    public class ScorecardFormTests
    {
        static MSP.Task Task(int percentComplete, bool critical)
        {
            return new MSP.Task { Name = "t", PercentComplete = percentComplete, Critical = critical };
        }

        static string[] Row(ListView lv, int i)
        {
            ListViewItem row = lv.Items[i];
            return new[] { row.Text, row.SubItems[1].Text, row.SubItems[2].Text };
        }

        [Fact]
        public void ScoresEditsAndSavesTheCriteria()
        {
            Ui.RemoveSpa();
            ScorecardFile file = new ScorecardFile();
            file.open(new List<Criteria>());
            file.save(new List<Criteria> {
                new Criteria { Name = "Open work", FilterName = "Incomplete Tasks" },
                new Criteria { Name = "Done", FilterName = "Completed Tasks", Grading = Criteria.GRADING_HIGHER_IS_BETTER, LeftValue = 10, MiddleValue = 50 },
                new Criteria { Name = "Milestones done", FilterName = "Completed Tasks", AllFilterName = "Milestones" } });
            MSP.Project project = new MSP.Project { Name = "p" };
            // Two tasks are incomplete and three complete, and none is a milestone. So Open work
            // gives 2 of 5 = 40%, Done gives 3 of 5 = 60%, and Milestones done has nothing to
            // score.
            project.Tasks.AddRange(new[] { Task(0, true), Task(50, false), Task(100, true), Task(100, false), Task(100, false) });
            ScorecardForm form = new ScorecardForm(new MSP.Application { ActiveProject = project });

            form.score();
            Assert.True(form.Visible);
            ListView lv = Ui.Find<ListView>(form, "lvScore");
            Assert.Equal(new[] { "Open work", "40%", "Yellow" }, Row(lv, 0));
            Assert.Equal(new[] { "Done", "60%", "Green" }, Row(lv, 1));
            Assert.Equal(new[] { "Milestones done", "-", "-" }, Row(lv, 2));

            lv.Items[0].Selected = true;
            // Edits apply to the selected first row, and moving its left value to 50 turns 40%
            // green.
            Ui.Find<ColorBar>(form, "colorBar").LeftVal = 50;
            form.score();
            Assert.Equal("Green", Row(lv, 0)[2]);
            Ui.Find<RadioButton>(form, "rbHigherIsBetter").Checked = true;
            // Dropping the 50% task leaves 1 incomplete of 4 = 25%, which is red once higher is
            // better.
            project.Tasks.RemoveAt(1);
            form.score();
            Assert.Equal(new[] { "Open work", "25%", "Red" }, Row(lv, 0));

            // Unsaved edits make close ask once and keep the form open, and after saving, close
            // asks nothing.
            Assert.Equal(1, Ui.ClosingMessageBoxes(() => form.Close()));
            Assert.True(form.Visible);
            Ui.Find<Button>(form, "btnSave").PerformClick();
            List<Criteria> saved = new List<Criteria>();
            new ScorecardFile().open(saved);
            Assert.Equal(new[] { Criteria.GRADING_HIGHER_IS_BETTER, 50 }, new[] { saved[0].Grading, saved[0].LeftValue });
            Assert.Equal(0, Ui.ClosingMessageBoxes(() => form.Close()));
            Ui.RemoveSpa();
        }
    }
}
