/*
 * Builds the options window, which owns a SurfaceForm and passes each control change to it as an
 * OptionType plus a new value through the OptionsChanged event. The constructor reads the
 * controls' starting state into the SurfaceForm's constructor and then subscribes the surface's
 * handler. The Load handler shows the surface beside this form and only then hooks up the size
 * boxes. A flag list becomes an enum value by OR-ing the values of its ticked names. Each
 * string-format change rebuilds a whole new StringFormat from the flag list and the four combo
 * boxes.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace TextFormatFlagsUtil
{
	/// <summary>
	/// This form holds the options used to draw the text on the <see cref="SurfaceForm"/>
	/// and tells it of every change through the <see cref="OptionsChanged"/> event.
	/// </summary>
	public class OptionsForm : Form
	{
		/// <summary>
		/// The kinds of option that can change.
		/// </summary>
		public enum OptionType
		{
			AutoSize,
			Font,
			StringFormat,
			Text,
			TextFormatFlags,
			UseBindingBox
		}

		/// <summary>
		/// Represents the method that handles the <see cref="OptionsChanged"/> event.
		/// </summary>
		/// <param name="changeType">Type of the change.</param>
		/// <param name="newValue">The new value.</param>
		public delegate void OptionsChangedHandler(OptionType changeType, object newValue);

		/// <summary>
		/// Occurs when an option value changes.
		/// </summary>
		public event OptionsChangedHandler OptionsChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="OptionsForm"/> class
		/// and the <see cref="SurfaceForm"/> that draws with its options.
		/// </summary>
		public OptionsForm()
		{
			InitializeComponent();
			// InitializeComponent must run first, because every argument here is read from a
			// control. A null change means each item's current tick state is used as it is. The
			// font is cloned for the same reason as in buttonFont_Click.
			surfaceForm = new SurfaceForm((TextFormatFlags)CheckedFlags(checkedListBoxTextFormatFlags, typeof(TextFormatFlags), null),
				CreateStringFormat(null), (Font)fontDialog.Font.Clone(), textBoxText.Text, checkBoxAutoSize.Checked, checkBoxUseBindingBox.Checked);
			// The values passed above are the surface's starting state. From here on, each option
			// change reaches it through this handler.
			OptionsChanged += new OptionsChangedHandler(surfaceForm.OptionsChangedEventHandler);
		}

		/// <summary>
		/// Raises the <see cref="OptionsChanged"/> event.
		/// </summary>
		/// <param name="changeType">Type of the change.</param>
		/// <param name="newValue">The new value.</param>
		private void OnOptionsChanged(OptionType changeType, object newValue)
		{
			// The event is null while it has no subscribers, so the check prevents a
			// NullReferenceException.
			if (OptionsChanged != null)
			{
				OptionsChanged(changeType, newValue);
			}
		}

		/// <summary>
		/// Or's together the values ticked in a list of flags.
		/// </summary>
		/// <param name="list">The list of flag names.</param>
		/// <param name="enumType">Type of the flags.</param>
		/// <param name="change">The pending change of a tick, or <c>null</c>.</param>
		/// <returns>The flags.</returns>
		private static int CheckedFlags(CheckedListBox list, Type enumType, ItemCheckEventArgs change)
		{
			// Starts from zero, so a list with nothing ticked yields the enum's zero value.
			int flags = 0;

			for (int i = 0; i < list.Items.Count; i++)
			{
				// ItemCheck fires before the item's state changes, so GetItemCheckState still
				// returns the old state for the item being toggled. The pending NewValue is used
				// in its place.
				CheckState state = change != null && change.Index == i ? change.NewValue : list.GetItemCheckState(i);

				// Only Checked counts; an Indeterminate item is treated as unticked.
				if (state == CheckState.Checked)
				{
					// Items are enum names, so Enum.Parse turns each one back into its value. For
					// example, with WordBreak (16) ticked and SingleLine (32) being ticked, flags
					// becomes 16 | 32 = 48. Ticking a name whose value is 0 adds nothing.
					flags |= Convert.ToInt32(Enum.Parse(enumType, list.Items[i].ToString()));
				}
			}

			return flags;
		}

		/// <summary>
		/// Creates the string format from the chosen options.
		/// </summary>
		/// <param name="change">The pending change of a tick in the format flags, or <c>null</c>.</param>
		/// <returns>The string format.</returns>
		private StringFormat CreateStringFormat(ItemCheckEventArgs change)
		{
			// Each call returns a new StringFormat that is handed on at once; this form keeps no
			// reference to it.
			StringFormat format = new StringFormat((StringFormatFlags)CheckedFlags(checkedListBoxStringFormatFlags, typeof(StringFormatFlags), change));
			// The designer sets SelectedIndex to 0 in each combo, so SelectedItem is never null
			// when the constructor first calls this.
			format.Alignment = (StringAlignment)comboBoxAlignment.SelectedItem;
			format.LineAlignment = (StringAlignment)comboBoxLineAlignment.SelectedItem;
			format.Trimming = (StringTrimming)comboBoxTrimming.SelectedItem;
			format.HotkeyPrefix = (HotkeyPrefix)comboBoxHotkeyPrefix.SelectedItem;
			return format;
		}

		/// <summary>
		/// Shows the Drawing Surface beside this form, then lets the size boxes, set from it, resize it.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void OptionsForm_Load(object sender, EventArgs e)
		{
			// Right and Top are this form's own edges, so the surface opens flush against its
			// right side. Passing this to Show makes the surface an owned form.
			surfaceForm.Location = new Point(Right, Top);
			surfaceForm.Show(this);
			// The size boxes are filled before their handlers are attached, so copying the
			// surface's size does not send it straight back. Value throws
			// ArgumentOutOfRangeException outside 0 to 2000, so the starting size must lie in that
			// range.
			numericUpDownWidth.Value = surfaceForm.DrawingSurfaceSize.Width;
			numericUpDownHeight.Value = surfaceForm.DrawingSurfaceSize.Height;
			numericUpDownWidth.ValueChanged += new EventHandler(numericUpDownSize_ValueChanged);
			numericUpDownHeight.ValueChanged += new EventHandler(numericUpDownSize_ValueChanged);
		}

		private void textBoxText_TextChanged(object sender, EventArgs e)
		{
			OnOptionsChanged(OptionType.Text, textBoxText.Text);
		}

		private void buttonFont_Click(object sender, EventArgs e)
		{
			// Only OK sends a change; Cancel leaves the surface's font as it was.
			if (fontDialog.ShowDialog(this) == DialogResult.OK)
			{
				// a copy, as Mono's FontDialog disposes its font when another is chosen
				OnOptionsChanged(OptionType.Font, fontDialog.Font.Clone());
			}
		}

		private void checkBoxAutoSize_CheckedChanged(object sender, EventArgs e)
		{
			OnOptionsChanged(OptionType.AutoSize, checkBoxAutoSize.Checked);
		}

		private void checkBoxUseBindingBox_CheckedChanged(object sender, EventArgs e)
		{
			OnOptionsChanged(OptionType.UseBindingBox, checkBoxUseBindingBox.Checked);
		}

		private void checkedListBoxTextFormatFlags_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// The pending tick is passed on, so the value sent already includes the click.
			OnOptionsChanged(OptionType.TextFormatFlags, (TextFormatFlags)CheckedFlags(checkedListBoxTextFormatFlags, typeof(TextFormatFlags), e));
		}

		private void checkedListBoxStringFormatFlags_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// The pending tick is passed through to CheckedFlags inside CreateStringFormat.
			OnOptionsChanged(OptionType.StringFormat, CreateStringFormat(e));
		}

		private void comboBoxStringFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			// All four combos share this handler; none of them changes ticks, so no pending change
			// is passed.
			OnOptionsChanged(OptionType.StringFormat, CreateStringFormat(null));
		}

		private void numericUpDownSize_ValueChanged(object sender, EventArgs e)
		{
			// Both boxes are read on every change, so editing one keeps the other's current value.
			// For example, width 400 with height 150 gives Size(400, 150).
			surfaceForm.DrawingSurfaceSize = new Size((int)numericUpDownWidth.Value, (int)numericUpDownHeight.Value);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Initializes the components.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelText = new System.Windows.Forms.Label();
			this.textBoxText = new System.Windows.Forms.TextBox();
			this.buttonFont = new System.Windows.Forms.Button();
			this.checkBoxAutoSize = new System.Windows.Forms.CheckBox();
			this.checkBoxUseBindingBox = new System.Windows.Forms.CheckBox();
			this.labelTextFormatFlags = new System.Windows.Forms.Label();
			this.checkedListBoxTextFormatFlags = new System.Windows.Forms.CheckedListBox();
			this.labelStringFormatFlags = new System.Windows.Forms.Label();
			this.checkedListBoxStringFormatFlags = new System.Windows.Forms.CheckedListBox();
			this.labelAlignment = new System.Windows.Forms.Label();
			this.comboBoxAlignment = new System.Windows.Forms.ComboBox();
			this.labelLineAlignment = new System.Windows.Forms.Label();
			this.comboBoxLineAlignment = new System.Windows.Forms.ComboBox();
			this.labelTrimming = new System.Windows.Forms.Label();
			this.comboBoxTrimming = new System.Windows.Forms.ComboBox();
			this.labelHotkeyPrefix = new System.Windows.Forms.Label();
			this.comboBoxHotkeyPrefix = new System.Windows.Forms.ComboBox();
			this.labelWidth = new System.Windows.Forms.Label();
			this.numericUpDownWidth = new System.Windows.Forms.NumericUpDown();
			this.labelHeight = new System.Windows.Forms.Label();
			this.numericUpDownHeight = new System.Windows.Forms.NumericUpDown();
			this.fontDialog = new System.Windows.Forms.FontDialog();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
			this.SuspendLayout();
			// 
			// labelText
			// 
			this.labelText.AutoSize = true;
			this.labelText.Location = new System.Drawing.Point(12, 15);
			this.labelText.Name = "labelText";
			this.labelText.TabIndex = 0;
			this.labelText.Text = "Text:";
			// 
			// textBoxText
			// 
			this.textBoxText.Location = new System.Drawing.Point(90, 12);
			this.textBoxText.Multiline = true;
			this.textBoxText.Name = "textBoxText";
			this.textBoxText.Size = new System.Drawing.Size(280, 40);
			this.textBoxText.TabIndex = 1;
			this.textBoxText.Text = "The &quick brown fox jumps over the lazy dog.";
			this.textBoxText.TextChanged += new System.EventHandler(this.textBoxText_TextChanged);
			// 
			// buttonFont
			// 
			this.buttonFont.Location = new System.Drawing.Point(90, 58);
			this.buttonFont.Name = "buttonFont";
			this.buttonFont.Size = new System.Drawing.Size(75, 23);
			this.buttonFont.TabIndex = 2;
			this.buttonFont.Text = "Font...";
			this.buttonFont.Click += new System.EventHandler(this.buttonFont_Click);
			// 
			// checkBoxAutoSize
			// 
			this.checkBoxAutoSize.AutoSize = true;
			this.checkBoxAutoSize.Checked = true;
			this.checkBoxAutoSize.Location = new System.Drawing.Point(175, 62);
			this.checkBoxAutoSize.Name = "checkBoxAutoSize";
			this.checkBoxAutoSize.TabIndex = 3;
			this.checkBoxAutoSize.Text = "Auto size";
			this.checkBoxAutoSize.CheckedChanged += new System.EventHandler(this.checkBoxAutoSize_CheckedChanged);
			// 
			// checkBoxUseBindingBox
			// 
			this.checkBoxUseBindingBox.AutoSize = true;
			this.checkBoxUseBindingBox.Checked = true;
			this.checkBoxUseBindingBox.Location = new System.Drawing.Point(260, 62);
			this.checkBoxUseBindingBox.Name = "checkBoxUseBindingBox";
			this.checkBoxUseBindingBox.TabIndex = 4;
			this.checkBoxUseBindingBox.Text = "Use binding box";
			this.checkBoxUseBindingBox.CheckedChanged += new System.EventHandler(this.checkBoxUseBindingBox_CheckedChanged);
			// 
			// labelTextFormatFlags
			// 
			this.labelTextFormatFlags.AutoSize = true;
			this.labelTextFormatFlags.Location = new System.Drawing.Point(12, 90);
			this.labelTextFormatFlags.Name = "labelTextFormatFlags";
			this.labelTextFormatFlags.TabIndex = 5;
			this.labelTextFormatFlags.Text = "TextFormatFlags:";
			// 
			// checkedListBoxTextFormatFlags
			// 
			this.checkedListBoxTextFormatFlags.CheckOnClick = true;
			this.checkedListBoxTextFormatFlags.Items.AddRange(Enum.GetNames(typeof(TextFormatFlags)));
			this.checkedListBoxTextFormatFlags.Location = new System.Drawing.Point(12, 106);
			this.checkedListBoxTextFormatFlags.Name = "checkedListBoxTextFormatFlags";
			this.checkedListBoxTextFormatFlags.Size = new System.Drawing.Size(175, 244);
			this.checkedListBoxTextFormatFlags.TabIndex = 6;
			this.checkedListBoxTextFormatFlags.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxTextFormatFlags_ItemCheck);
			// 
			// labelStringFormatFlags
			// 
			this.labelStringFormatFlags.AutoSize = true;
			this.labelStringFormatFlags.Location = new System.Drawing.Point(195, 90);
			this.labelStringFormatFlags.Name = "labelStringFormatFlags";
			this.labelStringFormatFlags.TabIndex = 7;
			this.labelStringFormatFlags.Text = "StringFormatFlags:";
			// 
			// checkedListBoxStringFormatFlags
			// 
			this.checkedListBoxStringFormatFlags.CheckOnClick = true;
			this.checkedListBoxStringFormatFlags.Items.AddRange(Enum.GetNames(typeof(StringFormatFlags)));
			this.checkedListBoxStringFormatFlags.Location = new System.Drawing.Point(195, 106);
			this.checkedListBoxStringFormatFlags.Name = "checkedListBoxStringFormatFlags";
			this.checkedListBoxStringFormatFlags.Size = new System.Drawing.Size(175, 139);
			this.checkedListBoxStringFormatFlags.TabIndex = 8;
			this.checkedListBoxStringFormatFlags.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxStringFormatFlags_ItemCheck);
			// 
			// labelAlignment
			// 
			this.labelAlignment.AutoSize = true;
			this.labelAlignment.Location = new System.Drawing.Point(195, 254);
			this.labelAlignment.Name = "labelAlignment";
			this.labelAlignment.TabIndex = 9;
			this.labelAlignment.Text = "Alignment:";
			// 
			// comboBoxAlignment
			// 
			this.comboBoxAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAlignment.Items.AddRange(new object[] {
            StringAlignment.Near,
            StringAlignment.Center,
            StringAlignment.Far});
			this.comboBoxAlignment.Location = new System.Drawing.Point(275, 251);
			this.comboBoxAlignment.Name = "comboBoxAlignment";
			this.comboBoxAlignment.SelectedIndex = 0;
			this.comboBoxAlignment.Size = new System.Drawing.Size(95, 21);
			this.comboBoxAlignment.TabIndex = 10;
			this.comboBoxAlignment.SelectedIndexChanged += new System.EventHandler(this.comboBoxStringFormat_SelectedIndexChanged);
			// 
			// labelLineAlignment
			// 
			this.labelLineAlignment.AutoSize = true;
			this.labelLineAlignment.Location = new System.Drawing.Point(195, 281);
			this.labelLineAlignment.Name = "labelLineAlignment";
			this.labelLineAlignment.TabIndex = 11;
			this.labelLineAlignment.Text = "LineAlignment:";
			// 
			// comboBoxLineAlignment
			// 
			this.comboBoxLineAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLineAlignment.Items.AddRange(new object[] {
            StringAlignment.Near,
            StringAlignment.Center,
            StringAlignment.Far});
			this.comboBoxLineAlignment.Location = new System.Drawing.Point(275, 278);
			this.comboBoxLineAlignment.Name = "comboBoxLineAlignment";
			this.comboBoxLineAlignment.SelectedIndex = 0;
			this.comboBoxLineAlignment.Size = new System.Drawing.Size(95, 21);
			this.comboBoxLineAlignment.TabIndex = 12;
			this.comboBoxLineAlignment.SelectedIndexChanged += new System.EventHandler(this.comboBoxStringFormat_SelectedIndexChanged);
			// 
			// labelTrimming
			// 
			this.labelTrimming.AutoSize = true;
			this.labelTrimming.Location = new System.Drawing.Point(195, 308);
			this.labelTrimming.Name = "labelTrimming";
			this.labelTrimming.TabIndex = 13;
			this.labelTrimming.Text = "Trimming:";
			// 
			// comboBoxTrimming
			// 
			this.comboBoxTrimming.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTrimming.Items.AddRange(new object[] {
            StringTrimming.None,
            StringTrimming.Character,
            StringTrimming.Word,
            StringTrimming.EllipsisCharacter,
            StringTrimming.EllipsisWord,
            StringTrimming.EllipsisPath});
			this.comboBoxTrimming.Location = new System.Drawing.Point(275, 305);
			this.comboBoxTrimming.Name = "comboBoxTrimming";
			this.comboBoxTrimming.SelectedIndex = 0;
			this.comboBoxTrimming.Size = new System.Drawing.Size(95, 21);
			this.comboBoxTrimming.TabIndex = 14;
			this.comboBoxTrimming.SelectedIndexChanged += new System.EventHandler(this.comboBoxStringFormat_SelectedIndexChanged);
			// 
			// labelHotkeyPrefix
			// 
			this.labelHotkeyPrefix.AutoSize = true;
			this.labelHotkeyPrefix.Location = new System.Drawing.Point(195, 335);
			this.labelHotkeyPrefix.Name = "labelHotkeyPrefix";
			this.labelHotkeyPrefix.TabIndex = 15;
			this.labelHotkeyPrefix.Text = "HotkeyPrefix:";
			// 
			// comboBoxHotkeyPrefix
			// 
			this.comboBoxHotkeyPrefix.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxHotkeyPrefix.Items.AddRange(new object[] {
            HotkeyPrefix.None,
            HotkeyPrefix.Show,
            HotkeyPrefix.Hide});
			this.comboBoxHotkeyPrefix.Location = new System.Drawing.Point(275, 332);
			this.comboBoxHotkeyPrefix.Name = "comboBoxHotkeyPrefix";
			this.comboBoxHotkeyPrefix.SelectedIndex = 0;
			this.comboBoxHotkeyPrefix.Size = new System.Drawing.Size(95, 21);
			this.comboBoxHotkeyPrefix.TabIndex = 16;
			this.comboBoxHotkeyPrefix.SelectedIndexChanged += new System.EventHandler(this.comboBoxStringFormat_SelectedIndexChanged);
			// 
			// labelWidth
			// 
			this.labelWidth.AutoSize = true;
			this.labelWidth.Location = new System.Drawing.Point(12, 364);
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.TabIndex = 17;
			this.labelWidth.Text = "Width:";
			// 
			// numericUpDownWidth
			// 
			this.numericUpDownWidth.Location = new System.Drawing.Point(90, 362);
			this.numericUpDownWidth.Maximum = 2000;
			this.numericUpDownWidth.Name = "numericUpDownWidth";
			this.numericUpDownWidth.Size = new System.Drawing.Size(75, 20);
			this.numericUpDownWidth.TabIndex = 18;
			// 
			// labelHeight
			// 
			this.labelHeight.AutoSize = true;
			this.labelHeight.Location = new System.Drawing.Point(195, 364);
			this.labelHeight.Name = "labelHeight";
			this.labelHeight.TabIndex = 19;
			this.labelHeight.Text = "Height:";
			// 
			// numericUpDownHeight
			// 
			this.numericUpDownHeight.Location = new System.Drawing.Point(275, 362);
			this.numericUpDownHeight.Maximum = 2000;
			this.numericUpDownHeight.Name = "numericUpDownHeight";
			this.numericUpDownHeight.Size = new System.Drawing.Size(75, 20);
			this.numericUpDownHeight.TabIndex = 20;
			// 
			// OptionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(382, 394);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.textBoxText);
			this.Controls.Add(this.buttonFont);
			this.Controls.Add(this.checkBoxAutoSize);
			this.Controls.Add(this.checkBoxUseBindingBox);
			this.Controls.Add(this.labelTextFormatFlags);
			this.Controls.Add(this.checkedListBoxTextFormatFlags);
			this.Controls.Add(this.labelStringFormatFlags);
			this.Controls.Add(this.checkedListBoxStringFormatFlags);
			this.Controls.Add(this.labelAlignment);
			this.Controls.Add(this.comboBoxAlignment);
			this.Controls.Add(this.labelLineAlignment);
			this.Controls.Add(this.comboBoxLineAlignment);
			this.Controls.Add(this.labelTrimming);
			this.Controls.Add(this.comboBoxTrimming);
			this.Controls.Add(this.labelHotkeyPrefix);
			this.Controls.Add(this.comboBoxHotkeyPrefix);
			this.Controls.Add(this.labelWidth);
			this.Controls.Add(this.numericUpDownWidth);
			this.Controls.Add(this.labelHeight);
			this.Controls.Add(this.numericUpDownHeight);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "OptionsForm";
			this.Text = "TextFormatFlags Options";
			this.Load += new System.EventHandler(this.OptionsForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// Created in the constructor and shown in OptionsForm_Load.
		/// </summary>
		private SurfaceForm surfaceForm;

		private Label labelText;
		private TextBox textBoxText;
		private Button buttonFont;
		private CheckBox checkBoxAutoSize;
		private CheckBox checkBoxUseBindingBox;
		private Label labelTextFormatFlags;
		/// <summary>
		/// Its items are the names of TextFormatFlags, which CheckedFlags parses back into values.
		/// </summary>
		private CheckedListBox checkedListBoxTextFormatFlags;
		private Label labelStringFormatFlags;
		private CheckedListBox checkedListBoxStringFormatFlags;
		private Label labelAlignment;
		private ComboBox comboBoxAlignment;
		private Label labelLineAlignment;
		private ComboBox comboBoxLineAlignment;
		private Label labelTrimming;
		private ComboBox comboBoxTrimming;
		private Label labelHotkeyPrefix;
		private ComboBox comboBoxHotkeyPrefix;
		private Label labelWidth;
		private NumericUpDown numericUpDownWidth;
		private Label labelHeight;
		private NumericUpDown numericUpDownHeight;
		private FontDialog fontDialog;
	}
}
