/*
 * Renders a paged, sortable table inside a card body by writing the Blazor render tree directly,
 * using state inherited from RichTableCasinosBase<T>: Data, Page, RowsPerPage, SortColumn,
 * HeaderLabels, RowTemplate and TableId. A render writes, in order, a page-size select offering 10
 * or 25 rows, then the table with clickable headers and the rows of the current one-based page,
 * then a summary line and a pager with up to three page links on each side of the current one. The
 * handlers only set RowsPerPage or Page or call Sort with a column index, and the next render
 * recomputes the slice, summary and links from those values.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using System;
using System.Linq.Expressions;
using System.Linq;


namespace Belvarel.Blazor.Components
{
	public class RichTableCasinos<T> : RichTableCasinosBase<T>
	{
		/// <summary>
		/// Each OpenElement is matched by a CloseElement in strict nesting order, and the card-body
		/// div opened first is closed last. The sequence numbers are fixed literals per source
		/// position, repeated inside loops, so the renderer's diff can match frames. Any new frame
		/// needs a literal of its own.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "card-body");
			builder.AddMarkupContent(2, "\n        ");
			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "class", "dataTables_wrapper dt-bootstrap4");
			builder.AddMarkupContent(5, "\n            ");

			// Rows per page selector
			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", "row");
			builder.AddMarkupContent(8, "\n                ");
			builder.OpenElement(9, "div");
			builder.AddAttribute(10, "class", "col-sm-12 col-md-6");
			builder.AddMarkupContent(11, "\n                    ");
			builder.OpenElement(12, "div");
			builder.AddAttribute(13, "class", "dataTables_length");
			builder.AddMarkupContent(14, "\n                        ");
			builder.OpenElement(15, "label");
			builder.AddMarkupContent(16, "\n                            Show ");
			builder.OpenElement(17, "select");
			builder.AddAttribute(18, "class", "custom-select custom-select-sm form-control form-control-sm");
			// FormatValue gives the text the select compares with its option values. Only 10 and
			// 25 are offered, so only those two can show as chosen.
			builder.AddAttribute(19, "value", BindConverter.FormatValue(RowsPerPage));
			// The binder parses the selected option back into an int. Page is left unchanged when
			// the size changes, unless it is then past the last page: it goes back to page one.
			builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, (int value) =>
			{
				RowsPerPage = value;
				// With 40 rows at Page 4 and 10 per page, switching to 25 gives Ceiling(1.6) = 2
				// pages. Since 2 < 4, Page becomes 1. From Page 2 it stays and shows rows 26 to
				// 40. An empty Data always sends Page back to 1.
				if (Data != null && (int)Math.Ceiling(Data.Count() / (float)RowsPerPage) < Page)
				{
					Page = 1;
				}
			}, RowsPerPage));
			// Marks the onchange binder as the updater of the value attribute, the pairing Blazor
			// uses for two-way binding. It has to follow the attribute it refers to.
			builder.SetUpdatesAttributeName("value");
			builder.AddMarkupContent(21, "\n                                ");
			builder.OpenElement(22, "option");
			builder.AddAttribute(23, "value", "10");
			builder.AddContent(24, "10");
			builder.CloseElement();
			builder.AddMarkupContent(25, "\n                                ");
			builder.OpenElement(26, "option");
			builder.AddAttribute(27, "value", "25");
			builder.AddContent(28, "25");
			builder.CloseElement();
			builder.AddMarkupContent(29, "\n                            ");
			builder.CloseElement();
			builder.AddMarkupContent(30, " entries\n                        ");
			builder.CloseElement();
			builder.AddMarkupContent(31, "\n                    ");
			builder.CloseElement();
			builder.AddMarkupContent(32, "\n                ");
			builder.CloseElement();
			builder.AddMarkupContent(33, "\n            ");
			builder.CloseElement();
			builder.AddMarkupContent(34, "\n            ");

			// Table
			builder.OpenElement(35, "table");
			builder.AddAttribute(36, "id", TableId);
			builder.AddAttribute(37, "class", "table table-bordered table-striped table-wraplastcol table-responsive ");
			builder.AddMarkupContent(38, "\n                ");
			builder.OpenElement(39, "thead");
			builder.AddMarkupContent(40, "\n                    ");
			builder.OpenElement(41, "tr");
			builder.AddMarkupContent(42, "\n");
			// Each label is paired with its zero-based position. Sort receives that position, and
			// SortColumn.Item1 is compared with it. A null HeaderLabels yields a single
			// placeholder header at index 0.
			foreach (var (label, index) in (HeaderLabels ?? new[] { "Headers not set!" }).Select((val, idx) => (val, idx)))
			{
				builder.AddContent(43, "                            ");
				builder.OpenElement(44, "th");
				// index is fresh in each iteration, so clicking the second header calls Sort(1).
				builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Sort(index)));
				builder.AddAttribute(46, "style", "cursor:pointer");
				builder.AddMarkupContent(47, "\n                                ");
				builder.AddContent(48, label);
				builder.AddMarkupContent(49, "\n");
				// No icon appears while SortColumn is null. The header at Item1 shows sort-down
				// when Item2 is true and sort-up otherwise.
				if (SortColumn?.Item1 == index)
				{
					if (SortColumn?.Item2 == true)
					{
						builder.AddContent(50, "                                        ");
						builder.AddMarkupContent(51, "<span>\n                                            <i class=\"fas fa-sort-down\"></i>\n                                        </span>\n");
					}
					else
					{
						builder.AddContent(52, "                                        ");
						builder.AddMarkupContent(53, "<span>\n                                            <i class=\"fas fa-sort-up\"></i>\n                                        </span>\n");
					}
				}
				builder.AddContent(54, "                            ");
				builder.CloseElement();
				builder.AddMarkupContent(55, "\n");
			}
			builder.AddContent(56, "                    ");
			builder.CloseElement();
			builder.AddMarkupContent(57, "\n                ");
			builder.CloseElement();
			builder.AddMarkupContent(58, "\n                ");
			builder.OpenElement(59, "tbody");
			builder.AddMarkupContent(60, "\n");
			if (Data != null)
			{
				// Page 2 at 25 per page skips 25 rows and takes up to 25; a short last page takes
				// only what remains.
				foreach (T row in Data.Skip((Page - 1) * RowsPerPage).Take(RowsPerPage))
				{
					// A missing RowTemplate turns each item on the page into a placeholder cell
					// spanning the header count, or one column when HeaderLabels is null.
					if (RowTemplate == null)
					{
						builder.AddContent(61, "                                ");
						builder.OpenElement(62, "tr");
						builder.OpenElement(63, "td");
						builder.AddAttribute(64, "colspan", HeaderLabels?.Count() ?? 1);
						builder.AddContent(65, "RowTemplate");
						builder.AddContent(66, " not set!");
						builder.CloseElement();
						builder.CloseElement();
						builder.AddMarkupContent(67, "\n");
					}
					else
					{
						// RowTemplate supplies the whole row, since nothing is opened around its
						// output inside tbody.
						builder.AddContent(68, RowTemplate(row));
					}
				}
			}
			builder.AddContent(69, "                ");
			builder.CloseElement();
			builder.AddMarkupContent(70, "\n            ");
			builder.CloseElement();
			builder.AddMarkupContent(71, "\n            ");

			// Info and pagination
			builder.OpenElement(72, "div");
			builder.AddAttribute(73, "class", "row");
			builder.AddMarkupContent(74, "\n                ");
			builder.OpenElement(75, "div");
			builder.AddAttribute(76, "class", "col-sm-12 col-md-5");
			builder.AddMarkupContent(77, "\n                    ");
			builder.OpenElement(78, "div");
			builder.AddAttribute(79, "class", "dataTables_info");
			builder.AddMarkupContent(80, "\n                        ");
			// A null or empty Data shows the fixed message. Otherwise the one-based range is
			// shown; for example, 40 entries at Page 2 and 25 per page reads Showing 26 to 40 of
			// 40 entries, with Math.Min capping the upper bound at the count.
			builder.AddContent(81, Data == null || !Data.Any()
				? "No data to show"
				: $"Showing {(Page - 1) * RowsPerPage + 1} to {Math.Min(Page * RowsPerPage, Data.Count())} of {Data.Count()} entries");
			builder.AddMarkupContent(82, "\n                    ");
			builder.CloseElement();
			builder.AddMarkupContent(83, "\n                ");
			builder.CloseElement();
			builder.OpenElement(84, "div");
			builder.AddAttribute(85, "class", "col-sm-12 col-md-7");
			builder.AddMarkupContent(86, "\n                    ");
			builder.OpenElement(87, "div");
			builder.AddAttribute(88, "class", "dataTables_paginate paging_simple_numbers");
			builder.AddMarkupContent(89, "\n                        ");
			builder.OpenElement(90, "ul");
			builder.AddAttribute(91, "class", "pagination");
			builder.AddMarkupContent(92, "\n");
			// Without rows, the pager ul stays empty.
			if (Data != null && Data.Count() > 0)
			{
				// Rounded up so a partial last page counts: 40 rows at 25 per page gives
				// Ceiling(1.6) = 2.
				int pageCount = (int)Math.Ceiling((float)Data.Count() / RowsPerPage);

				builder.AddContent(93, "                                ");
				builder.OpenElement(94, "li");
				// The disabled class only changes styling. The click handlers are still attached,
				// and they stop at page 1 and at pageCount themselves.
				builder.AddAttribute(95, "class", "paginate_button page-item previous " + (Page == 1 ? "disabled" : ""));
				builder.OpenElement(96, "a");
				builder.AddAttribute(97, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Page = Math.Max(Page - 1, 1)));
				builder.AddAttribute(98, "data-dt-idx", "0");
				builder.AddAttribute(99, "tabindex", "0");
				builder.AddAttribute(100, "class", "page-link");
				builder.AddContent(101, "Previous");
				builder.CloseElement();
				builder.CloseElement();
				builder.AddMarkupContent(102, "\n");

				// Lists up to three earlier pages, starting from Page - 3 floored at 1. Page 1
				// gives none, Page 2 gives 1, and Page 6 gives 3, 4 and 5. These links never
				// include Page itself, so none is styled active.
				foreach (int pageNumber in Enumerable.Range(Math.Max(Page - 3, 1), Math.Min(Page - 1, 3)))
				{
					builder.AddContent(103, "                                    ");
					builder.OpenElement(104, "li");
					builder.AddAttribute(105, "class", "paginate_button page-item");
					builder.OpenElement(106, "a");
					// pageNumber is a fresh variable per iteration, so each link sets Page to its
					// own number.
					builder.AddAttribute(107, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Page = pageNumber));
					builder.AddAttribute(108, "data-dt-idx", "1");
					builder.AddAttribute(109, "tabindex", "0");
					builder.AddAttribute(110, "class", "page-link");
					builder.AddContent(111, pageNumber);
					builder.CloseElement();
					builder.CloseElement();
					builder.AddMarkupContent(112, "\n");
				}

				// The current page is always rendered, styled active and without a click handler.
				builder.AddContent(113, "                                ");
				builder.OpenElement(114, "li");
				builder.AddAttribute(115, "class", "paginate_button page-item active");
				builder.OpenElement(116, "a");
				builder.AddAttribute(117, "data-dt-idx", "1");
				builder.AddAttribute(118, "tabindex", "0");
				builder.AddAttribute(119, "class", "page-link");
				builder.AddContent(120, Page);
				builder.CloseElement();
				builder.CloseElement();
				builder.AddMarkupContent(121, "\n");

				// Lists up to three later pages, capped by pageCount. Page 1 of 2 gives 2, and the
				// last page gives none. Page must not exceed pageCount here, since a negative
				// count makes Enumerable.Range throw.
				foreach (int pageNumber in Enumerable.Range(Math.Min(Page + 1, pageCount), Math.Min(pageCount - Page, 3)))
				{
					builder.AddContent(122, "                                    ");
					builder.OpenElement(123, "li");
					builder.AddAttribute(124, "class", "paginate_button page-item");
					builder.OpenElement(125, "a");
					builder.AddAttribute(126, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Page = pageNumber));
					builder.AddAttribute(127, "data-dt-idx", "1");
					builder.AddAttribute(128, "tabindex", "0");
					builder.AddAttribute(129, "class", "page-link");
					builder.AddContent(130, pageNumber);
					builder.CloseElement();
					builder.CloseElement();
					builder.AddMarkupContent(131, "\n");
				}

				builder.AddContent(132, "                                ");
				builder.OpenElement(133, "li");
				// On a single page, Page equals both 1 and pageCount, so Previous and Next are
				// both styled disabled.
				builder.AddAttribute(134, "class", "paginate_button page-item next " + (Page == pageCount ? "disabled" : ""));
				builder.OpenElement(135, "a");
				builder.AddAttribute(136, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Page = Math.Min(Page + 1, pageCount)));
				builder.AddAttribute(137, "data-dt-idx", "7");
				builder.AddAttribute(138, "tabindex", "0");
				builder.AddAttribute(139, "class", "page-link");
				builder.AddContent(140, "Next");
				builder.CloseElement();
				builder.CloseElement();
				builder.AddMarkupContent(141, "\n");
			}
			builder.AddContent(142, "                        ");
			builder.CloseElement();
			builder.AddMarkupContent(143, "\n                    ");
			builder.CloseElement();
			builder.AddMarkupContent(144, "\n                ");
			builder.CloseElement();
			builder.AddMarkupContent(145, "\n            ");
			builder.CloseElement();
			builder.AddMarkupContent(146, "\n        ");
			builder.CloseElement();
			builder.AddMarkupContent(147, "\n    ");
			// Closes the card-body div that wraps the whole component.
			builder.CloseElement();
		}
	}
}
