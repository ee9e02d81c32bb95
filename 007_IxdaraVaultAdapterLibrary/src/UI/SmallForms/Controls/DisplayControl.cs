/*
 * Shows a fixed message in a white panel; the write-only DisplayText passes straight to the inner
 * text display, which is drawn opaque and double-buffered.
 */
using System.Windows.Forms;
using Ixdara.Vault.AdapterLibrary.UI.SmallForms;

namespace Ixdara.Vault.AdapterLibrary.UI.SmallForms.Controls
{
	public partial class DisplayControl : UserControl
    {
		public DisplayControl()
		{
			InitializeComponent();

            this.DoubleBuffered = true;
            SetStyle( ControlStyles.Opaque, true );
 		}

        public string DisplayText
        {
            set { textDisplayControl_.DisplayText = value; }
        }
	}
}
