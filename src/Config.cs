/*
 * Holds global display settings in static fields, which the static constructor sets before first
 * use: a run flag, which starts false, fullscreen mode, a 1280 by 720 resolution and an aspect
 * ratio value.
 */
using System.Collections.Generic;

namespace TelvaTra
{
    static class Config
    {
        public static bool run;
        public static bool fullscreen;
        public static int resolutionWidth;
        public static int resolutionHeight;
        public static float aspectRatio;
        /// <summary>
        /// Each entry is a width-then-height pair; only 1280 by 720 is listed.
        /// </summary>
        public static List<int[]> allowedResolutions;

        static Config()
        {
            run = false;

            fullscreen = true;
            resolutionWidth = 1280;
            resolutionHeight = 720;
            aspectRatio = 1.0f;

            allowedResolutions = new List<int[]>();
            allowedResolutions.Add(new int[2] { 1280, 720 });
        }
    }
}
