/// <summary>
/// Two browser kinds: File 0 and Directory 1.
/// </summary>
public enum FileBrowserType {
	File,
	Directory,
}
