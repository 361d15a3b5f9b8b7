// Stand-in for Add-in Express (AddinExpress.MSO), through which Microsoft Project loads the
// add-in; no registry serves it. It holds only the members AddinModule uses. Each command bar
// is a real Windows Forms tool strip, and each of its buttons a tool strip button, that the
// host places in its window through ADXAddinModule.Connect.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public enum ADXMsoBarPosition { msoBarTop = 1 }

    /// <summary>The Office hosts, as flags; Microsoft Project is 32.</summary>
    [Flags]
    public enum ADXOfficeHostApp { }

    public enum ADXMsoButtonStyle { msoButtonIconAndCaption = 3 }

    public delegate void ADXClick_EventHandler(object sender);

    public class ADXAddinModule : Component
    {
        public string AddinName { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        /// <summary>The host's application object, set when the host connects the add-in.</summary>
        public object HostApplication { get; private set; }

        public virtual IContainer GetContainer()
        {
            return null;
        }

        /// <summary>
        /// What the host does on loading the add-in: hands it the application object and shows
        /// the module's command bars in the host window.
        /// </summary>
        public void Connect(object hostApplication, Control hostWindow)
        {
            HostApplication = hostApplication;
            foreach (IComponent component in GetContainer().Components)
                if (component is ADXCommandBar)
                    hostWindow.Controls.Add(((ADXCommandBar)component).ToolStrip);
        }

        /// <summary>Nothing to remove here: the command bars go with the host window.</summary>
        public virtual void UninstallControls()
        {
        }

        /// <summary>COM registration has nothing to do here: the host creates the module itself.</summary>
        public static void ADXRegister(Type t)
        {
        }

        public static void ADXUnregister(Type t)
        {
        }
    }

    public class ADXCommandBar : Component
    {
        public readonly ToolStrip ToolStrip = new ToolStrip();
        public readonly ADXCommandBarControls Controls;

        public ADXCommandBar(IContainer container)
        {
            container.Add(this);
            Controls = new ADXCommandBarControls(ToolStrip);
        }

        public string CommandBarName
        {
            get { return ToolStrip.Text; }
            set { ToolStrip.Text = value; }
        }

        public string CommandBarTag { get; set; }
        public string Description { get; set; }
        public ADXMsoBarPosition Position { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public int UpdateCounter { get; set; }
    }

    public class ADXCommandBarControls : Collection<ADXCommandBarButton>
    {
        readonly ToolStrip toolStrip;

        internal ADXCommandBarControls(ToolStrip toolStrip)
        {
            this.toolStrip = toolStrip;
        }

        protected override void InsertItem(int index, ADXCommandBarButton button)
        {
            base.InsertItem(index, button);
            toolStrip.Items.Insert(index, button.Item);
        }
    }

    public class ADXCommandBarButton : Component
    {
        public readonly ToolStripButton Item = new ToolStripButton();
        int image = -1;
        ImageList imageList;

        public event ADXClick_EventHandler Click;

        public ADXCommandBarButton(IContainer container)
        {
            container.Add(this);
            Item.Click += delegate { if (Click != null) Click(this); };
        }

        public string Caption
        {
            get { return Item.Text; }
            set { Item.Text = value; }
        }

        public string TooltipText
        {
            get { return Item.ToolTipText; }
            set { Item.ToolTipText = value; }
        }

        public bool Enabled
        {
            get { return Item.Enabled; }
            set { Item.Enabled = value; }
        }

        public Color ImageTransparentColor
        {
            get { return Item.ImageTransparentColor; }
            set { Item.ImageTransparentColor = value; }
        }

        /// <summary>An index into ImageList.</summary>
        public int Image
        {
            get { return image; }
            set { image = value; showImage(); }
        }

        public ImageList ImageList
        {
            get { return imageList; }
            set { imageList = value; showImage(); }
        }

        void showImage()
        {
            if (imageList != null && image >= 0 && image < imageList.Images.Count)
                Item.Image = imageList.Images[image];
        }

        public string ControlTag { get; set; }
        public ADXMsoButtonStyle Style { get; set; }
        public int UpdateCounter { get; set; }
    }
}
