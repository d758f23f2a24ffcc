namespace BulkManager.Core.Helpers
{
    using System.IO;
    using System.Web;

    /// <summary>
    /// The site helper class.
    /// </summary>
    public class SiteHelper
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SiteHelper"/> class.
        /// </summary>
        public SiteHelper()
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The reset website.
        /// </summary>
        public static void ResetWebsite()
        {
            var web = HttpContext.Current.Server.MapPath("web.config");
            File.WriteAllText(web, "version=1");
            File.Delete(web);
        }

        #endregion
    }
}
