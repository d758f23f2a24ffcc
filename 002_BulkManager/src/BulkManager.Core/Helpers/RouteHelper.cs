namespace BulkManager.Core.Helpers
{
    /// <summary>
    /// The route helper class.
    /// </summary>
    public static class RouteHelper
    {
        #region Public Methods and Operators

        /// <summary>
        /// The render angular route.
        /// </summary>
        /// <param name="viewLocation">
        /// The view location.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string RenderAngularRoute(string viewLocation)
        {
            return RenderAngularRoute(viewLocation, System.Guid.Empty.ToString());
        }

        /// <summary>
        /// The render angular route.
        /// </summary>
        /// <param name="viewLocation">
        /// The view location.
        /// </param>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string RenderAngularRoute(string viewLocation, string id)
        {
            return string.Format("App_Plugins/BulkManager/Views/{0}.html?id={1}", viewLocation, id);
        }

        #endregion
    }
}
