/*
 * Holds one detail line as six strings copied unchanged from the constructor. Nothing is parsed or
 * validated, so quantities, prices and amounts keep the caller's formatting.
 */
using System;
using System.Collections.Generic;
namespace ObroTor
{
    class ClsDetalles
    {
        public ClsDetalles(string xCodigo, string xCantidad, string xCantidad02, string xDescripcion, string xPrecio, string xImporte)
        {
            Codigo = xCodigo;
            Cantidad = xCantidad;
            Cantidad02 = xCantidad02;
            Descripcion = xDescripcion;
            Precio = xPrecio;
            Importe = xImporte;
        }
 
        public string Codigo { get; set; }
        public string Cantidad { get; set; }
        public string Cantidad02 { get; set; }
        public string Descripcion { get; set; }
        public string Precio { get; set; }
        public string Importe { get; set; }
 
 
        public override string ToString()
        {
            // Joins the fields with single spaces, but puts two spaces before Importe; null fields
            // print as empty text.
            return String.Format("{0} {1} {2} {3} {4}  {5}", Codigo, Cantidad, Cantidad02, Descripcion, Precio, Importe);
        }
 
        /// <summary>
        /// The constructor creates an empty Registro list, so items can be added straight away.
        /// </summary>
        public class ClsDetallesGrp
        {
            public ClsDetallesGrp()
            {
                Registro = new List<ClsDetalles>();
            }
            public List<ClsDetalles> Registro { get; set; }
        }
    }
}
