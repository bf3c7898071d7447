/*
 * Renders a NavLink whose Href gets a callbackUri query parameter. The parameter holds
 * CallBackUri, or the current page URI when CallBackUri is null, and the value is URL-encoded.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using System.Text.RegularExpressions;
using System.Text.Encodings.Web;

namespace com.evrivo.lib.BlazorComponents.Components.Buttons
{
    public partial class NavLinkWithCallback : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Href { get; set; }

        [Parameter]
        public string CallBackUri { get; set; }

        [Parameter]
        public string Title { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        private string UpdatedHref()
        {
            if (string.IsNullOrWhiteSpace(Href))
            {
                // A missing or blank Href gives the NavLink a null href.
                return null;
            }

            var Result = Href;

            // Removes any existing callbackUri parameter, matched case-insensitively, and keeps
            // the separator in front of it. For example, "/login?callbackUri=x&a=1" becomes
            // "/login?a=1".
            Result = Regex.Replace(Result, @"([?&]+)[cC][Aa][Ll][Ll][Bb][Aa][Cc][Kk][Uu][Rr][Ii]=[^&]*&?", "$1");
            // Adds a separator only when one is missing. "/login" becomes "/login?", "/login?a=1"
            // becomes "/login?a=1&", and "/login?" is left as it is.
            if (!Result.EndsWith("?") && !Result.EndsWith("&"))
            {
                if (Result.Contains("?"))
                {
                    Result += "&";
                }
                else
                {
                    Result += "?";
                }
            }

            Result += "callbackUri=" + UrlEncoder.Default.Encode(CallBackUri ?? NavigationManager.Uri);
            return Result;
        }
    }
    public partial class NavLinkWithCallback
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<NavLink>(0);
            __builder.AddComponentParameter(1, "Href", UpdatedHref());
            __builder.AddComponentParameter(5, "title", this.Title); __builder.AddAttribute(6, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(7, this.ChildContent);
            }));
            __builder.CloseComponent();
        }
    }

}
