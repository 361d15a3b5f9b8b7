/*
 * Edits one Criteria taken from a shared list. loadCrit finds the criterion by name and fills the
 * name box, description box, link sentence, radio buttons and ColorBar from it. Name and filter
 * edits go into the criterion at once. Threshold and description edits are copied back only when
 * updateCrit runs, which happens on a later load, on a grading switch or when a caller invokes it.
 * Most changes set scorecardFile.isDirty, but filter changes set this control's Dirty flag
 * instead. Use must supply the list, file and filter list first, because the other methods read
 * these fields directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using selterio.scorecard;
using MSP = Interop.MSProject;


namespace selterio.gui.criteria
{
    /// <summary>
    /// Edits the active Criteria in place. Use must be called before loadCrit, which searches
    /// criteriaList.
    /// </summary>
    public class CriteriaEdit : UserControl
    {
        /// <summary>
        /// Holds the caller's list by reference, so addCriteria and removeCriteria change the
        /// caller's list and loadCrit searches that same list.
        /// </summary>
        List<Criteria> criteriaList;
        ScorecardFile scorecardFile;
        /// <summary>
        /// Read only when a link is clicked, as the set of choices handed to the filter selector.
        /// </summary>
        MSP.List filterList;
        /// <summary>
        /// The object being edited, which is null until loadCrit finds a match. Edits are written
        /// straight into it, so the entry in criteriaList changes with them.
        /// </summary>
        Criteria activeCrit;
        /// <summary>
        /// Set only by filter changes; other edits mark scorecardFile.isDirty instead. Nothing in
        /// this control clears it, so a caller resets it through the Dirty setter.
        /// </summary>
        bool dirty;
        public EventArgs e;
        /// <summary>
        /// Created once and reused for every link click; disposed with this control.
        /// </summary>
        SelectFilterForm filterSelector = new SelectFilterForm();

        private System.ComponentModel.IContainer components;
        private Label lblCriteriaName;
        private Label label1;
        private TextBox txtCritName;
        private GroupBox groupBox1;
        private RadioButton rbLowerIsBetter;
        private RadioButton rbHigherIsBetter;
        private TextBox txtDesc;
        private LinkLabel linkLabel1;
        private selterio.gui.gauge.ColorBar colorBar;

        public CriteriaEdit()
        {
            InitializeComponent();
            dirty = false;
        }

        public delegate void NameChangeHandler(CriteriaEdit critEdit, EventArgs e);
        /// <summary>
        /// Raised from the name box's TextChanged after the new name is stored, so handlers already
        /// see it in ActiveCrit.Name.
        /// </summary>
        public event NameChangeHandler NameChanged;

        public void Use(List<Criteria> critList, ScorecardFile scorecardFile, MSP.List filterList)
        {
            criteriaList = critList;
            this.scorecardFile = scorecardFile;
            this.filterList = filterList;
        }

        public bool Dirty
        {
            get { return dirty; }
            set { dirty = value; }
        }

        /// <summary>
        /// Copies the bar's two thresholds and the description box into activeCrit, and does
        /// nothing before a criterion has been loaded.
        /// </summary>
        public void updateCrit()
        {
            if (activeCrit == null)
                return;
            // Marks the file dirty only when the bar or the description differs from the stored
            // values. The |= keeps a flag that is already set.
            scorecardFile.isDirty |= ((activeCrit.LeftValue != colorBar.LeftVal) | (activeCrit.MiddleValue != colorBar.MiddleVal) | (activeCrit.Description != this.txtDesc.Text));
            // The dirty check has to come first, because it compares against the old values that
            // the next three lines overwrite.
            activeCrit.LeftValue = this.colorBar.LeftVal;
            activeCrit.MiddleValue = this.colorBar.MiddleVal;
            activeCrit.Description = txtDesc.Text;
        }

        public void loadCrit(string critName)
        {
            // Writes back the previous criterion's edits before switching. With duplicate names
            // the last match wins. With no match the control hides and activeCrit stays null.
            if (!string.IsNullOrEmpty(critName))
                updateCrit();
            // Cleared before the search so that a failed search leaves no earlier criterion
            // active.
            activeCrit = null;
            foreach (Criteria c in criteriaList)
                if (critName == c.Name)
                    activeCrit = c;
            if (activeCrit == null)
            {
                this.Hide();
                return;
            }
            // activeCrit is set before the name box changes. The TextChanged handler therefore
            // sees equal names and neither renames nor raises NameChanged.
            this.txtCritName.Text = critName;
            this.txtDesc.Text = activeCrit.Description;
            if (activeCrit != null)
                MakeMeasuringLinks();
            // Setting a radio button fires CheckedChanged, and gradingTypeChanged returns early
            // because the grading already matches.
            if (activeCrit == null || activeCrit.Grading == Criteria.GRADING_LOWER_IS_BETTER)
                this.rbLowerIsBetter.Checked = true;
            else if (activeCrit.Grading == Criteria.GRADING_HIGHER_IS_BETTER)
                this.rbHigherIsBetter.Checked = true;
            // The bar is loaded last so that it reads this criterion's grading, thresholds and
            // colours as they stand now.
            this.colorBar.load(activeCrit);
        }

        public bool isRowValid(int row)
        {
            return true;
        }

        private void rbLowerIsBetter_CheckedChanged(object sender, EventArgs e)
        {
            gradingTypeChanged();
        }

        private void rbHigherIsBetter_CheckedChanged(object sender, EventArgs e)
        {
            gradingTypeChanged();
        }

        void gradingTypeChanged()
        {
            // Returns when the checked button already matches the stored grading, so repeated
            // CheckedChanged events change nothing.
            if (this.rbHigherIsBetter.Checked && activeCrit.Grading == Criteria.GRADING_HIGHER_IS_BETTER
                || this.rbLowerIsBetter.Checked && activeCrit.Grading == Criteria.GRADING_LOWER_IS_BETTER)
                return;
            // Saves the bar's current thresholds first, because colorBar.load then reloads them
            // from activeCrit.
            updateCrit();
            if (rbHigherIsBetter.Checked)
                activeCrit.Grading = Criteria.GRADING_HIGHER_IS_BETTER;
            else
                activeCrit.Grading = Criteria.GRADING_LOWER_IS_BETTER;
            scorecardFile.isDirty = true;
            colorBar.load(activeCrit);
        }

        public void addCriteria(Criteria crit)
        {
            // Adds the criterion to the list without loading it; loadCrit must still be called
            // before it can be edited here.
            criteriaList.Add(crit);
            scorecardFile.isDirty = true;
        }

        public void removeCriteria(int pos)
        {
            // Removes by index, and List.RemoveAt throws for an index outside the list. activeCrit
            // is left unchanged even when the removed entry was the one being edited.
            criteriaList.RemoveAt(pos);
            scorecardFile.isDirty = true;
        }

        public Criteria ActiveCrit
        {
            get { return activeCrit; }
        }

        private void txtCritName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Swallows Enter in the single-line name box; other keys go on to this control's
            // KeyPress.
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
        }

        private void txtCritName_TextChanged(object sender, EventArgs e)
        {
            if (activeCrit.Name == txtCritName.Text)
                return;
            // Every keystroke renames activeCrit immediately; there is no separate commit step.
            activeCrit.Name = txtCritName.Text;
            NameChanged(this, e);
            scorecardFile.isDirty = true;
        }

        /// <summary>
        /// Stores the chosen filter in the field that matches the clicked link's type. The label is
        /// then rebuilt so its link ranges fit the new name lengths.
        /// </summary>
        void UpdateMeasuringLinks(string filter, Criteria.FilterType filterType)
        {
            switch (filterType)
            {
                case Criteria.FilterType.Subset:
                    activeCrit.FilterName = filter;
                    break;
                case Criteria.FilterType.All:
                    activeCrit.AllFilterName = filter;
                    break;
            }

            MakeMeasuringLinks();
            // Sets this control's Dirty flag; scorecardFile.isDirty is not changed here.
            dirty = true;
        }

        void MakeMeasuringLinks()
        {
            string sFilter = activeCrit.FilterName;
            string sAll = activeCrit.AllFilterName;
            string sStart = "The number of ";
            string sMiddle = " as a percentage of ";
            linkLabel1.Text = sStart + sFilter + sMiddle + sAll;
            // The old links are cleared because their ranges were worked out from the previous
            // names.
            linkLabel1.Links.Clear();
            // "The number of " has 14 characters and " as a percentage of " has 20. For a filter
            // named "Late", the first link starts at 14 with length 4 and the second starts at 38.
            // Each link's LinkData holds its FilterType for the click handler.
            linkLabel1.Links.Add(sStart.Length, sFilter.Length, Criteria.FilterType.Subset);
            linkLabel1.Links.Add(sStart.Length + sFilter.Length + sMiddle.Length, sAll.Length, Criteria.FilterType.All);
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // LinkData holds the FilterType boxed by MakeMeasuringLinks, so this cast recovers
            // which half of the sentence was clicked.
            Criteria.FilterType type = (Criteria.FilterType)e.Link.LinkData;

            string currFilter = type == Criteria.FilterType.All ? activeCrit.AllFilterName : activeCrit.FilterName;

            string val = filterSelector.SelectFilter(filterList, currFilter);
            // An empty or unchanged selection leaves the criterion as it is.
            if (!string.IsNullOrEmpty(val)
                    && val != currFilter)
                UpdateMeasuringLinks(val, type);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // filterSelector is not added to components, so it needs its own Dispose call.
            if (disposing)
                filterSelector.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the name box, the Grading group (link sentence, radio buttons and ColorBar) and
        /// the multiline description box, and wires up the handlers above. Only the description box
        /// is anchored to the bottom, so it absorbs any extra height.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblCriteriaName = new Label();
            this.label1 = new Label();
            this.txtCritName = new TextBox();
            this.groupBox1 = new GroupBox();
            this.linkLabel1 = new LinkLabel();
            this.rbLowerIsBetter = new RadioButton();
            this.rbHigherIsBetter = new RadioButton();
            this.txtDesc = new TextBox();
            this.colorBar = new selterio.gui.gauge.ColorBar();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCriteriaName
            // 
            this.lblCriteriaName.AutoSize = true;
            this.lblCriteriaName.BackColor = Color.Transparent;
            this.lblCriteriaName.Location = new Point(20, 2);
            this.lblCriteriaName.Name = "lblCriteriaName";
            this.lblCriteriaName.Size = new Size(38, 13);
            this.lblCriteriaName.TabIndex = 1;
            this.lblCriteriaName.Text = "&Name:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(20, 261);
            this.label1.Name = "label1";
            this.label1.Size = new Size(63, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "&Description:";
            // 
            // txtCritName
            // 
            this.txtCritName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtCritName.Location = new Point(20, 20);
            this.txtCritName.MinimumSize = new Size(250, 20);
            this.txtCritName.Name = "txtCritName";
            this.txtCritName.Size = new Size(377, 20);
            this.txtCritName.TabIndex = 2;
            this.txtCritName.KeyPress += new KeyPressEventHandler(this.txtCritName_KeyPress);
            this.txtCritName.TextChanged += new EventHandler(this.txtCritName_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.linkLabel1);
            this.groupBox1.Controls.Add(this.colorBar);
            this.groupBox1.Controls.Add(this.rbLowerIsBetter);
            this.groupBox1.Controls.Add(this.rbHigherIsBetter);
            this.groupBox1.Location = new Point(20, 63);
            this.groupBox1.MinimumSize = new Size(250, 30);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(377, 180);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Grading";
            // 
            // linkLabel1
            // 
            this.linkLabel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.linkLabel1.Location = new Point(16, 16);
            this.linkLabel1.MinimumSize = new Size(200, 0);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(344, 72);
            this.linkLabel1.TabIndex = 4;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Number of <filter name> as percentage of <all tasks> ";
            this.linkLabel1.TextAlign = ContentAlignment.MiddleCenter;
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // rbLowerIsBetter
            // 
            this.rbLowerIsBetter.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.rbLowerIsBetter.AutoSize = true;
            this.rbLowerIsBetter.Location = new Point(20, 91);
            this.rbLowerIsBetter.Name = "rbLowerIsBetter";
            this.rbLowerIsBetter.Size = new Size(94, 17);
            this.rbLowerIsBetter.TabIndex = 70;
            this.rbLowerIsBetter.TabStop = true;
            this.rbLowerIsBetter.Text = "&Lower is better";
            this.rbLowerIsBetter.UseVisualStyleBackColor = true;
            this.rbLowerIsBetter.CheckedChanged += new EventHandler(this.rbLowerIsBetter_CheckedChanged);
            // 
            // rbHigherIsBetter
            // 
            this.rbHigherIsBetter.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.rbHigherIsBetter.AutoSize = true;
            this.rbHigherIsBetter.Location = new Point(262, 91);
            this.rbHigherIsBetter.Name = "rbHigherIsBetter";
            this.rbHigherIsBetter.Size = new Size(96, 17);
            this.rbHigherIsBetter.TabIndex = 0;
            this.rbHigherIsBetter.Text = "&Higher is better";
            this.rbHigherIsBetter.UseVisualStyleBackColor = true;
            this.rbHigherIsBetter.CheckedChanged += new EventHandler(this.rbHigherIsBetter_CheckedChanged);
            // 
            // txtDesc
            // 
            this.txtDesc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtDesc.Location = new Point(20, 279);
            this.txtDesc.MinimumSize = new Size(250, 10);
            this.txtDesc.Multiline = true;
            this.txtDesc.Name = "txtDesc";
            this.txtDesc.Size = new Size(377, 99);
            this.txtDesc.TabIndex = 90;
            // 
            // colorBar
            // 
            this.colorBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.colorBar.Location = new Point(15, 115);
            this.colorBar.Name = "colorBar";
            this.colorBar.Size = new Size(347, 52);
            this.colorBar.TabIndex = 80;
            // 
            // CriteriaEdit
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.txtDesc);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtCritName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblCriteriaName);
            this.Name = "CriteriaEdit";
            this.Size = new Size(418, 378);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
