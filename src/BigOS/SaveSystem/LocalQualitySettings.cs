namespace BigOS.SaveSystem
{
    using System;

    public static class LocalQualitySettings
    {
        /// <summary>
        /// Maps a slider value from 0 to 1 onto the quality levels 0 to 3.
        /// </summary>
        public static int ConvertFloatQualityToIntQuality(float quality)
        {
            return (int)Math.Round(quality * 3);
        }
    }
}
