using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using FixYourVowels;

namespace Phonetic
{
	/// <summary>
	/// Supports the drawing of a praat-like TextGrid
	/// </summary>
	public class TextGrid : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public bool isDrawBorder = false;
		private Graphics g;
		private Color colorBackground = Color.FromArgb(128,0,0,0);
		private Color colorSegment    = Color.Black;
		private Color colorText       = Color.DarkGray;
		private Color colorBorder     = Color.Black;
		private int   fontSize        = 12;
		private int   lineWidth       = 2;
		/// <summary>
		/// Ordered by start time. Each entry is a boundary whose text is centred up to the next
		/// boundary, or up to the right edge for the last one.
		/// </summary>
		public ArrayList segments     = new ArrayList(); // this stores the data about the segments
		/// <summary>
		/// Seconds spanned by the control width: a start of 1.5 at duration 3 on 300 pixels draws
		/// at x = 150.
		/// </summary>
		private double duration       = 3; // this is what is used to convert between time and pixels
		private bool isDrawGraph = true;
		
		public TextGrid()
		{
			InitializeComponent();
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
			// TextGrid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "TextGrid";
			this.Size = new System.Drawing.Size(313, 53);
			this.Load += new System.EventHandler(this.TextGrid_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.TextGrid_Paint);
			this.ResumeLayout(false);

		}
		#endregion

		private void TextGrid_Load(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Changes the duration of this Grid. The duration is used to covert time into pixels.
		/// </summary>
		public void SetDuration(double duration)
		{
			this.duration = duration;
		}
		/// <summary>
		/// Resets all the data in this Grid and changes the duration.
		/// </summary>
		public void Reset(double duration)
		{
			this.duration = duration;
			segments.Clear();
		}
		public void SetColors(Color colorBackground, Color colorSegment, Color colorText, int fontSize, Color borderColor, int lineWidth)
		{
			this.colorBackground = colorBackground;
			this.colorSegment = colorSegment;
			this.colorText = colorText;
			this.fontSize = fontSize;
			this.colorBorder = borderColor;
			this.lineWidth = lineWidth;
		}
		/// <summary>
		/// Extracts all the information using FormantTableRec class
		/// </summary>
		public void AddInterval(FormantTableRec fr)
		{
			if (fr != null)
			{
				// fs and fe are read at the same indexes as vowel, so they must be at least as
				// long.
				for (int i=0; i<fr.vowel.Length; i++)
				{
					AddInterval(fr.fs[i], fr.fe[i], fr.vowel[i]); 
				}
			}
		}
		/// <summary>
		/// Extracts all the information using FormantsRec class
		/// </summary>
		public void AddInterval(FormantsRec[] fr, string[] text)
		{
			for(int i=0;i<fr.Length;i++)
			{
				// Records without a matching label are skipped.
				if (i<text.Length)
				{
					AddInterval(fr[i].start,fr[i].end,text[i]);
				}
			}
		}
		/// <summary>
		/// Adds an interval to this Grid given the start and the end time. The information contains the start and end time plus a label.
		/// </summary>
		public void AddInterval(double start, double end, string text)
		{
			// The end boundary gets an empty label so no text is written after the interval.
			AddBoundary(start, text);
			AddBoundary(end, "");
		}

	
		/// <summary>
		/// Adds an boudary to this Grid given the time at which the boundary is placed. 
		/// The information only contains the time at which the interval starts.
		/// </summary>
		public int AddBoundary(double start, string text)
		{
			// A boundary at time 0 without a label, which would only draw a line on the left edge,
			// is not stored and -1 is returned; one with a label starts an interval and is kept.
			if (start == 0 && text.Length == 0) 
				return -1;
			int index = 0;
			if (segments.Count > 0 )
			{
				index = 0;
				while (index < segments.Count)
				{ 
					// Equal times do not count as earlier, so a new boundary goes after existing
					// ones with the same time. When one interval ends where the next begins, the
					// next label still follows the empty end boundary.
					if (start < ( (Segments) segments[index]).start)
					{
						segments.Insert(index,new Segments(start,text));
						break;
					}
					else if (index == segments.Count-1)
					{
						index = segments.Add(new Segments(start,text));
						break;
					}
					else
					{
						index++;
						continue;
					}
				}
			}			
			else
			{
				segments.Add(new Segments(start,text));
			}
			return index;
		}
		/// <summary>
		/// Give a graphics object to draw.
		/// </summary>
		public void SetGraphics(Graphics g)
		{
			this.g = g;
		}

		private void TextGrid_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (isDrawGraph)
			{
				SolidBrush brush = new SolidBrush(colorBackground);
				e.Graphics.FillRectangle(brush,0,0,this.Width,this.Height);
				if (isDrawBorder)
				{
					Pen borderPen = new Pen(colorBorder,lineWidth);
					e.Graphics.DrawRectangle(borderPen,0,0,this.Width,this.Height);			
					borderPen.Dispose();
				}
				Pen segmentPen = new Pen(colorSegment,lineWidth);
				Font font = new Font("Arial",fontSize);
				SolidBrush textBrush = new SolidBrush(colorText);
				for (int i=0 ; i<segments.Count;i++)
				{
					Segments segment = (Segments)segments[i];
					int startX = (int) ((segment.start/duration)*this.Width);
					e.Graphics.DrawLine(segmentPen,new Point(startX,0),new Point(startX,this.Height));
					// Empty labels, such as interval ends, draw only the line.
					if (segment.text.Length > 0 )
					{
						SizeF sizeF = e.Graphics.MeasureString(segment.text,font);
						int  height = (int)sizeF.Height;
						int textY = (this.Height-height)/2;
						int offset;
						if (i < segments.Count-1)
						{
							Segments next = (Segments)segments[i+1];
							int nextX = (int) ((next.start/duration)*this.Width);
							// Text is centred in the gap: boundaries at 100 and 200 with text 40
							// wide give an offset of 30, so the text starts at 130. Text wider
							// than the gap gets a negative offset and starts left of its boundary.
							offset = (nextX-startX-(int)sizeF.Width)/2;
						}
						else
						{
							offset = (this.Width-startX-(int)sizeF.Width)/2;
						}
						e.Graphics.DrawString(segment.text,font,textBrush,new PointF(startX+offset,textY));
					}
				}			
				brush.Dispose();
				segmentPen.Dispose();
				font.Dispose();
				textBrush.Dispose();
			}
		}
	}
}
