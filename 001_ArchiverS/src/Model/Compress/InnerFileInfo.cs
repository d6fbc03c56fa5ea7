/*
 * An entry inside an archive, named by its path there. It equals a FolderInFile whose
 * base-relative path matches FullName exactly, and a null FullName never matches.
 */
using System.IO;

namespace ArchiverS.Model.Compress;
internal class InnerFileInfo : IFolderFile {

	public string Name {
		get {
			if (!string.IsNullOrEmpty(FullName)) {
				return Path.GetFileName(FullName);
			}
			return string.Empty;
		}
	}
	public string FullName { get; set; }
	public DateTime UpdateDate { get; set; }
	public bool IsFolder { get; set; } = false;

	public override bool Equals(object? obj) {
		if (obj is FolderInFile info) {
			return FullName?.Equals(info.FullNameWithoutBaseFolder) == true;
		}
		return base.Equals(obj);
	}
	public override int GetHashCode() {
		return base.GetHashCode();
	}
}
