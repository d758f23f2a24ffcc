/*
 * Splits a DataTable into pages. The constructor computes the page count and a clamped, zero-based
 * current page, and the start and end row indexes follow from them. GetPagedResult copies just
 * that slice into a new table with the same schema. The internal getters expose the computed
 * values.
 */
using System;
using System.Data;
using System.Linq;

namespace BulkManager.Core.Overview
{
    public class Paging
    {
        private DataTable _resultSet;
        private int _totalcount;
        private int _resultsPerPage;
        private int _totalpages;
        private int _currentPage;      
        private int _startIndex;                        
        private int _endIndex;

        public Paging(DataTable list, int resultsPerPage, int currentPage)
        {
            this._resultSet = list;
            this._totalcount = list.Rows.Count;
            this._resultsPerPage = resultsPerPage;

            // E.g. 45 rows at 20 per page gives Ceiling(2.25) = 3 pages.
            this._totalpages = (int)Math.Ceiling((double)this._totalcount / (double)resultsPerPage);
            // A page past the end falls back to the last page, and an empty table gives page 0;
            // e.g. asking for page 5 of 3 gives page 2.
            this._currentPage = (currentPage < _totalpages) ? currentPage : Math.Max(_totalpages - 1, 0);

            this._startIndex = this._resultsPerPage * this._currentPage;
            this._endIndex = CalcEndIndex();
        }

        private int CalcEndIndex()
        {
            // The end index is exclusive and capped at the row count; e.g. page 2 at 20 per page
            // over 45 rows gives start 40 and end 45.
            int endIndex = this._startIndex + _resultsPerPage;                                    
            if (endIndex >= _totalcount)
            {                                                                   
                endIndex = _totalcount;
            }                                 
            return endIndex;
        }

        /// <summary>
        /// Return the Paged items in a formated List
        /// </summary>                
        public DataTable GetPagedResult()
        {
            // Clone copies the schema but no rows, so ImportRow can add just the rows of this
            // page.
            var ds = this._resultSet.Clone(); 
            // Rows are read through DefaultView, so any sort or filter on the view applies before
            // the skip.
            foreach (var row in _resultSet.DefaultView.ToTable("Adres").AsEnumerable().Skip(_startIndex).Take(_resultsPerPage).ToList())
            {
                ds.ImportRow(row);
            }
            return ds;
        }

        internal int GetTotalCount()
        {
            return _totalcount;
        }

        internal int GetResultsPerPage()
        {
            return _resultsPerPage;
        }

        internal int GetCurrentPage()
        {
            return _currentPage;
        }

        internal int GetPageCount()
        {
            return _totalpages;
        }

        internal int GetStartIndex()
        {
            return _startIndex;
        }

        internal int GetEndIndex()
        {
            return _endIndex;
        }
    }
}
