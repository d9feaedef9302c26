using System.Collections.Generic;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Rendering;

namespace Belvarel.Blazor.Components
{
    /// <summary>
    /// Anchor that adds an active class when the current URI matches its href, optionally matching
    /// after removing IgnoredPrefix from the href.
    /// </summary>
    public class MyNavLink: ComponentBase, IDisposable
    {
        private const string DefaultActiveClass = "active";
        private bool _isActive;
        private string _hrefAbsolute = null!;
        private string _class = null!;

        [Parameter]
        public string ActiveClass { get; set; } = null!;

        [Parameter]
        public string IgnoredPrefix { get; set; } = null!;

        /// <summary>
        /// Gets or sets a collection of additional parameters that will be applied to the created <c>a</c> element.
        /// </summary>
        [Parameter(CaptureUnmatchedValues = true)]
        public IReadOnlyDictionary<string, object> AdditionalAttributes { get; set; } = null!;

        protected string CssClass { get; set; } = null!;

        [Parameter]
        public RenderFragment ChildContent { get; set; } = null!;

        /// <summary>
        /// Gets or sets a value representing the URL matching behavior.
        /// </summary>
        [Parameter]
        public NavLinkMatch Match { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        protected override void OnInitialized() 
        {
            // Unsubscribed in Dispose; otherwise the navigation manager would keep this instance
            // alive.
            NavigationManager.LocationChanged += OnLocationChanged;
        }

        protected override void OnParametersSet()
        {
            // Null is normalised here, but ShouldMatch swaps an empty value for a marker string,
            // so after the first match check it is rarely empty again.
            IgnoredPrefix = IgnoredPrefix ?? "";

            string? hrefAttributeValue = null;
            if (AdditionalAttributes != null && AdditionalAttributes.TryGetValue("href", out var hrefValue))
            {
                hrefAttributeValue = Convert.ToString(hrefValue);
            }

            // With no href attribute the link is never active.
            _hrefAbsolute = hrefAttributeValue == null ? null : NavigationManager.ToAbsoluteUri(hrefAttributeValue).AbsoluteUri;
            // Active state is checked before the class is read, and UpdateCssClass then uses both.
            _isActive = ShouldMatch(NavigationManager.Uri);

            _class = null!;
            if (AdditionalAttributes != null && AdditionalAttributes.TryGetValue("class", out var classValue))
            {
                _class = Convert.ToString(classValue);
            }

            UpdateCssClass();
        }

        public void Dispose()
        {
            NavigationManager.LocationChanged -= OnLocationChanged;
        }

        private void UpdateCssClass()
        {
            // Without an explicit class attribute only the active class is emitted; when inactive
            // the attribute is null.
            CssClass = _isActive
                ? CombineWithSpace(_class, ActiveClass ?? DefaultActiveClass)
                : _class;
        }

        private void OnLocationChanged(object sender, LocationChangedEventArgs args)
        {
            // We could just re-render, but we don't strictly need to
            var newIsActive = ShouldMatch(args.Location);
            // Re-renders only when the active state actually flips.
            if (newIsActive != _isActive)
            {
                _isActive = newIsActive;
                UpdateCssClass();
                StateHasChanged();
            }
        }

        private bool ShouldMatch(string currentUriAbsolute)
        {
            if (string.IsNullOrEmpty(IgnoredPrefix))
            {
                // An empty IgnoredPrefix would make Replace throw, so a marker that is not
                // expected inside a URI stands in and leaves the href as it is.
                IgnoredPrefix = "!!!INVALIDURI!!!";
            }

            if (_hrefAbsolute == null)
            {
                return false;
            }

            if (EqualsHrefExactlyOrIfTrailingSlashAdded(currentUriAbsolute))
            {
                return true;
            }

            if (Match == NavLinkMatch.Prefix
                && IsStrictlyPrefixWithSeparator(currentUriAbsolute, _hrefAbsolute.Replace(IgnoredPrefix, "")))
            {
                return true;
            }

            return false;
        }

        private bool EqualsHrefExactlyOrIfTrailingSlashAdded(string currentUriAbsolute)
        {
            if (!string.IsNullOrEmpty(IgnoredPrefix))
            {
                if (string.Equals(currentUriAbsolute, _hrefAbsolute.Replace(IgnoredPrefix ?? "!!! INVALID URI !!!", ""), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            if (string.Equals(currentUriAbsolute, _hrefAbsolute, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // Only a URI exactly one character shorter can be the href without its trailing slash.
            if (currentUriAbsolute.Length == _hrefAbsolute.Length - 1)
            {
                // Special case: highlight links to http://host/path/ even if you're
                // at http://host/path (with no trailing slash)
                //
                // This is because the router accepts an absolute URI value of "same
                // as base URI but without trailing slash" in locations where a trailing
                // slash indicates an application base path, even though we expose it
                // consistently as including the trailing slash.
                //
                // For example if you set <base href="http://host/path/" /> then you
                // put an <a href="http://host/path"> and it gets recognized as special
                // (e.g., the router treats it as external, and anchor-link scrolling 
                // doesn't intercept navigation).
                //
                // We treat it as just a special case here to avoid changing what is
                // considered "active" for existing apps.
                if (_hrefAbsolute[_hrefAbsolute.Length - 1] == '/' &&
                    _hrefAbsolute.StartsWith(currentUriAbsolute, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            // Same trailing-slash test, but against the href with IgnoredPrefix removed, whose own
            // length is the one to compare.
            var hrefWithoutPrefix = _hrefAbsolute.Replace(IgnoredPrefix ?? "!!! INVALID URI !!!", "");
            if (currentUriAbsolute.Length == hrefWithoutPrefix.Length - 1
                && _hrefAbsolute[_hrefAbsolute.Length - 1] == '/'
                && hrefWithoutPrefix.StartsWith(currentUriAbsolute, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "a");
            {
                // Attributes passed by the caller, href included, go out unchanged; class is then
                // overwritten with the computed value.
                builder.AddMultipleAttributes(1, AdditionalAttributes);
                builder.AddAttribute(2, "class", CssClass);
                builder.AddContent(3, ChildContent);
            }
            builder.CloseElement();
        }

        private string CombineWithSpace(string str1, string str2)
            => str1 == null ? str2 : $"{str1} {str2}";

        // Note: This doesn't need to cover *all* cases, since there are three layers of defense. Runtime
        // see RuntimeNavigationManager and JS interop preventDefault on anchor clicks
        // for cases not handled by this, the below checks. This exists only as more of a fast path.
        // We could remove it, but avoiding the round-trip through interop is worthwhile.
        private static bool IsStrictlyPrefixWithSeparator(string value, string prefix)
        {
            var prefixLength = prefix.Length;
            return value.Length > prefixLength
                && value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                && (
                    prefixLength == 0
                    || !char.IsLetterOrDigit(prefix[prefixLength - 1]) // Only match on word boundaries (e.g., "/abc" should NOT match prefix "/a")
                    || !char.IsLetterOrDigit(value[prefixLength]));
        }
    }
}
