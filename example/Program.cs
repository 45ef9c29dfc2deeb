/*
 * Builds one window that shows each control of the library, wires their events to console output,
 * and runs it. Main creates the controls, fills both image combo boxes through AddItems, whose
 * images come from Swatch, and adds everything to the form last. The drop-down and the tool form
 * stay outside the form's controls and are opened by buttons. A PropertyGrid edits the floatable
 * strip while the program runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREMEX.ControlEx;

namespace QUAREMEX.ControlEx.Example
{
    /// <summary>
    /// Puts each control of the library on one form, as a program using them would.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The Graphics is disposed here, but the 16 by 16 bitmap passes to the caller, which gives
        /// it to an item or an image list.
        /// </summary>
        static Bitmap Swatch(Color color)
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.Clear(color);
            return bitmap;
        }

        /// <summary>
        /// The swatch goes into the control's ImageList before any item is added. The items cover
        /// four cases: an item with its own Image, an item with the number 0, a separator, and an
        /// item with 0 and a text colour.
        /// </summary>
        static void AddItems(ComboBox.ObjectCollection items, ImageList images)
        {
            images.Images.Add("green", Swatch(Color.Green));
            items.Add(new ComboBoxImageItem("Red") { Image = Swatch(Color.Red) });
            items.Add(new ComboBoxImageItem("Blue", 0));
            items.Add(new ComboBoxImageItem { IsSeparator = true });
            items.Add(new ComboBoxImageItem("Green text", 0, Color.Green));
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on its UI thread for OLE features such
        /// as the clipboard and drag and drop.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Form form = new Form();
            form.Text = "QUAREMEX.ControlEx";
            form.ClientSize = new Size(760, 460);

            ToolStripPanelEx topPanel = new ToolStripPanelEx { Name = "topPanel", Dock = DockStyle.Top };
            ToolStripPanelEx leftPanel = new ToolStripPanelEx { Name = "leftPanel", Dock = DockStyle.Left };
            ToolStripPanelEx rightPanel = new ToolStripPanelEx { Name = "rightPanel", Dock = DockStyle.Right };
            ToolStripPanelEx bottomPanel = new ToolStripPanelEx { Name = "bottomPanel", Dock = DockStyle.Bottom };
            FloatableToolStrip floatable = new FloatableToolStrip { Name = "floatable" };
            floatable.Items.Add("Float me by the grip");
            // The floating tests expect the strip to dock only into panels in this list, so
            // bottomPanel is not a target for it.
            floatable.ToolStripPanelExList.AddRange(new[] { topPanel, leftPanel, rightPanel });
            topPanel.Controls.Add(floatable);

            ToolStrip strip = new ToolStrip { Dock = DockStyle.None, Location = new Point(30, 40) };
            ToolStripComboBoxImage stripCombo = new ToolStripComboBoxImage();
            AddItems(stripCombo.Items, stripCombo.ImageList);
            stripCombo.SelectedIndexChanged += (s, e) => Console.WriteLine("ToolStripComboBoxImage: " + stripCombo.SelectedItem);
            // The handler is attached before this selection is made, so the first selection is
            // printed once at start-up.
            stripCombo.SelectedIndex = 0;
            strip.Items.Add(stripCombo);

            // Checked is already true when the TextBox is added, and controls added later follow
            // the tick, so the TextBox starts enabled.
            CheckGroupBox checkBox = new CheckGroupBox { Text = "Options", Checked = true, Bounds = new Rectangle(30, 80, 200, 80) };
            checkBox.Controls.Add(new TextBox { Location = new Point(15, 30) });
            checkBox.CheckedChanged += (s, e) => Console.WriteLine("CheckGroupBox checked: " + checkBox.Checked);

            CollapsibleGroupBox collapsible = new CollapsibleGroupBox { Text = "Details", Bounds = new Rectangle(250, 80, 200, 80) };
            collapsible.Controls.Add(new Label { Text = "Collapse me", Location = new Point(15, 30) });
            collapsible.CollapsedChanged += (s, e) => Console.WriteLine("CollapsibleGroupBox collapsed: " + collapsible.Collapsed);

            ComboBoxImage combo = new ComboBoxImage { Bounds = new Rectangle(30, 180, 200, 20) };
            AddItems(combo.Items, combo.ImageList);
            combo.SelectedIndexChanged += (s, e) => Console.WriteLine("ComboBoxImage: " + combo.SelectedItem);
            combo.SelectedIndex = 0;

            SplitButton split = new SplitButton { Text = "Split", Location = new Point(250, 180) };
            split.ButtonMouseClick += (s, e) => Console.WriteLine("SplitButton: button part");
            split.SplitMouseClick += (s, e) => Console.WriteLine("SplitButton: split part");

            TextBoxButton textBoxButton = new TextBoxButton { Text = "some text", Location = new Point(30, 220) };
            textBoxButton.ButtonClick += (s, e) => Console.WriteLine("TextBoxButton: " + textBoxButton.Text);

            ListBox list = new ListBox { Size = new Size(150, 80) };
            list.Items.AddRange(new object[] { "First", "Second", "Third" });
            // The drop-down is not in the form's Controls, so it is not disposed with the form;
            // the FormClosed handler below disposes it instead.
            ContextContainer context = new ContextContainer(list);
            Button contextButton = new Button { Text = "Drop-down", Location = new Point(250, 220), Width = 100 };
            contextButton.Click += (s, e) => context.Show(contextButton);

            CollapsibleToolForm toolForm = new CollapsibleToolForm { StartPosition = FormStartPosition.Manual };
            toolForm.Controls.Add(new Label { Text = "CollapsibleToolForm", AutoSize = true, Location = new Point(10, 10) });
            Button toolButton = new Button { Text = "Tool form", Location = new Point(360, 220), Width = 90 };
            toolButton.Click += (s, e) =>
            {
                toolForm.Location = new Point(form.Left, form.Bottom);
                toolForm.Show(form);
            };

            PropertyGrid grid = new PropertyGrid { Bounds = new Rectangle(470, 40, 250, 370), SelectedObject = floatable };

            // Windows Forms docks controls starting from the end of the collection. topPanel and
            // bottomPanel come last, so they take the full width and the side panels fit between
            // them.
            form.Controls.AddRange(new Control[] { strip, checkBox, collapsible, combo, split, textBoxButton,
                contextButton, toolButton, grid, leftPanel, rightPanel, bottomPanel, topPanel });
            form.FormClosed += (s, e) => context.Dispose();
            Application.Run(form);
        }
    }
}
