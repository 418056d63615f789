using System.Collections.Generic;

namespace RENLAVIK.ModelsDto
{
    /// <summary>
    /// PDF书签（章节）及其起始页
    /// </summary>
    public class BookmarkInfoDto
    {
        public BookmarkInfoDto()
        {
        }

        public BookmarkInfoDto(string title, int pageNumber)
        {
            Title = title;
            PageNumber = pageNumber;
        }

        public string Title { get; set; } = string.Empty;

        public int PageNumber { get; set; }

        /// <summary>
        /// Children starts empty, so AddChild needs no null check unless a caller assigns null to
        /// Children.
        /// </summary>
        public List<BookmarkInfoDto> Children { get; set; } = new List<BookmarkInfoDto>();

        public void AddChild(BookmarkInfoDto child)
        {
            Children.Add(child);
        }
    }
}
