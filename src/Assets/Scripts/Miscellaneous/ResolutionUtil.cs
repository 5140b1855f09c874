/*
 * Converts a resolution to the "widthxheight" form and back, with the refresh rate left out of the
 * string.
 */
using UnityEngine;

namespace Utils
{
    public static class ResolutionUtil
    {
        public static string ResolutionToString(Resolution resolution)
        {
            return resolution.width + "x" + resolution.height;
        }

        public static Resolution ResolutionFromString(string value)
        {
            // "800x600" parses to 800 by 600. Empty text, "800x600x2", non-numbers or values of
            // zero or below fall back to the current screen resolution.
            var parts = string.IsNullOrEmpty(value) ? new string[0] : value.Split('x');

            if (parts.Length == 2 && int.TryParse(parts[0], out var width) && int.TryParse(parts[1], out var height)
                && width > 0 && height > 0)
            {
                return new Resolution { width = width, height = height };
            }

            return Screen.currentResolution;
        }
    }
}
