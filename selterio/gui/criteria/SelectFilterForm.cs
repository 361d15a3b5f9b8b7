/*
 * Shows a modal list of the filter names it is given and returns the one the user confirms.
 * SelectFilter refills the list on each call, preselects the current filter and then shows the
 * form. The OK and Cancel buttons set the dialog result that decides what is returned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MSP = Interop.MSProject;

namespace selterio.gui.criteria
{
    /// <summary>
    /// Dialog that lists the host's task filters for CriteriaEdit's filter links.
    /// </summary>
    public class SelectFilterForm : Form
    {
        private ListBox lbFilters;
        private Button btnOK;
        private Button btnCancel;

        public SelectFilterForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the filter chosen with OK, or null on Cancel.
        /// </summary>
        public string SelectFilter(MSP.List filterList, string currFilter)
        {
            lbFilters.Items.Clear();
            foreach (object name in filterList)
                lbFilters.Items.Add(name);
            // A name that is not in the list selects nothing, and OK with nothing selected returns
            // null just as Cancel does.
            lbFilters.SelectedItem = currFilter;
            if (ShowDialog() != DialogResult.OK || lbFilters.SelectedItem == null)
                return null;
            return lbFilters.SelectedItem.ToString();
        }

        private void InitializeComponent()
        {
            this.lbFilters = new ListBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lbFilters
            // 
            this.lbFilters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lbFilters.Location = new Point(12, 12);
            this.lbFilters.Name = "lbFilters";
            this.lbFilters.Size = new Size(260, 199);
            this.lbFilters.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(116, 222);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(197, 222);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // SelectFilterForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(284, 257);
            this.Controls.Add(this.lbFilters);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "SelectFilterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select Filter";
            this.ResumeLayout(false);
        }
    }
}
