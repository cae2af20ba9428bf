#region Using Directives

using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Media.Imaging;

#endregion

namespace BlackjackStreakClient.Authentication
{
    /// <summary>
    /// A class that contains information about an identity provider.
    /// </summary>
    [DataContract]
    public class IdentityProviderInformation
    {
        #region Class variables
        /// <summary>
        /// Contains the bitmapped image of the identity provider.
        /// </summary>
        private BitmapImage _image; 
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets the name of the identity provider as it would be displayed to users.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the login URL of the identity provider.
        /// </summary>
        [DataMember]
        public string LoginUrl { get; set; }

        /// <summary>
        /// Gets or sets the URL of the image of the identity provider.
        /// </summary>
        [DataMember]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Gets or sets the email address suffixes that indicate that an email is owned
        /// by an identity.
        /// </summary>
        [DataMember]
        public string[] EmailAddressSuffixes { get; set; }

        /// <summary>
        /// Gets the image of the identity provider.
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                // Stays null until LoadImageFromImageUrl runs, and each later call replaces it.
                return _image;
            }
        } 
        #endregion

        #region Public methods
        /// <summary>
        /// Loads the identity provider image from the provided image Url.
        /// </summary>
        /// <returns>A bitmap image from the identity provider image url.</returns>
        public BitmapImage LoadImageFromImageUrl()
        {
            // Cleared first so that an empty ImageUrl leaves Image null instead of keeping the
            // image from an earlier load.
            _image = null;
            // Only the empty string skips loading; any other value must parse as an absolute URI,
            // or the Uri constructor throws.
            if( string.Empty != this.ImageUrl )
            {
                _image = new BitmapImage();
                Uri imageUri = new Uri( ImageUrl );
                // The same image object is kept in the field and returned, so Image and the return
                // value always match.
                _image.UriSource = imageUri;
            }
            return _image;
        } 
        #endregion
    }
}
