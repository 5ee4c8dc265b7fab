/*
 * Replaces an image file with a smaller JPEG of itself. Android thumbnail utilities decode the
 * source before the same path is reopened for writing. Both methods log any exception and return
 * an already completed task, so a caller awaiting them never sees a failure and cannot tell
 * whether the file changed.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Util;

[assembly: Xamarin.Forms.Dependency(typeof(IxtaRa.Services.CompressImageService))]
namespace IxtaRa.Services
{
    public class CompressImageService : ObveRia.Services.ICompressImage
    {
        public Task CompressImage(string Folderpath)
        {
            try
            {               
                    // The thumbnail is decoded before the stream below opens with FileMode.Create,
                    // because Create empties the file at once. When no thumbnail can be made, the
                    // method returns early and the original file is left untouched.
                    var bitmap = ThumbnailUtils.CreateImageThumbnail(Folderpath, ThumbnailKind.MiniKind);
                    if (bitmap == null)
                        return Task.CompletedTask;

                    using (System.IO.FileStream fs = new System.IO.FileStream(Folderpath, System.IO.FileMode.Create))
                    {
                        int REQUIRED_WIDTH = 400;
                        int REQUIRED_HEIGHT = 400;

                        int nWidth = bitmap.Width;
                        int nHeight = bitmap.Height;
                        // Only a larger bitmap is scaled, and always to exactly 400 by 400
                        // whatever its aspect ratio, so a 600 by 300 bitmap becomes 400 by 400. A
                        // smaller bitmap is written at its own size, with JPEG quality 90 in both
                        // cases.
                        if (nWidth > 400 || nHeight > 400)
                        {
                            var bmp = Bitmap.CreateScaledBitmap(bitmap, REQUIRED_WIDTH, REQUIRED_HEIGHT, false);
                            bmp?.Compress(Bitmap.CompressFormat.Jpeg, 90, fs);
                        }
                        else
                        {
                            bitmap?.Compress(Bitmap.CompressFormat.Jpeg, 90, fs);
                        }
                    }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return Task.CompletedTask;
        }

        public Task CompressProfilePhoto(string Folderpath)
        {
            try
            {                  
                var ThumbSize = new Size(170, 170);
                var signal = new CancellationSignal();
                var bitmap = ThumbnailUtils.CreateImageThumbnail(new Java.IO.File(Folderpath), ThumbSize, signal); 
                 
                // FileMode.Open keeps the old bytes. After the JPEG is written from position 0,
                // SetLength cuts the file at the end of the new data; without it, a shorter JPEG
                // would be followed by leftover bytes of the old image. A null thumbnail leaves
                // the file unchanged.
                using (FileStream fs = new FileStream(Folderpath, FileMode.Open))
                {
                    if (bitmap == null)
                    {
                    }
                    else
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, fs);
                        fs.SetLength(fs.Position);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return Task.CompletedTask;
        }       
    }
}
