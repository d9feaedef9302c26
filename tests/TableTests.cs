/*
 * Renders the three paged tables over thirty generated games and checks row counts, the info line,
 * paging links, page-size changes and header sorting. It then tests the sort rules of
 * EasyDataTableSortableBase directly through a small subclass. RenderTable gives every table the
 * same data, headers, two key selectors and a row template that writes only the game's name, so
 * the text of a row identifies its game. The third header never gets a selector, so the tests can
 * click a column the table must ignore. Several tests re-render with the unsorted list to show
 * that a sort survives a parent render.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Xunit;

namespace Belvarel.Blazor.Components.Tests
{
    /// <summary>
    /// A name to display and an RTP to sort by.
    /// </summary>
    public record Game(string Name, int Rtp);

    /// <summary>
    /// The paged, sortable tables and the sorting rules of their bases.
    /// </summary>
    public class TableTests : BunitContext
    {
        // Thirty games whose RTP runs opposite to their names, so either order is visible.
        private static readonly List<Game> Games = Enumerable.Range(1, 30).Select(i => new Game($"Game {i:00}", 100 - i)).ToList();

        /// <summary>
        /// Index 0 sorts by name and index 1 by RTP; the third header, Extra, has no selector.
        /// </summary>
        private static readonly Func<Game, object>[] Selectors = { g => g.Name, g => g.Rtp };

        /// <summary>
        /// Each switch replaces its input with null, which is how the placeholder test removes the
        /// headers, the data or the row template.
        /// </summary>
        private IRenderedComponent<TTable> RenderTable<TTable>(string[]? headers = null, bool withHeaders = true, bool withData = true, bool withTemplate = true)
            where TTable : IComponent
        {
            return Render<TTable>(p =>
            {
                // TryAdd matches parameters by name, so one generic builder serves every table
                // class here.
                p.TryAdd("Data", withData ? Games : null);
                p.TryAdd("HeaderLabels", withHeaders ? headers ?? new[] { "Name", "RTP", "Extra" } : null);
                p.TryAdd("OrderByKeySelectors", Selectors);
                p.TryAdd("TableId", "games");
                // The template emits a whole row holding only the name, so the text of each tbody
                // tr equals a name such as Game 07.
                p.TryAdd("RowTemplate", withTemplate ? (RenderFragment<Game>)(g => b => b.AddMarkupContent(0, $"<tr><td>{g.Name}</td></tr>")) : null);
            });
        }

        /// <summary>
        /// Reads the trimmed info line, for example Showing 1 to 10 of 30 entries.
        /// </summary>
        private static string Info<TTable>(IRenderedComponent<TTable> cut) where TTable : IComponent => cut.Find(".dataTables_info").TextContent.Trim();

        [Fact]
        public void RichTablePagesAndSorts()
        {
            var cut = RenderTable<RichTable<Game>>();
            // Ten rows is the starting page size, which gives three pages over thirty games.
            Assert.Equal(10, cut.FindAll("tbody tr").Count);
            Assert.Equal("Showing 1 to 10 of 30 entries", Info(cut));

            cut.Find("select").Change("25");
            Assert.Equal(25, cut.FindAll("tbody tr").Count);
            // At 25 rows per page, thirty games make two pages, and page 2 holds only rows 26 to
            // 30.
            cut.FindAll("a.page-link").First(a => a.TextContent == "2").Click();
            Assert.Equal("Showing 26 to 30 of 30 entries", Info(cut));
            Assert.Equal("Game 26", cut.Find("tbody tr").TextContent);

            // Shrinking back to 10 keeps page 2, which now covers rows 11 to 20.
            cut.Find("select").Change("10");
            Assert.Equal("Showing 11 to 20 of 30 entries", Info(cut));
            cut.FindAll("a.page-link").First(a => a.TextContent == "Next").Click();
            Assert.Equal("Showing 21 to 30 of 30 entries", Info(cut));

            // Next and Previous stop at the last and first page; a larger size past the end goes
            // back to page one.
            cut.FindAll("a.page-link").First(a => a.TextContent == "Next").Click();
            Assert.Equal("Showing 21 to 30 of 30 entries", Info(cut));
            // At 25 rows per page only two pages exist, so the current page 3 falls back to page
            // one.
            cut.Find("select").Change("25");
            Assert.Equal("Showing 1 to 25 of 30 entries", Info(cut));
            cut.FindAll("a.page-link").First(a => a.TextContent == "Previous").Click();
            Assert.Equal("Showing 1 to 25 of 30 entries", Info(cut));
            cut.Find("select").Change("10");

            // Ascending on the first click, descending on the second, with the matching icon.
            cut.FindAll("th")[1].Click();
            Assert.Equal("Game 30", cut.Find("tbody tr").TextContent);
            Assert.NotNull(cut.FindAll("th")[1].QuerySelector("i.fa-sort-up"));
            // The parent's next render passes the unsorted Data again; the sort holds.
            cut.Render(p => p.TryAdd("Data", Games));
            Assert.Equal("Game 30", cut.Find("tbody tr").TextContent);
            cut.FindAll("th")[1].Click();
            // Descending puts Game 01, with RTP 99, first.
            Assert.Equal("Game 01", cut.Find("tbody tr").TextContent);
            Assert.NotNull(cut.FindAll("th")[1].QuerySelector("i.fa-sort-down"));

            // The third header has no selector: the click leaves order and icon as they were.
            cut.FindAll("th")[2].Click();
            Assert.Equal("Game 01", cut.Find("tbody tr").TextContent);
            Assert.NotNull(cut.FindAll("th")[1].QuerySelector("i.fa-sort-down"));
        }

        [Fact]
        public void RichTablePlaceholders()
        {
            var cut = RenderTable<RichTable<Game>>(withHeaders: false);
            // Without labels, the header row shows a single warning cell.
            Assert.Equal("Headers not set!", cut.Find("th").TextContent.Trim());

            cut = RenderTable<RichTable<Game>>(withTemplate: false);
            // Each of the ten rows on page one becomes one warning cell whose colspan of 3 matches
            // the three header labels.
            Assert.Equal(10, cut.FindAll("td").Count(td => td.TextContent == "RowTemplate not set!" && td.GetAttribute("colspan") == "3"));

            cut = RenderTable<RichTable<Game>>(withData: false);
            Assert.Equal("No data to show", Info(cut));
            Assert.Empty(cut.FindAll("tbody tr"));
        }

        [Fact]
        public void RichTableCasinosSortsDescendingFirstAndReturnsToPageOne()
        {
            var cut = RenderTable<RichTableCasinos<Game>>();
            // TableId becomes the id of the table element.
            Assert.NotNull(cut.Find("table#games"));

            cut.FindAll("a.page-link").First(a => a.TextContent == "3").Click();
            Assert.Equal("Showing 21 to 30 of 30 entries", Info(cut));
            // Sorting from page 3 returns the view to page one, and this table starts descending,
            // so by name Game 30 leads.
            cut.FindAll("th")[0].Click();
            Assert.Equal("Showing 1 to 10 of 30 entries", Info(cut));
            Assert.Equal("Game 30", cut.Find("tbody tr").TextContent);
            Assert.NotNull(cut.FindAll("th")[0].QuerySelector("i.fa-sort-down"));
            cut.Render(p => p.TryAdd("Data", Games));
            Assert.Equal("Game 30", cut.Find("tbody tr").TextContent);

            // The second click switches to ascending, which puts Game 01 first.
            cut.FindAll("th")[0].Click();
            Assert.Equal("Game 01", cut.Find("tbody tr").TextContent);
            Assert.NotNull(cut.FindAll("th")[0].QuerySelector("i.fa-sort-up"));

            // Even an ignored column sends the view back to page one.
            cut.FindAll("a.page-link").First(a => a.TextContent == "2").Click();
            cut.FindAll("th")[2].Click();
            Assert.Equal("Showing 1 to 10 of 30 entries", Info(cut));

            // Previous and Next stop at the first and last page; a larger size past the end goes
            // back to page one.
            cut.FindAll("a.page-link").First(a => a.TextContent == "Previous").Click();
            Assert.Equal("Showing 1 to 10 of 30 entries", Info(cut));
            // Page 3 followed by Next stays on rows 21 to 30.
            cut.FindAll("a.page-link").First(a => a.TextContent == "3").Click();
            cut.FindAll("a.page-link").First(a => a.TextContent == "Next").Click();
            Assert.Equal("Showing 21 to 30 of 30 entries", Info(cut));
            cut.Find("select").Change("25");
            Assert.Equal("Showing 1 to 25 of 30 entries", Info(cut));
        }

        [Fact]
        public void RichTableGamesTooltipsSortingAndPageReset()
        {
            // Four short labels, each given a longer title tooltip on its header div.
            var cut = RenderTable<RichTableGames<Game>>(new[] { "SpS", "RTP", "wRTP", "CpS" });
            Assert.Equal(new[] { "Spins Per Session", "Return To Player", "Weigted Return To Player", "Cards Per Session" },
                cut.FindAll("th > div").Select(d => d.GetAttribute("title")));

            // Previous, the current page, pages 2 and 3, and Next all carry page-item.
            Assert.Equal(5, cut.FindAll("li.page-item").Count);

            // This table also starts descending: RTP from high to low puts Game 01 first, with the
            // down icon.
            cut.FindAll("th")[1].Click();
            Assert.Equal("Game 01", cut.Find("tbody tr").TextContent);
            Assert.NotNull(cut.FindAll("th")[1].QuerySelector("i.fa-sort-down"));
            // The second click switches to ascending, and the re-render with unsorted data must
            // still leave Game 30 first.
            cut.FindAll("th")[1].Click();
            cut.Render(p => p.TryAdd("Data", Games));
            Assert.Equal("Game 30", cut.Find("tbody tr").TextContent);

            // Previous and Next are matched on trimmed text here, unlike the page numbers.
            cut.FindAll("a.page-link").First(a => a.TextContent.Trim() == "Previous").Click();
            Assert.Equal("Showing 1 to 10 of 30 entries", Info(cut));
            cut.FindAll("a.page-link").First(a => a.TextContent == "3").Click();
            cut.FindAll("a.page-link").First(a => a.TextContent.Trim() == "Next").Click();
            Assert.Equal("Showing 21 to 30 of 30 entries", Info(cut));
            // A size of 200 is more than the 30 rows, so one page shows them all and page 3 no
            // longer exists.
            cut.Find("select").Change("200");
            Assert.Equal("Showing 1 to 30 of 30 entries", Info(cut));
            Assert.Equal(30, cut.FindAll("tbody tr").Count);
        }

        /// <summary>
        /// Exposes the base's SortColumn, Page and Sort under public names so the rules can be
        /// checked without rendering; starting on page 3 shows whether a sort moves the page.
        /// </summary>
        private class SortableTable : EasyDataTableSortableBase<Game>
        {
            public SortableTable()
            {
                Data = Games;
                OrderByKeySelectors = Selectors;
                Page = 3;
            }

            public (int by, bool isDescending)? Column => SortColumn;

            public int CurrentPage => Page;

            public void SortBy(int column) => Sort(column);
        }

        [Fact]
        public void EasyDataTableSortableBaseSortRules()
        {
            var table = new SortableTable();

            // The first sort of a column is ascending, which puts Game 30 with RTP 70 first.
            table.SortBy(1);
            Assert.Equal((1, false), table.Column);
            Assert.Equal("Game 30", table.Data.First().Name);

            // Sorting the same column again flips it to descending.
            table.SortBy(1);
            Assert.Equal((1, true), table.Column);
            Assert.Equal("Game 01", table.Data.First().Name);

            // Index 2 has no selector, so the column, the order and page 3 are all left as they
            // were.
            table.SortBy(2);
            Assert.Equal((1, true), table.Column);
            Assert.Equal("Game 01", table.Data.First().Name);
            Assert.Equal(3, table.CurrentPage);

            // A parent render passes the unsorted Data again; the sort holds.
            var cut = Render<SortableTable>();
            cut.Instance.SortBy(1);
            // Passing the unsorted list as a parameter again must not undo the sort.
            cut.Render(p => p.Add(x => x.Data, Games));
            Assert.Equal("Game 30", cut.Instance.Data.First().Name);
        }
    }
}
