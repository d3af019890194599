/*
 * These tests exercise the WinForms helpers: the designer's property filter, the combo item and
 * detail line types, and the ClsAPIs system-menu, move and printer calls. Menu checks read the
 * item count before and after each call, using ClsAPIs's own private user32 declarations through
 * reflection. Each assertion compares against the form's starting count, not a fixed number. Form
 * colors come from static ClsParametros fields that the test sets first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Xunit;

namespace ObroTor.Tests
{
    public class FormulariosTests
    {
        [Fact]
        public void El_disenador_quita_sus_diez_propiedades_y_deja_las_demas()
        {
            // These are the ten names in the test name; Value and ForeColor are added as
            // properties that must survive the filter.
            string[] xOcultas = { "AllowDrop", "BackgroundImage", "ContextMenu", "FlatStyle", "Image", "ImageAlign", "ImageIndex", "ImageList", "Text", "TextAlign" };
            Hashtable xPropiedades = new Hashtable();
            foreach (string xNombre in xOcultas)
            {
                // Only the keys matter here, so every value is null.
                xPropiedades[xNombre] = null;
            }
            xPropiedades["Value"] = null;
            xPropiedades["ForeColor"] = null;

            ((IDesignerFilter)new BitProgressBarDesigner()).PostFilterProperties(xPropiedades);

            // Hashtable key order is unspecified, so the keys are sorted ordinally before
            // comparing, which puts "ForeColor" before "Value".
            Assert.Equal(new[] { "ForeColor", "Value" }, Ordenar(xPropiedades.Keys));
        }

        [Fact]
        public void El_combo_muestra_el_nombre_y_guarda_el_valor_y_el_detalle_se_lee_en_una_linea()
        {
            ComboBox xCombo = new ComboBox();
            xCombo.Items.Add(new ClsCombosGen("Boleta", 3));
            xCombo.SelectedIndex = 0;

            // GetItemText gives the text the combo displays, while the next line reads the value
            // stored in the same item.
            Assert.Equal("Boleta", xCombo.GetItemText(xCombo.SelectedItem));
            Assert.Equal(3, ((ClsCombosGen)xCombo.SelectedItem).Value);
            // The expected text joins the fields with single spaces, except for the two spaces
            // before the total.
            Assert.Equal("P01 2 UND Tornillo 1.50  3.00", new ClsDetalles("P01", "2", "UND", "Tornillo", "1.50", "3.00").ToString());
        }

        [Fact]
        public void DeshabilitarCerrar_pinta_el_formulario_y_quita_un_elemento_del_menu_del_sistema()
        {
            // These fields are static, so the colors stay set for any later test in the same
            // process.
            ClsParametros.Emp_ColorBR = 10;
            ClsParametros.Emp_ColorBG = 120;
            ClsParametros.Emp_ColorBB = 230;
            using (Form xFormulario = new Form())
            {
                // The count comes from this form's own system menu, so the test works whatever
                // number of items the platform starts with.
                int xAntes = ElementosDelMenu(xFormulario);

                ClsAPIs.DeshabilitarCerrar(xFormulario);

                Assert.Equal(Color.FromArgb(10, 120, 230), xFormulario.BackColor);
                Assert.Equal(xAntes - 1, ElementosDelMenu(xFormulario));
            }
        }

        [Fact]
        public void DeshabilitarCerrarX_quita_el_ultimo_elemento_del_menu_del_sistema()
        {
            using (Form xFormulario = new Form())
            {
                int xAntes = ElementosDelMenu(xFormulario);

                // Two calls are made to show that each call removes one more item: with a starting
                // count of 7 the menu ends with 5.
                ClsAPIs.DeshabilitarCerrarX(xFormulario);
                ClsAPIs.DeshabilitarCerrarX(xFormulario);

                Assert.Equal(xAntes - 2, ElementosDelMenu(xFormulario));
            }
        }

        [Fact]
        public void MoverForm_y_la_impresora_predeterminada_responden()
        {
            using (Form xFormulario = new Form())
            {
                // This only checks that the call returns without throwing on a fresh form.
                ClsAPIs.MoverForm(xFormulario);
            }

            Assert.True(ClsAPIs.myPrinters.SetDefaultPrinter("Impresora de prueba"));
        }

        // Counts the items through ClsAPIs's own declarations of the user32 functions.
        private static int ElementosDelMenu(Form xFormulario)
        {
            BindingFlags xPrivado = BindingFlags.NonPublic | BindingFlags.Static;
            // Passing 0 as the second argument of GetSystemMenu returns the window's current menu
            // rather than resetting it.
            object xMenu = typeof(ClsAPIs).GetMethod("GetSystemMenu", xPrivado).Invoke(null, new object[] { xFormulario.Handle, 0 });
            return (int)typeof(ClsAPIs).GetMethod("GetMenuItemCount", xPrivado).Invoke(null, new object[] { xMenu });
        }

        private static string[] Ordenar(ICollection xClaves)
        {
            string[] xLista = new string[xClaves.Count];
            xClaves.CopyTo(xLista, 0);
            // Ordinal sorting keeps the order independent of the current culture.
            System.Array.Sort(xLista, System.StringComparer.Ordinal);
            return xLista;
        }
    }
}
