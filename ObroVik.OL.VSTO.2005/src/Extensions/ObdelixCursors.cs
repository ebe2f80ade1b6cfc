/*
 * Supplies two drag-feedback cursors, one for a valid and one for an invalid drop. Each is built
 * on first access from an icon embedded in the executing assembly and cached in a static field for
 * every later call.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
    internal class ObdelixCursors {
        private static Cursor dragValid = null;
        private static Cursor dragInvalid = null;

        public static Cursor DragValid {
            get {
               if (dragValid != null)
                  return dragValid;
               else {
                  Assembly asm = Assembly.GetExecutingAssembly();
                  // The manifest name is the prefix from Utils.GetResourcePath plus the icon file
                  // name, so it has to match the name the icon was embedded under.
                  Stream stream = asm.GetManifestResourceStream(Utils.GetResourcePath() + ".OBDELIXDragValid.ico");
                  dragValid = new Cursor(stream);
                  return dragValid;
               }
            }
        }

        public static Cursor DragInvalid {
            get {
               if (dragInvalid != null)
                  return dragInvalid;
               else {
                  Assembly asm = Assembly.GetExecutingAssembly();
                  Stream stream = asm.GetManifestResourceStream(Utils.GetResourcePath() + ".OBDELIXDragInvalid.ico");
                  dragInvalid = new Cursor(stream);
                  return dragInvalid;
               }
            }
        }
    }
}
