/*
 * Wraps a reporter image as an enabled report option, either at top level or under a parent
 * option, with an optional bookmark name passed to the base Option.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting
{
    public sealed class WallScreenshotOption : Option
    {
        private readonly ReporterImageData _image;

        public WallScreenshotOption(ReporterImageData image, string bookmarkname = null)
            : base(bookmarkname)
        {
            IsEnabled = true;
            // A null image throws at once, so Image never returns null for a constructed option.
            _image = image ?? throw new ArgumentNullException(nameof(image));
        }

        public WallScreenshotOption(ReporterImageData image, Option parent, string bookmarkName = null)
            : base(parent, bookmarkName)
        {
            IsEnabled = true;
            _image = image ?? throw new ArgumentNullException(nameof(image));
        }

        public ReporterImageData Image
        {
            get
            {
                return _image;
            }
        }
    }
}
