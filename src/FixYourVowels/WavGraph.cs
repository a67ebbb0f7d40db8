using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FixYourVowels
{
	/// <summary>
	/// Draws the left channel of an AudioData inside rect, with time marks along the bottom, a
	/// shaded selection between startX and endX, and wheel and right-click zoom. samplesPerPixel
	/// and sampleOffset set which span of samples is visible.
	/// </summary>
	public class WavGraph : System.Windows.Forms.UserControl
	{
		public bool              isDrawGraph, isDrawMidLine = true;
		public bool              isDrawBorder = true, isDrawXAxe = true, isDrawYAxe = true;
		public int               axeXHeight;
		public Pen               penBorder, penMidLine, penGraph;
		public Color             backgroundColor, graph;   // Graph Data Color
		public Pen               penAxes;                  // Pen for X axes.
		double                   axeXMark, axeYMark;    // Mark for X axe measured in seconds.
		int                      maxSample, minSample;     // Graph data window for sample.
		Graphics                 g;
		AudioData                audioData;

		int                      startX, endX, prevX;
		bool                     resetRegion;
		bool                     altKeyDown;            // Is the Alt key depressed
		int                      zoomOutRegionFactor=2; // How much to zoom out by for regions
		double                   zoomFactor=5;          // How much to zoom in/out by
		Rectangle                rect;
		double                   samplesPerPixel;
		int                      sampleOffset;          // Where we are in the file
		private System.ComponentModel.IContainer components;
		
		public WavGraph(WavControls wavControls)
		{
			InitializeComponent();
			// Double buffering keeps the Refresh on every mouse move from flickering, and
			// ResizeRedraw repaints the whole control when its size changes.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true );

			penBorder        = new Pen(Color.Black, 1);
			penMidLine       = new Pen(Color.Black, 1);
			penGraph         = new Pen(Color.Black, 1);
			penAxes          = new Pen(Color.Black, 1);
			axeXMark         = 0.1;
			axeYMark         = 0.1;
			axeXHeight       = 10;
			SetBorderDistance(10, 10);           // default set distance for border and the graph

			// Only the Graph variant reacts to keys and mouse; other variants only display.
			if (wavControls == WavControls.Graph)
			{
				this.KeyDown   += new KeyEventHandler(WavGraph_KeyDown);
				this.KeyUp     += new KeyEventHandler(WavGraph_KeyUp);
				this.MouseDown += new MouseEventHandler(WavGraph_MouseDown);
				this.MouseMove += new MouseEventHandler(WavGraph_MouseMove);
				this.MouseUp   += new MouseEventHandler(WavGraph_MouseUp);
			}
		}

		private void WavGraph_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (isDrawGraph)
			{
				g = e.Graphics;
				// Zero means no zoom has been chosen yet, so the whole recording is fitted to
				// rect: 44100 samples over a 441 pixel rect give 100 samples per pixel.
				if (audioData != null && samplesPerPixel == 0)
				{
					samplesPerPixel = (double)audioData.length / rect.Width;
				}

				if (isDrawXAxe) {
					DrawXAxe();
				}
				if (isDrawBorder) {
					DrawBorder();
				}
				if (isDrawMidLine) {
					DrawMidLine();
				}
				// DrawGraph moves and flips the shared Graphics, so the axis, border and mid line
				// must be drawn before it, and the selection after it once that is undone.
				DrawGraph();
				g.ResetTransform();

				// The shaded span is the same whichever way the mouse was dragged; equal ends give
				// zero width.
				int start = Math.Min(startX, endX);
				int end = Math.Max(startX, endX);
				SolidBrush brush = new SolidBrush(Color.FromArgb(128,0,0,0));

				e.Graphics.FillRectangle(brush, start, 0 , end-start, e.Graphics.VisibleClipBounds.Height);
				brush.Dispose();
			}
		}

		protected override void OnMouseWheel(MouseEventArgs mea)
		{
			// Only the sign matters: a wheel turned up, even by less than a notch, zooms in.
			if(mea.Delta > 0) 
			{ 
				ZoomIn();
			} 
			else 
			{
				ZoomOut();
			}
			Refresh();
		}

		/// <summary>
		/// Set AudioData to be displayed on the Wav Graph.
		/// The method should be called before to invoke Paint().
		/// </sumary>
		public void SetAudioData(AudioData ad) 
		{
			audioData = ad;
		}

		/// <summary>
		/// Reset wav graph, set startSample to be 0 and clear samplesPerXPixcel.
		/// </sumary>
		public void Reset()
		{
			// A zero value makes the next Paint fit the whole recording again.
			samplesPerPixel = 0;
			sampleOffset = 0;
		}

		public void Clear()
		{
			audioData = null;
			Reset();
			Invalidate();
		}
		
		public AudioData GetAudioData()
		{
			return audioData;
		}

		/// <summary>
		/// Set amplitude of one second on X axe.
		/// </sumary>
		public void SetAxeXMarks(double axeXMark) 
		{
			this.axeXMark = axeXMark;
		}

		public void SetAxeYMarks(double axeYMark) 
		{
			this.axeYMark = axeYMark;
		}

		/// <summary>
		/// Get and record a Gaphics object so we can use it.
		/// </sumary>
		public void SetGraphics(Graphics g) 
		{
			this.g = g;
		}

		/// <summary>
		/// Set a Pen obeject to draw border with desired color and line width.
		/// </sumary>
		public void SetBorderAttr(Color penColor, float lineWidth)
		{
			penBorder = new Pen(penColor, lineWidth);
		}


		public void SetMidLineAttr(Color penColor, float lineWidth)
		{
			penMidLine = new Pen(penColor, lineWidth);
		}

		/// <summary>
		/// Set a Pen obeject and a background color to draw wav graph with desired color and line width.
		/// </sumary>
		public void SetGraphAttr(Color backColor, Color penColor, float lineWidth) 
		{
			this.BackColor = backColor;
			penGraph = new Pen(penColor, lineWidth);
		}

		/// <summary>
		/// Set offset distance. The method sould be called before invoking Paint.
		/// </sumary>
		public void SetBorderDistance(int xOffset, int yOffset)
		{
			// The rectangle uses the size at the moment of the call, so this must be called again
			// after a resize for the graph to follow.
			rect=new Rectangle(xOffset, yOffset, this.Width-2*xOffset,this.Height-2*yOffset);
			endX = 0; // if you change the distance the square is redrawn
		}
	
		
		private void DrawBorder() 
		{
			g.DrawRectangle(penBorder, 0,0,this.Width-1,this.Height-1);
		}

		private void DrawMidLine() 
		{
			int yMiddle= (rect.Top+rect.Bottom)/2;
			g.DrawLine(penMidLine, rect.Left,yMiddle,rect.Right,yMiddle);
		}

		/// <summary>
		/// Draw X axe with mark a second.
		/// </sumary>
		private void DrawXAxe() 
		{
			if (audioData == null) 
			{
				return;
			}

			// minSample and maxSample come from the last DrawGraph, and Paint draws the axis
			// first, so this uses the window of the previous paint.
			audioData.SetWindow(minSample,maxSample);
			// A 2 s recording at 0.1 s per mark gives 20 marks; at 44100 Hz and 100 samples per
			// pixel they are 44 pixels apart.
			int numSeconds = (int)(audioData.duration / axeXMark);
			int pixelsPerSecond = (int)(axeXMark * audioData.sampleRate/samplesPerPixel);
			// With more than ten marks the spacing becomes a tenth of the duration rounded up to
			// the next 0.25 s: 2 s gives 0.2, then (int)(0.8) + 1 = 1, so 0.25 s, or 110 pixels in
			// the example above; the marks are counted anew, 0 to 8 for the 2 s.
			if(numSeconds > 10)
			{
				double SPixels = audioData.duration/10;
				int xOffset = (int)(SPixels / 0.25) + 1;
				SPixels = 0.25 * xOffset;
				pixelsPerSecond = (int)(SPixels * audioData.sampleRate/samplesPerPixel);
				numSeconds = (int)(audioData.duration / SPixels);
			}

			// A spacing of 0 or 1 pixel would pile the marks together, so none are drawn.
			if (pixelsPerSecond > 1) 
			{
				int xOffset = 0;
				for (int mark =0; mark <= numSeconds; mark++) {
					// Marks start at x = 0, not rect.Left, and rise axeXHeight pixels from the
					// bottom edge.
					g.DrawLine(penAxes, xOffset, this.Height, xOffset, this.Height - axeXHeight);
					xOffset += pixelsPerSecond;
				}
			}
		}

		/// <summary>
		/// Draw Y axe.
		/// </sumary>
		private void DrawYAxe() 
		{
		}

		/// <summary>
		/// A support method used to calculate how many x pxels for drawing the ith data point.
		/// </sumary>
		private int CalcQntyXPixels(int i, double samplePerPixel, int sampleOffset){
			int startPixel = i;

			// find the position on Xdim of the ith data point.
			int pos = (int) (i * samplesPerPixel) + sampleOffset;
			while (pos == (int)(i * samplesPerPixel) + sampleOffset) {
				i++;
			} // while
			return (i - startPixel);
		}

		/// <summary>
		/// Actually drawing the Graph.
		/// </sumary>
		private void DrawGraph() 
		{
			// The capture handler sets new data and resets the scale from its own thread, also
			// while this paints: drawing from one copy of them keeps the loop below from stalling
			// on a scale of 0.
			AudioData audioData = this.audioData;
			if (audioData == null) 
			{
				return;
			}
			double samplesPerPixel = this.samplesPerPixel > 0 ? this.samplesPerPixel : (double)audioData.length / rect.Width;

			// Move origin to bottom left corner of panel.
			g.TranslateTransform(rect.Left, this.Height - rect.Top);
			// Scale and flip on y axis.
			double scale = 1 - 2 * ((double) rect.Top / (double) this.Height);
			// The origin sits at the bottom of rect and y is flipped, with values scaled by
			// Height. For Height 200 and Top 10 the scale is 0.9, so value 0 lands on the bottom
			// of rect and 1.0 on its top (190 - 1.0 * 200 * 0.9 = 10).
			g.ScaleTransform(1, -1 * (float) scale);

			int oldX = 0;
			int oldY = 0;
			int i = 0;
			int outStart = sampleOffset + 1;
			double virtualIndex = sampleOffset;

			// Last sample index in view, clamped to the channel length: 100 samples per pixel over
			// 400 pixels from offset 0 reach 40000.
			maxSample = (int)(samplesPerPixel * rect.Width) + sampleOffset;
			maxSample = (maxSample > audioData.left.Length ? audioData.left.Length : maxSample);
			minSample = outStart;

			while (outStart < maxSample) 
			{
				// The mode depends on density: at 10 or more samples per pixel a min-max bar per
				// column, from 1 to 10 an average per column, below 1 interpolation between
				// neighbouring samples.
				if(samplesPerPixel >= 10) {  // method1 perform best with large range
					// These start beyond each other so the first sample in range replaces both.
					double maxSpl = -2, minSpl = 2;
					for (int j=0; j<samplesPerPixel; j++) {
						if (j+outStart < maxSample) {  // to avoid out of bounds
							maxSpl = Math.Max(maxSpl, audioData.left[j+outStart]);
							minSpl = Math.Min(minSpl, audioData.left[j+outStart]);
						}
					}
					int minY = (int) (minSpl * this.Height);  // using different samples
					int maxY = (int) (maxSpl * this.Height);

					// A flat column is joined to the previous point; otherwise a vertical bar
					// spans the column's minimum to maximum. Column 0 only seeds oldX and oldY.
					if (minY == maxY) {
						if (i > 0){// is this contiguous with the previous sample?
							g.DrawLine(penGraph, oldX, oldY, i, maxY);
						}
					} else {
						if (i > 0) {
							g.DrawLine(penGraph, i, minY, i, maxY); 
						}
					} 
					oldX = i;
					oldY = maxY;
					i++;  // prepare for the next for the drawing of the next pixel.
					// Each column's first sample is recomputed from i rather than summed, so
					// rounding does not drift: at 12.5 samples per pixel columns start 0, 12, 25,
					// 37 past the offset.
					outStart = (int) (i * samplesPerPixel) + sampleOffset;
			} else if(samplesPerPixel >= 1) {  // to use averaging - mathmatically smaller and less abrupt
				double tmpY = 0;
				for (int j=0; j<samplesPerPixel; j++) {
					if (j+outStart < maxSample) {  // to avoid out of bounds
						tmpY += (audioData.left[j+outStart]*this.Height);
					}
				}
				tmpY = tmpY / Math.Ceiling(samplesPerPixel);
				if (i > 0) 					g.DrawLine(penGraph, oldX, oldY, i, (int) tmpY);
				oldX = i;
				oldY = (int) tmpY;
				i++;  // prepare for the next for the drawing of the next pixel.
				outStart = (int) (i * samplesPerPixel) + sampleOffset;
			}
			else if(samplesPerPixel < 1) { // to use linear interpolation: mathematically greater and is closer to the graph on Sound Forge
				// virtualIndex falls between two samples and the value is taken on the line
				// between them: at 10.25 it is y10 + 0.25 * (y11 - y10). Past the last sample it
				// stays at the last sample.
				double add1 = Math.Floor(virtualIndex), add2 = Math.Min(Math.Ceiling(virtualIndex), audioData.left.Length - 1);
				if (i == 0) {
					oldX = 0;
					oldY = (int) (audioData.left[(int) add1] * this.Height);
					i++;
				} else {
					double tempY1 = (audioData.left[(int) add1] * this.Height);
					double tempY2 = (audioData.left[(int) add2] * this.Height);
					double diff = (virtualIndex-add1)*(tempY2-tempY1);
					int pointY = (int) (tempY1+diff);
					if (i > 0)
						g.DrawLine(penGraph, oldX, oldY, i, pointY);
					oldX = i;
					oldY = pointY;
					i++;
				} // else
				// Here the position is accumulated, and outStart only follows it for the loop
				// test.
				virtualIndex = virtualIndex + samplesPerPixel;
				outStart = (int) virtualIndex;
			}
			} // while
		}

		/// <summary>
		/// Zoom in.
		/// </sumary>
		private void ZoomIn()
		{
			   // Steps are a fixed 5 samples per pixel, not a ratio: 100 becomes 95. A step that
			   // would leave no samples per pixel is not taken.
			   if (samplesPerPixel > zoomFactor) samplesPerPixel -= zoomFactor;
		}

		/// <summary>
		/// Zoom out.
		/// </sumary>
		private void ZoomOut()
		{
			  samplesPerPixel += zoomFactor;
		}

		#region Mouse handling

		private void WavGraph_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left) 
			{
				startX = e.X;
				resetRegion = true;
			} 
			else if (e.Button == MouseButtons.Right) 
			{
				// The first click of a double click has already run the single-click branch. A
				// zoom that changes the scale sets resetRegion, so the following MouseUp clears
				// the selection and its Refresh shows the new view.
				if (e.Clicks == 2)
				{
					ZoomOutFull();
				} 
				else if (!altKeyDown) 
				{
					ZoomToRegion();
				}
				else
				{
					ZoomOutRegion();
				}
			}
		}

		private void ZoomToRegion() 
		{
			int start = Math.Max(0,Math.Min(startX,endX) - rect.Left);
			int end = Math.Max(0,Math.Max(startX,endX) - rect.Left);
			// The pixel selection, from the graph's left edge, becomes samples. At 100 samples per
			// pixel a selection from 50 to 150 moves the offset by 5000 and spans 10000 samples,
			// which over a 500 pixel graph gives 20 samples per pixel.
			sampleOffset += (int) (start * samplesPerPixel);
			int length = (int)((end-start)*samplesPerPixel);
			if (length > 0) 
			{
				samplesPerPixel = (double)length/(double)rect.Width;
				resetRegion=true;
			}
		}

		private void ZoomOutRegion() 
		{
			if (audioData == null)
			{
				return;
			}
			// The visible span is doubled and the offset moved back by half the new span, clamped
			// at 0: 10000 samples from offset 12000 become 20000 from offset 2000.
			int length = (int) (samplesPerPixel * this.Width);
			length *= zoomOutRegionFactor;
			sampleOffset -= length / 2;
			sampleOffset = Math.Max(sampleOffset,0);
			length = Math.Min(length,audioData.left.Length);
			if (length > 0) 
			{
				samplesPerPixel = (double)length/(double)this.Width;
				resetRegion=true;
			}
		}

		private void ZoomOutFull() 
		{
			if (audioData == null)
			{
				return;
			}
			// The whole channel fits the graph: 44100 samples over 400 pixels give 110.25.
			samplesPerPixel = (double)audioData.left.Length/rect.Width;
			sampleOffset = 0;
			resetRegion=true;
		}

		private void WavGraph_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A left drag moves the selection end and marks the press as a drag, so MouseUp keeps
			// the selection.
			if (e.Button == MouseButtons.Left) 
			{
				endX = e.X;
				resetRegion = false;
				prevX = e.X;
				Refresh();
			}
		}

		private void WavGraph_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A left press without a drag clears the selection.
			if (resetRegion)
			{
				startX = 0;
				endX = 0;
				Refresh();
			} 
			else
			{
				endX = e.X;
			}
		}

		private void WavGraph_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.Alt)
			{
				altKeyDown = true;
				e.Handled=true;
			}
		}

		private void WavGraph_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Any key release clears the Alt state, and key events only arrive while the control
			// has focus.
			altKeyDown = false;
			e.Handled=true;
		}
		#endregion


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
			// WavGraph
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "WavGraph";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.WavGraph_Paint);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
