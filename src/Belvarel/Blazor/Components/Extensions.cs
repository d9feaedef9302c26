/*
 * String helpers that turn identifier-style names into spaced labels.
 */
using System;
using System.Text.RegularExpressions;

namespace Belvarel.Blazor.Components
{
    public static class Extensions
    {
        /// <summary>
        /// Underscores first become hyphens, and a null input becomes empty. Each later pass then
        /// inserts a space at one kind of boundary. For example, "MeterId2" becomes "Meter Id2" at
        /// the lower-to-upper boundary and then "Meter Id 2" at the letter-to-digit boundary.
        /// "HTTPStatus" becomes "HTTP Status" at the acronym boundary.
        /// </summary>
        public static string FromCamelCase(this string propertyName) => Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(propertyName + "", "_", "-")
                                                                                                                                      .Trim(), "([a-z])([A-Z])", "$1 $2")
                                                                                                                          .Trim(), "([A-Z])([A-Z][a-z])", "$1 $2")
                                                                                              .Trim(), "([0-9])([A-Z])", "$1 $2")
                                                                  .Trim(), "([a-z])([0-9])", "$1 $2")
                                      .Trim();

        /// <summary>
        /// Removes every case-sensitive "Prod" occurrence and then trims, so "Prod Name" gives
        /// "Name".
        /// </summary>
        public static string FromProd(this string propertyName) => Regex.Replace(propertyName + "", "Prod", "")
                                                                        .Trim();
    }
}
