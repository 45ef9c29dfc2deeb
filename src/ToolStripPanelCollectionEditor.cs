/*
 * Supplies a modal design-time editor for a FloatableToolStrip's panel list. EditValue seeds a
 * chooser with the current ToolStripPanelExList, sets the container to pick from, shows it through
 * the editor service and returns its SelectedComponents.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace QUAREMEX.ControlEx
{
    internal class ToolStripPanelCollectionEditor : UITypeEditor
    {    
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;    
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            FloatableToolStrip cur = context.Instance as FloatableToolStrip;
  
      			ExistingComponentChooser list = new ExistingComponentChooser(cur.ToolStripPanelExList);
            list.Text = "ToolStripPanelCollectionEditor";
      			if (cur.OriginalParent != null)
      			{
                   // A Form parent is the source container; for any other parent, its own Parent
                   // is used.
                   if(cur.OriginalParent is System.Windows.Forms.Form)
                               list.SrcComponentContainer = cur.OriginalParent;
                        else
                            list.SrcComponentContainer = cur.OriginalParent.Parent;
      			}
            // Without the editor service no dialog appears, yet SelectedComponents is still
            // returned.
            if (edSvc != null)
            {
                edSvc.ShowDialog(list);
            }
            return list.SelectedComponents;
        }
    }
}
