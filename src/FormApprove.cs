namespace AgileTimeTrackingCore;

/// <summary>Asks which action to take on a report's row.</summary>
public class FormApprove : FixedDialog
{
    SharedCode.ActionDialogButtons choice = SharedCode.ActionDialogButtons.Cancel;
    readonly FlowLayoutPanel pnlButtons = new() { Dock = DockStyle.Fill, Padding = new Padding(12) };

    public FormApprove() : base("Action", new Size(460, 70))
    {
        StartPosition = FormStartPosition.CenterParent;
        Controls.Add(pnlButtons);
    }

    /// <summary>Shows one button per action and Cancel; returns the button clicked, Cancel when closed otherwise.</summary>
    public SharedCode.ActionDialogButtons ShowApproveDialog(IWin32Window owner, SharedCode.ActionDialogButtons[] buttons)
    {
        foreach (var action in buttons.Append(SharedCode.ActionDialogButtons.Cancel))
        {
            var button = new Button { Text = action.ToString(), Name = "btn" + action, Size = new Size(100, 35) };
            button.Click += (_, _) =>
            {
                choice = action;
                Close();
            };
            if (action == SharedCode.ActionDialogButtons.Cancel) CancelButton = button;
            pnlButtons.Controls.Add(button);
        }

        ShowDialog(owner);
        return choice;
    }
}
