/*
 * Runs the UITypeEditor attached to FloatableToolStrip.ToolStripPanelExList the way the designer
 * would, through a host that acts as both the descriptor context and the editor service. The
 * editor is expected to ask for a modal edit style and to open its chooser through ShowDialog. It
 * must then return a list that holds only the panel picked there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;

namespace QUAREMEX.ControlEx.Tests
{
    public class ToolStripPanelCollectionEditorTests
    {
        /// <summary>
        /// Stands for the designer host: its context holds the strip, and its editor service
        /// stands for the user, who picks one panel in the dialog and answers OK.
        /// </summary>
        class Host : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            public string Pick { get; set; }
            public IContainer Container { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }

            /// <summary>
            /// Using Show rather than a modal ShowDialog keeps this thread free to set the list
            /// selection and press the button. The dialog is hidden again before OK is returned.
            /// </summary>
            public DialogResult ShowDialog(Form dialog)
            {
                dialog.Show();
                ((ListBox)dialog.Controls.Find("lbAvaiable", true)[0]).SelectedItem = Pick;
                ((Button)dialog.Controls["btnAddSelected"]).PerformClick();
                dialog.Hide();
                return DialogResult.OK;
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void EditValueReturnsThePanelChosenBesideTheStrip(bool stripInPanel)
        {
            ToolStripPanelEx top = new ToolStripPanelEx { Name = "top", Dock = DockStyle.Top };
            ToolStripPanelEx bottom = new ToolStripPanelEx { Name = "bottom", Dock = DockStyle.Bottom };
            FloatableToolStrip strip = new FloatableToolStrip();
            top.Controls.Add(strip);
            // With stripInPanel false the strip is also added to the form, which moves it out of
            // top. This way both placements are tried, with a panel or with the form as the
            // strip's parent. The dialog must offer bottom in both cases for the pick to come
            // back.
            using (Ui.Show(stripInPanel ? new Control[] { top, bottom } : new Control[] { top, bottom, strip }))
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(strip)["ToolStripPanelExList"];
                UITypeEditor editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
                Host host = new Host { Instance = strip, Pick = "bottom" };

                Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(host));
                object value = editor.EditValue(host, host, strip.ToolStripPanelExList);
                Assert.Equal(new[] { bottom }, (List<ToolStripPanelEx>)value);
            }
        }
    }
}
