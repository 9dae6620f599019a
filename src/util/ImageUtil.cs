/*
 * Loads a bitmap built into the application under src/resources by file name, through a pack URI.
 */
using System;
using System.Windows.Media.Imaging;

namespace LegacyLauncher.src.util
{
    public static class ImageUtil
    {
        public static BitmapImage FindResource(string name)
        {
            return new BitmapImage(new Uri("pack://application:,,,/src/resources/" + name));
        }
    }
}
