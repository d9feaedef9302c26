/*
 * Renders SymbolPicture and MyNavLink under bUnit's fake navigation manager, and calls the string
 * and date helpers directly. SymbolPicture is checked with an explicit source and size, then with
 * no parameters, to show the placeholder and the full-width style. NavLinkClass navigates first,
 * renders one link and returns its class attribute, so each assertion in the rules test covers one
 * combination of location, href and options. Another test keeps one link rendered while the
 * location changes underneath it.
 */
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Belvarel.Blazor.Components.Tests
{
    /// <summary>
    /// SymbolPicture, MyNavLink, and the string and date helpers.
    /// </summary>
    public class PictureNavLinkAndHelperTests : BunitContext
    {
        [Fact]
        public void SymbolPictureShowsSourceOrPlaceholder()
        {
            var img = Render<SymbolPicture>(p => p.Add(x => x.ImageSource, "pics/seven.png").Add(x => x.Size, 32)).Find("img");
            Assert.Equal("pics/seven.png", img.GetAttribute("src"));
            Assert.Equal("32", img.GetAttribute("width"));
            Assert.Equal("32", img.GetAttribute("height"));

            // With no parameters ImageSource is null and Size is 0, so the placeholder fills the
            // width through a style and no width attribute is written.
            img = Render<SymbolPicture>().Find("img");
            Assert.Equal(SymbolPictureBase.NOT_FOUND, img.GetAttribute("src"));
            Assert.Equal("width:100%", img.GetAttribute("style"));
            Assert.Null(img.GetAttribute("width"));
        }

        /// <summary>
        /// A null href leaves the attribute off entirely; unset ignoredPrefix and activeClass are
        /// passed as null.
        /// </summary>
        private string? NavLinkClass(string location, string? href, NavLinkMatch match = NavLinkMatch.All, string? ignoredPrefix = null, string? activeClass = null)
        {
            // Navigation happens before Render, so the link's first render already sees the
            // location.
            Services.GetRequiredService<BunitNavigationManager>().NavigateTo(location);
            var cut = Render<MyNavLink>(p =>
            {
                p.Add(x => x.Match, match).Add(x => x.IgnoredPrefix, ignoredPrefix!).Add(x => x.ActiveClass, activeClass!);
                if (href != null)
                {
                    p.AddUnmatched("href", href);
                }
            });
            return cut.Find("a").GetAttribute("class");
        }

        [Fact]
        public void MyNavLinkActiveClassRules()
        {
            Assert.Equal("active", NavLinkClass("games", "games"));
            Assert.Equal("current", NavLinkClass("games", "games", activeClass: "current"));
            // A trailing slash on the href still matches the bare location.
            Assert.Equal("active", NavLinkClass("games", "games/"));
            // Under the default All match a deeper location is not active; Prefix accepts
            // games/slots but not gamesx, which only shares the letters.
            Assert.Null(NavLinkClass("games/slots", "games"));
            Assert.Equal("active", NavLinkClass("games/slots", "games", NavLinkMatch.Prefix));
            Assert.Null(NavLinkClass("gamesx", "games", NavLinkMatch.Prefix));
            // The href's en/ blocks the match unless IgnoredPrefix names it, in which case
            // en/games compares as games.
            Assert.Null(NavLinkClass("games", "en/games"));
            Assert.Equal("active", NavLinkClass("games", "en/games", ignoredPrefix: "en/"));
            // Without an href the link never gets the active class.
            Assert.Null(NavLinkClass("games", null));
        }

        [Fact]
        public void MyNavLinkFollowsLocationChanges()
        {
            var navigation = Services.GetRequiredService<BunitNavigationManager>();
            // class passes through as an unmatched attribute, and active is appended to it after a
            // space.
            var cut = Render<MyNavLink>(p => p.AddUnmatched("href", "casinos").AddUnmatched("class", "nav-link").AddChildContent("Casinos"));
            Assert.Equal("nav-link", cut.Find("a").GetAttribute("class"));

            // No re-render is requested here; the link updates itself on the navigation event.
            navigation.NavigateTo("casinos");
            Assert.Equal("nav-link active", cut.Find("a").GetAttribute("class"));
            navigation.NavigateTo("games");
            Assert.Equal("nav-link", cut.Find("a").GetAttribute("class"));
        }

        [Fact]
        public void StringAndDateHelpers()
        {
            // A capital that starts a word gets a space before it, a run of capitals stays
            // together, digits are set apart, and an underscore becomes a hyphen with no spaces.
            Assert.Equal("HTTP Server 2 Port", "HTTPServer2Port".FromCamelCase());
            Assert.Equal("Spins Per-Session", "SpinsPer_Session".FromCamelCase());
            // A null string gives an empty string instead of throwing.
            Assert.Equal("", ((string)null!).FromCamelCase());
            // Prod at both ends of ProdNameProd is removed, leaving Name.
            Assert.Equal("Name", "ProdNameProd".FromProd());

            var moment = new DateTime(2021, 3, 4, 13, 14, 15);
            Assert.Equal(new DateTime(2021, 3, 4), GlobalFunctions.GetStartOfDay(moment));
            // End of day is the following midnight, not the last second of the same day.
            Assert.Equal(new DateTime(2021, 3, 5), GlobalFunctions.GetEndOfDay(moment));
            // The origin day is a fixed value that does not depend on the moment passed in.
            Assert.Equal(new DateTime(2020, 11, 17), GlobalFunctions.GetOriginDay());
        }
    }
}
