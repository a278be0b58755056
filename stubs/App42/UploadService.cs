// Stand-in for the App42 cloud SDK's upload service: the game only builds it, so it is empty.
namespace com.shephertz.app42.paas.sdk.csharp.upload
{
	public class UploadService
	{
	}
}
