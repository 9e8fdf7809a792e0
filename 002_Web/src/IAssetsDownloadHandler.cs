/// <summary>
/// Callback invoked through OnDownload for an asset download.
/// </summary>
public interface IAssetsDownloadHandler
{
	void OnDownload();
}
