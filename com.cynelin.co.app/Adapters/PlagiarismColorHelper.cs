/*
 * Maps a plagiarism percentage to a color by linear interpolation in HSV: the three values passed
 * to HSVToColor are hue, saturation and value, whatever their R, G, B names. Below 50 the hue
 * falls from 154.8 toward 45.1; at 50 it is about 22.6, falling toward 0 at 100. A null percentage
 * gives black.
 */
using Android.Graphics;

namespace com.cynelin.co.app.Adapters
{
    public static class PlagiarismColorHelper
    {
        public static Color GetBlendedColor(int? percentage)
        {
            if (!percentage.HasValue)
                return Color.Black;

            double coefR, coefG, coefB;
            float toneR, toneG, toneB;


            float redLowStart = 0.001f;
            float redHighStart = 45.1f;
            float redHighEnd = 154.8f;

            float greenLowStart = 0.8056f;
            float greenHighStart = 0.9922f;
            float greenHighEnd = 0.8674f;

            float blueLowStart = 0.8471f;
            float blueHighStart = 0.999f;
            float blueHighEnd = 0.7098f;

            // Example at 25: hue 154.8 - 2*1.097*25 = 99.95, saturation 0.8674 + 0.0624 = 0.9298,
            // value 0.7098 + 0.1446 = 0.8544.
            if (percentage < 50)
            {
                coefR = (redHighEnd - redHighStart) / 100d;
                toneR = (float)(2 * (coefR * (double)percentage));

                coefG = (greenHighEnd - greenHighStart) / 100d;
                toneG = (float)(2 * (coefG * (double)percentage));

                coefB = (blueHighEnd - blueHighStart) / 100d;
                toneB = (float)(2 * (coefB * (double)percentage));

                return Color.HSVToColor(new float[] { (redHighEnd - toneR), (greenHighEnd - toneG), (blueHighEnd - toneB) });
            }

            coefR = (redHighStart - redLowStart) / 100d;
            toneR = (float)(coefR * percentage);

            coefG = (greenHighStart - greenLowStart) / 100d;
            toneG = (float)(coefG * percentage);

            coefB = (blueHighStart - blueLowStart) / 100d;
            toneB = (float)(coefB * percentage);

            return Color.HSVToColor(new float[] { (redHighStart - toneR), (greenHighStart - toneG), (blueHighStart - toneB) });
        }
    }
}
