/// <summary>
/// ProcessDownloadFile sets IsLoaded on failure too, and Text then stays empty.
/// </summary>
public class DownloadRequest
{
	public bool IsLoaded = false;	// 로드 완료 여부
	public string Text;	// 받은 텍스트 결과

	public readonly string Url;	// 요청한 Url
	public DownloadRequest(string url)
	{
		Url = url;
	}
}
