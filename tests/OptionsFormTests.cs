/*
 * xUnit tests that open a real OptionsForm and find its single owned form, the SurfaceForm. They
 * change the options form's controls by name and check the result through the surface's status
 * strip texts and screen pixels of its panels. Pump runs the message loop after each change so
 * handlers and painting finish before anything is read. TextPixels reads what the screen actually
 * shows, so the pixel checks depend on the surface being visible and uncovered.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace TextFormatFlagsUtil.Tests
{
	/// <summary>
	/// Drives the options window as a user would and reads what the Drawing Surface that it owns shows.
	/// </summary>
	public class OptionsFormTests : IDisposable
	{
		/// <summary>
		/// The tests that use this assume it wraps to several lines within the surface's starting
		/// width and runs wider than that width when no binding box is used.
		/// </summary>
		private const string LongText = "The quick brown fox jumps over the lazy dog, and then it jumps back over it again.";

		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets its own pair of windows.
		/// </summary>
		private readonly OptionsForm options = new OptionsForm();
		private readonly SurfaceForm surface;

		public OptionsFormTests()
		{
			// Show raises Load, which shows the surface. Pump lets that complete before OwnedForms
			// is read. Single throws unless exactly one form is owned.
			options.Show();
			Pump();
			surface = (SurfaceForm)options.OwnedForms.Single();
		}

		public void Dispose()
		{
			// Closing the owner also closes its owned surface.
			options.Close();
			Pump();
		}

		[Fact]
		public void StartShowsTheSurfaceBesideTheOptionsDrawingTheSampleText()
		{
			Assert.True(surface.Visible);
			Assert.Equal(new Point(options.Right, options.Top), surface.Location);
			// Measured fails the test if the status text is not a size.
			Assert.True(Measured("statusStripTextRenderer").Width > 0);
			Assert.True(Measured("statusStripGraphics").Width > 0);
			Assert.True(TextPixels("panelTextRenderer", 0) > 0);
			Assert.True(TextPixels("panelGraphics", 0) > 0);
		}

		[Fact]
		public void EditedTextRedrawsBothPanelsAndAnEmptyTextDrawsNothing()
		{
			SizeF sample = Measured("statusStripTextRenderer");
			Set<TextBox>("textBoxText", box => box.Text = "Hi");
			// "Hi" is shorter than the sample text, so both measured widths must shrink.
			Assert.True(Measured("statusStripTextRenderer").Width < sample.Width);
			Assert.True(Measured("statusStripGraphics").Width < sample.Width);

			Set<TextBox>("textBoxText", box => box.Text = "");
			// Empty text must leave no pixel dark enough to be counted.
			Assert.Equal(0, TextPixels("panelTextRenderer", 0));
			Assert.Equal(0, TextPixels("panelGraphics", 0));
		}

		[Fact]
		public void FontChosenInTheDialogRedrawsBothPanelsAndCancelKeepsIt()
		{
			SizeF sample = Measured("statusStripGraphics");
			// Size 20 is expected to be taller than the starting font. The second call cancels, so
			// the measured size must stay as chosen.
			ChooseFontSize("20", true);
			SizeF chosen = Measured("statusStripGraphics");
			Assert.True(chosen.Height > sample.Height);
			Assert.True(Measured("statusStripTextRenderer").Height > sample.Height);

			ChooseFontSize("36", false);
			Assert.Equal(chosen, Measured("statusStripGraphics"));
		}

		[Fact]
		public void TickedTextFormatFlagsChangeTheTextRendererPanel()
		{
			Set<TextBox>("textBoxText", box => box.Text = LongText);
			SizeF wrapped = Measured("statusStripTextRenderer");
			SizeF graphics = Measured("statusStripGraphics");

			// SingleLine stops wrapping, so the TextRenderer height drops while the Graphics panel
			// is unchanged.
			Set<CheckedListBox>("checkedListBoxTextFormatFlags", list => list.SetItemChecked(list.Items.IndexOf("SingleLine"), true));
			Assert.True(Measured("statusStripTextRenderer").Height < wrapped.Height);
			Assert.Equal(graphics, Measured("statusStripGraphics"));
		}

		[Fact]
		public void StringFormatFlagsAndAlignmentChangeTheGraphicsPanel()
		{
			SizeF textRenderer = Measured("statusStripTextRenderer");
			// DirectionVertical lays the text top to bottom, so the measured height exceeds the
			// width.
			Set<CheckedListBox>("checkedListBoxStringFormatFlags", list => list.SetItemChecked(list.Items.IndexOf("DirectionVertical"), true));
			SizeF vertical = Measured("statusStripGraphics");
			Assert.True(vertical.Height > vertical.Width);
			Assert.Equal(textRenderer, Measured("statusStripTextRenderer"));

			Set<CheckedListBox>("checkedListBoxStringFormatFlags", list => list.SetItemChecked(list.Items.IndexOf("DirectionVertical"), false));
			// Auto size off keeps the panel at full width, so half is measured across the whole
			// surface.
			Set<CheckBox>("checkBoxAutoSize", box => box.Checked = false);
			Set<TextBox>("textBoxText", box => box.Text = "Hi");
			int half = surface.DrawingSurfaceSize.Width / 2;
			// With Near alignment, the short text lies in the left half, so no dark pixels are
			// counted from half on.
			Assert.Equal(0, TextPixels("panelGraphics", half));
			Set<ComboBox>("comboBoxAlignment", box => box.SelectedItem = StringAlignment.Far);
			Assert.True(TextPixels("panelGraphics", half) > 0);
			// Far alignment moves all of the text to the right half, so counting from 0 and
			// counting from half must agree.
			Assert.Equal(TextPixels("panelGraphics", 0), TextPixels("panelGraphics", half));
		}

		[Fact]
		public void AutoSizeOffShowsThePanelRectangles()
		{
			Set<CheckBox>("checkBoxAutoSize", box => box.Checked = false);
			// Inner shrinks the client rectangle by one pixel on each side; for example, a 200x100
			// panel gives {X=1,Y=1,Width=198,Height=98}.
			Assert.Equal(Inner("panelTextRenderer"), Status("statusStripTextRenderer"));
			Assert.Equal(Inner("panelGraphics"), Status("statusStripGraphics"));
		}

		[Fact]
		public void BindingBoxWrapsTheTextInsideThePanel()
		{
			int width = surface.DrawingSurfaceSize.Width;
			Set<TextBox>("textBoxText", box => box.Text = LongText);
			// With the binding box, the text wraps inside the panel; without it, the text is
			// measured on one line wider than the surface.
			Assert.True(Measured("statusStripGraphics").Width < width);

			Set<CheckBox>("checkBoxUseBindingBox", box => box.Checked = false);
			Assert.True(Measured("statusStripGraphics").Width > width);
		}

		[Fact]
		public void WidthAndHeightResizeTheGraphicsPanel()
		{
			// Each box change sets DrawingSurfaceSize from both boxes, so only the second change
			// yields 400x150.
			Set<NumericUpDown>("numericUpDownWidth", box => box.Value = 400);
			Set<NumericUpDown>("numericUpDownHeight", box => box.Value = 150);
			Assert.Equal(new Size(400, 150), surface.DrawingSurfaceSize);
			Assert.Equal(new Size(400, 150), surface.Controls.Find("panelGraphics", true).Single().Size);
		}

		private static void Pump()
		{
			// Runs five rounds because one DoEvents may not handle messages posted while earlier
			// ones were being handled, such as paints after an invalidate.
			for (int i = 0; i < 5; i++)
			{
				Application.DoEvents();
			}
		}

		private void Set<T>(string name, Action<T> change) where T : Control
		{
			// The true argument searches nested controls as well; Single throws unless exactly one
			// control has the name.
			change((T)options.Controls.Find(name, true).Single());
			Pump();
		}

		private void ChooseFontSize(string size, bool ok)
		{
			// ShowDialog blocks inside Set, so this timer is started first and ticks within the
			// dialog's modal loop. It stops itself on the first tick so it acts only once.
			using (Timer timer = new Timer { Interval = 200 })
			{
				timer.Tick += delegate
				{
					timer.Stop();
					// The dialog is taken as the most recently opened form.
					Form dialog = Application.OpenForms.Cast<Form>().Last();
					// The size list is picked as the only ListBox that contains "72".
					ListBox sizes = dialog.Controls.OfType<ListBox>().Single(list => list.Items.Cast<object>().Any(item => item.ToString() == "72"));
					sizes.SelectedItem = sizes.Items.Cast<object>().First(item => item.ToString() == size);
					((Button)(ok ? dialog.AcceptButton : dialog.CancelButton)).PerformClick();
				};
				timer.Start();
				Set<Button>("buttonFont", button => button.PerformClick());
			}
		}

		private string Status(string strip)
		{
			// The second item of the strip holds the value text that is checked.
			return ((StatusStrip)surface.Controls.Find(strip, true).Single()).Items[1].Text;
		}

		private SizeF Measured(string strip)
		{
			// Matches SizeF.ToString output such as "{Width=12.5, Height=13}". On a mismatch, the
			// raw text is shown as the failure message.
			Match size = Regex.Match(Status(strip), @"^\{Width=([\d.]+), Height=([\d.]+)\}$");
			Assert.True(size.Success, Status(strip));
			return new SizeF(float.Parse(size.Groups[1].Value), float.Parse(size.Groups[2].Value));
		}

		private string Inner(string panel)
		{
			Rectangle rect = surface.Controls.Find(panel, true).Single().ClientRectangle;
			// A negative Inflate shrinks the rectangle on every side.
			rect.Inflate(-1, -1);
			return rect.ToString();
		}

		/// <summary>
		/// Counts the dark pixels that the screen shows in a panel from the column fromX on.
		/// </summary>
		private int TextPixels(string panel, int fromX)
		{
			Control control = surface.Controls.Find(panel, true).Single();
			using (Bitmap shot = new Bitmap(control.Width, control.Height))
			{
				using (Graphics graphics = Graphics.FromImage(shot))
				{
					// Copies the panel's on-screen area, so anything covering it is counted too.
					graphics.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, control.Size);
				}
				int count = 0;
				for (int x = fromX; x < shot.Width; x++)
				{
					for (int y = 0; y < shot.Height; y++)
					{
						Color pixel = shot.GetPixel(x, y);
						// A pixel counts only when all three channels are below 100. For example,
						// (0,0,0) counts but (128,128,128) does not.
						count += pixel.R < 100 && pixel.G < 100 && pixel.B < 100 ? 1 : 0;
					}
				}
				return count;
			}
		}
	}
}
