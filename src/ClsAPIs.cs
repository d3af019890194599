/*
 * Wraps Win32 calls that let a Windows Forms window be dragged, take one item out of a form's
 * system menu, and set the default printer. MoverForm releases mouse capture and then sends the
 * system move command, so the window manager moves the form with the mouse. Both Deshabilitar
 * methods get the form's system menu, remove one item by position, and then redraw the menu bar so
 * the change shows.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
 
 
 
namespace ObroTor
{
    public class ClsAPIs
    {
        public static class myPrinters
        {
            /// <summary>
            /// Returns false on failure, and SetLastError lets the caller read the Win32 error code
            /// through Marshal.GetLastWin32Error.
            /// </summary>
            [DllImport("winspool.drv",
                    CharSet = CharSet.Auto,
                    SetLastError = true)]
            public static extern bool SetDefaultPrinter(string Name);
        }
 
 
 
 
        [DllImport("user32.DLL", EntryPoint = "SendMessage")]
        private static extern void SendMessage(System.IntPtr hWnd, int wMsg, int wParam, int lParam);
        [DllImport("user32.DLL", EntryPoint = "ReleaseCapture")]
        private static extern void ReleaseCapture();
        private const int WM_SYSCOMMAND = 274;
        private const int MOUSE_MOVE = 61458;
 
        private static void Moverx(System.IntPtr xHandle)
        {
            ReleaseCapture();
            SendMessage(xHandle, WM_SYSCOMMAND, MOUSE_MOVE, 0);
        }
 
        public static void MoverForm(Form ElFormulario)
        {
            ReleaseCapture();
            SendMessage(ElFormulario.Handle, WM_SYSCOMMAND, MOUSE_MOVE, 0);
        }
 
        [DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr GetSystemMenu(IntPtr hwnd, int revert);
        [DllImport("user32.dll", EntryPoint = "GetMenuItemCount")]
        private static extern int GetMenuItemCount(IntPtr hmenu);
        [DllImport("user32.dll", EntryPoint = "RemoveMenu")]
        private static extern int RemoveMenu(IntPtr hmenu, int npos, int wflags);
        [DllImport("user32.dll", EntryPoint = "DrawMenuBar")]
        private static extern int DrawMenuBar(IntPtr hwnd);
        private const int MF_BYPOSITION = 0x400;
        private const int MF_DISABLED = 0x2;
 
        /// <summary>
        /// Besides removing the item at zero-based position 6, it repaints the form background from
        /// the three ClsParametros colour components. Color.FromArgb throws if any component is
        /// outside 0 to 255.
        /// </summary>
        public static void DeshabilitarCerrar(Form ElFormulario) {
            ElFormulario.BackColor = System.Drawing.Color.FromArgb(ClsParametros.Emp_ColorBR, ClsParametros.Emp_ColorBG, ClsParametros.Emp_ColorBB);
            IntPtr hMenu = GetSystemMenu(ElFormulario.Handle, 0);
            //Dispositivo de Menus
            RemoveMenu(hMenu,6, MF_BYPOSITION | MF_DISABLED);//Lo desactiva
            DrawMenuBar(ElFormulario.Handle);
        }
 
        public static void DeshabilitarCerrarX(Form ElFormulario)
        {
            // The last item of the system menu is Close, whatever the menu holds before it.
            IntPtr hMenu = GetSystemMenu(ElFormulario.Handle, 0);
            RemoveMenu(hMenu, GetMenuItemCount(hMenu) - 1, MF_BYPOSITION | MF_DISABLED);
            DrawMenuBar(ElFormulario.Handle);
        }
    }
}
