/*
 * Shows a question above ten numbered option buttons and reports the chosen MenuOption through
 * OnMenuSelect, paging through the list when it holds more than ten options. The constructor
 * gathers the designer's buttons and digit labels into two parallel lists, tags each button with
 * its slot number, and shows the first page. Button clicks and digit key releases both end in
 * SelectOption. SelectOption either calls Configure to show another page or disables the control
 * and raises the event. Configure stores firstOptionIndex_ and nextPageIndex_, and SelectOption
 * reads them to turn a slot number into an option or a page change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Ixdara.Common.Controls;
using Ixdara.Vault.AdapterLibrary.UI.CommonForms;
using static Ixdara.Vault.AdapterLibrary.UI.CommonForms.Definitions;

namespace Ixdara.Vault.AdapterLibrary.UI.StandardForms.Controls
{
    /// <inheritdoc cref="UserControl"/>
    /// <summary>
    /// User control for a menu of choices
    /// </summary>
    public class MenuControl : UserControl, IKeyPressHandler
    {
        /// <summary>
        /// Event for when an option was selected
        /// </summary>
        public event MenuSelectHandler OnMenuSelect;

        //List of all the default menu option buttons
        private readonly List<Glass.GlassButton> buttons_ = new List<Glass.GlassButton>();
        //List of all the labels for displaying numerical option
        private readonly List<Label> labels_ = new List<Label>();

        //The set of menu options this control is displaying
        private readonly List<MenuOption> options_;
        //The index of the top level option
        private int firstOptionIndex_ = 0;
        //The index of the next page of options
        private int nextPageIndex_ = -1;

        /// <summary>
        /// Constructor. Designed for the Designer Only
        /// </summary>
        public MenuControl()
            : this("Uninitialised", new List<MenuOption>())
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="question">The question to display above the menu</param>
        /// <param name="options">The set of options to allow</param>
        public MenuControl(string question, List<MenuOption> options)
        {
            // Must run first: every button, label and the text display field is null until the
            // designer code creates them.
            InitializeComponent();

            DoubleBuffered = true;
            // With Opaque set, the control skips painting its own background, and double buffering
            // draws the rest off screen to reduce flicker.
            SetStyle(ControlStyles.Opaque, true);

            // Only the list reference is kept, so the caller's list is read again each time
            // Configure or SelectOption runs.
            options_ = options;
            textDisplayControl_.DisplayText = question;

            // List position is the slot number: slot i is the button for digit i+1, and slot 9 is
            // the one reached by the 0 key. The tag loop and the parallel labels list rely on this
            // order.
            buttons_.Add(option1Btn_);
            buttons_.Add(option2Btn_);
            buttons_.Add(option3Btn_);
            buttons_.Add(option4Btn_);
            buttons_.Add(option5Btn_);
            buttons_.Add(option6Btn_);
            buttons_.Add(option7Btn_);
            buttons_.Add(option8Btn_);
            buttons_.Add(option9Btn_);
            buttons_.Add(option10Btn_);

            // Must stay parallel to buttons_, because EnableOption and DisableOption show or hide
            // the button and the label at the same index together.
            labels_.Add(option1Label_);
            labels_.Add(option2Label_);
            labels_.Add(option3Label_);
            labels_.Add(option4Label_);
            labels_.Add(option5Label_);
            labels_.Add(option6Label_);
            labels_.Add(option7Label_);
            labels_.Add(option8Label_);
            labels_.Add(option9Label_);
            labels_.Add(option10Label_);

        //Fill in the tags to specify which option is associated with the button
            for (int i = 0; i < 10; i++)
                buttons_[i].Tag = i;

        //Configure the screen to the first 10 options available
            Configure(0);

        //Focus onto the last option to correctly focus on the 0 button
            option10Btn_.Focus();
        }

        /// <summary>
        /// The question displayed above the menu
        /// </summary>
        public string QuestionText
        {
            // Passes straight through to the text display, so changing it later replaces the
            // question without touching the options.
            get { return textDisplayControl_.DisplayText; }
            set { textDisplayControl_.DisplayText = value; }
        }

        /// <inheritdoc cref="IKeyPressHandler.ProcessKeyUp"/>
        /// <summary>
        /// Handles a numeric key being pressed to speed up the option selection
        /// <seealso cref="IKeyPressHandler.ProcessKeyUp"/>
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">The key being released</param>
        /// <returns>Whether a numeric key was entered and acted on</returns>
        public bool ProcessKeyUp(object sender, KeyEventArgs e)
        {
            // Stays false for non-digit keys, hidden slots or a disabled control, so the caller
            // can route the key elsewhere.
            bool handled = false;

        //Check for the key being a number key
            if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9)
            {
            //Convert into a usable number
                int key = e.KeyCode - Keys.D0;

            //Number zero actually relates to the final (10th) option
                if (key == 0)
                    key = 10;

            //Only accept it if the option is actually available and no choice has disabled the control
                if (Enabled && buttons_[key - 1].Visible)
                {
                    // For example, with firstOptionIndex_ 9 and key 3 pressed, slot 2 is chosen,
                    // which is options_[11] unless slot 9 is acting as a paging button.
                    SelectOption(key - 1);
                    handled = true;
                }
            }

            return handled;
        }

        /// <summary>
        /// Called when an option button is pressed
        /// </summary>
        /// <param name="sender">The button that was pressed</param>
        /// <param name="e">Ignored</param>
        private void Option_Click(object sender, EventArgs e)
        {
        //Cast to a control to grab the tag which indicates the option selected
            Control btn = sender as Control;
            // Tag holds the boxed slot number set in the constructor, so the unboxing cast gives
            // the slot directly.
            if (btn != null)
                SelectOption((int) btn.Tag);
        }

        /// <summary>
        /// Configures the 10 options on screen onto the list of 10 available on screen
        /// </summary>
        /// <param name="index">The first valid option from the list of options</param>
        private void Configure(int index)
        {
            // Changing text and visibility of up to ten buttons and labels would otherwise trigger
            // a layout pass for each change.
            SuspendLayout();

            // The finally block makes ResumeLayout run even if setting a font or text throws, so
            // layout is not left suspended.
            try
            {
                // Number of slots given to real options on this page: all ten when the list fits,
                // nine when slot 9 is needed for paging.
                int count = 10;
                // Resetting to -1 marks "no paging" for SelectOption, and the paging branch below
                // is the only place that sets it to 0 or more.
                nextPageIndex_ = -1;
                firstOptionIndex_ = index;

                //If the number of options cannot fit onto the screen set the display mode
                if (options_.Count > count)
                {
                    //First page needs an extra button for paging
                    count = 9;

                    //Italic to make it clear this isn't a true option; the replaced font is disposed
                    if (buttons_[9].Font.Style != FontStyle.Italic)
                    {
                        // Replaces the old font instead of changing its style, because Font
                        // objects are immutable. The old one is disposed after the new one is in
                        // place.
                        Font replaced = buttons_[9].Font;
                        buttons_[9].Font = new Font(replaced, FontStyle.Italic);
                        replaced.Dispose();
                    }

                    //Determine what kind of paging option to show now, previous or next
                    if (firstOptionIndex_ + count >= options_.Count)
                    {
                        //Set up the button as a paging for returning to the first page
                        EnableOption(9, "Back to Start...");
                        // With 25 options, the page starting at 18 shows options 18 to 24, hides
                        // slots 7 and 8, and makes slot 9 return to index 0.
                        nextPageIndex_ = 0;
                    }
                    else
                    {
                        //Set up the button as the next page paging
                        EnableOption(9, "More Options...");
                        // With 25 options, page 0 gives next 9 and page 9 gives next 18, so each
                        // page advances by nine.
                        nextPageIndex_ = firstOptionIndex_ + count;
                    }
                }

            //Configure each button appropriately
                for (int i = 0; i < count; i++)
                {
                    //Compute the actual index into the complete list of options
                    int idx = firstOptionIndex_ + i;

                    //Restore the fonts as these might have just changed; the replaced font is disposed
                    if (buttons_[i].Font.Style != FontStyle.Regular)
                    {
                        // When the list fits on one page, this also resets slot 9 from italic left
                        // over by paging, because the loop then covers all ten slots.
                        Font replaced = buttons_[i].Font;
                        buttons_[i].Font = new Font(replaced, FontStyle.Regular);
                        replaced.Dispose();
                    }

                    //Show the button if the index works, if there isn't an option this slot gets disabled.
                    if (idx < options_.Count)
                        EnableOption(i, options_[idx].Name);
                    else
                        DisableOption(i);
                }
            }
            finally
            {
                // Paired with the SuspendLayout at the start of Configure.
                ResumeLayout();
            }
        }

        /// <summary>
        /// Displays and enables an option button on the screen
        /// </summary>
        /// <param name="index">The index of the button</param>
        /// <param name="text">The display text for the button</param>
        private void EnableOption(int index, string text)
        {
            // Text is set before Visible so the button first appears with its new caption.
            buttons_[index].Text = text;
            buttons_[index].Visible = true;
            labels_[index].Visible = true;
        }

        /// <summary>
        /// Hides and disables an option button
        /// </summary>
        /// <param name="index">The index of the button</param>
        private void DisableOption(int index)
        {
            // Hidden slots are also rejected by ProcessKeyUp, which checks Visible before
            // selecting.
            buttons_[index].Visible = false;
            labels_[index].Visible = false;
        }

        /// <summary>
        /// Selects the option related to the index provided.
        /// May perform a paging action if the button relates to the next/previous page
        /// </summary>
        /// <param name="index">The index of the option to select</param>
        private void SelectOption(int index)
        {
        //Check for the next/previous page option
            if (index == 9)
            {
            //If it's a paging button, change the configuration
                if (nextPageIndex_ >= 0)
                    Configure(nextPageIndex_);
                else
                {
                //No paging in use, so this is a normal choice; raise the selection event
                    Enabled = false;
                    // nextPageIndex_ is below zero only when the list fits on one page, so
                    // firstOptionIndex_ is 0 and this raises the event with the tenth option.
                    OnMenuSelect(options_[firstOptionIndex_ + index]);
                }
            }
            else
            {
            //A normal choice selected, raise the event
                Enabled = false;
                // Disabling before raising the event stops a second click or key press from
                // choosing again while the handler runs. ProcessKeyUp also checks Enabled.
                OnMenuSelect(options_[firstOptionIndex_ + index]);
            }
        }



        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container holds the image list, so disposing it releases the image
            // list too.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The panel holds the question display and all twenty option controls, and it sets the
        /// control's size through AutoSize.
        /// </summary>
        private Panel contentPanel_;
        private Label option5Label_;
        private Label option4Label_;
        private Label option3Label_;
        private Label option2Label_;
        private Label option1Label_;
        private Glass.GlassButton option5Btn_;
        private Glass.GlassButton option4Btn_;
        private Glass.GlassButton option3Btn_;
        private Glass.GlassButton option2Btn_;
        private Glass.GlassButton option1Btn_;
        private Label option10Label_;
        private Label option9Label_;
        private Label option8Label_;
        private Label option7Label_;
        private Label option6Label_;
        private Glass.GlassButton option10Btn_;
        private Glass.GlassButton option9Btn_;
        private Glass.GlassButton option8Btn_;
        private Glass.GlassButton option7Btn_;
        private Glass.GlassButton option6Btn_;
        /// <summary>
        /// Supplies the single background image used behind every digit label.
        /// </summary>
        private ImageList imageList_;
        /// <summary>
        /// Holds the question text, which is read and written through QuestionText.
        /// </summary>
        private TextDisplayControl textDisplayControl_;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MenuControl));
            this.contentPanel_ = new Panel();
            this.option10Label_ = new Label();
            this.imageList_ = new ImageList(this.components);
            this.option9Label_ = new Label();
            this.option8Label_ = new Label();
            this.option7Label_ = new Label();
            this.option6Label_ = new Label();
            this.option5Label_ = new Label();
            this.option4Label_ = new Label();
            this.option3Label_ = new Label();
            this.option2Label_ = new Label();
            this.option1Label_ = new Label();
            this.textDisplayControl_ = new TextDisplayControl();
            this.option10Btn_ = new Glass.GlassButton();
            this.option9Btn_ = new Glass.GlassButton();
            this.option8Btn_ = new Glass.GlassButton();
            this.option7Btn_ = new Glass.GlassButton();
            this.option6Btn_ = new Glass.GlassButton();
            this.option5Btn_ = new Glass.GlassButton();
            this.option4Btn_ = new Glass.GlassButton();
            this.option3Btn_ = new Glass.GlassButton();
            this.option2Btn_ = new Glass.GlassButton();
            this.option1Btn_ = new Glass.GlassButton();
            this.contentPanel_.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel_
            // 
            this.contentPanel_.BackColor = Color.Transparent;
            this.contentPanel_.BorderStyle = BorderStyle.FixedSingle;
            this.contentPanel_.Controls.Add(this.textDisplayControl_);
            this.contentPanel_.Controls.Add(this.option10Label_);
            this.contentPanel_.Controls.Add(this.option9Label_);
            this.contentPanel_.Controls.Add(this.option8Label_);
            this.contentPanel_.Controls.Add(this.option7Label_);
            this.contentPanel_.Controls.Add(this.option6Label_);
            this.contentPanel_.Controls.Add(this.option10Btn_);
            this.contentPanel_.Controls.Add(this.option9Btn_);
            this.contentPanel_.Controls.Add(this.option8Btn_);
            this.contentPanel_.Controls.Add(this.option7Btn_);
            this.contentPanel_.Controls.Add(this.option6Btn_);
            this.contentPanel_.Controls.Add(this.option5Label_);
            this.contentPanel_.Controls.Add(this.option4Label_);
            this.contentPanel_.Controls.Add(this.option3Label_);
            this.contentPanel_.Controls.Add(this.option2Label_);
            this.contentPanel_.Controls.Add(this.option1Label_);
            this.contentPanel_.Controls.Add(this.option5Btn_);
            this.contentPanel_.Controls.Add(this.option4Btn_);
            this.contentPanel_.Controls.Add(this.option3Btn_);
            this.contentPanel_.Controls.Add(this.option2Btn_);
            this.contentPanel_.Controls.Add(this.option1Btn_);
            this.contentPanel_.Location = new Point(0, 0);
            this.contentPanel_.Margin = new Padding(0);
            this.contentPanel_.Name = "contentPanel_";
            this.contentPanel_.Size = new Size(567, 323);
            this.contentPanel_.TabIndex = 1;
            // 
            // option10Label_
            // 
            this.option10Label_.BackColor = Color.Transparent;
            this.option10Label_.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option10Label_.ImageIndex = 0;
            this.option10Label_.ImageList = this.imageList_;
            this.option10Label_.Location = new Point(289, 263);
            this.option10Label_.Name = "option10Label_";
            this.option10Label_.Padding = new Padding(3, 0, 3, 0);
            this.option10Label_.Size = new Size(40, 40);
            this.option10Label_.TabIndex = 34;
            this.option10Label_.Text = "0";
            this.option10Label_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // imageList_
            // 
            this.imageList_.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList_.ImageStream")));
            this.imageList_.TransparentColor = Color.Transparent;
            this.imageList_.Images.SetKeyName(0, "GreyButton.png");
            // 
            // option9Label_
            // 
            this.option9Label_.BackColor = Color.Transparent;
            this.option9Label_.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option9Label_.ImageIndex = 0;
            this.option9Label_.ImageList = this.imageList_;
            this.option9Label_.Location = new Point(290, 219);
            this.option9Label_.Name = "option9Label_";
            this.option9Label_.Padding = new Padding(3, 0, 3, 0);
            this.option9Label_.Size = new Size(40, 40);
            this.option9Label_.TabIndex = 33;
            this.option9Label_.Text = "9";
            this.option9Label_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // option8Label_
            // 
            this.option8Label_.BackColor = Color.Transparent;
            this.option8Label_.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option8Label_.ImageIndex = 0;
            this.option8Label_.ImageList = this.imageList_;
            this.option8Label_.Location = new Point(290, 175);
            this.option8Label_.Name = "option8Label_";
            this.option8Label_.Padding = new Padding(3, 0, 3, 0);
            this.option8Label_.Size = new Size(40, 40);
            this.option8Label_.TabIndex = 32;
            this.option8Label_.Text = "8";
            this.option8Label_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // option7Label_
            // 
            this.option7Label_.BackColor = Color.Transparent;
            this.option7Label_.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option7Label_.ImageIndex = 0;
            this.option7Label_.ImageList = this.imageList_;
            this.option7Label_.Location = new Point(290, 131);
            this.option7Label_.Name = "option7Label_";
            this.option7Label_.Padding = new Padding(3, 0, 3, 0);
            this.option7Label_.Size = new Size(40, 40);
            this.option7Label_.TabIndex = 31;
            this.option7Label_.Text = "7";
            this.option7Label_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // option6Label_
            // 
            this.option6Label_.BackColor = Color.Transparent;
            this.option6Label_.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option6Label_.ImageIndex = 0;
            this.option6Label_.ImageList = this.imageList_;
            this.option6Label_.Location = new Point(290, 87);
            this.option6Label_.Name = "option6Label_";
            this.option6Label_.Padding = new Padding(3, 0, 3, 0);
            this.option6Label_.Size = new Size(40, 40);
            this.option6Label_.TabIndex = 30;
            this.option6Label_.Text = "6";
            this.option6Label_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // option5Label_
            // 
            this.option5Label_.BackColor = Color.Transparent;
            this.option5Label_.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option5Label_.ImageIndex = 0;
            this.option5Label_.ImageList = this.imageList_;
            this.option5Label_.Location = new Point(20, 263);
            this.option5Label_.Name = "option5Label_";
            this.option5Label_.Padding = new Padding(3, 0, 3, 0);
            this.option5Label_.Size = new Size(40, 40);
            this.option5Label_.TabIndex = 24;
            this.option5Label_.Text = "5";
            this.option5Label_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // option4Label_
            // 
            this.option4Label_.BackColor = Color.Transparent;
            this.option4Label_.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option4Label_.ImageIndex = 0;
            this.option4Label_.ImageList = this.imageList_;
            this.option4Label_.Location = new Point(20, 219);
            this.option4Label_.Name = "option4Label_";
            this.option4Label_.Padding = new Padding(3, 0, 3, 0);
            this.option4Label_.Size = new Size(40, 40);
            this.option4Label_.TabIndex = 23;
            this.option4Label_.Text = "4";
            this.option4Label_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // option3Label_
            // 
            this.option3Label_.BackColor = Color.Transparent;
            this.option3Label_.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option3Label_.ImageIndex = 0;
            this.option3Label_.ImageList = this.imageList_;
            this.option3Label_.Location = new Point(20, 175);
            this.option3Label_.Name = "option3Label_";
            this.option3Label_.Padding = new Padding(3, 0, 3, 0);
            this.option3Label_.Size = new Size(40, 40);
            this.option3Label_.TabIndex = 22;
            this.option3Label_.Text = "3";
            this.option3Label_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // option2Label_
            // 
            this.option2Label_.BackColor = Color.Transparent;
            this.option2Label_.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option2Label_.ImageIndex = 0;
            this.option2Label_.ImageList = this.imageList_;
            this.option2Label_.Location = new Point(20, 131);
            this.option2Label_.Name = "option2Label_";
            this.option2Label_.Padding = new Padding(3, 0, 3, 0);
            this.option2Label_.Size = new Size(40, 40);
            this.option2Label_.TabIndex = 21;
            this.option2Label_.Text = "2";
            this.option2Label_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // option1Label_
            // 
            this.option1Label_.BackColor = Color.Transparent;
            this.option1Label_.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option1Label_.ImageIndex = 0;
            this.option1Label_.ImageList = this.imageList_;
            this.option1Label_.Location = new Point(20, 87);
            this.option1Label_.Name = "option1Label_";
            this.option1Label_.Padding = new Padding(3, 0, 3, 0);
            this.option1Label_.Size = new Size(40, 40);
            this.option1Label_.TabIndex = 20;
            this.option1Label_.Text = "1";
            this.option1Label_.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // textDisplayControl_
            // 
            this.textDisplayControl_.BackColor = Color.Transparent;
            this.textDisplayControl_.DisplayText = "Display question here:";
            this.textDisplayControl_.Location = new Point(22, 5);
            this.textDisplayControl_.MinimumSize = new Size(184, 78);
            this.textDisplayControl_.Name = "textDisplayControl_";
            this.textDisplayControl_.Size = new Size(523, 78);
            this.textDisplayControl_.TabIndex = 35;
            this.textDisplayControl_.TabStop = false;
            this.textDisplayControl_.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // option10Btn_
            // 
            this.option10Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.option10Btn_.BackColor = Color.SteelBlue;
            this.option10Btn_.FadeOnFocus = true;
            this.option10Btn_.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option10Btn_.ForeColor = Color.Black;
            this.option10Btn_.GlowColor = Color.GreenYellow;
            this.option10Btn_.InnerBorderColor = Color.White;
            this.option10Btn_.Location = new Point(333, 263);
            this.option10Btn_.MinimumSize = new Size(80, 40);
            this.option10Btn_.Name = "option10Btn_";
            this.option10Btn_.OuterBorderColor = Color.Black;
            this.option10Btn_.ShineColor = Color.Transparent;
            this.option10Btn_.Size = new Size(212, 40);
            this.option10Btn_.TabIndex = 29;
            this.option10Btn_.Text = "More Choices...";
            this.option10Btn_.TextAlign = ContentAlignment.MiddleLeft;
            this.option10Btn_.Click += new EventHandler(this.Option_Click);
            // 
            // option9Btn_
            // 
            this.option9Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.option9Btn_.BackColor = Color.SteelBlue;
            this.option9Btn_.FadeOnFocus = true;
            this.option9Btn_.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option9Btn_.ForeColor = Color.Black;
            this.option9Btn_.GlowColor = Color.GreenYellow;
            this.option9Btn_.InnerBorderColor = Color.White;
            this.option9Btn_.Location = new Point(333, 219);
            this.option9Btn_.MinimumSize = new Size(80, 40);
            this.option9Btn_.Name = "option9Btn_";
            this.option9Btn_.OuterBorderColor = Color.Black;
            this.option9Btn_.ShineColor = Color.Transparent;
            this.option9Btn_.Size = new Size(212, 40);
            this.option9Btn_.TabIndex = 28;
            this.option9Btn_.Text = "Option 9";
            this.option9Btn_.TextAlign = ContentAlignment.MiddleLeft;
            this.option9Btn_.Click += new EventHandler(this.Option_Click);
            // 
            // option8Btn_
            // 
            this.option8Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.option8Btn_.BackColor = Color.SteelBlue;
            this.option8Btn_.FadeOnFocus = true;
            this.option8Btn_.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option8Btn_.ForeColor = Color.Black;
            this.option8Btn_.GlowColor = Color.GreenYellow;
            this.option8Btn_.InnerBorderColor = Color.White;
            this.option8Btn_.Location = new Point(333, 175);
            this.option8Btn_.MinimumSize = new Size(80, 40);
            this.option8Btn_.Name = "option8Btn_";
            this.option8Btn_.OuterBorderColor = Color.Black;
            this.option8Btn_.ShineColor = Color.Transparent;
            this.option8Btn_.Size = new Size(212, 40);
            this.option8Btn_.TabIndex = 27;
            this.option8Btn_.Text = "Option 8";
            this.option8Btn_.TextAlign = ContentAlignment.MiddleLeft;
            this.option8Btn_.Click += new EventHandler(this.Option_Click);
            // 
            // option7Btn_
            // 
            this.option7Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.option7Btn_.BackColor = Color.SteelBlue;
            this.option7Btn_.FadeOnFocus = true;
            this.option7Btn_.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option7Btn_.ForeColor = Color.Black;
            this.option7Btn_.GlowColor = Color.GreenYellow;
            this.option7Btn_.InnerBorderColor = Color.White;
            this.option7Btn_.Location = new Point(333, 131);
            this.option7Btn_.MinimumSize = new Size(80, 40);
            this.option7Btn_.Name = "option7Btn_";
            this.option7Btn_.OuterBorderColor = Color.Black;
            this.option7Btn_.ShineColor = Color.Transparent;
            this.option7Btn_.Size = new Size(212, 40);
            this.option7Btn_.TabIndex = 26;
            this.option7Btn_.Text = "Option 7";
            this.option7Btn_.TextAlign = ContentAlignment.MiddleLeft;
            this.option7Btn_.Click += new EventHandler(this.Option_Click);
            // 
            // option6Btn_
            // 
            this.option6Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.option6Btn_.BackColor = Color.SteelBlue;
            this.option6Btn_.FadeOnFocus = true;
            this.option6Btn_.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option6Btn_.ForeColor = Color.Black;
            this.option6Btn_.GlowColor = Color.GreenYellow;
            this.option6Btn_.InnerBorderColor = Color.White;
            this.option6Btn_.Location = new Point(333, 87);
            this.option6Btn_.MinimumSize = new Size(80, 40);
            this.option6Btn_.Name = "option6Btn_";
            this.option6Btn_.OuterBorderColor = Color.Black;
            this.option6Btn_.ShineColor = Color.Transparent;
            this.option6Btn_.Size = new Size(212, 40);
            this.option6Btn_.TabIndex = 25;
            this.option6Btn_.Text = "Option 6";
            this.option6Btn_.TextAlign = ContentAlignment.MiddleLeft;
            this.option6Btn_.Click += new EventHandler(this.Option_Click);
            // 
            // option5Btn_
            // 
            this.option5Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.option5Btn_.BackColor = Color.SteelBlue;
            this.option5Btn_.FadeOnFocus = true;
            this.option5Btn_.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option5Btn_.ForeColor = Color.Black;
            this.option5Btn_.GlowColor = Color.GreenYellow;
            this.option5Btn_.InnerBorderColor = Color.White;
            this.option5Btn_.Location = new Point(63, 263);
            this.option5Btn_.MinimumSize = new Size(80, 40);
            this.option5Btn_.Name = "option5Btn_";
            this.option5Btn_.OuterBorderColor = Color.Black;
            this.option5Btn_.ShineColor = Color.Transparent;
            this.option5Btn_.Size = new Size(212, 40);
            this.option5Btn_.TabIndex = 19;
            this.option5Btn_.Text = "Option 5";
            this.option5Btn_.TextAlign = ContentAlignment.MiddleLeft;
            this.option5Btn_.Click += new EventHandler(this.Option_Click);
            // 
            // option4Btn_
            // 
            this.option4Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.option4Btn_.BackColor = Color.SteelBlue;
            this.option4Btn_.FadeOnFocus = true;
            this.option4Btn_.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option4Btn_.ForeColor = Color.Black;
            this.option4Btn_.GlowColor = Color.GreenYellow;
            this.option4Btn_.InnerBorderColor = Color.White;
            this.option4Btn_.Location = new Point(63, 219);
            this.option4Btn_.MinimumSize = new Size(80, 40);
            this.option4Btn_.Name = "option4Btn_";
            this.option4Btn_.OuterBorderColor = Color.Black;
            this.option4Btn_.ShineColor = Color.Transparent;
            this.option4Btn_.Size = new Size(212, 40);
            this.option4Btn_.TabIndex = 18;
            this.option4Btn_.Text = "Option 4";
            this.option4Btn_.TextAlign = ContentAlignment.MiddleLeft;
            this.option4Btn_.Click += new EventHandler(this.Option_Click);
            // 
            // option3Btn_
            // 
            this.option3Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.option3Btn_.BackColor = Color.SteelBlue;
            this.option3Btn_.FadeOnFocus = true;
            this.option3Btn_.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option3Btn_.ForeColor = Color.Black;
            this.option3Btn_.GlowColor = Color.GreenYellow;
            this.option3Btn_.InnerBorderColor = Color.White;
            this.option3Btn_.Location = new Point(63, 175);
            this.option3Btn_.MinimumSize = new Size(80, 40);
            this.option3Btn_.Name = "option3Btn_";
            this.option3Btn_.OuterBorderColor = Color.Black;
            this.option3Btn_.ShineColor = Color.Transparent;
            this.option3Btn_.Size = new Size(212, 40);
            this.option3Btn_.TabIndex = 17;
            this.option3Btn_.Text = "Option 3";
            this.option3Btn_.TextAlign = ContentAlignment.MiddleLeft;
            this.option3Btn_.Click += new EventHandler(this.Option_Click);
            // 
            // option2Btn_
            // 
            this.option2Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.option2Btn_.BackColor = Color.SteelBlue;
            this.option2Btn_.FadeOnFocus = true;
            this.option2Btn_.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option2Btn_.ForeColor = Color.Black;
            this.option2Btn_.GlowColor = Color.GreenYellow;
            this.option2Btn_.InnerBorderColor = Color.White;
            this.option2Btn_.Location = new Point(63, 131);
            this.option2Btn_.MinimumSize = new Size(80, 40);
            this.option2Btn_.Name = "option2Btn_";
            this.option2Btn_.OuterBorderColor = Color.Black;
            this.option2Btn_.ShineColor = Color.Transparent;
            this.option2Btn_.Size = new Size(212, 40);
            this.option2Btn_.TabIndex = 16;
            this.option2Btn_.Text = "Option 2";
            this.option2Btn_.TextAlign = ContentAlignment.MiddleLeft;
            this.option2Btn_.Click += new EventHandler(this.Option_Click);
            // 
            // option1Btn_
            // 
            this.option1Btn_.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.option1Btn_.BackColor = Color.SteelBlue;
            this.option1Btn_.FadeOnFocus = true;
            this.option1Btn_.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.option1Btn_.ForeColor = Color.Black;
            this.option1Btn_.GlowColor = Color.GreenYellow;
            this.option1Btn_.InnerBorderColor = Color.White;
            this.option1Btn_.Location = new Point(63, 87);
            this.option1Btn_.MinimumSize = new Size(80, 40);
            this.option1Btn_.Name = "option1Btn_";
            this.option1Btn_.OuterBorderColor = Color.Black;
            this.option1Btn_.ShineColor = Color.Transparent;
            this.option1Btn_.Size = new Size(212, 40);
            this.option1Btn_.TabIndex = 15;
            this.option1Btn_.Tag = "";
            this.option1Btn_.Text = "Option 1";
            this.option1Btn_.TextAlign = ContentAlignment.MiddleLeft;
            this.option1Btn_.Click += new EventHandler(this.Option_Click);
            // 
            // MenuControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.contentPanel_);
            this.Margin = new Padding(0);
            this.Name = "MenuControl";
            this.Size = new Size(567, 323);
            this.contentPanel_.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
