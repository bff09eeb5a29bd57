namespace TelvaTra
{
    /// <summary>
    /// How the bloom pass looks. Draw changes the preset during a frame and restores it at the end.
    /// </summary>
    public class BloomSettings
    {
        /// <summary>Brightness from 0 to 1 above which a pixel goes into the bloom.</summary>
        public float BloomThreshold;
        /// <summary>Spread of the gaussian blur.</summary>
        public float BlurAmount;
        public float BloomIntensity;
        public float BaseIntensity;
        public float BloomSaturation;
        public float BaseSaturation;

        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings { BloomThreshold = 0.25f, BlurAmount = 4f, BloomIntensity = 1.25f, BaseIntensity = 1f, BloomSaturation = 1f, BaseSaturation = 1f },
        };
    }
}
