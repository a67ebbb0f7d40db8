/*
 * A Label that paints its text vertically as part1, then the first character of part2 repeated,
 * then part3, with the repeat count chosen to fill the label's height. OnPaint recomputes the
 * string through ExtendString and MeasureStringWidth on every paint, so a resize changes the
 * stretch.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FixYourVowels
{
    class SpecLabel : Label
    {
        public int RotateAngle { set; get; }
        public string NewText { set; get; }

        private string part1;
        private string part2;
        private string part3;

        public SpecLabel()
        {
            // With AutoSize off, the label keeps the size set by the layout, which is the size the
            // stretch is measured against.
            this.AutoSize = false;
        }

        public SpecLabel(string part1, string part2, string part3)
        {
            this.AutoSize = false;
            this.part1 = part1;
            this.part2 = part2;
            this.part3 = part3;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Brush brshColor = new SolidBrush(ForeColor);
            StringFormat format = new StringFormat();
            format.FormatFlags = StringFormatFlags.DirectionVertical;

            string newPhonetic = ExtendString(e.Graphics, part1, part2, part3, Width, Height, Font, format.FormatFlags);

            e.Graphics.DrawString(newPhonetic, Font, brshColor, 0, 0, format);
            brshColor.Dispose();
            format.Dispose();
        }

        /// <summary>
        /// Measures part2+part2 as one unit and divides the free space by its extent: height when
        /// vertical, width otherwise. Each whole pair adds two copies of part2[0]. For example,
        /// height 200 with part1 and part3 at 30 each and a pair at 20 leaves 140, giving 7 pairs
        /// and 14 copies. part2 must be non-empty, and a space short by a whole pair makes the
        /// count negative, so the string constructor throws.
        /// </summary>
        public static string ExtendString(Graphics g, string part1, string part2,string part3, int width, int height, Font font, StringFormatFlags formatFlags)
        {
            RectangleF boundRect = MeasureStringWidth(g, part1, font, formatFlags);  
            RectangleF boundRect2 = MeasureStringWidth(g, part2 + part2 ,font, formatFlags);
            RectangleF boundRect3 = MeasureStringWidth(g, part3 , font, formatFlags);

            float bound;
            int numOfNecessaryExtentions;

            if (formatFlags == StringFormatFlags.DirectionVertical)
            {   // rotated
                bound = height - boundRect.Height - boundRect3.Height;
                numOfNecessaryExtentions = (int)(bound / boundRect2.Height);
            }
            else
            {
                bound = width - boundRect.Width - boundRect3.Width;
                numOfNecessaryExtentions = (int)(bound / boundRect2.Width);
            }


            string newPhonetic = part1 + new string(part2[0], 2 * numOfNecessaryExtentions) + part3;
            return newPhonetic;
        }


        public static RectangleF MeasureStringWidth(Graphics graphics, string text, Font font, StringFormatFlags formatFlags)
        {
            StringFormat format = new StringFormat();
            format.FormatFlags = formatFlags;
            // Uses a 1000×1000 layout box, with one range spanning the whole text, so the single
            // region's bounds are the text's bounding box.
            RectangleF rect = new RectangleF(0, 0, 1000, 1000);
            CharacterRange[] ranges = { new CharacterRange(0, text.Length) };
            format.SetMeasurableCharacterRanges(ranges);

            Region[] regions = graphics.MeasureCharacterRanges(text, font, rect, format);
            rect = regions[0].GetBounds(graphics);
            regions[0].Dispose();
            format.Dispose();

            return rect;
        }
    }
}
