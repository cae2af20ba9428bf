// Stand-in for Silverlight's System.Windows.Media.Imaging.BitmapImage, which .NET here does not have.
// It only holds the address of the picture; nothing is drawn. The phone build uses the real class.
using System;

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// A picture known by its address.
    /// </summary>
    public class BitmapImage
    {
        /// <summary>
        /// Gets or sets the address of the picture.
        /// </summary>
        public Uri UriSource { get; set; }
    }
}
