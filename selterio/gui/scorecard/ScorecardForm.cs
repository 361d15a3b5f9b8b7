/*
 * Shows one row per criterion, scores the host's active project against each, and edits the
 * selected criterion in an embedded CriteriaEdit. The constructor fills criteriaList through
 * ScorecardFile.open and adds the rows afterwards, so a row's index is its criterion's index.
 * Scoring, selection, rename and remove all depend on that match. score() first writes the
 * editor's pending edits back. It then counts tasks through the host's filter, select-all and
 * selection calls and fills in each row's percentage and rating. Saving and closing also flush the
 * editor first, and they clear its dirty flag only after a successful write.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using selterio.gui.criteria;
using selterio.scorecard;
using MSP = Interop.MSProject;

namespace selterio.gui.scorecard
{
    /// <summary>
    /// Scores the host's active project against the criteria, one row per criterion, and holds
    /// the criteria editor for the selected row. Rows stay in the order of criteriaList.
    /// </summary>
    public class ScorecardForm : Form
    {
        /// <summary>
        /// score() and countTasks reach the active project, its filters and the task selection
        /// through this host object.
        /// </summary>
        MSP._MSProject msProject;
        /// <summary>
        /// Must stay in the same order as lvScore's rows, because rows are mapped to criteria by
        /// index.
        /// </summary>
        List<Criteria> criteriaList = new List<Criteria>();
        ScorecardFile scorecardFile = new ScorecardFile();

        private ListView lvScore;
        private ColumnHeader colName;
        private ColumnHeader colPercent;
        private ColumnHeader colRating;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnSave;
        private CriteriaEdit critEdit;

        public ScorecardForm(MSP._MSProject msProject)
        {
            InitializeComponent();
            this.msProject = msProject;
            // open fills the list in place, and the rows are added only after that.
            scorecardFile.open(criteriaList);
            foreach (Criteria c in criteriaList)
                addRow(c);
        }

        void addRow(Criteria c)
        {
            lvScore.Items.Add(new ListViewItem(new string[] { c.Name, "", "" }));
        }

        /// <summary>
        /// Scores the active project as it is now, with the criteria as edited, then shows the
        /// window in front.
        /// </summary>
        public void score()
        {
            MSP.Project project = msProject.ActiveProject;
            Text = "Scorecard - " + project.Name;
            // Writes unsaved editor fields into the active criterion so that this scoring uses
            // them.
            critEdit.updateCrit();
            critEdit.Use(criteriaList, scorecardFile, project.TaskFilterList);
            foreach (ListViewItem row in lvScore.Items)
            {
                Criteria c = criteriaList[row.Index];
                // Each count applies a filter to the host's view, so the view is left filtered by
                // the last AllFilterName. When all is 0, the division gives NaN or Infinity, and
                // the next lines show "-" instead. For example, 3 of 5 tasks gives 60, shown as
                // "60%", and 2 of 3 gives "66.7%".
                int subset = countTasks(c.FilterName);
                int all = countTasks(c.AllFilterName);
                double percent = subset * 100.0 / all;
                // An all-filter that shows no task gives no percentage.
                row.SubItems[1].Text = all == 0 ? "-" : percent.ToString("0.#") + "%";
                row.SubItems[2].Text = all == 0 ? "-" : rating(c, percent);
            }
            switchToScoreCard();
        }

        /// <summary>
        /// Counts the tasks the filter shows, as the host does it: apply, select all, count.
        /// </summary>
        int countTasks(string filterName)
        {
            // Applying the filter and then selecting all leaves exactly the shown tasks in
            // ActiveSelection. A null Tasks counts as 0.
            msProject.FilterApply(filterName);
            msProject.SelectAll();
            MSP.Tasks tasks = msProject.ActiveSelection.Tasks;
            return tasks == null ? 0 : tasks.Count;
        }

        /// <summary>
        /// Follows ColorBar's bands: left below LeftValue, right from MiddleValue up, middle
        /// between. The left band is green when lower is better, red when higher is better.
        /// </summary>
        static string rating(Criteria c, double percent)
        {
            // With LeftValue 25 and MiddleValue 75 under lower-is-better, 10 rates Green, 60 rates
            // Yellow and 75 rates Red. A value equal to LeftValue falls in the middle band. Any
            // Grading other than 0 is treated as higher-is-better.
            bool lowerIsBetter = c.Grading == Criteria.GRADING_LOWER_IS_BETTER;
            if (percent < c.LeftValue)
                return lowerIsBetter ? "Green" : "Red";
            if (percent >= c.MiddleValue)
                return lowerIsBetter ? "Red" : "Green";
            return "Yellow";
        }

        public void switchToScoreCard()
        {
            Show();
            // A minimized window is restored so that Activate brings it visibly to the front.
            if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;
            Activate();
        }

        private void lvScore_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Deselecting also raises this event; the editor then keeps the criterion it last
            // showed.
            if (lvScore.SelectedIndices.Count == 0)
                return;
            critEdit.loadCrit(criteriaList[lvScore.SelectedIndices[0]].Name);
            critEdit.Show();
        }

        private void critEdit_NameChanged(CriteriaEdit critEdit, EventArgs e)
        {
            // IndexOf gives the row, because rows and criteria are kept at the same positions.
            lvScore.Items[criteriaList.IndexOf(critEdit.ActiveCrit)].Text = critEdit.ActiveCrit.Name;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            Criteria c = new Criteria();
            c.Name = "New criteria";
            c.Description = "";
            // A new criterion starts counting through its all-filter, "All Tasks", so it scores
            // 100% until a subset filter is chosen.
            c.FilterName = c.AllFilterName;
            critEdit.addCriteria(c);
            addRow(c);
            // Selecting the new last row loads it into the editor through
            // lvScore_SelectedIndexChanged.
            lvScore.Items[lvScore.Items.Count - 1].Selected = true;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (lvScore.SelectedIndices.Count == 0)
                return;
            int index = lvScore.SelectedIndices[0];
            // The same index is removed from the editor and from the rows, which keeps them
            // aligned. The editor is hidden because no row is selected any more.
            critEdit.removeCriteria(index);
            lvScore.Items.RemoveAt(index);
            critEdit.Hide();
        }

        /// <summary>
        /// Returns false, after telling the user, when the file could not be written.
        /// </summary>
        bool save()
        {
            critEdit.updateCrit();
            // A nonzero result from ScorecardFile.save means failure. Dirty stays set in that
            // case, so closing still asks to save.
            if (scorecardFile.save(criteriaList) != 0)
            {
                MessageBox.Show("The criteria could not be saved.", Text);
                return false;
            }
            critEdit.Dirty = false;
            return true;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            save();
        }

        private void ScorecardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Flushes the editor first, so that edits not yet written count toward the dirty
            // checks.
            critEdit.updateCrit();
            if (!scorecardFile.isDirty && !critEdit.Dirty)
                return;
            DialogResult answer = MessageBox.Show("Save the changes to the criteria?", Text, MessageBoxButtons.YesNoCancel);
            // Cancel keeps the form open, and so does Yes when the save fails; No closes without
            // saving. The && binds tighter than ||.
            e.Cancel = answer == DialogResult.Cancel || answer == DialogResult.Yes && !save();
        }

        /// <summary>
        /// lvScore allows only one selected row, so SelectedIndices[0] is the whole selection. The
        /// editor starts hidden until a row is selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.lvScore = new ListView();
            this.colName = new ColumnHeader();
            this.colPercent = new ColumnHeader();
            this.colRating = new ColumnHeader();
            this.btnAdd = new Button();
            this.btnRemove = new Button();
            this.btnSave = new Button();
            this.critEdit = new CriteriaEdit();
            this.SuspendLayout();
            // 
            // lvScore
            // 
            this.lvScore.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvScore.Columns.AddRange(new ColumnHeader[] { this.colName, this.colPercent, this.colRating });
            this.lvScore.FullRowSelect = true;
            this.lvScore.HideSelection = false;
            this.lvScore.Location = new Point(12, 12);
            this.lvScore.MultiSelect = false;
            this.lvScore.Name = "lvScore";
            this.lvScore.Size = new Size(330, 349);
            this.lvScore.TabIndex = 0;
            this.lvScore.View = View.Details;
            this.lvScore.SelectedIndexChanged += new EventHandler(this.lvScore_SelectedIndexChanged);
            // 
            // colName
            // 
            this.colName.Text = "Criteria";
            this.colName.Width = 170;
            // 
            // colPercent
            // 
            this.colPercent.Text = "Score";
            this.colPercent.Width = 70;
            // 
            // colRating
            // 
            this.colRating.Text = "Rating";
            this.colRating.Width = 70;
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnAdd.Location = new Point(12, 367);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(75, 23);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "&Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnRemove.Location = new Point(93, 367);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new Size(75, 23);
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnSave.Location = new Point(174, 367);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "&Save";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // critEdit
            // 
            this.critEdit.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.critEdit.Location = new Point(350, 12);
            this.critEdit.Name = "critEdit";
            this.critEdit.Size = new Size(418, 378);
            this.critEdit.TabIndex = 4;
            this.critEdit.Visible = false;
            this.critEdit.NameChanged += new CriteriaEdit.NameChangeHandler(this.critEdit_NameChanged);
            // 
            // ScorecardForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(780, 402);
            this.Controls.Add(this.lvScore);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.critEdit);
            this.MinimumSize = new Size(700, 400);
            this.Name = "ScorecardForm";
            this.Text = "Scorecard";
            this.FormClosing += new FormClosingEventHandler(this.ScorecardForm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
