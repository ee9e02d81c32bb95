// A stand-in for the third-party glass-look Windows Forms button (Glass.GlassButton): a plain
// Button that paints itself with the colours the adapter's designers set on it.
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Glass {
  public class GlassButton : Button {
    private Color shineColor_ = Color.White;
    private Color outerBorderColor_ = Color.White;
    private Color innerBorderColor_ = Color.Black;
    private Color glowColor_ = Color.FromArgb(141, 189, 255);
    private bool fadeOnFocus_;
    private bool hovered_;

    public GlassButton() {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
    }

    [DefaultValue(typeof(Color), "White")]
    public Color ShineColor {
      get { return shineColor_; }
      set { shineColor_ = value; Invalidate(); }
    }

    [DefaultValue(typeof(Color), "White")]
    public Color OuterBorderColor {
      get { return outerBorderColor_; }
      set { outerBorderColor_ = value; Invalidate(); }
    }

    [DefaultValue(typeof(Color), "Black")]
    public Color InnerBorderColor {
      get { return innerBorderColor_; }
      set { innerBorderColor_ = value; Invalidate(); }
    }

    public Color GlowColor {
      get { return glowColor_; }
      set { glowColor_ = value; Invalidate(); }
    }

    /// <summary>
    /// When set, the button glows while it has the focus as it does while the mouse is over it.
    /// </summary>
    [DefaultValue(false)]
    public bool FadeOnFocus {
      get { return fadeOnFocus_; }
      set { fadeOnFocus_ = value; Invalidate(); }
    }

    protected override void OnMouseEnter(System.EventArgs e) {
      hovered_ = true;
      Invalidate();
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(System.EventArgs e) {
      hovered_ = false;
      Invalidate();
      base.OnMouseLeave(e);
    }

    protected override void OnGotFocus(System.EventArgs e) {
      Invalidate();
      base.OnGotFocus(e);
    }

    protected override void OnLostFocus(System.EventArgs e) {
      Invalidate();
      base.OnLostFocus(e);
    }

    protected override void OnPaint(PaintEventArgs e) {
      Graphics g = e.Graphics;
      Rectangle outer = new Rectangle(0, 0, Width - 1, Height - 1);
      Rectangle inner = Rectangle.Inflate(outer, -1, -1);
      Color back = Enabled ? BackColor : ControlPaint.Light(BackColor);

      if (Parent != null) {
        g.Clear(Parent.BackColor == Color.Transparent ? SystemColors.Control : Parent.BackColor);
      }
      using (SolidBrush brush = new SolidBrush(back)) {
        g.FillRectangle(brush, inner);
      }
      // The shine lies over the upper half and fades out towards the middle.
      if (inner.Height > 1 && shineColor_.A > 0) {
        Rectangle top = new Rectangle(inner.X, inner.Y, inner.Width, inner.Height / 2 + 1);
        using (LinearGradientBrush shine = new LinearGradientBrush(top, Color.FromArgb(160, shineColor_), Color.FromArgb(20, shineColor_), LinearGradientMode.Vertical)) {
          g.FillRectangle(shine, top);
        }
      }
      if (Enabled && (hovered_ || (fadeOnFocus_ && Focused))) {
        using (SolidBrush glow = new SolidBrush(Color.FromArgb(96, glowColor_))) {
          g.FillRectangle(glow, inner);
        }
      }
      using (Pen pen = new Pen(innerBorderColor_)) {
        g.DrawRectangle(pen, Rectangle.Inflate(inner, -1, -1));
      }
      using (Pen pen = new Pen(outerBorderColor_)) {
        g.DrawRectangle(pen, outer);
      }
      TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
      switch (TextAlign) {
        case ContentAlignment.TopLeft: case ContentAlignment.MiddleLeft: case ContentAlignment.BottomLeft:
          flags |= TextFormatFlags.Left;
          break;
        case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
          flags |= TextFormatFlags.Right;
          break;
        default:
          flags |= TextFormatFlags.HorizontalCenter;
          break;
      }
      TextRenderer.DrawText(g, Text, Font, Rectangle.Inflate(inner, -3, 0), Enabled ? ForeColor : SystemColors.GrayText, flags);
    }
  }
}
