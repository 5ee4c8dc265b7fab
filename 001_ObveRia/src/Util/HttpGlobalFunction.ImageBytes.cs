/*
 * Reads a local file through PCLStorage into a byte array, returning null when the path is null or
 * when any step throws.
 */
using System.Threading.Tasks;
using PCLStorage;
using System.IO;
using System.Net.Http;
using System;
using System.IO.Compression;

namespace ObveRia.Util
{
    public static partial class HttpGlobalFunction
    {
        public static async Task<byte[]> ConvertImageToByteArray(string fileUrl)
        {
            byte[] bytes = null;
            try
            {
                if (fileUrl != null)
                {
                    IFile file = await FileSystem.Current.GetFileFromPathAsync(fileUrl);
                    // The reader only wraps the opened stream; its BaseStream is copied directly,
                    // so the raw file bytes are taken without text decoding.
                    using (StreamReader stream = new StreamReader(await file.OpenAsync(PCLStorage.FileAccess.Read)))
                    {
                        using (MemoryStream memstream = new MemoryStream())
                        {
                            stream.BaseStream.CopyTo(memstream);
                            bytes = memstream.ToArray();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Errors are swallowed here, so callers get null instead of an exception.
                return bytes;
            }

            return bytes;
        }
    }
}
