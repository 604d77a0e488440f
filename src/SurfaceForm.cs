/*
 * Shows the same text drawn two ways, by TextRenderer in the upper panel and by
 * Graphics.DrawString in the lower one, so their output can be compared side by side. The
 * constructor takes the first set of drawing options, and OptionsChangedEventHandler replaces one
 * option at a time and then repaints. Each panel's Paint handler reads those shared fields,
 * outlines the usable area in red, and, when autosize is on, measures the text and outlines the
 * measured size in blue. The measured or usable size is shown in the status strip above each
 * panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TextFormatFlagsUtil
{
	/// <summary>
	/// This form provides surfaces for drawing text using the
	/// <see cref="System.Windows.Forms.TextRenderer"/> and <see cref="System.Drawing.Graphics"/>
	/// </summary>
	public class SurfaceForm : Form
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SurfaceForm"/> class.
		/// </summary>
		/// <param name="flags">Extended TextBox control flags that will be used when the TextRender object draws text.</param>
		/// <param name="sf">The string format.</param>
		/// <param name="drawingFont">The drawing font.</param>
		/// <param name="drawingText">The drawing text.</param>
		/// <param name="autoSize">if set to <c>true</c> [automatic size].</param>
		/// <param name="useBindingBox">if set to <c>true</c> [use binding box].</param>
		public SurfaceForm(TextFormatFlags flags, StringFormat sf, Font drawingFont,
			string drawingText, bool autoSize, bool useBindingBox)
		{
			InitializeComponent();
			// These fields are only read when a panel paints, so the form draws nothing with them
			// until it is shown or refreshed.
			this.flags = flags;
			this.format = sf;
			this.drawingFont = drawingFont;
			this.drawingText = drawingText;
			this.autosize = autoSize;
			this.useBindingBox = useBindingBox;
		}

		/// <summary>
		/// Event handler for the Options form value changed events.
		/// </summary>
		/// <param name="changeType">Type of the change.</param>
		/// <param name="newValue">The new value.</param>
		public void OptionsChangedEventHandler(OptionsForm.OptionType changeType, object newValue)
		{
			// Each case casts newValue to the type that its OptionType implies, so a caller must
			// pair them correctly or the unboxing casts will throw. The "as" casts give null
			// instead.
			switch (changeType)
			{
				case OptionsForm.OptionType.AutoSize:
					autosize = (bool)newValue;
					break;

				case OptionsForm.OptionType.Font:
					drawingFont = newValue as Font;
					break;

				case OptionsForm.OptionType.StringFormat:
					format = newValue as StringFormat;
					break;

				case OptionsForm.OptionType.Text:
					drawingText = newValue.ToString();
					break;

				case OptionsForm.OptionType.TextFormatFlags:
					flags = (TextFormatFlags)newValue;
					break;

				case OptionsForm.OptionType.UseBindingBox:
					useBindingBox = (bool)newValue;
					break;

				// An unknown change type returns before the refresh, so nothing is repainted.
				default:
					// shouldn't get here, but just in case
					return;
			}

			// Refresh also invalidates the child controls, so both drawing panels repaint with the
			// new value.
			tableLayoutPanel1.Refresh();
		}

		/// <summary>
		/// Handle the Paint event for the TextRender drawing surface Panel.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs"/> instance containing the event data.</param>
		private void panelTextRenderer_Paint(object sender, PaintEventArgs e)
		{
			Rectangle rect = panelTextRenderer.ClientRectangle;
			// Shrinking by one pixel on each side keeps the red outline inside the client area.
			rect.Inflate(-1, -1);

			e.Graphics.DrawRectangle(Pens.Red, rect);

			Size calcSize;

			if (autosize)
			{
				calcSize = new Size(rect.Width, rect.Height);

				if (useBindingBox)
				{
					calcSize = TextRenderer.MeasureText(e.Graphics, drawingText, drawingFont, calcSize, flags);
				}
				else
				{
					// With an unlimited width, the panel's width does not limit the measured
					// width. One line of font height is given as the proposed height.
					calcSize = TextRenderer.MeasureText(e.Graphics, drawingText, drawingFont,
						new Size(int.MaxValue, drawingFont.Height), flags);
				}

				// Items[1] is the second label in the strip, the one after the bold title.
				statusStripTextRenderer.Items[1].Text = calcSize.ToString();

				// The blue box keeps the red box's origin and takes the measured size.
				rect.Width = calcSize.Width;
				rect.Height = calcSize.Height;

				e.Graphics.DrawRectangle(Pens.Blue, rect);
			}
			else
			{
				statusStripTextRenderer.Items[1].Text = rect.ToString();
			}

			// Without the bounding box, the text is placed at a point rather than laid out in
			// rect, so the flags act with no layout area.
			if (useBindingBox)
			{
				TextRenderer.DrawText(e.Graphics, drawingText, drawingFont, rect,
					SystemColors.WindowText, Color.Empty, flags);
			}
			else
			{
				TextRenderer.DrawText(e.Graphics, drawingText, drawingFont, new Point(rect.X, rect.X),
					SystemColors.WindowText, Color.Transparent, flags);
			}
		}
		/// <summary>
		/// Handles the Paint event of the panelGraphics control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs"/> instance containing the event data.</param>
		private void panelGraphics_Paint(object sender, PaintEventArgs e)
		{
			// draw the bounding box
			Rectangle rect = panelGraphics.ClientRectangle;
			rect.Inflate(-1, -1);

			e.Graphics.DrawRectangle(Pens.Red, rect);


			SizeF calcSize;

			if (autosize)
			{
				calcSize = new SizeF(rect.Width, rect.Height);

				if (useBindingBox)
				{
					calcSize = e.Graphics.MeasureString(drawingText, drawingFont, calcSize, format);
				}
				else
				{
					// With only an origin point there is no layout area, so the measured size is
					// not bounded by the panel.
					calcSize = e.Graphics.MeasureString(drawingText, drawingFont, new PointF(0, 0), format);
				}

				statusStripGraphics.Items[1].Text = calcSize.ToString();

				// The float size is rounded up so the box covers all the measured text. For
				// example, 52.3 x 14.1 becomes 53 x 15.
				rect.Width = (int)Math.Ceiling(calcSize.Width);
				rect.Height = (int)Math.Ceiling(calcSize.Height);

				e.Graphics.DrawRectangle(Pens.Blue, rect);
			}
			else
			{
				statusStripGraphics.Items[1].Text = rect.ToString();
			}

			if (useBindingBox)
			{
				e.Graphics.DrawString(drawingText, drawingFont, SystemBrushes.WindowText, rect, format);
			}
			else
			{
				e.Graphics.DrawString(drawingText, drawingFont, SystemBrushes.WindowText, rect.X, rect.Y, format);
			}
		}


		/// <summary>
		/// Handles the Resize event of the SurfaceForm control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void SurfaceForm_Resize(object sender, EventArgs e)
		{
			// Both panels size their drawing from their client rectangles, so the whole form is
			// repainted after each resize.
			Refresh();
		}

		#region property DrawingSurfaceSize

		/// <summary>
		/// Gets or sets the size of the Drawing surface.
		/// </summary>
		/// <value>The size of the Drawing surface.</value>
		/// <returns>Size</returns>
		public Size DrawingSurfaceSize
		{
			get
			{
				// Before InitializeComponent creates the panel, this returns Size.Empty.
				return panelGraphics != null ? panelGraphics.Size : Size.Empty;
			}
			set
			{
				if (panelGraphics.Size != value)
				{
					int diffX = value.Width - panelGraphics.Width;
					int diffY = value.Height - panelGraphics.Height;

					// The two drawing panels share the form's variable height in 50% rows, and the
					// status rows stay at 20 pixels. So the form must grow by twice the wanted
					// panel change. For example, going from 67 to 100 gives diffY 33, and the form
					// grows by 66, which adds 33 to each panel.
					diffY *= 2;

					Size newSize = this.Size;
					newSize.Width += diffX;
					newSize.Height += diffY;

					Size = newSize;

					Refresh();
				}
			}
		}
		/// <summary>
		/// Called when [drawing surface size changed].
		/// </summary>
		private void OnDrawingSurfaceSizeChanged()
		{
		}

		#endregion

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Form"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Initializes the components.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelTextRenderer = new System.Windows.Forms.Panel();
			this.panelGraphics = new System.Windows.Forms.Panel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.statusStripTextRenderer = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLblTitle = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabelRect = new System.Windows.Forms.ToolStripStatusLabel();
			this.statusStripGraphics = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLblGraphicsTitle = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLblRectF = new System.Windows.Forms.ToolStripStatusLabel();
			this.tableLayoutPanel1.SuspendLayout();
			this.statusStripTextRenderer.SuspendLayout();
			this.statusStripGraphics.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTextRenderer
			// 
			this.panelTextRenderer.AutoSize = true;
			this.panelTextRenderer.BackColor = System.Drawing.Color.AntiqueWhite;
			this.panelTextRenderer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTextRenderer.Location = new System.Drawing.Point(3, 23);
			this.panelTextRenderer.Name = "panelTextRenderer";
			this.panelTextRenderer.Size = new System.Drawing.Size(273, 66);
			this.panelTextRenderer.TabIndex = 0;
			this.panelTextRenderer.Paint += new System.Windows.Forms.PaintEventHandler(this.panelTextRenderer_Paint);
			// 
			// panelGraphics
			// 
			this.panelGraphics.AutoSize = true;
			this.panelGraphics.BackColor = System.Drawing.Color.PowderBlue;
			this.panelGraphics.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelGraphics.Location = new System.Drawing.Point(3, 115);
			this.panelGraphics.Name = "panelGraphics";
			this.panelGraphics.Size = new System.Drawing.Size(273, 67);
			this.panelGraphics.TabIndex = 1;
			this.panelGraphics.Paint += new System.Windows.Forms.PaintEventHandler(this.panelGraphics_Paint);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.panelGraphics, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.panelTextRenderer, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.statusStripTextRenderer, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.statusStripGraphics, 0, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(279, 185);
			this.tableLayoutPanel1.TabIndex = 4;
			// 
			// statusStripTextRenderer
			// 
			this.statusStripTextRenderer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.statusStripTextRenderer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLblTitle,
            this.toolStripStatusLabelRect});
			this.statusStripTextRenderer.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Table;
			this.statusStripTextRenderer.Location = new System.Drawing.Point(0, 0);
			this.statusStripTextRenderer.Name = "statusStripTextRenderer";
			this.statusStripTextRenderer.Size = new System.Drawing.Size(279, 20);
			this.statusStripTextRenderer.SizingGrip = false;
			this.statusStripTextRenderer.TabIndex = 4;
			this.statusStripTextRenderer.Text = "statusStrip1";
			// 
			// toolStripStatusLblTitle
			// 
			this.toolStripStatusLblTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStripStatusLblTitle.Name = "toolStripStatusLblTitle";
			this.toolStripStatusLblTitle.Text = "TextRenderer.DrawText";
			// 
			// toolStripStatusLabelRect
			// 
			this.toolStripStatusLabelRect.Name = "toolStripStatusLabelRect";
			// 
			// statusStripGraphics
			// 
			this.statusStripGraphics.Dock = System.Windows.Forms.DockStyle.Fill;
			this.statusStripGraphics.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLblGraphicsTitle,
            this.toolStripStatusLblRectF});
			this.statusStripGraphics.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Table;
			this.statusStripGraphics.Location = new System.Drawing.Point(0, 92);
			this.statusStripGraphics.Name = "statusStripGraphics";
			this.statusStripGraphics.Size = new System.Drawing.Size(279, 20);
			this.statusStripGraphics.SizingGrip = false;
			this.statusStripGraphics.TabIndex = 5;
			this.statusStripGraphics.Text = "statusStrip1";
			// 
			// toolStripStatusLblGraphicsTitle
			// 
			this.toolStripStatusLblGraphicsTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStripStatusLblGraphicsTitle.Name = "toolStripStatusLblGraphicsTitle";
			this.toolStripStatusLblGraphicsTitle.Text = "Graphics.DrawString";
			// 
			// toolStripStatusLblRectF
			// 
			this.toolStripStatusLblRectF.Name = "toolStripStatusLblRectF";
			// 
			// SurfaceForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = false;
			this.ClientSize = new System.Drawing.Size(279, 185);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "SurfaceForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Drawing Surface";
			this.Resize += new System.EventHandler(this.SurfaceForm_Resize);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.statusStripTextRenderer.ResumeLayout(false);
			this.statusStripGraphics.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// These are the current drawing options, set by the constructor and by
		/// OptionsChangedEventHandler and read by both Paint handlers.
		/// </summary>
		private TextFormatFlags flags;
		private StringFormat format;
		private Font drawingFont;
		private string drawingText;
		private bool autosize;
		private bool useBindingBox;

		private Panel panelTextRenderer;
		private Panel panelGraphics;
		private TableLayoutPanel tableLayoutPanel1;
		private StatusStrip statusStripTextRenderer;
		private ToolStripStatusLabel toolStripStatusLblTitle;
		private ToolStripStatusLabel toolStripStatusLabelRect;
		private StatusStrip statusStripGraphics;
		private ToolStripStatusLabel toolStripStatusLblGraphicsTitle;
		private ToolStripStatusLabel toolStripStatusLblRectF;
		/// <summary>
		/// Dispose releases this container only when it is not null.
		/// </summary>
		private IContainer components = null;
	}
}
