/*
 * Splash window that opens the main form after the timer's first tick, then hides. It stays alive
 * to own the tray icon. ShowHint shows balloon tips through that icon, and the flag lets callers
 * skip a hint while an earlier one is still open.
 */
namespace AgileTimeTrackingCore;

public partial class FormSplash : Form
{
    bool m_HintDisplayed;
    private FormMain frm;

    public FormSplash()
    {
        InitializeComponent();
    }

    public void ShowHint(string hint, ToolTipIcon icon = ToolTipIcon.Info, bool ignoreWhenOlderHintsAreNotShowedYet = false)
    {
        // Skipped only when the caller asks and a balloon has not closed yet.
        if (m_HintDisplayed & ignoreWhenOlderHintsAreNotShowedYet) return;

        niMain.ShowBalloonTip(5000, "Notification", hint, icon);
        m_HintDisplayed = true;
    }

    private void label1_Click(object sender, EventArgs e)
    {

    }

    private void frmSplash_Load(object sender, EventArgs e)
    {
    }

    private void timer1_Tick(object sender, EventArgs e)
    {
        // Disabled first, so the main form is created only once.
        timer1.Enabled = false;
        frm = new FormMain();
        frm.SplashForm = this;
        frm.Show();
        Hide();
    }

    private void niMain_MouseDoubleClick(object sender, MouseEventArgs e)
    {

    }

    private void niMain_MouseClick(object sender, MouseEventArgs e)
    {
        // frm stays null until the timer fires, so earlier clicks do nothing.
        frm?.Reactivate();
    }

    private void niMain_BalloonTipClosed(object sender, EventArgs e)
    {
        // Cleared here so the next optional hint can show.
        m_HintDisplayed = false;
    }
}
