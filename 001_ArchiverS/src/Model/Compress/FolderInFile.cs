/*
 * Stands for a file or folder on disk together with the folder it is measured from, so it can be
 * matched to an archive entry. Equality with an InnerFileInfo compares the base-relative path with
 * that entry's FullName.
 */
using System.IO;

namespace ArchiverS.Model.Compress;
internal class FolderInFile : IFolderFile {
	public string Name {
		get {
			if (!string.IsNullOrEmpty(FullName)) {
				return Path.GetFileName(FullName);
			}
			return string.Empty;
		}
	}
	public string FullName { get; set; }
	public string FullNameWithoutBaseFolder {
		get {
			if (!string.IsNullOrEmpty(FullName)) {
				// Backslashes become forward slashes, so C:\base\a\b.txt under base folder C:\base
				// gives a/b.txt.
				return Path.GetRelativePath(BaseFolder, FullName).Replace("\\", "/");
			}
			return string.Empty;
		}
	}
	public DateTime UpdateDate {
		get {
			return _updateDate;
		}
		set {
			// Drops sub-second parts, so 12:30:45.678 is stored as 12:30:45.
			_updateDate = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
		}
	}
	public string BaseFolder {
		get {
			return _baseFolder;
		}
	}
	public bool IsFolder { get; set; } = false;

	private DateTime _updateDate;
	private readonly string _baseFolder;

	public FolderInFile(string baseFolder) {
		_baseFolder = baseFolder;
	}
	public override bool Equals(object? obj) {
		if (obj is InnerFileInfo info) {
			return FullNameWithoutBaseFolder.Equals(info.FullName);
		}
		return base.Equals(obj);
	}
	public override int GetHashCode() {
		return base.GetHashCode();
	}
}
