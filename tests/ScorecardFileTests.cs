/*
 * Checks how ScorecardFile reads and writes the criteria file at Ui.SpaPath beside the test
 * assembly. Opening without that file gives one sample criterion and leaves the file not open.
 * Saving writes every criterion, and a fresh open reads them back in order with all fields intact.
 * A second test blocks the path with a directory so that save has to report failure.
 */
using System.Collections.Generic;
using System.IO;
using selterio.scorecard;
using Xunit;

namespace Tests
{
    public class ScorecardFileTests
    {
        [Fact]
        public void OpenWithoutFileGivesSampleAndSaveRoundTripsBesideAssembly()
        {
            // Starts with no file, so open has to fall back to the sample criterion.
            Ui.RemoveSpa();
            ScorecardFile file = new ScorecardFile();
            List<Criteria> list = new List<Criteria>();
            Assert.True(file.open(list));
            Assert.False(file.isOpen());
            Criteria sample = Assert.Single(list);
            Assert.Equal("Incomplete Tasks", sample.FilterName);
            Assert.Equal("All Tasks", sample.AllFilterName);

            list.Add(new Criteria { Name = "Late", Description = "d", FilterName = "Critical", AllFilterName = "Incomplete Tasks",
                Grading = Criteria.GRADING_HIGHER_IS_BETTER, LeftValue = 10, MiddleValue = 90 });
            // Save writes both the sample and the added criterion, and 0 signals success.
            Assert.Equal(0, file.save(list));
            Assert.True(File.Exists(Ui.SpaPath));

            List<Criteria> read = new List<Criteria>();
            ScorecardFile again = new ScorecardFile();
            again.open(read);
            Assert.True(again.isOpen());
            Assert.Equal(2, read.Count);
            Assert.Equal(sample.Name, read[0].Name);
            Criteria late = read[1];
            Assert.Equal(new object[] { "Late", "d", "Critical", "Incomplete Tasks", Criteria.GRADING_HIGHER_IS_BETTER, 10, 90 },
                new object[] { late.Name, late.Description, late.FilterName, late.AllFilterName, late.Grading, late.LeftValue, late.MiddleValue });
            Ui.RemoveSpa();
        }

        [Fact]
        public void SaveReturnsMinusOneWhenTheFileCannotBeCreated()
        {
            Ui.RemoveSpa();
            // A directory at the file's path makes creating the file fail, which save reports as
            // -1.
            Directory.CreateDirectory(Ui.SpaPath);
            ScorecardFile file = new ScorecardFile();
            List<Criteria> list = new List<Criteria>();
            file.open(list);
            Assert.Equal(-1, file.save(list));
            Ui.RemoveSpa();
        }
    }
}
