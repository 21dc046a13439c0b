/*
 * Design-mode check that always reports false.
 */
namespace Melvato.Gui.Util {
	internal static class DesignUtil {
		public static bool IsDesignMode() {
			return false;
		}
	}
}
