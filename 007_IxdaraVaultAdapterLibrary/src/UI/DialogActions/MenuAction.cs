using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions;

namespace Ixdara.Vault.AdapterLibrary.UI.DialogActions
{
    /**
     * @brief Dialog action for choosing one option from a list; each option carries a tag.
     **/
    class MenuAction : DialogAction
    {
        private string question_;
        private List<MenuOption> options_ = new List<MenuOption>();
        /// <summary>
        /// Stays null until the user selects an option.
        /// </summary>
        private MenuOption selected_ = null;

        public MenuAction(string question) {
            this.question_ = question;
        }

        /// <summary>
        /// Options are shown in the order they are added. The tag may be of any type, or null.
        /// </summary>
        public void AddMenuOption(string name, object tag) {
            this.options_.Add(new MenuOption(name, tag));
        }

        /// <summary>
        /// The tag of the selected option; default(T) when nothing was selected or the tag is
        /// null. A tag of another type throws InvalidCastException.
        /// </summary>
        public T GetSelectedTag<T>() {
            if (this.selected_ == null || this.selected_.Tag == null)
            {
                return default(T);
            }

            return (T)this.selected_.Tag;
        }

        public override Control CreateControl(bool smallControl) {
            Control control = null;

            if (smallControl)
            {
                SmallForms.Controls.MenuControl smallMenuControl = new SmallForms.Controls.MenuControl(this.question_, this.options_);
                smallMenuControl.OnMenuSelect += this.OnSelect;
                control = smallMenuControl;
            }
            else
            {
                StandardForms.Controls.MenuControl standardMenuControl = new StandardForms.Controls.MenuControl(this.question_, this.options_);
                standardMenuControl.OnMenuSelect += this.OnSelect;
                control = standardMenuControl;
            }

            return control;
        }

        [Obsolete]
        public override Control CreateControl() {
            return this.CreateControl(false);
        }

        private void OnSelect(MenuOption option) {
            this.selected_ = option;
            this.SignalCompletion(ActionResult.Completed);
        }
    }
}
