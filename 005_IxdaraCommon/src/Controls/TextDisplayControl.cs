/*
 * Draws wrapped display text in a given font and alignment, and adds up/down scrolling when the
 * text is taller than the control. Paint measures the text against the client area and decides
 * whether the scroll panel shows. It also sets minVert_, the lowest scroll offset. The mouse and
 * key handlers change vertPosition_ through AdjustPosition, which clamps to that bound, then
 * repaint. The scroll limit is therefore only current after a paint, and setting DisplayText puts
 * the view back at the top.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

namespace Ixdara.Common.Controls
{
    [ToolboxItem(true)]
    [ToolboxItemFilter("System.Windows.Forms")]
    [Category("Custom")]
    public partial class TextDisplayControl : UserControl
    {
        /// <summary>
        /// InitializeComponent creates the up/down scroll panel hidden. Double buffering stops the
        /// text flickering when each scroll step repaints the whole control.
        /// </summary>
        public TextDisplayControl()
        {
            InitializeComponent();

            DoubleBuffered = true;

            // Without Selectable the control could not take focus, so KeyDown would never fire for
            // the arrow and page keys.
            SetStyle(ControlStyles.Selectable, true);
        }
 
        #region Properties

        [Category("Appearance")]
        [Description("The display text content.")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [Browsable(true)]
        [DefaultValue(typeof(string), "")]
        public string DisplayText
        {
            get
            {
                return displayText_;
            }
            set
            {
                displayText_ = value;
                // New text always starts unscrolled. minVert_ keeps its old value until the
                // Invalidate below leads to a paint.
                vertPosition_ = 0;
                Invalidate();
            }            
        }

        /// <summary>
        /// Paint maps this to StringFormat alignment. While the scroll panel is visible, the
        /// vertical part is overridden to top.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        public ContentAlignment TextAlign
        {
            get
            {
                return alignment_;
            }
            set
            {
                alignment_ = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        public Font MessageFont
        {
            get
            {
                return messageFont_;
            }
            set
            {
                messageFont_ = value;
                Invalidate();
            }
        }
 
        #endregion

        /// <summary>
        /// Measures the region that the whole string takes when wrapped to the given width, and
        /// returns that region's bounding size. Null or whitespace-only text returns 1x1, so Paint
        /// treats it as fitting.
        /// </summary>
        public static SizeF MeasureDisplayString(Graphics graphics, string text, Font font, float width)
        {
            if (text == null || text.Trim() == "")
                return new SizeF(1f, 1f);

            var format = new StringFormat();
            // The layout rectangle is very tall so that wrapping, not the rectangle, limits the
            // measured height.
            var rect = new RectangleF(0f, 0f, width, 10000f);
            var ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
            var regions = new Region[1];
            format.SetMeasurableCharacterRanges(ranges);
            regions = graphics.MeasureCharacterRanges(text, font, rect, format);
            rect = regions[0].GetBounds(graphics);
            regions[0].Dispose();
            format.Dispose();
            return new SizeF(rect.Width, rect.Height);
        }

        private void TextDisplayControl_Paint(object sender, PaintEventArgs e)
        {
            StringFormat textFormat = new StringFormat();
            
            // Align the text.
            // 
            switch (alignment_)
            {
                case ContentAlignment.BottomCenter:
                    textFormat.Alignment = StringAlignment.Center;
                    textFormat.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomLeft:
                    textFormat.Alignment = StringAlignment.Near;
                    textFormat.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomRight:
                    textFormat.Alignment = StringAlignment.Far;
                    textFormat.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.MiddleCenter:
                    textFormat.Alignment = StringAlignment.Center;
                    textFormat.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleLeft:
                    textFormat.Alignment = StringAlignment.Near;
                    textFormat.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleRight:
                    textFormat.Alignment = StringAlignment.Far;
                    textFormat.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.TopCenter:
                    textFormat.Alignment = StringAlignment.Center;
                    textFormat.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopLeft:
                    textFormat.Alignment = StringAlignment.Near;
                    textFormat.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopRight:
                    textFormat.Alignment = StringAlignment.Far;
                    textFormat.LineAlignment = StringAlignment.Near;
                    break;
            }
            // LineLimit keeps partly visible lines from being drawn. MeasureTrailingSpaces
            // includes trailing spaces in layout.
            textFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.LineLimit;

            int stringWidth = ClientSize.Width;
            // vertPosition_ is zero or negative, so a scrolled view shifts the text rectangle
            // upward.
            RectangleF rectf = new RectangleF(0, vertPosition_, stringWidth, ClientSize.Height);

            SizeF size = MeasureDisplayString(e.Graphics, displayText_, messageFont_, stringWidth);

            // A fit is judged at the full client width, before any room is taken for the scroll
            // panel.
            if (size.Height <= ClientSize.Height)
            {
            	// The message fits in the display area.
                scrollPanel_.Visible = false;
                // With no scrolling possible, the control drops out of the tab order.
                TabStop = false;
            }
            else
            {
                // Re-measure and draw with adjusted placement information.
            	// 
                scrollPanel_.Visible = true;
                TabStop = true;
                // The width stops 6 pixels short of the scroll panel, which is anchored right. In
                // the designer layout the panel sits at x=495, giving 489. The narrower width can
                // wrap into more lines, so the text is measured again. That height then sizes the
                // drawing rectangle, which is inset by 4 pixels and 16 pixels taller.
                stringWidth = scrollPanel_.Left - 6;
                size = MeasureDisplayString(e.Graphics, displayText_, messageFont_, stringWidth);
                // Raise the message display to provide space for the 'down' row.
                // 
                rectf = new RectangleF(4, vertPosition_ + 4, stringWidth, size.Height + 16);
                // Switch to 'upper' alignment because it looks better with a down row.
                // 
                textFormat.LineAlignment = StringAlignment.Near;
            }
            // The size measured here also drives minVert_ below, so the drawn and measured widths
            // must stay the same.
            e.Graphics.DrawString(displayText_, messageFont_, Brushes.Black, rectf, textFormat);
            textFormat.Dispose();

            // minVert_ lets the text bottom scroll up to the client bottom less 16 pixels. For
            // example, with a client height of 210 and a measured height of 400, minVert_ is 210 -
            // 400 - 16 = -206.
            if (scrollPanel_.Visible)
            {
                //
                // The scroll bar needs to be visible.
                //
                minVert_ = ClientSize.Height - (int)size.Height - 16;
                //
                // Draw rectangle around the visible control.
                //
                if (Focused)
                {
                    // A dotted frame marks keyboard focus only when scrolling is active. The Enter
                    // and Leave handler repaints so the frame appears and disappears.
                    Pen p = new Pen(Color.Black);
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    e.Graphics.DrawRectangle(p, new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1));
                    p.Dispose();
                }
            }
            else
            {
                //
                // The scroll bar should not be visible.
                //
                minVert_ = 0;
                // Once the text fits, any earlier scroll offset is dropped so the text is not
                // drawn shifted.
                vertPosition_ = 0;
            }
        }

        // Scroll up or down by the specified number of pixels
        private void AdjustPosition(int delta)
        {
            // The result is clamped to the range minVert_ to 0. For example, at -10 with a delta
            // of +52 the sum is 42, which clamps to 0. At -200 with a delta of -52 the sum is
            // -252, which clamps to a minVert_ of -206.
            vertPosition_ += delta;

            if (vertPosition_ > 0)
            {
                vertPosition_ = 0;
            }

            if (vertPosition_ < minVert_)
            {
                vertPosition_ = minVert_;
            }
        }

        /// <summary>
        /// A positive delta moves the text down and shows earlier lines. The step is a quarter of
        /// the client height, using integer division, so 210 gives 52.
        /// </summary>
        private void upLabel__MouseDown(object sender, MouseEventArgs e)
        {
            // Scroll the text up by an increment of 1/4 the client height.
            AdjustPosition(ClientSize.Height / 4);
            Invalidate();
        }

        /// <summary>
        /// A negative delta moves the text up and shows later lines, stopping at minVert_.
        /// </summary>
        private void downLabel__MouseDown(object sender, MouseEventArgs e)
        {
            // Scroll the text down by an increment of 1/4 the client height.
            AdjustPosition(-ClientSize.Height / 4);
            Invalidate();
        }

        /// <summary>
        /// Arrow and page keys all move by the same quarter-height step. These keys only arrive
        /// while the control has focus.
        /// </summary>
        private void TextDisplayControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                // Scroll down by an increment of 1/4 the client height.
                AdjustPosition(-ClientSize.Height / 4);
                Invalidate();
            }
            else if (e.KeyCode == Keys.Up)
            {
                // Scroll up by an increment of 1/4 the client height.
                AdjustPosition(ClientSize.Height / 4);
                Invalidate();
            }
            if (e.KeyCode == Keys.PageDown || e.KeyCode == Keys.Next)
            {
                // Scroll down by an increment of 1/4 the client height.
                AdjustPosition(-ClientSize.Height / 4);
                Invalidate();
            }
            else if (e.KeyCode == Keys.PageUp || e.KeyCode == Keys.Prior)
            {
                // Scroll up by an increment of 1/4 the client height.
                AdjustPosition(ClientSize.Height / 4);
                Invalidate();
            }
        }

        /// <summary>
        /// Enter and Leave both route here, so a repaint adds or removes the focus frame.
        /// </summary>
        private void TextDisplayControl_FocusChange(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Vertical offset of the text's top edge, kept between minVert_ and 0.
        /// </summary>
        private int vertPosition_ = 0;
        /// <summary>
        /// Lowest allowed vertPosition_, recomputed on every paint. It is 0 when the text fits.
        /// </summary>
        private int minVert_ = 0;

        private ContentAlignment alignment_ = ContentAlignment.MiddleCenter;
        private Font messageFont_ = new Font("Tahoma", 16);
        private string displayText_ = "";
    }
}
