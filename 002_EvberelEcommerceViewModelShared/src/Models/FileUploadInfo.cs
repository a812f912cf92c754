/*
 * An uploaded file's names, content type, size, bytes and an optional Base64 form.
 */
using System;

namespace Evberel.Ecommerce.ViewModel.Shared.Models
{
    public class FileUploadInfo
    {
        public string FileName { get; set; }
        public string OriginalFileName { get; set; }
        public string ContentType { get; set; }
        public int FileSize { get; set; }
        /// <summary>
        /// Starts as an empty array, so Data is non-null until it is assigned.
        /// </summary>
        public byte[] Data { get; set; } = Array.Empty<byte>();
        public string Base64ToSave { get; set; } = null;
    }
}
