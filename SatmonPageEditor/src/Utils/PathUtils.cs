using System;

namespace SatmonPageEditor.Utils {
	public static class PathUtils {
		/// <summary>
		/// relativeTo is read as a folder, split on the directory separator and compared case-sensitively.
		/// Example: "C:\p\a\" to "C:\p\b\x.svg" gives "..\b\x.svg".
		/// </summary>
		public static string RelativePath(string relativeTo, string absolutePath) {
			string[] parts = relativeTo.Split(new[] { System.IO.Path.DirectorySeparatorChar });
			string[] parts2 = absolutePath.Split(new[] { System.IO.Path.DirectorySeparatorChar });

			int len = parts.Length < parts2.Length ? parts.Length : parts2.Length;
			int lastCommon = -1;
			for (int i = 0; i < len; i++) {
				if (parts[i] == parts2[i]) {
					lastCommon = i;
				} else
					break;
			}

			// Thrown when even the first segments differ.
			if (lastCommon == -1)
				throw new ArgumentException("Paths do not have a common base");

			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// Add Parent dir for current location (if we need it)
			for (int i = lastCommon + 1; i < parts.Length; i++) {
				// Empty segments, as from a trailing backslash, add no "..".
				if (parts[i].Length > 0) {
					sb.Append(".." + System.IO.Path.DirectorySeparatorChar);
				}
			}

			// Now add the rest of the path
			for (int i = lastCommon + 1; i < parts2.Length - 1; i++) {
				sb.Append(parts2[i] + System.IO.Path.DirectorySeparatorChar);
			}
			sb.Append(parts2[parts2.Length - 1]);

			return sb.ToString();
		}
	}
}
