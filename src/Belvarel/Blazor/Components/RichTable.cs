/*
 * Renders a paged, sortable table for any row type by writing the Blazor render tree directly: a
 * page-size select, a table with clickable headers and one page of rows, then an entry summary and
 * a pager. The state it reads (Data, Page, RowsPerPage, SortColumn, HeaderLabels and RowTemplate)
 * is inherited from RichTableBase<T>. The handlers wired up here only set RowsPerPage or Page or
 * call Sort with a column index, and the next render rebuilds everything from those values. Page
 * is one-based throughout: the row slice, the summary text and the page links are all derived from
 * it and from RowsPerPage.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Linq;

namespace Belvarel.Blazor.Components
{
    public class RichTable<T> : RichTableBase<T>
    {
        /// <summary>
        /// Every OpenElement must be matched by a CloseElement in strict nesting order, since each
        /// CloseElement ends the most recently opened element. The sequence numbers are fixed
        /// literals per source position, repeated on each loop iteration, so the renderer's diff
        /// can match frames between renders. A new frame needs its own literal.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "dataTables_wrapper dt-bootstrap4");
            // Calls that add only spaces and newlines reproduce template whitespace and carry no
            // content.
            builder.AddMarkupContent(2, "\n    ");

            // Rows per page selector
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row");
            builder.AddMarkupContent(5, "\n        ");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-sm-12 col-md-6");
            builder.AddMarkupContent(8, "\n            ");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "dataTables_length");
            builder.AddMarkupContent(11, "\n                ");
            builder.OpenElement(12, "label");
            builder.AddMarkupContent(13, "\n                    Show ");
            builder.OpenElement(14, "select");
            builder.AddAttribute(15, "class", "custom-select custom-select-sm form-control form-control-sm");
            // FormatValue turns RowsPerPage into the text the select compares with each option's
            // value, so the option whose value equals that text shows as chosen.
            builder.AddAttribute(16, "value", BindConverter.FormatValue(RowsPerPage));
            // The binder parses the chosen option text back into an int before assigning
            // RowsPerPage. Changing the size leaves Page as it is, unless Page is then past the
            // last page: it goes back to page one, as in RichTableGames.
            builder.AddAttribute(17, "onchange", EventCallback.Factory.CreateBinder(this, (int value) =>
            {
                RowsPerPage = value;
                // With 95 rows at Page 8 and 10 per page, choosing 25 gives Ceiling(3.8) = 4
                // pages. Since 4 < 8, Page becomes 1. From Page 3 it stays and shows rows 51 to
                // 75. An empty Data gives 0 pages, which sends any Page back to 1.
                if (Data != null && (int)Math.Ceiling(Data.Count() / (float)RowsPerPage) < Page)
                {
                    Page = 1;
                }
            }, RowsPerPage));
            // Marks the onchange binder as the updater of the value attribute, which is how Blazor
            // pairs a handler with an attribute for two-way binding. It refers to the onchange
            // attribute added just before it.
            builder.SetUpdatesAttributeName("value");
            builder.AddMarkupContent(18, "\n                        ");
            builder.OpenElement(19, "option");
            builder.AddAttribute(20, "value", "10");
            builder.AddContent(21, "10");
            builder.CloseElement();
            builder.AddMarkupContent(22, "\n                        ");
            builder.OpenElement(23, "option");
            builder.AddAttribute(24, "value", "25");
            builder.AddContent(25, "25");
            builder.CloseElement();
            builder.AddMarkupContent(26, "\n                        ");
            builder.OpenElement(27, "option");
            builder.AddAttribute(28, "value", "50");
            builder.AddContent(29, "50");
            builder.CloseElement();
            builder.AddMarkupContent(30, "\n                        ");
            builder.OpenElement(31, "option");
            builder.AddAttribute(32, "value", "100");
            builder.AddContent(33, "100");
            builder.CloseElement();
            builder.AddMarkupContent(34, "\n                    ");
            builder.CloseElement();
            builder.AddMarkupContent(35, " entries\n                ");
            builder.CloseElement();
            builder.AddMarkupContent(36, "\n            ");
            builder.CloseElement();
            builder.AddMarkupContent(37, "\n        ");
            builder.CloseElement();
            builder.AddMarkupContent(38, "\n    ");
            builder.CloseElement();
            builder.AddMarkupContent(39, "\n    ");

            // Table
            builder.OpenElement(40, "table");
            builder.AddAttribute(41, "class", "table table-responsive table-bordered table-striped table-wraplastcol");
            builder.AddMarkupContent(42, "\n        ");
            builder.OpenElement(43, "thead");
            builder.AddMarkupContent(44, "\n            ");
            builder.OpenElement(45, "tr");
            builder.AddMarkupContent(46, "\n");
            // Each label is paired with its zero-based position, and that position is the column
            // index passed to Sort and compared with SortColumn.Item1. A null HeaderLabels still
            // renders one header cell holding the placeholder text, at index 0.
            foreach (var (label, index) in (HeaderLabels ?? new[] { "Headers not set!" }).Select((val, idx) => (val, idx)))
            {
                builder.AddContent(47, "                    ");
                builder.OpenElement(48, "th");
                // index is a fresh variable in each iteration, so every header passes its own
                // column; for example, clicking the third header calls Sort(2).
                builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Sort(index)));
                builder.AddMarkupContent(50, "\n                        ");
                builder.AddContent(51, label);
                builder.AddMarkupContent(52, "\n");
                // While SortColumn is null the lifted comparison is false and no header gets an
                // icon. Otherwise only the header at Item1 gets one: sort-down when Item2 is true,
                // sort-up in every other case.
                if (SortColumn?.Item1 == index)
                {
                    if (SortColumn?.Item2 == true)
                    {
                        builder.AddContent(53, "                                ");
                        builder.AddMarkupContent(54, "<span>\n                                    <i class=\"fas fa-sort-down\"></i>\n                                </span>\n");
                    }
                    else
                    {
                        builder.AddContent(55, "                                ");
                        builder.AddMarkupContent(56, "<span>\n                                    <i class=\"fas fa-sort-up\"></i>\n                                </span>\n");
                    }
                }
                builder.AddContent(57, "                    ");
                builder.CloseElement();
                builder.AddMarkupContent(58, "\n");
            }
            builder.AddContent(59, "            ");
            builder.CloseElement();
            builder.AddMarkupContent(60, "\n        ");
            builder.CloseElement();
            builder.AddMarkupContent(61, "\n        ");
            builder.OpenElement(62, "tbody");
            builder.AddMarkupContent(63, "\n");
            // A null Data renders an empty body, and the summary below then reads "No data to
            // show", as it does for an empty Data.
            if (Data != null)
            {
                // Page 3 at 25 rows per page skips 50 rows and takes up to 25, so rows 51 to 75.
                // The last page takes only what remains.
                foreach (T row in Data.Skip((Page - 1) * RowsPerPage).Take(RowsPerPage))
                {
                    // Without a RowTemplate, each data item on the page becomes a placeholder row
                    // spanning all header columns. When HeaderLabels is null it spans one column,
                    // matching the single placeholder header.
                    if (RowTemplate == null)
                    {
                        builder.AddContent(64, "                        ");
                        builder.OpenElement(65, "tr");
                        builder.OpenElement(66, "td");
                        builder.AddAttribute(67, "colspan", HeaderLabels?.Count() ?? 1);
                        builder.AddContent(68, "RowTemplate");
                        builder.AddContent(69, " not set!");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(70, "\n");
                    }
                    else
                    {
                        // The row's markup comes entirely from RowTemplate. No tr or td is opened
                        // around its output here.
                        builder.AddContent(71, RowTemplate(row));
                    }
                }
            }
            builder.AddContent(72, "        ");
            builder.CloseElement();
            builder.AddMarkupContent(73, "\n    ");
            builder.CloseElement();
            builder.AddMarkupContent(74, "\n    ");

            // Info and pagination
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "row");
            builder.AddMarkupContent(77, "\n        ");
            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "col-sm-12 col-md-5");
            builder.AddMarkupContent(80, "\n            ");
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "dataTables_info");
            builder.AddMarkupContent(83, "\n                ");
            // The summary gives the one-based range of the current page. For 95 entries at Page 4
            // and 25 per page, it shows 76 to Min(100, 95) = 95 of 95 entries. Math.Min keeps the
            // upper bound at the count on a short last page.
            builder.AddContent(84, Data == null || !Data.Any()
                ? "No data to show"
                : $"Showing {(Page - 1) * RowsPerPage + 1} to {Math.Min(Page * RowsPerPage, Data.Count())} of {Data.Count()} entries");
            builder.AddMarkupContent(85, "\n            ");
            builder.CloseElement();
            builder.AddMarkupContent(86, "\n        ");
            builder.CloseElement();
            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "col-sm-12 col-md-7");
            builder.AddMarkupContent(89, "\n            ");
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "dataTables_paginate paging_simple_numbers");
            builder.AddMarkupContent(92, "\n                ");
            builder.OpenElement(93, "ul");
            builder.AddAttribute(94, "class", "pagination");
            builder.AddMarkupContent(95, "\n");
            // The pager gets its links only when there is at least one row. Otherwise the ul is
            // rendered empty.
            if (Data != null && Data.Count() > 0)
            {
                // The count rounds up so a partial last page is included: 95 rows at 25 per page
                // gives Ceiling(3.8) = 4 pages.
                int pageCount = (int)Math.Ceiling((float)Data.Count() / RowsPerPage);

                builder.AddContent(96, "                        ");
                builder.OpenElement(97, "li");
                // The "disabled" class applies on the first page and "Next" uses it on the last
                // page. Both only set styling; the click handlers are added regardless, and stop at
                // the first and the last page.
                builder.AddAttribute(98, "class", "paginate_button page-item previous " + (Page == 1 ? "disabled" : ""));
                builder.OpenElement(99, "a");
                builder.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Page = Math.Max(Page - 1, 1)));
                builder.AddAttribute(101, "data-dt-idx", "0");
                builder.AddAttribute(102, "tabindex", "0");
                builder.AddAttribute(103, "class", "page-link");
                builder.AddContent(104, "Previous");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(105, "\n");

                // Lists up to three pages before the current one. The start is Page - 3, floored
                // at 1, and the count is Page - 1, capped at 3. Page 1 yields none, Page 2 yields
                // 1, and Page 5 yields 2, 3 and 4.
                foreach (int pageNumber in Enumerable.Range(Math.Max(Page - 3, 1), Math.Min(Page - 1, 3)))
                {
                    builder.AddContent(106, "                            ");
                    builder.OpenElement(107, "li");
                    builder.AddAttribute(108, "class", "paginate_button page-item " + (pageNumber == Page ? "active" : ""));
                    builder.OpenElement(109, "a");
                    // pageNumber is a fresh variable per iteration, so each link sets Page to its
                    // own number rather than to the last one listed.
                    builder.AddAttribute(110, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Page = pageNumber));
                    builder.AddAttribute(111, "data-dt-idx", "1");
                    builder.AddAttribute(112, "tabindex", "0");
                    builder.AddAttribute(113, "class", "page-link");
                    builder.AddContent(114, pageNumber);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(115, "\n");
                }

                // The current page is always rendered, styled active and without an onclick
                // handler, so clicking it leaves Page unchanged.
                builder.AddContent(116, "                        ");
                builder.OpenElement(117, "li");
                builder.AddAttribute(118, "class", "paginate_button page-item active");
                builder.OpenElement(119, "a");
                builder.AddAttribute(120, "data-dt-idx", "1");
                builder.AddAttribute(121, "tabindex", "0");
                builder.AddAttribute(122, "class", "page-link");
                builder.AddContent(123, Page);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(124, "\n");

                // Lists up to three pages after the current one, stopping at pageCount. Page 1 of
                // 10 yields 2, 3 and 4, Page 9 of 10 yields 10, and the last page yields none.
                // Page must be at most pageCount here, since a negative count makes
                // Enumerable.Range throw.
                foreach (int pageNumber in Enumerable.Range(Math.Min(Page + 1, pageCount), Math.Min(pageCount - Page, 3)))
                {
                    builder.AddContent(125, "                            ");
                    builder.OpenElement(126, "li");
                    builder.AddAttribute(127, "class", "paginate_button page-item " + (pageNumber == Page ? "active" : ""));
                    builder.OpenElement(128, "a");
                    builder.AddAttribute(129, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Page = pageNumber));
                    builder.AddAttribute(130, "data-dt-idx", "1");
                    builder.AddAttribute(131, "tabindex", "0");
                    builder.AddAttribute(132, "class", "page-link");
                    builder.AddContent(133, pageNumber);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(134, "\n");
                }

                builder.AddContent(135, "                        ");
                builder.OpenElement(136, "li");
                // With a single page, Page equals both 1 and pageCount, so Previous and Next are
                // both styled disabled.
                builder.AddAttribute(137, "class", "paginate_button page-item next " + (Page == pageCount ? "disabled" : ""));
                builder.OpenElement(138, "a");
                builder.AddAttribute(139, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Page = Math.Min(Page + 1, pageCount)));
                builder.AddAttribute(140, "data-dt-idx", "7");
                builder.AddAttribute(141, "tabindex", "0");
                builder.AddAttribute(142, "class", "page-link");
                builder.AddContent(143, "Next");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(144, "\n");
            }
            builder.AddContent(145, "                ");
            builder.CloseElement();
            builder.AddMarkupContent(146, "\n            ");
            builder.CloseElement();
            builder.AddMarkupContent(147, "\n        ");
            builder.CloseElement();
            builder.AddMarkupContent(148, "\n    ");
            builder.CloseElement();
            builder.AddMarkupContent(149, "\n");
            // Closes the dataTables_wrapper div opened first, which ends the component's markup.
            builder.CloseElement();
        }
    }
}
