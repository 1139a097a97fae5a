using System;
using System.Windows.Forms;

namespace cyviRix.Prm.Client.UI.BaseControls
{
    /// <summary>
    /// Base of the client's user controls (missing product class, written from its callers): loads its data when the
    /// control loads, and knows the PrmForm it belongs to.
    /// </summary>
    public class PrmDOUserControl : UserControl
    {
        private PrmForm _parentForm;

        /// <summary>
        /// The form set for this control, else the PrmForm that contains it.
        /// </summary>
        public new PrmForm ParentForm
        {
            get { return _parentForm ?? base.ParentForm as PrmForm; }
            set { _parentForm = value; }
        }

        public virtual void LoadData()
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadData();
        }
    }
}
