/*
 * Loads bitmaps from a directory found under the project root and caches them by lower-cased name,
 * through one instance created when the type is initialised. A file that is absent or fails to
 * load is cached as null, so later lookups for it skip the disk. The first failed lookup for a
 * name does three things unless noerr is set: it writes a console line, raises the static
 * MissingImage event, and records the name so the name is not reported again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

using DorsaTro.Exceptions;
using DorsaTro.PELRETOThreading;
using DorsaTro.Common.Utils;

namespace DorsaTro.CommonGui {
  public sealed class MissingImageEventArgs : EventArgs {
    public readonly string ImageName;
    public readonly string ImageFile;

    public MissingImageEventArgs(string imageName, string imageFile) {
      this.ImageName = imageName;
      this.ImageFile = imageFile;
    }
  }

	public sealed class ImageFactory {
    public static event EventHandler<MissingImageEventArgs> MissingImage;

    private string imageRootDirectory;
    private Dictionary<string, Bitmap> images;
    private List<string> missingImages;

    private ImageFactory() {
      images = new Dictionary<string, Bitmap>();
      missingImages = new List<string>();

      // If the lookup yields the root directory itself, the constructor throws. Because the
      // constructor runs from a static field initializer, that error surfaces as a type
      // initialization failure on first use.
      this.imageRootDirectory = ProjectRoot.FindUnderRoot("bin", "DebugBIN");

      if(imageRootDirectory == ProjectRoot.RootDirectory) {
        imageRootDirectory = null;
        throw new DSEException("There is no directory dependent on project root");
      }
	}

    public static ImageFactory Instance {
			get {
        return imageFactory;
			}
		}

    private void AddImage(string imageName, Bitmap image) {
      // Keys are lower-cased so lookups ignore case, and the first bitmap stored under a name is
      // kept.
      imageName = imageName.ToLower();
			if(!images.ContainsKey(imageName))
				images.Add(imageName, image);
		}

		public Bitmap ImageBitmap(string imageName) {
			return ImageBitmap(imageName, false);
		}

    public Bitmap ImageBitmap(string imageName, bool noerr) {
      Bitmap imageBms = null;

      // Without a root directory, every lookup returns null and raises no event.
      if(!string.IsNullOrEmpty(imageRootDirectory)) {
        imageName = imageName.ToLower();

        string imageFilename = Path.Combine(imageRootDirectory, imageName);

        if(!images.ContainsKey(imageName)) {
          Bitmap image = null;
          if(File.Exists(imageFilename)) {
            try {
              image = new Bitmap(imageFilename);
            } catch {
              image = null;
            }
          }

          // A null entry is cached on purpose, so a missing file is checked only once.
          AddImage(imageName, image);
        }

        imageBms = images[imageName];

        if(imageBms == null && !noerr && !missingImages.Contains(imageName)) {
          Console.WriteLine("Missing Image: Icons/" + imageName + " @ " + imageFilename);
          // The sender is null because the event is static.
          EventSource.Trigger(MissingImage, null, new MissingImageEventArgs(imageName, imageFilename));
          missingImages.Add(imageName);
        }
      }

      return imageBms;
		}

    private static ImageFactory imageFactory = new ImageFactory();
  }
}
