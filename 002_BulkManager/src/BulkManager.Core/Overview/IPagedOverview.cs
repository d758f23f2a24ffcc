namespace BulkManager.Core.Overview
{
    /// <summary> This interface should be implemented by paged overviews. </summary>
    public interface IPagedOverview
    {
        /// <summary>The selected page changed.</summary>
        /// <param name="newPage">The new page number.</param>
        void SelectedPageChanged(int newPage);

        /// <summary>The records per page value changed.</summary>
        /// <param name="recordsPerPage">The records per page new value.</param>
        void RecordsPerPageChanged(int recordsPerPage);

        /// <summary>Gets or sets the current page.</summary>
        int CurrentPage { get; set; }

        /// <summary>Gets or sets the records per page.</summary>
        int RecordsPerPage { get; set; }
    }
}
