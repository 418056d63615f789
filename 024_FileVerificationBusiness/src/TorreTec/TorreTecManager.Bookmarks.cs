/*
 * Flattens a PDF's bookmark outline into one list, walking each top-level item and its descendants
 * depth-first so every bookmark appears exactly once.
 */
using Aspose.Pdf;
using System.Collections.Generic;

namespace FileVerification.Business.TorreTec
{
    public partial class TorreTecManager
    {
        /// <summary>
        /// 获取PDF文档中的所有书签（包含子书签）
        /// </summary>
        /// <param name="doc">PDF文档</param>
        /// <returns></returns>
        public static List<OutlineItemCollection> GetAllBookmarks(Document doc)
        {
            var bookmarks = new List<OutlineItemCollection>();
            // Only top-level items are iterated here; nested levels are reached through the
            // recursive helper.
            foreach (OutlineItemCollection item in doc.Outlines)
            {
                AddBookmarkTree(bookmarks, item);
            }
            return bookmarks;
        }

        /// <summary>
        /// 将书签及其所有子书签添加到集合中
        /// </summary>
        /// <param name="bookmarks">书签集合</param>
        /// <param name="item">当前书签</param>
        private static void AddBookmarkTree(List<OutlineItemCollection> bookmarks, OutlineItemCollection item)
        {
            // Adding the parent before recursing gives pre-order: A with children B, C yields A,
            // B, C.
            bookmarks.Add(item);
            // Leaf bookmarks have a count of zero and end the recursion.
            if (item.Count > 0)
            {
                foreach (OutlineItemCollection child in item)
                {
                    AddBookmarkTree(bookmarks, child);
                }
            }
        }
    }
}
