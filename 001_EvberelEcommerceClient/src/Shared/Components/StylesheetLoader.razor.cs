/*
 * Turns the site's saved style settings into inline style elements that override Bootstrap CSS
 * variables and utility classes. OnInitializedAsync takes a SiteStyles object out of persisted
 * component state, and BuildRenderTree reads that single field on every render; if nothing was
 * stored, the component renders nothing. For each palette entry it asks
 * ServiceHelpers.GetShadesAndTints for a generated shade list and, slot by slot, prefers a
 * non-empty saved hex from the matching shade map over the generated value. Border radius and font
 * rules follow, each emitted only when that setting is present.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Shared.Components;

public class StylesheetLoader : ComponentBase
{
    /// <summary>
    /// Stays null until OnInitializedAsync finds persisted styles; every branch of BuildRenderTree
    /// sits under the null check on this field, so a page without saved styles keeps Bootstrap's
    /// defaults.
    /// </summary>
    private SiteStyles _siteStyles;

    [Inject] private PersistentComponentState _applicationState { get; set; }


    /// <summary>
    /// Emits blocks in a fixed order: per-colour rules, then the shared dropdown and checkbox
    /// rules, then radius, then font. Later style elements win over earlier ones with equal
    /// specificity, which the primary block relies on. Sequence numbers are constant per source
    /// position, so each loop pass reuses the same numbers, as Blazor's diff expects for repeated
    /// content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (_siteStyles != null)
        {
            // The palette maps a key such as primary to a colour string; a null or empty palette
            // skips every colour rule, including the dropdown and checkbox rules further down.
            if (_siteStyles.ColorPalette is not null && _siteStyles.ColorPalette.Any())
            {
                foreach (var color in _siteStyles.ColorPalette)
                {
                    // The code reads generated indexes 1, 3, 7, 9, 10, 18 and 19, so the returned
                    // list must hold at least 20 entries or indexing fails.
                    var shades = Services.ServiceHelpers.GetShadesAndTints(color.Value);
                    // Primary and secondary read their own saved maps; any other key, dark
                    // included, reads the tertiary map. Each map must contain the keys 400 and 50,
                    // because the Dictionary indexer throws KeyNotFoundException on a missing key;
                    // an empty or null value means no saved shade.
                    Dictionary<string, string> colorShades = color.Key switch
                    {
                        "primary" => _siteStyles.PrimaryColorShades,
                        "secondary" => _siteStyles.SecondaryColorShades,
                        _ => _siteStyles.TertiaryColorShades
                    };
                    // Button variables for .btn-{key}: base, border and disabled colours use the
                    // saved 400 shade or else the raw colour, while hover and active use the saved
                    // 50 shade or else generated index 7. For example, with primary #0d6efd and an
                    // empty 400 entry, --bs-btn-bg becomes #0d6efd.
                    __builder.OpenElement(0, "style");
                    __builder.AddMarkupContent(1, "\r\n                .btn-");
                    __builder.AddContent(2, color.Key);
                    __builder.AddMarkupContent(3, " {\r\n\r\n                    --bs-btn-bg: ");
                    __builder.AddContent(4, (!string.IsNullOrEmpty(colorShades["400"])) ? colorShades["400"] : color.Value);
                    __builder.AddMarkupContent(5, ";\r\n                    --bs-btn-border-color: ");
                    __builder.AddContent(6, (!string.IsNullOrEmpty(colorShades["400"])) ? colorShades["400"] : color.Value);
                    __builder.AddMarkupContent(7, ";\r\n\r\n                    --bs-btn-hover-bg: ");
                    // Hover and active get the same value, so a pressed button matches a hovered
                    // one.
                    __builder.AddContent(8, (!string.IsNullOrEmpty(colorShades["50"])) ? colorShades["50"] : shades[7].Hex);
                    __builder.AddMarkupContent(9, ";\r\n                    --bs-btn-hover-border-color: ");
                    __builder.AddContent(10, (!string.IsNullOrEmpty(colorShades["50"])) ? colorShades["50"] : shades[7].Hex);
                    __builder.AddMarkupContent(11, ";\r\n                    --bs-btn-focus-shadow-rgb: ");
                    // The focus shadow always comes from generated index 9, never from a saved
                    // shade, and is written as bare comma-separated components because Bootstrap
                    // wraps this variable in rgba().
                    __builder.AddContent(12, shades[9].Red);
                    __builder.AddContent(13, ",");
                    __builder.AddContent(14, shades[9].Green);
                    __builder.AddContent(15, ",");
                    __builder.AddContent(16, shades[9].Blue);
                    __builder.AddMarkupContent(17, ";\r\n\r\n                    --bs-btn-active-bg: ");
                    __builder.AddContent(18, (!string.IsNullOrEmpty(colorShades["50"])) ? colorShades["50"] : shades[7].Hex);
                    __builder.AddMarkupContent(19, ";\r\n                    --bs-btn-active-border-color: ");
                    __builder.AddContent(20, (!string.IsNullOrEmpty(colorShades["50"])) ? colorShades["50"] : shades[7].Hex);
                    __builder.AddMarkupContent(21, ";\r\n                    --bs-btn-active-shadow: inset 0 3px 5px rgba(0, 0, 0, 0.125);\r\n        \r\n                    --bs-btn-disabled-bg: ");
                    __builder.AddContent(22, (!string.IsNullOrEmpty(colorShades["400"])) ? colorShades["400"] : color.Value);
                    __builder.AddMarkupContent(23, ";\r\n                    --bs-btn-disabled-border-color: ");
                    __builder.AddContent(24, (!string.IsNullOrEmpty(colorShades["400"])) ? colorShades["400"] : color.Value);
                    __builder.AddMarkupContent(25, ";\r\n                }\r\n            ");
                    __builder.CloseElement();


                    // Sets --bs-{key} to the raw colour and --bs-{key}-rgb from generated index
                    // 10, then rebinds .bg-{key} and .text-{key} to that variable with !important
                    // so they beat Bootstrap's compiled rules.
                    __builder.OpenElement(26, "style");
                    __builder.AddMarkupContent(27, "\r\n                :root {\r\n                    --bs-");
                    __builder.AddContent(28, color.Key);
                    __builder.AddContent(29, ": ");
                    __builder.AddContent(30, color.Value);
                    __builder.AddMarkupContent(31, " !important; \r\n                    --bs-");
                    __builder.AddContent(32, color.Key);
                    __builder.AddContent(33, "-rgb : ");
                    __builder.AddContent(34, shades[10].Red);
                    __builder.AddContent(35, ",");
                    __builder.AddContent(36, shades[10].Green);
                    __builder.AddContent(37, ",");
                    __builder.AddContent(38, shades[10].Blue);
                    __builder.AddMarkupContent(39, ";\r\n                }\r\n\r\n                .bg-");
                    __builder.AddContent(40, color.Key);
                    __builder.AddMarkupContent(41, " {\r\n                    background-color: var(--bs-");
                    __builder.AddContent(42, color.Key);
                    __builder.AddMarkupContent(43, ") !important;\r\n                }\r\n                .text-");
                    __builder.AddContent(44, color.Key);
                    __builder.AddMarkupContent(45, " {\r\n                    color: var(--bs-");
                    __builder.AddContent(46, color.Key);
                    __builder.AddMarkupContent(47, ") !important;\r\n                }\r\n\r\n            ");
                    __builder.CloseElement();


                    // "dark" also gets a .btn-evberel-dark variant built only from generated
                    // shades, because saved shade maps are not consulted for it.
                    if (color.Key == ("dark"))
                    {
                        // The evberel-dark rgb variable reuses index 10, so it matches the
                        // --bs-dark-rgb value written in the block just above.
                        __builder.OpenElement(48, "style");
                        __builder.AddMarkupContent(49, "\r\n                    :root {\r\n                        --bs-evberel-dark-rgb: ");
                        __builder.AddContent(50, shades[10].Red);
                        __builder.AddContent(51, ",");
                        __builder.AddContent(52, shades[10].Green);
                        __builder.AddContent(53, ",");
                        __builder.AddContent(54, shades[10].Blue);
                        __builder.AddMarkupContent(55, ";\r\n                    }\r\n\r\n                    .btn-evberel-");
                        __builder.AddContent(56, color.Key);
                        __builder.AddMarkupContent(57, " {\r\n\r\n                        --bs-btn-bg: ");
                        __builder.AddContent(58, color.Value);
                        __builder.AddMarkupContent(59, ";\r\n                        --bs-btn-border-color: ");
                        __builder.AddContent(60, color.Value);
                        __builder.AddMarkupContent(61, ";\r\n\r\n                        --bs-btn-hover-bg: ");
                        __builder.AddContent(62, shades[7].Hex);
                        __builder.AddMarkupContent(63, ";\r\n                        --bs-btn-hover-border-color: ");
                        __builder.AddContent(64, shades[7].Hex);
                        __builder.AddMarkupContent(65, ";\r\n                        --bs-btn-focus-shadow-rgb: ");
                        __builder.AddContent(66, shades[9].Red);
                        __builder.AddContent(67, ",");
                        __builder.AddContent(68, shades[9].Green);
                        __builder.AddContent(69, ",");
                        __builder.AddContent(70, shades[9].Blue);
                        __builder.AddMarkupContent(71, ";\r\n\r\n                        --bs-btn-active-bg: ");
                        __builder.AddContent(72, shades[7].Hex);
                        __builder.AddMarkupContent(73, ";\r\n                        --bs-btn-active-border-color: ");
                        __builder.AddContent(74, shades[7].Hex);
                        __builder.AddMarkupContent(75, ";\r\n                        --bs-btn-active-shadow: inset 0 3px 5px rgba(0, 0, 0, 0.125);\r\n        \r\n                        --bs-btn-disabled-bg: ");
                        __builder.AddContent(76, color.Value);
                        __builder.AddMarkupContent(77, ";\r\n                        --bs-btn-disabled-border-color: ");
                        __builder.AddContent(78, color.Value);
                        __builder.AddMarkupContent(79, ";\r\n                    }\r\n                ");
                        __builder.CloseElement();
                    }


                    // Emits the named --evberel-{key}-N variables with the same fallback rule each
                    // time: the saved shade if non-empty, otherwise a generated one. For example,
                    // 800 falls back to index 1, 200 to 3, 50 to 18 and 20 to 19, while 400 falls
                    // back to the raw colour. The final --bs-primary overrides the earlier :root
                    // value when a 400 shade is saved.
                    if (color.Key == ("primary"))
                    {
                        __builder.OpenElement(80, "style");
                        __builder.AddMarkupContent(81, "\r\n                    :root {\r\n                        --evberel-primary-800: ");
                        __builder.AddContent(82, (string.IsNullOrEmpty(_siteStyles.PrimaryColorShades["800"])) ? shades[1].Hex : _siteStyles.PrimaryColorShades["800"]);
                        __builder.AddMarkupContent(83, ";\r\n                        --evberel-primary-400: ");
                        __builder.AddContent(84, (string.IsNullOrEmpty(_siteStyles.PrimaryColorShades["400"])) ? color.Value : _siteStyles.PrimaryColorShades["400"]);
                        __builder.AddMarkupContent(85, ";\r\n                        --evberel-primary-200: ");
                        __builder.AddContent(86, (string.IsNullOrEmpty(_siteStyles.PrimaryColorShades["200"])) ? shades[3].Hex : _siteStyles.PrimaryColorShades["200"]);
                        __builder.AddMarkupContent(87, "; \r\n                        --evberel-primary-50: ");
                        __builder.AddContent(88, (string.IsNullOrEmpty(_siteStyles.PrimaryColorShades["50"])) ? shades[18].Hex : _siteStyles.PrimaryColorShades["50"]);
                        __builder.AddMarkupContent(89, "; \r\n                        --evberel-primary-20: ");
                        __builder.AddContent(90, (string.IsNullOrEmpty(_siteStyles.PrimaryColorShades["20"])) ? shades[19].Hex : _siteStyles.PrimaryColorShades["20"]);
                        __builder.AddMarkupContent(91, "; \r\n                        --evberel-primary-contrast: ");
                        // The contrast colour always comes from generated index 7, even when saved
                        // shades exist.
                        __builder.AddContent(92, shades[7].Constrast);
                        __builder.AddMarkupContent(93, ";\r\n                        --bs-primary: ");
                        __builder.AddContent(94, (string.IsNullOrEmpty(colorShades["400"])) ? color.Value : colorShades["400"]);
                        __builder.AddMarkupContent(95, " !important;\r\n                    }\r\n                ");
                        __builder.CloseElement();
                    }

                    // Same layout as the primary block; here colorShades and SecondaryColorShades
                    // are the same dictionary, so the two 400 checks always agree.
                    if (color.Key == ("secondary"))
                    {
                        __builder.OpenElement(96, "style");
                        __builder.AddMarkupContent(97, "\r\n                    :root {\r\n                        --evberel-secondary-800: ");
                        __builder.AddContent(98, (string.IsNullOrEmpty(_siteStyles.SecondaryColorShades["800"])) ? shades[1].Hex : _siteStyles.SecondaryColorShades["800"]);
                        __builder.AddMarkupContent(99, ";\r\n                        --evberel-secondary-400: ");
                        __builder.AddContent(100, (string.IsNullOrEmpty(_siteStyles.SecondaryColorShades["400"])) ? color.Value : _siteStyles.SecondaryColorShades["400"]);
                        __builder.AddMarkupContent(101, ";\r\n                        --evberel-secondary-200: ");
                        __builder.AddContent(102, (string.IsNullOrEmpty(_siteStyles.SecondaryColorShades["200"])) ? shades[3].Hex : _siteStyles.SecondaryColorShades["200"]);
                        __builder.AddMarkupContent(103, "; \r\n                        --evberel-secondary-50: ");
                        __builder.AddContent(104, (string.IsNullOrEmpty(_siteStyles.SecondaryColorShades["50"])) ? shades[18].Hex : _siteStyles.SecondaryColorShades["50"]);
                        __builder.AddMarkupContent(105, "; \r\n                        --evberel-secondary-20: ");
                        __builder.AddContent(106, (string.IsNullOrEmpty(_siteStyles.SecondaryColorShades["20"])) ? shades[19].Hex : _siteStyles.SecondaryColorShades["20"]);
                        __builder.AddMarkupContent(107, "; \r\n                        --evberel-secondary-contrast: ");
                        __builder.AddContent(108, shades[7].Constrast);
                        __builder.AddMarkupContent(109, ";\r\n                        --bs-secondary: ");
                        __builder.AddContent(110, (string.IsNullOrEmpty(colorShades["400"])) ? color.Value : colorShades["400"]);
                        __builder.AddMarkupContent(111, " !important;\r\n                    }\r\n                ");
                        __builder.CloseElement();
                    }
                    // Tertiary reaches the switch's default branch, so colorShades is again
                    // TertiaryColorShades and the closing --bs-tertiary follows the same 400 rule.
                    if (color.Key == ("tertiary"))
                    {
                        __builder.OpenElement(112, "style");
                        __builder.AddMarkupContent(113, "\r\n                    :root {\r\n                        --evberel-tertiary-800: ");
                        __builder.AddContent(114, (string.IsNullOrEmpty(_siteStyles.TertiaryColorShades["800"])) ? shades[1].Hex : _siteStyles.TertiaryColorShades["800"]);
                        __builder.AddMarkupContent(115, ";\r\n                        --evberel-tertiary-400: ");
                        __builder.AddContent(116, (string.IsNullOrEmpty(_siteStyles.TertiaryColorShades["400"])) ? color.Value : _siteStyles.TertiaryColorShades["400"]);
                        __builder.AddMarkupContent(117, ";\r\n                        --evberel-tertiary-200: ");
                        __builder.AddContent(118, (string.IsNullOrEmpty(_siteStyles.TertiaryColorShades["200"])) ? shades[3].Hex : _siteStyles.TertiaryColorShades["200"]);
                        __builder.AddMarkupContent(119, "; \r\n                        --evberel-tertiary-50: ");
                        __builder.AddContent(120, (string.IsNullOrEmpty(_siteStyles.TertiaryColorShades["50"])) ? shades[18].Hex : _siteStyles.TertiaryColorShades["50"]);
                        __builder.AddMarkupContent(121, "; \r\n                        --evberel-tertiary-20: ");
                        __builder.AddContent(122, (string.IsNullOrEmpty(_siteStyles.TertiaryColorShades["20"])) ? shades[19].Hex : _siteStyles.TertiaryColorShades["20"]);
                        __builder.AddMarkupContent(123, "; \r\n                        --evberel-tertiary-contrast: ");
                        __builder.AddContent(124, shades[7].Constrast);
                        __builder.AddMarkupContent(125, ";\r\n                        --bs-tertiary: ");
                        __builder.AddContent(126, (string.IsNullOrEmpty(colorShades["400"])) ? color.Value : colorShades["400"]);
                        __builder.AddMarkupContent(127, " !important;\r\n                    }\r\n                ");
                        __builder.CloseElement();
                    }
                }
                // Runs once after the loop, so these rules appear a single time however many
                // colours exist. The dropdown rule always points at --bs-primary, even with no
                // primary entry, in which case Bootstrap's own primary applies. The checkbox rule
                // needs only the presence of a secondary key; its value is not read.
                if (_siteStyles.ColorPalette is not null && _siteStyles.ColorPalette.Any())
                {
                    bool hasSecondaryColor = _siteStyles.ColorPalette.TryGetValue("secondary", out string SecondaryColor);
                    __builder.AddMarkupContent(128, "<style>\r\n                .dropdown-menu {\r\n                    --bs-dropdown-link-active-bg: var(--bs-primary) !important;\r\n                }\r\n            </style>");
                    if (hasSecondaryColor)
                    {
                        __builder.AddMarkupContent(129, "<style>\r\n                    .form-check-input:checked {\r\n                        background-color: var(--bs-secondary) !important;\r\n                        border-color: var(--bs-secondary) !important;\r\n                    }\r\n                </style>");
                    }
                }
            }
            // BorderRadius is a nullable number written with a px suffix, so 12 yields
            // --bs-border-radius: 12px. The 8px inside each var() is only a fallback for an
            // undefined variable and is not the applied radius here.
            if (_siteStyles.BorderRadius != null)
            {
                if (_siteStyles.BorderRadius != null)
                {
                    __builder.OpenElement(130, "style");
                    __builder.AddMarkupContent(131, "\r\n            :root {\r\n                --bs-border-radius: ");
                    __builder.AddContent(132, _siteStyles.BorderRadius.Value);
                    __builder.AddMarkupContent(133, "px;\r\n            } \r\n            .btn{\r\n                --bs-btn-border-radius: var(--bs-border-radius, 8px);\r\n            }\r\n            .form-control {\r\n                border-radius: var(--bs-border-radius, 8px);\r\n            }\r\n\r\n            .form-select {\r\n                border-radius: var(--bs-border-radius, 8px);\r\n            }\r\n\r\n            .rounded-pill {\r\n                border-radius: var(--bs-border-radius, 8px) !important;\r\n            }\r\n        ");
                    __builder.CloseElement();
                    __builder.OpenElement(134, "style");
                    // Mirrors the radius into the site's own variables, so that components styled
                    // with --evberel-* follow the same rounding.
                    __builder.AddMarkupContent(135, "\r\n            :root {\r\n                --evberel-border-radius: ");
                    __builder.AddContent(136, _siteStyles.BorderRadius.Value);
                    __builder.AddMarkupContent(137, "px;\r\n                --evberel-radio-card-option-border-radius: ");
                    __builder.AddContent(138, _siteStyles.BorderRadius.Value);
                    __builder.AddMarkupContent(139, "px;\r\n            }\r\n        ");
                    __builder.CloseElement();
                }
            }
            // Null, empty or whitespace-only fonts are skipped. The string goes unchanged into
            // both the Bootstrap and the site font variable, so it must already be a valid CSS
            // font-family value, for example a quoted name followed by a generic family.
            if (!string.IsNullOrWhiteSpace(_siteStyles.Font))
            {
                __builder.OpenElement(140, "style");
                __builder.AddMarkupContent(141, "\r\n            :root {\r\n                --bs-body-font-family: ");
                __builder.AddContent(142, _siteStyles.Font);
                __builder.AddMarkupContent(143, ";\r\n            }\r\n        ");
                __builder.CloseElement();


                __builder.OpenElement(144, "style");
                __builder.AddMarkupContent(145, "\r\n            :root {\r\n                --evberel-font-family: ");
                __builder.AddContent(146, _siteStyles.Font);
                __builder.AddMarkupContent(147, ";\r\n            }\r\n        ");
                __builder.CloseElement();
            }
        }
    }

    /// <summary>
    /// Runs before the first render. The entry is looked up under the key SiteStyles; when it is
    /// absent, _siteStyles stays null and BuildRenderTree outputs nothing. Nothing later reloads
    /// the styles.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (_applicationState.TryTakeFromJson<SiteStyles>(nameof(SiteStyles), out var siteStyles))
        {
            _siteStyles = siteStyles;
        }
        await base.OnInitializedAsync();
    }
}
