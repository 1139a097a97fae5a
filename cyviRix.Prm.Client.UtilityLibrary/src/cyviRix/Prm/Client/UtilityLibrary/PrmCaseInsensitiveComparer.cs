using System;
using System.Collections;

namespace cyviRix.Prm.Client.UtilityLibrary
{
    /// <summary>
    /// Compares the ToString forms of two objects ignoring case; Descending negates the result.
    /// </summary>
    public class PrmCaseInsensitiveComparer:IComparer
    {
        public enum SortType { Ascending = 0, Descending }

        private SortType sortType;

        public PrmCaseInsensitiveComparer()
            : this(SortType.Ascending)
        {
        }

        public PrmCaseInsensitiveComparer(SortType sortType)
        {
            this.sortType = sortType;
        }

        /// <summary>
        /// Null arguments throw, since ToString is called on both.
        /// </summary>
        public int Compare(object x, object y)
        {
            string stringX = x.ToString(); 
            string stringY = y.ToString(); 

            if (sortType == SortType.Ascending)
            {
                return String.Compare(stringX, stringY, true);
            }
            else
            {
                return -String.Compare(stringX, stringY, true);
            }
        }
    }
}
