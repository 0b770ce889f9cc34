namespace AgileTimeTrackingCore;

partial class FormSplash
{
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSplash));
        timer1 = new System.Windows.Forms.Timer(components);
        niMain = new NotifyIcon(components);
        SuspendLayout();
        // 
        // timer1
        // 
        timer1.Enabled = true;
        timer1.Interval = 3000;
        timer1.Tick += timer1_Tick;
        // 
        // niMain
        // 
        niMain.BalloonTipTitle = "Agile Worklog";
        niMain.Icon = (Icon)resources.GetObject("niMain.Icon");
        niMain.Text = "Agile Worklog";
        niMain.Visible = true;
        niMain.BalloonTipClosed += niMain_BalloonTipClosed;
        niMain.MouseClick += niMain_MouseClick;
        // 
        // FormSplash
        // 
        AutoScaleDimensions = new SizeF(8F, 20F);
        AutoScaleMode = AutoScaleMode.Font;
        BackgroundImage = Properties.Resources.splash;
        BackgroundImageLayout = ImageLayout.Stretch;
        ClientSize = new Size(890, 585);
        ControlBox = false;
        DoubleBuffered = true;
        FormBorderStyle = FormBorderStyle.None;
        Margin = new Padding(3, 4, 3, 4);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "FormSplash";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        Load += frmSplash_Load;
        ResumeLayout(false);
    }

    private System.Windows.Forms.Timer timer1;
    public NotifyIcon niMain;
}
