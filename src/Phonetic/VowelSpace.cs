using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using FixYourVowels;

namespace Phonetic
{
	/// <summary>
	/// Draws a vowel chart: F2 across with high F2 (front vowels) on the left, F1 down with low F1
	/// (high vowels) at the top. On it go the native speaker's vowel polygon, the user's vowel
	/// triangle, and the vowels of the current word, native and user, as numbered round markers.
	/// The Set and Show methods only store their values and Paint draws them, so values given
	/// before the attributes are drawn once the attributes are set.
	/// </summary>
	public class VowelSpace : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Values for SetAxes: the F2 labels go along the top of the chart, and labels with a
		/// negative value are left out.
		/// </summary>
		public static bool yAxeOnTop = true;
		public static bool axeHideMinus = true;

		public bool isDrawGraph              = false;
		public bool isDrawBorder             = true;
		public bool isDrawAxes               = true;
		public bool isDrawVowelTriangle      = true;
		public bool isDrawUserVowelTriangle  = false;
		/// <summary>
		/// Tells the owner whether to give the Show methods normalized (NormRec) or raw
		/// (FormantTableRec) formants.
		/// </summary>
		public bool useNormalization         = true;

		// Chart: the rectangle inside the margins.
		private int   marginX, marginY;
		private Color colorBackground, colorBorder;
		private int   lineWidth;

		// Axes: the Hz shown by the chart, and a line with its label at every divider fraction.
		private double f1Min, f1Max, f2Min, f2Max;
		private bool  isAxeLabelsOnTop, isAxeHideMinus;
		private Color colorAxe, colorAxeText;
		private float axeWidth;
		private Font  axeFont;
		private double axeDividerX, axeDividerY;

		// Native vowel polygon and its corners
		private Color colorOrigBackground, colorOrigPen, colorCornerVowel, colorCornerVowelPen;
		private int   origLineWidth, cornerVowelWidth;
		private Font  cornerVowelFont;

		// User vowel triangle
		private Color colorUserBackground, colorUserPen;
		private int   userLineWidth;

		// Vowel markers: outline colour and width, diameter, number colour and font.
		private Color colorOrigFormantPen, colorOrigFormantInner, colorUserFormantPen, colorUserFormantInner;
		private int   origFormantLineWidth, origFormantWidth, userFormantLineWidth, userFormantWidth;
		private Font  origFormantInnerFont, userFormantInnerFont;

		// Data: each corner is {F1, F2} in Hz. The vowels of a word are shown in the given colour,
		// the first count of them, or all of them for a count of 0.
		private int[] cornerA, cornerI, cornerU, cornerE, cornerO;
		private int[] userCornerA, userCornerI, userCornerU;
		private int[] origF1, origF2, userF1, userF2;
		private Color colorOrigFormant, colorUserFormant;
		private int   origCount, userCount;

		public VowelSpace()
		{
			InitializeComponent();
			// Double buffering keeps the repaint after every recording from flickering.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// VowelSpace
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "VowelSpace";
			this.Size = new System.Drawing.Size(500, 525);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.VowelSpace_Paint);
			this.ResumeLayout(false);

		}
		#endregion

		#region Attributes
		public void SetGraphAttr(int marginX, int marginY, Color backColor, Color penColor, int lineWidth)
		{
			this.marginX = marginX;
			this.marginY = marginY;
			this.colorBackground = backColor;
			this.colorBorder = penColor;
			this.lineWidth = lineWidth;
		}

		/// <summary>
		/// The F1 and F2 ranges go from the lowest to the highest corner vowel, widened by 25 % on
		/// each side so the corners are not on the edge: F1 corners from 300 to 750 Hz give an
		/// axis from 187 to 862 Hz.
		/// </summary>
		public void SetAxes(FormantTableRec corners, bool yAxeOnTop, bool axeHideMinus)
		{
			this.isAxeLabelsOnTop = yAxeOnTop;
			this.isAxeHideMinus = axeHideMinus;
			double extra1 = 0.25 * (corners.f1.Max() - corners.f1.Min());
			double extra2 = 0.25 * (corners.f2.Max() - corners.f2.Min());
			f1Min = corners.f1.Min() - extra1;
			f1Max = corners.f1.Max() + extra1;
			f2Min = corners.f2.Min() - extra2;
			f2Max = corners.f2.Max() + extra2;
		}

		public void SetAxeAttr(Color axeColor, float axeWidth, Color textColor, Font font)
		{
			this.colorAxe = axeColor;
			this.axeWidth = axeWidth;
			this.colorAxeText = textColor;
			this.axeFont = font;
		}

		/// <summary>
		/// The distance between axis lines as a fraction of each range: 0.25 draws lines and
		/// labels at 0, 1/4, 1/2, 3/4 and all of the range.
		/// </summary>
		public void SetAxesDivider(double x, double y)
		{
			this.axeDividerX = x;
			this.axeDividerY = y;
		}

		public void SetOrigGraph(Color backColor, Color penColor, int lineWidth, Color cornerVowelColor, Color cornerVowelPen, int cornerVowelWidth, Font cornerVowelFont)
		{
			this.colorOrigBackground = backColor;
			this.colorOrigPen = penColor;
			this.origLineWidth = lineWidth;
			this.colorCornerVowel = cornerVowelColor;
			this.colorCornerVowelPen = cornerVowelPen;
			this.cornerVowelWidth = cornerVowelWidth;
			this.cornerVowelFont = cornerVowelFont;
		}

		/// <summary>
		/// The user's triangle is filled half transparent, so the native polygon stays visible.
		/// </summary>
		public void SetUserGraph(Color backColor, Color penColor, int lineWidth)
		{
			this.colorUserBackground = Color.FromArgb(128, backColor);
			this.colorUserPen = penColor;
			this.userLineWidth = lineWidth;
		}

		/// <summary>
		/// The outline (color, lineWidth), diameter (width) and number (innerColor, innerFont) of
		/// the native vowel markers. Their fill comes from ShowOrigFormants.
		/// </summary>
		public void SetOrigFormant(Color color, int lineWidth, int width, Color innerColor, Font innerFont)
		{
			this.colorOrigFormantPen = color;
			this.origFormantLineWidth = lineWidth;
			this.origFormantWidth = width;
			this.colorOrigFormantInner = innerColor;
			this.origFormantInnerFont = innerFont;
		}

		public void SetUserFormant(Color color, int lineWidth, int width, Color innerColor, Font innerFont)
		{
			this.colorUserFormantPen = color;
			this.userFormantLineWidth = lineWidth;
			this.userFormantWidth = width;
			this.colorUserFormantInner = innerColor;
			this.userFormantInnerFont = innerFont;
		}
		#endregion

		#region Data
		public void SetVowelCorners(int[] a, int[] i, int[] u, int[] e, int[] o)
		{
			cornerA = a;
			cornerI = i;
			cornerU = u;
			cornerE = e;
			cornerO = o;
		}

		public void SetUserVowelCorners(int[] a, int[] i, int[] u)
		{
			userCornerA = a;
			userCornerI = i;
			userCornerU = u;
		}

		public void ShowOrigFormants(NormRec rec, Color color, int count)
		{
			origF1 = rec.f1;
			origF2 = rec.f2;
			colorOrigFormant = color;
			origCount = count;
		}

		public void ShowOrigFormants(FormantTableRec rec, Color color, int count)
		{
			origF1 = rec.f1;
			origF2 = rec.f2;
			colorOrigFormant = color;
			origCount = count;
		}

		public void ShowUserFormants(NormRec rec, Color color, int count)
		{
			userF1 = rec.f1;
			userF2 = rec.f2;
			colorUserFormant = color;
			userCount = count;
		}

		public void ShowUserFormants(FormantTableRec rec, Color color, int count)
		{
			userF1 = rec.f1;
			userF2 = rec.f2;
			colorUserFormant = color;
			userCount = count;
		}

		public void ClearUserFormants()
		{
			userF1 = null;
			userF2 = null;
		}
		#endregion

		#region Drawing
		/// <summary>
		/// The point of {F1, F2}: f2Max on the left edge of the chart, f2Min on the right, f1Min
		/// at the top and f1Max at the bottom.
		/// </summary>
		private PointF GetPoint(Rectangle rect, int f1, int f2)
		{
			return new PointF((float)(rect.Left + (f2Max - f2) / (f2Max - f2Min) * rect.Width),
				(float)(rect.Top + (f1 - f1Min) / (f1Max - f1Min) * rect.Height));
		}

		private PointF[] GetPolygon(Rectangle rect, int[][] corners)
		{
			PointF[] points = new PointF[corners.Length];
			for (int n=0; n<corners.Length; n++)
			{
				points[n] = GetPoint(rect, corners[n][0], corners[n][1]);
			}
			return points;
		}

		private void VowelSpace_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (isDrawGraph)
			{
				Graphics g = e.Graphics;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				Rectangle rect = new Rectangle(marginX, marginY, this.Width - 2*marginX, this.Height - 2*marginY);
				g.FillRectangle(new SolidBrush(colorBackground), rect);
				if (isDrawAxes)
				{
					DrawAxes(g, rect);
				}

				// Values beyond the axes are cut off at the chart's edge.
				g.SetClip(rect);
				if (isDrawVowelTriangle)
				{
					// Round the outline: i, e, a, o, u.
					PointF[] points = GetPolygon(rect, new int[][] {cornerI, cornerE, cornerA, cornerO, cornerU});
					g.FillPolygon(new SolidBrush(colorOrigBackground), points);
					g.DrawPolygon(new Pen(colorOrigPen, origLineWidth), points);
					DrawCorners(g, rect, points);
				}
				if (isDrawUserVowelTriangle)
				{
					PointF[] points = GetPolygon(rect, new int[][] {userCornerI, userCornerA, userCornerU});
					g.FillPolygon(new SolidBrush(colorUserBackground), points);
					g.DrawPolygon(new Pen(colorUserPen, userLineWidth), points);
				}
				DrawFormants(g, rect, origF1, origF2, origCount, colorOrigFormant, colorOrigFormantPen,
					origFormantLineWidth, origFormantWidth, colorOrigFormantInner, origFormantInnerFont);
				DrawFormants(g, rect, userF1, userF2, userCount, colorUserFormant, colorUserFormantPen,
					userFormantLineWidth, userFormantWidth, colorUserFormantInner, userFormantInnerFont);
				g.ResetClip();

				if (isDrawBorder)
				{
					g.DrawRectangle(new Pen(colorBorder, lineWidth), rect);
				}
			}
		}

		/// <summary>
		/// A line across the chart at every divider fraction of each range, with its value in Hz:
		/// F2 above the chart (below it when the labels are not on top), F1 on its left.
		/// </summary>
		private void DrawAxes(Graphics g, Rectangle rect)
		{
			Pen axePen = new Pen(colorAxe, axeWidth);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = isAxeLabelsOnTop ? StringAlignment.Far : StringAlignment.Near;
			// The allowance keeps the last line when rounding leaves 4 * 0.25 just above 1.
			for (int n=0; n*axeDividerX <= 1.000001; n++)
			{
				double f2 = f2Max - n*axeDividerX*(f2Max - f2Min);
				float x = GetPoint(rect, 0, (int)f2).X;
				g.DrawLine(axePen, x, rect.Top, x, rect.Bottom);
				DrawAxeLabel(g, f2, x, isAxeLabelsOnTop ? rect.Top - 2 : rect.Bottom + 2, format);
			}
			format.Alignment = StringAlignment.Far;
			format.LineAlignment = StringAlignment.Center;
			for (int n=0; n*axeDividerY <= 1.000001; n++)
			{
				double f1 = f1Min + n*axeDividerY*(f1Max - f1Min);
				float y = GetPoint(rect, (int)f1, 0).Y;
				g.DrawLine(axePen, rect.Left, y, rect.Right, y);
				DrawAxeLabel(g, f1, rect.Left - 2, y, format);
			}
		}

		private void DrawAxeLabel(Graphics g, double value, float x, float y, StringFormat format)
		{
			if (value < 0 && isAxeHideMinus)
			{
				return;
			}
			g.DrawString(((int)Math.Round(value)).ToString(), axeFont, new SolidBrush(colorAxeText), x, y, format);
		}

		/// <summary>
		/// Marks each corner of the polygon (i, e, a, o, u) with a ring and writes its letter
		/// outside the polygon, on the line from the polygon's centre through the corner, so that
		/// the letter does not cover the vowel markers there.
		/// </summary>
		private void DrawCorners(Graphics g, Rectangle rect, PointF[] points)
		{
			string[] letters = new string[] {"i", "e", "a", "o", "u"};
			float centreX = 0, centreY = 0;
			foreach (PointF p in points)
			{
				centreX += p.X / points.Length;
				centreY += p.Y / points.Length;
			}
			float radius = 3 + cornerVowelWidth;
			float distance = radius + cornerVowelFont.Size;
			Pen pen = new Pen(colorCornerVowelPen, cornerVowelWidth);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			for (int n=0; n<points.Length; n++)
			{
				PointF p = points[n];
				g.DrawEllipse(pen, p.X - radius, p.Y - radius, 2*radius, 2*radius);
				float length = (float)Math.Sqrt((p.X - centreX)*(p.X - centreX) + (p.Y - centreY)*(p.Y - centreY));
				g.DrawString(letters[n], cornerVowelFont, new SolidBrush(colorCornerVowel),
					p.X + (p.X - centreX) / length * distance, p.Y + (p.Y - centreY) / length * distance, format);
			}
		}

		/// <summary>
		/// Draws the first count vowels, or all of them for a count of 0, as round markers of
		/// diameter width, each with its number in the word, from 1, at its centre.
		/// </summary>
		private void DrawFormants(Graphics g, Rectangle rect, int[] f1, int[] f2, int count, Color fill, Color penColor,
			int penWidth, int width, Color innerColor, Font innerFont)
		{
			if (f1 == null)
			{
				return;
			}
			int shown = (count > 0 && count < f1.Length) ? count : f1.Length;
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			for (int n=0; n<shown; n++)
			{
				PointF p = GetPoint(rect, f1[n], f2[n]);
				RectangleF circle = new RectangleF(p.X - width/2F, p.Y - width/2F, width, width);
				g.FillEllipse(new SolidBrush(fill), circle);
				g.DrawEllipse(new Pen(penColor, penWidth), circle);
				g.DrawString((n+1).ToString(), innerFont, new SolidBrush(innerColor), circle, format);
			}
		}
		#endregion
	}
}
