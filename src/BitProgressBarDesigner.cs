/*
 * Hides a fixed set of properties, from AllowDrop to TextAlign, in the designer's property list.
 * PostFilterProperties gets the dictionary of properties the designer exposes and removes each
 * listed name from it.
 */
using System.Collections.Generic;
using System.Windows.Forms.Design;
 
namespace ObroTor
{
    class BitProgressBarDesigner : ControlDesigner
    {
        protected override void PostFilterProperties(System.Collections.IDictionary Properties)
        {
            Properties.Remove("AllowDrop");
            Properties.Remove("BackgroundImage");
            Properties.Remove("ContextMenu");
            Properties.Remove("FlatStyle");
            Properties.Remove("Image");
            Properties.Remove("ImageAlign");
            Properties.Remove("ImageIndex");
            Properties.Remove("ImageList");
            Properties.Remove("Text");
            Properties.Remove("TextAlign");
        }
    }
}
