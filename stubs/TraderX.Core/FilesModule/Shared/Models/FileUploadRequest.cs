// Stand-in for the maker's framework (TraderX.Core): a file to upload, with its name and type.
namespace TraderX.Core.FilesModule.Shared.Models;

public class FileUploadRequest
{
    public byte[] Content { get; set; }

    public string ContentType { get; set; }

    public string FileName { get; set; }
}
