/*
 * Static helpers that build URL slugs and product links and derive a 20-step colour palette with a
 * readable text colour for each step.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Bootstrap;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Evberel.Ecommerce.Client.Services
{
    public static class ServiceHelpers
    {
        public static string Slugify(string value)
        {
            // Null input gives an empty slug.
            if (value is null)
                return "";

            // Only a-z, digits, whitespace and hyphens survive, so accented letters are dropped
            // too; e.g. "Hello, World!  Foo" becomes "hello world  foo".
            var friendlyTag =
                // convert to lower case
                Regex.Replace(value.ToLower(),
                    // remove characters (punctuation) that are not word or space
                    @"[^a-z0-9\s-]", "");
            // collapse runs of whitespace into a single space
            friendlyTag = Regex.Replace(friendlyTag,
                @"\s+", " ").Trim();
            // After collapsing only single spaces remain, so "hello world foo" becomes
            // "hello-world-foo"; existing hyphens are kept, so "a - b" gives "a---b".
            friendlyTag = Regex.Replace(friendlyTag,
                @"\s",
                "-"); // spaces become hyphens

            return friendlyTag;
        }

        public static string GetShopProductOverviewUrl(int id, string slug)
        {
            return !string.IsNullOrEmpty(slug) ? $"/shop/product/{id}/{slug}" : $"/shop/product/{id}";
        }

      public static List<ColorHexRgb> GetShadesAndTints(string hexColor)
      {
        if (hexColor.StartsWith("#"))
            hexColor = hexColor.Remove(0, 1);

        var paletteList = new List<ColorHexRgb>();
        // Parses the hex as an integer with alpha 0; a three-digit "F80" is read as 0xF80, giving
        // R=0, G=0x0F, B=0x80.
        var color = Color.FromArgb(Convert.ToInt32(hexColor, 16));

        for (var loop = 1; loop < 21; loop++)
        {
          // Multipliers run from 0.3 to 6.0 in 0.3 steps; e.g. R=100 gives 30 at step 1 and is
          // clamped to 255 from step 9 (270).
          var shade = loop * 0.30;
          var red = (int)Math.Min((color.R * shade), 255);
          var green = (int)Math.Min((color.G * shade), 255);
          var blue = (int)Math.Min((color.B * shade), 255);

          paletteList.Add(new ColorHexRgb()
          {
            Red = red,
            Green = green,
            Blue = blue,
            Hex = $"#{red:X2}{green:X2}{blue:X2}",
            Constrast = CalculateContrast(Color.FromArgb(red, green, blue))
          });
        }

        return paletteList;
      }

      static string CalculateContrast(System.Drawing.Color c)
      {
          // Weighted brightness: white gives 255, so black text; pure red gives about 76, so white
          // text.
          var l = c.R * 0.299 + c.G * 0.587 + c.B * 0.114;
          return l > 186 ? "#000000" : "#ffffff";
      }
    }
}
