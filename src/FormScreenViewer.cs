/*
 * Lists a task's screenshots as numbered entries and opens the selected one through
 * SharedCode.ShowScreen, passing a 1-based index, the task and Id.
 */
using Serilog;


namespace AgileTimeTrackingCore
{
    public partial class FormScreenViewer : Form
    {
        /// <summary>
        /// Null when the parameterless constructor is used; Load then adds no entries.
        /// </summary>
        Shared.Task mTask;

        public FormScreenViewer(Shared.Task task) : this() { mTask = task; }
        public FormScreenViewer() {  InitializeComponent(); }
        public long? Id { get; set; }

        //-------------------------------------------------------------------------------------------------------------------------------

        private void lstScreens_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = lstScreens.SelectedIndex > -1;
        }

        private void FormScreenViewer_Load(object sender, EventArgs e)
        {
            if (mTask == null) { return; }
            
            // NumberOfImages 3 gives "Screenshot 1" to "Screenshot 3".
            for (int i = 0; i < mTask.NumberOfImages; i++)
            {
                lstScreens.Items.Add("Screenshot " + (i + 1).ToString());
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Errors are only logged, not shown to the user.
                SharedCode.ShowScreen(lstScreens.SelectedIndex + 1, mTask, Id);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        }

        private void lstScreens_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (lstScreens.SelectedItem != null)
            {
                // Double-click goes through the View button's handler.
                btnOK.PerformClick();
            }
        }
    }
}
