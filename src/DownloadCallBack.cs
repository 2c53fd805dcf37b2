/// <summary>
/// Callback contract with parameterless notifications for resource download success and failure.
/// </summary>
public interface DownloadCallBack
{
    void OnDownloadResSuccess();
    void OnDownloadResFail();
}
