using System;

namespace selterio.scorecard
{
    /// <summary>
    /// One scorecard criterion: the number of tasks that FilterName shows as a percentage of those
    /// that AllFilterName shows, rated against LeftValue and MiddleValue as ColorBar draws them.
    /// </summary>
    public class Criteria
    {
        public const int GRADING_LOWER_IS_BETTER = 0;
        public const int GRADING_HIGHER_IS_BETTER = 1;

        public enum FilterType { Subset, All }

        public string Name;
        public string Description;
        public string FilterName;
        public string AllFilterName = "All Tasks";
        public int Grading = GRADING_LOWER_IS_BETTER;
        public int LeftValue = 25;
        public int MiddleValue = 75;
    }
}
