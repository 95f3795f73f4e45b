/*
 * Holds one private static list of integers for the partial Catalog class.
 */
using System.Collections.Generic;

namespace App.Connections
{
    public static partial class Catalog
    {
        /// <summary>
        /// Being static, this single list is shared by every part of Catalog.
        /// </summary>
        private static List<int> integers;
    }
}
