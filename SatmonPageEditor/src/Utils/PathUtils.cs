using System;

namespace SatmonPageEditor.Utils {
	public static class PathUtils {
		/// <summary>
		/// relativeTo is read as a folder, split on the directory separator and compared case-sensitively.
		/// Example: "C:\p\a\" to "C:\p\b\x.svg" gives "..\b\x.svg".
		/// </summary>
		public static string RelativePath(string relativeTo, string absolutePath) {
			string[] relativeToParts = relativeTo.Split(new[] { System.IO.Path.DirectorySeparatorChar });
			string[] absoluteParts = absolutePath.Split(new[] { System.IO.Path.DirectorySeparatorChar });

			int len = relativeToParts.Length < absoluteParts.Length ? relativeToParts.Length : absoluteParts.Length;
			int lastCommon = -1;
			for (int i = 0; i < len; i++) {
				if (relativeToParts[i] == absoluteParts[i]) {
					lastCommon = i;
				} else
					break;
			}

			// Thrown when even the first segments differ.
			if (lastCommon == -1)
				throw new ArgumentException("Paths do not have a common base");

			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// Add Parent dir for current location (if we need it)
			for (int i = lastCommon + 1; i < relativeToParts.Length; i++) {
				// Empty segments, as from a trailing backslash, add no "..".
				if (relativeToParts[i].Length > 0) {
					sb.Append(".." + System.IO.Path.DirectorySeparatorChar);
				}
			}

			// Now add the rest of the path
			for (int i = lastCommon + 1; i < absoluteParts.Length - 1; i++) {
				sb.Append(absoluteParts[i] + System.IO.Path.DirectorySeparatorChar);
			}
			sb.Append(absoluteParts[absoluteParts.Length - 1]);

			return sb.ToString();
		}
	}
}
