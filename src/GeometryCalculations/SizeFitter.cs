/*
 * Fits a size into bounds while keeping its aspect ratio. ScaleToFit scales up or down until the
 * size meets one bound. FitWithinBounds only shrinks, and leaves sizes that already fit as they
 * are.
 */
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace GeometryCalculations
{
    internal static class SizeFitter
    {
        public static MeldaZa.CoreAssets.Infrastructure.Data.Size ScaleToFit(
            MeldaZa.CoreAssets.Infrastructure.Data.Size bounds,
            MeldaZa.CoreAssets.Infrastructure.Data.Size size)
        {
            // The size already fits and touches at least one bound, so there is nothing to scale.
            if (size.Width <= bounds.Width && size.Height <= bounds.Height &&
                (size.Width >= bounds.Width || size.Height >= bounds.Height))
                return size;

            // The smaller ratio keeps both sides within bounds; for example, 20x20 in 100x50
            // scales by 2.5 to 50x50.
            var num = System.Math.Min(bounds.Width / size.Width, bounds.Height / size.Height);
            return new MeldaZa.CoreAssets.Infrastructure.Data.Size(size.Width * num, size.Height * num);
        }

        public static MeldaZa.CoreAssets.Infrastructure.Data.Size FitWithinBounds(
            MeldaZa.CoreAssets.Infrastructure.Data.Size bounds,
            MeldaZa.CoreAssets.Infrastructure.Data.Size size)
        {
            return size.Height <= bounds.Height && size.Width <= bounds.Width
                ? size
                : ScaleToFit(bounds, size);
        }
    }
}
