/*
 * Two JSON output styles: Compact is 0, which is the default, and Indent is 1.
 */
namespace VELMENIX.Util {
	public enum JSONTextMode {
		Compact, Indent
	}
}
