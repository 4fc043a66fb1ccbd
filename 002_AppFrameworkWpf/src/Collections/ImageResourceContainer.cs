/*
 * Resolves image ids to frozen BitmapImages. TryGet validates the id and checks the _dict cache;
 * on a miss it calls LoadImage, which reads either embedded resources of the entry assembly or
 * files under RootPath, depending on IsEmbedded. Only successful loads are cached, so a missing id
 * is probed again on every request. The indexer wraps TryGet and throws when nothing is found. Set
 * RootPath and IsEmbedded before the first lookup, because images already cached are not reloaded.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Reflection;

namespace AppFramework.Wpf.Collections
{
    public sealed class ImageResourceContainer : IImageResourceContainer
    {
        /// <summary>
        /// Keyed by the id exactly as passed; the default string comparer is case-sensitive, so
        /// "Save" and "save" become separate entries.
        /// </summary>
        private readonly Dictionary<string, BitmapImage> _dict = new Dictionary<string, BitmapImage>();

        public ImageResourceContainer()
        {
        }

        public string RootPath { get; set; }

        public bool IsEmbedded { get; set; }

        /// <summary>
        /// Throws ImageResourceContainerException instead of returning null; null or blank ids
        /// still raise TryGet's argument exceptions.
        /// </summary>
        public BitmapImage this[string id]
        {
            get
            {
                if (!TryGet(id, out var result))
                {
                    throw new ImageResourceContainerException($"Not found image. (ID = {id})");
                }

                return result;
            }
        }

        public bool TryGet(string id, out BitmapImage image)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id), "Value cannot be null.");
            }

            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException("Value is invalid.", nameof(id));
            }

            image = null;
            if (!_dict.TryGetValue(id, out image))
            {
                image = LoadImage(id);
                if (image == null)
                {
                    return false;
                }

                _dict.Add(id, image);
            }

            return true;
        }

        private BitmapImage LoadImage(string id)
        {
            // The extensions are tried in this order, so when both Logo.png and Logo.jpg exist,
            // the PNG is returned.
            var exts = new string[] { "png", "jpg" };

            if (this.IsEmbedded)
            {
                foreach (var ext in exts)
                {
                    // Resource names are joined with dots: RootPath "App.Images" and id
                    // "Icons.Save" give "App.Images.Icons.Save.png", then ".jpg".
                    var image = LoadImageResource(RootPath + "." + id + "." + ext);
                    if (image != null)
                    {
                        return image;
                    }
                }
            }
            else
            {
                foreach (var ext in exts)
                {
                    // Dots in the id become folder separators: RootPath "Images" and id
                    // "Icons.Save" give "Images\Icons\Save.png".
                    var fileName = Path.Combine(RootPath, id.Replace('.', '\\')) + "." + ext;
                    if (File.Exists(fileName))
                    {
                        return LoadImageFile(fileName);
                    }
                }
            }

            return null;
        }

        private BitmapImage LoadImageFile(string fileName)
        {
            // The file is copied into memory so the file stream closes at once while the bitmap
            // keeps sourceMs as its source.
            var sourceMs = new MemoryStream();
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                sourceMs.SetLength(fs.Length);
                fs.Read(sourceMs.GetBuffer(), 0, (int)fs.Length);
                sourceMs.Seek(0, SeekOrigin.Begin);
            }

            var image = new BitmapImage();

            image.BeginInit();
            image.StreamSource = sourceMs;
            image.EndInit();
            image.Freeze();

            return image;
        }

        private BitmapImage LoadImageResource(string resourcePath)
        {
            // A name that is not found yields a null stream, which becomes a null result.
            using (var src = Assembly.GetEntryAssembly().GetManifestResourceStream(resourcePath))
            {
                if (src == null)
                {
                    return null;
                }

                var image = new BitmapImage();

                image.BeginInit();
                image.StreamSource = src;
                // OnLoad decodes everything during EndInit, which is needed here because the using
                // block disposes src as soon as the method returns.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();

                image.Freeze();

                return image;
            }
        }
    }
}
