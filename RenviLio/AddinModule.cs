/*
 * Adds a toolbar to Microsoft Project whose Score, Return and Help buttons drive a single
 * scorecard window. Score checks that a project is active, creates the window on the first click,
 * and then rescores it on every click. Return sends the existing window back to its scorecard and
 * is enabled only while that window exists; closing the window clears it and disables Return
 * again. Help opens a help page stored beside the assembly.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;

using AddinExpress.MSO;

using selterio;
using selterio.gui.scorecard;
using System.IO;

namespace RenviLio
{
	/// <summary>
	///   Add-in Express Add-in Module Class
	/// </summary>
	[GuidAttribute("6A37D99C-FF63-442C-AED2-C276BB67C6D7"), ProgId("RenviLio.AddinModule")]
	public class AddinModule : AddinExpress.MSO.ADXAddinModule
	{
        private ADXCommandBar adxCommandBar1;
        private System.Windows.Forms.ImageList imageList1;
        private AddinExpress.MSO.ADXCommandBarButton adxcbSwitch;
        private AddinExpress.MSO.ADXCommandBarButton Help;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private ADXCommandBarButton adxcbScore;
		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		///  Add-in Express Add-in Module Constructor
		/// </summary>
		public AddinModule() : base()
		{
			// An explicit constructor is required for the the add-in to be registered for COM Add-ins
			// This constructor must be public and must not have any parameters

			// This call is required by the Class Designer.
			InitializeComponent();
		}

		#region Add-in Express automatic code
		//Required by Add-in Express - do not modify
        //the following code defines commands and controls for MSProject
		#region Add-in Express automatic code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.adxCommandBar1 = new AddinExpress.MSO.ADXCommandBar(this.components);
            this.adxcbScore = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxcbSwitch = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.Help = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "score.bmp");
            this.imageList1.Images.SetKeyName(1, "switch.bmp");
            this.imageList1.Images.SetKeyName(2, "help.bmp");
            // 
            // adxCommandBar1
            // 
            this.adxCommandBar1.CommandBarName = "RenviLio";
            this.adxCommandBar1.CommandBarTag = "4b5fd6ce-fb95-4e79-9fd1-fa77311234fc";
            this.adxCommandBar1.Controls.Add(this.adxcbScore);
            this.adxCommandBar1.Controls.Add(this.adxcbSwitch);
            this.adxCommandBar1.Controls.Add(this.Help);
            this.adxCommandBar1.Description = "RenviLio Commands";
            this.adxCommandBar1.Position = AddinExpress.MSO.ADXMsoBarPosition.msoBarTop;
            this.adxCommandBar1.SupportedApps = ((AddinExpress.MSO.ADXOfficeHostApp)(32));
            this.adxCommandBar1.UpdateCounter = 20;
            // 
            // adxcbScore
            // 
            this.adxcbScore.Caption = "Score";
            this.adxcbScore.ControlTag = "aa4618df-ec64-416f-9daf-cd4715fd17da";
            this.adxcbScore.Image = 0;
            this.adxcbScore.ImageList = this.imageList1;
            this.adxcbScore.ImageTransparentColor = System.Drawing.Color.Black;
            this.adxcbScore.Style = AddinExpress.MSO.ADXMsoButtonStyle.msoButtonIconAndCaption;
            this.adxcbScore.TooltipText = "Score the current project file";
            this.adxcbScore.UpdateCounter = 16;
            this.adxcbScore.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.adxcbScore_Click);
            // 
            // adxcbSwitch
            // 
            this.adxcbSwitch.Caption = "Return";
            this.adxcbSwitch.ControlTag = "5a9524cd-94a0-4022-9d7c-a5f63144c2ef";
            this.adxcbSwitch.Enabled = false;
            this.adxcbSwitch.Image = 1;
            this.adxcbSwitch.ImageList = this.imageList1;
            this.adxcbSwitch.ImageTransparentColor = System.Drawing.Color.Black;
            this.adxcbSwitch.Style = AddinExpress.MSO.ADXMsoButtonStyle.msoButtonIconAndCaption;
            this.adxcbSwitch.TooltipText = "Return to the project score";
            this.adxcbSwitch.UpdateCounter = 12;
            this.adxcbSwitch.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.adxcbSwitch_Click);
            // 
            // Help
            // 
            this.Help.Caption = "Help";
            this.Help.ControlTag = "396015fe-94fc-412b-94a0-674ae5999be2";
            this.Help.Image = 2;
            this.Help.ImageList = this.imageList1;
            this.Help.ImageTransparentColor = System.Drawing.Color.Black;
            this.Help.Style = AddinExpress.MSO.ADXMsoButtonStyle.msoButtonIconAndCaption;
            this.Help.TooltipText = "How to use RenviLio";
            this.Help.UpdateCounter = 9;
            this.Help.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.Help_Click);
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = "D:\\Belrovel\\SPA\\BelrovelProjectAnalytics\\help\\default.htm";
            // 
            // AddinModule
            // 
            this.AddinName = "RenviLio";
            this.SupportedApps = ((AddinExpress.MSO.ADXOfficeHostApp)(32));
        }

        #endregion


		/// <summary>
		///   Returns the instance of the current host application
		/// </summary>
		public Interop.MSProject._MSProject MSProjectApp
		{
			get
			{
				// The cast uses as, so a host that is not Project yields null rather than
				// throwing.
				return HostApplication as Interop.MSProject._MSProject;
			}
		}

#endregion
		
		/// <summary>
		///   Required by Add-in Express - do not modify
		///   the methods within this region
		/// </summary>
		public override System.ComponentModel.IContainer GetContainer()
		{
			// Creates the container lazily when the designer has not yet done so, so callers
			// always get a non-null container.
			if (components == null)
				components = new System.ComponentModel.Container();
			return components;
		}
		
		/// <summary>
		/// COM registration and unregistration hand the type straight to Add-in Express.
		/// </summary>
		[ComRegisterFunctionAttribute()]
		public static void AddinRegister(System.Type t)
		{
			AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
		}
		
		[ComUnregisterFunctionAttribute()]
		public static void AddinUnregister(System.Type t)
		{
			AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
		}
		
		public override void UninstallControls()
		{
			base.UninstallControls();
		}



        /// <summary>
        /// Null means no scorecard is open, and this field is what Score and Return share.
        /// </summary>
        private ScorecardForm scoreForm; //singleton for scorecard - only 1 project can be viewed at a time


        private void scorecardFormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the field makes the next Score click build a fresh form, and disabling
            // Return keeps it from using a closed one.
            scoreForm = null;
            adxcbSwitch.Enabled = false;
        }

        #region button click
        private bool IsProjectOpen()
        {
            if (MSProjectApp.ActiveProject == null)
            {
                // The toolbar name serves as the message box caption; returning false makes the
                // caller do nothing.
                MessageBox.Show("Please, open the project you wish to score", this.adxCommandBar1.CommandBarName);
                return false;
            }
            return true;
        }
        
        private void adxcbScore_Click(object sender)
        {
            if (!IsProjectOpen()) return;
            //show form or reset it
            if (scoreForm == null)
            {
                scoreForm = new ScorecardForm(MSProjectApp);
                // The close handler is attached before Return is enabled, so closing the form
                // always resets both.
                scoreForm.FormClosed += new FormClosedEventHandler(scorecardFormClosed);
                adxcbSwitch.Enabled = true;
            }
            scoreForm.score();
        }

        private void Help_Click(object sender)
        {
            // CodeBase is a file URI, so its local path is taken; the help page is expected in a
            // "help" folder beside the assembly.
            string localAssemblyPath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            string localPath = System.IO.Path.GetDirectoryName(localAssemblyPath);
            string path = System.IO.Path.Combine(localPath, "help\\default.htm");

            System.Windows.Forms.Help.ShowHelp(null, path);
        }

        private void adxcbSwitch_Click(object sender)
        {
            if (!IsProjectOpen()) return;
            // scoreForm is non-null here because Return is enabled only between the form's
            // creation and its closing.
            scoreForm.switchToScoreCard();
        }

        #endregion

    }
}
