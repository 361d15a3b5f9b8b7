/*
 * Drives the add-in end to end through MSProjectHost. Each test gets a host window opened on
 * sample.xml, whose tool strip holds the add-in's buttons. The tests click those buttons by
 * caption and check the scorecard forms that result. Dispose closes every open ScorecardForm and
 * the host window, so no form carries over into the next test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using selterio.gui.scorecard;
using Xunit;

namespace Tests
{
    public class AddinTests : IDisposable
    {
        readonly Form window;

        public AddinTests()
        {
            Ui.RemoveSpa();
            window = MSProjectHost.Program.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.xml"));
            window.Show();
        }

        public void Dispose()
        {
            // ToList copies the forms first, because closing one changes OpenForms while the loop
            // runs.
            foreach (Form form in Application.OpenForms.OfType<ScorecardForm>().ToList())
                form.Close();
            window.Close();
        }

        ToolStripItem Button(string caption)
        {
            // Single fails unless the window holds exactly one tool strip containing exactly one
            // item with that caption.
            return window.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(i => i.Text == caption);
        }

        static ScorecardForm Scorecard()
        {
            // Fails the test when no scorecard is open, or when more than one is.
            return Application.OpenForms.OfType<ScorecardForm>().Single();
        }

        [Fact]
        public void ScoreScoresTheProjectAndEnablesReturn()
        {
            // The host titles its window with the project file's name.
            Assert.Equal("sample.xml", window.Text);
            Assert.False(Button("Return").Enabled);
            Button("Score").PerformClick();
            ListViewItem row = Ui.Find<ListView>(Scorecard(), "lvScore").Items[0];
            // 60% lies between the default thresholds 25 and 75, so it rates Yellow.
            Assert.Equal(new[] { "60%", "Yellow" }, new[] { row.SubItems[1].Text, row.SubItems[2].Text });
            Assert.True(Scorecard().Visible);
            Assert.True(Button("Return").Enabled);
        }

        [Fact]
        public void ScoreWithoutAProjectOnlyWarns()
        {
            // A second host with no project. Its window is never shown, and Dispose does not close
            // it.
            Form empty = MSProjectHost.Program.Start(null);
            ToolStripItem score = empty.Controls.OfType<ToolStrip>().Single().Items[0];
            Assert.Equal(1, Ui.ClosingMessageBoxes(() => score.PerformClick()));
            Assert.Empty(Application.OpenForms.OfType<ScorecardForm>());
        }

        [Fact]
        public void ClosingTheScorecardDisablesReturnAndScoreBuildsANewOne()
        {
            Button("Score").PerformClick();
            ScorecardForm first = Scorecard();
            first.Close();
            Assert.False(Button("Return").Enabled);
            Button("Score").PerformClick();
            // A closed scorecard is not reused; Score must create a new form.
            Assert.NotSame(first, Scorecard());
            Assert.True(Button("Return").Enabled);
        }

        [Fact]
        public void ReturnShowsTheHiddenScorecard()
        {
            Button("Score").PerformClick();
            // A hidden form stays in OpenForms, so Return has one to show again.
            Scorecard().Hide();
            Button("Return").PerformClick();
            Assert.True(Scorecard().Visible);
        }

        [Fact]
        public void HelpOpensThePageBesideTheAddin()
        {
            // A help viewer that writes down the page it is asked to show.
            string viewer = Path.Combine(Path.GetTempPath(), "helpviewer-test");
            // Removes any earlier result so the wait below sees only this click's page.
            File.Delete(viewer + ".arg");
            // The script writes its argument to a temporary file and then renames it, so the .arg
            // file appears only when it is complete.
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > \"$0.tmp\" && mv \"$0.tmp\" \"$0.arg\"\n");
            Process.Start("chmod", "+x " + viewer).WaitForExit();
            // Help is expected to hand the full path of its page to this viewer.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            Button("Help").PerformClick();
            // Polls up to 100 times at 50 ms, about five seconds, because the viewer runs as a
            // separate process.
            for (int i = 0; i < 100 && !File.Exists(viewer + ".arg"); i++)
                Thread.Sleep(50);
            string page = File.ReadAllText(viewer + ".arg").Trim();
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help", "default.htm"), page);
        }
    }
}
