namespace BulkManager.Core.Helpers
{
    using global::Umbraco.Core.Configuration;

    using System.Linq;

    /// <summary>
    /// The media helper.
    /// </summary>
    public static class MediaHelper
    {
        #region Public Methods and Operators

        /// <summary>
        /// The get umbraco media file name.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetUmbracoMediaFileName(int id)
        {
            try
            {
                return
                    BulkManager.Extensions.Helpers.ContextHelper.Services.MediaService.GetById(id)
                        .GetValue<string>("umbracoFile");
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// The get umbraco media file name.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetUmbracoMediaFileName(System.Guid id)
        {
            try
            {
                return
                    BulkManager.Extensions.Helpers.ContextHelper.Services.MediaService.GetById(id)
                        .GetValue<string>("umbracoFile");
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// The is image.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool IsImage(string fileName)
        {
            var extension = IOHelper.GetExtension(fileName);

            return ImageFileTypes.Contains(extension, System.StringComparer.CurrentCultureIgnoreCase);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the media file types.
        /// </summary>
        private static System.Collections.Generic.List<string> ImageFileTypes
        {
            get
            {
                return imageFileTypes ?? (imageFileTypes = new System.Collections.Generic.List<string>(UmbracoConfig.For.UmbracoSettings().Content.ImageFileTypes));
            }
        }

        /// <summary>
        /// The media file types.
        /// </summary>
        private static System.Collections.Generic.List<string> imageFileTypes;

        #endregion
    }
}
