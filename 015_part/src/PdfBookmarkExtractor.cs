/*
 * Builds a tree of BookmarkInfoDto nodes from a PDF's outline. GetBookmarks creates a root node
 * and passes the first child of the root bookmark to TraverseBookmarks. That method walks each
 * sibling chain, recurses into children, and asks GetBookmarkPageNumber for each bookmark's
 * 1-based target page.
 */
using foxit.pdf;
using foxit.common;
using System;
using RENLAVIK.ModelsDto;

public class PdfBookmarkExtractor
{
    /// <summary>
    /// 获取PDF文件的目录内容
    /// </summary>
    /// <param name="pdfDocument"></param>
    /// <returns></returns>
    public static BookmarkInfoDto GetBookmarks(PDFDoc pdfDocument)
    {
        // The synthetic root always reports page 1, and the real top-level bookmarks become its
        // children.
        BookmarkInfoDto bookMarkInfo = new BookmarkInfoDto("目录", 1);
        using (var bookmark = pdfDocument.GetRootBookmark()) // 获取根书签
        {
            TraverseBookmarks(bookmark.GetFirstChild(), pdfDocument, bookMarkInfo); // 递归遍历书签
        }
        return bookMarkInfo;
    }

    /// <summary>
    /// 递归遍历书签树，输出标题与目标页（仅处理 GoTo 类型跳转
    /// </summary>
    /// <param name="bookmark"></param>
    /// <param name="pdfDocument"></param>
    /// <param name="parentBookmarkInfo"></param>
    private static void TraverseBookmarks(foxit.pdf.Bookmark bookmark,
        foxit.pdf.PDFDoc pdfDocument,
        BookmarkInfoDto parentBookmarkInfo)
    {
        // The loop ends on null or on an empty bookmark handle, which is how the end of a sibling
        // chain shows up.
        while (bookmark != null && !bookmark.IsEmpty())
        {
            string title = bookmark.GetTitle();
            int pageNumber = GetBookmarkPageNumber(bookmark, pdfDocument);
            BookmarkInfoDto bookMarkInfo = new BookmarkInfoDto(title, pageNumber);
            parentBookmarkInfo.AddChild(bookMarkInfo);
            if (bookmark.HasChild())
            {
                TraverseBookmarks(bookmark.GetFirstChild(), pdfDocument, bookMarkInfo);
            }
            // The next sibling is taken before the current handle is disposed on the next line,
            // because the current handle is needed to reach it.
            var next = bookmark.GetNextSibling();
            bookmark.Dispose();
            bookmark = next;
        }

        // The empty handle that ended the loop is still an object, so it is disposed here as well.
        if (bookmark != null)
        {
            bookmark.Dispose();
        }
    }

    /// <summary>
    /// 辅助方法：获取书签指向的页码
    /// </summary>
    /// <param name="bookmark"></param>
    /// <param name="doc"></param>
    /// <returns></returns>
    private static int GetBookmarkPageNumber(foxit.pdf.Bookmark bookmark, foxit.pdf.PDFDoc doc)
    {
        using (var action = bookmark.GetAction())
        {
            try
            {
                // A destination is read only for GoTo actions, and every other action type falls
                // through to -1.
                if (action != null && action.GetType() == foxit.pdf.actions.Action.Type.e_TypeGoto)
                {
                    using (var go = new foxit.pdf.actions.GotoAction(action))
                    {
                        var dest = go.GetDestination();
                        if (dest != null)
                        {
                            int pageIndex = dest.GetPageIndex(doc);
                            // The destination's page index is shifted to the 1-based numbering
                            // used by callers, so index 0 becomes page 1.
                            return pageIndex + 1;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any library error while reading the action gives -1 for this bookmark instead of
                // stopping the whole traversal.
                return -1;
            }
        }
        return -1;
    }
}
