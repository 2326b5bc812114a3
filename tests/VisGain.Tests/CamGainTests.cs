using System;
using RalleTro.Parameter;
using Xunit;

namespace VisGain.Tests
{
    // Models: 0 ipm, 1 20E, 2 X8M, 3 10E; 9 stands for an unknown model.
    public class CamGainTests
    {
        static void Near(DGain expected, DGain actual)
        {
            Assert.Equal(expected.R, actual.R, 6);
            Assert.Equal(expected.G, actual.G, 6);
            Assert.Equal(expected.B, actual.B, 6);
        }

        [Theory]
        [InlineData(0, 0, 0, 0)]
        [InlineData(1, 254, 254, 254)]
        [InlineData(2, 0, 0, 0)]
        [InlineData(3, 280, 220, 310)]
        [InlineData(9, 0, 0, 0)]
        public void InitGivesEachModelsMinimum(int model, int r, int g, int b)
        {
            Assert.Equal(new Gain(r, g, b), CamGain.Init(model));
            Assert.Equal(new Gain(0, 0, 0), CamGain.Init());
        }

        [Fact]
        public void GetCamGainConvertsAndClampsEachModel()
        {
            // ipm: reg/160+1 (blue reg/240+1), within 1..3.9.
            Near(new DGain(2.0, 3.9, 1.0), CamGain.GetCamGain(new Gain(160, 500, -10), 7, 0));
            // 20E: 10^((reg-128)/416), within 2..8.
            Near(new DGain(Math.Sqrt(10), 8, 2), CamGain.GetCamGain(new Gain(336, 544, 128), 7, 1));
            // 10E: 0.032 dB steps from 280, 220, 310, within 1..2.5.
            Near(new DGain(Math.Pow(10, 0.2), 1.0, 2.5), CamGain.GetCamGain(new Gain(405, 200, 610), 7, 3));
            // X8M: rational curve below 512, dB curve from 512, within 1..64.
            Near(new DGain(3 / 1.04, 1.0, 1.0), CamGain.GetCamGain(new Gain(329, 0, 0), 7, 2));
            Near(new DGain(Math.Pow(10, (0.0354 * 512 - 0.04) / 20), 64, 1),
                CamGain.GetCamGain(new Gain(512, 1023, 0), 7, 2));
            Near(new DGain(0, 0, 0), CamGain.GetCamGain(new Gain(160, 160, 240), 7, 9));
        }

        [Fact]
        public void ColMaskSelectsChannels()
        {
            Gain gain = new Gain(160, 160, 240);
            Near(new DGain(0, 2, 0), CamGain.GetCamGain(gain, 2, 0));
            Near(new DGain(2, 0, 2), CamGain.GetCamGain(gain, 5, 0));
            Assert.Equal(new Gain(0, 160, 0), CamGain.GetIpmGain(new DGain(2, 2, 2), 2, 0));
            // Unselected 20E and 10E channels are lifted to the model's minimum.
            Assert.Equal(new Gain(504, 254, 254), CamGain.GetIpmGain(new DGain(10, 10, 10), 1, 1));
            Assert.Equal(new Gain(280, 220, 310), CamGain.GetIpmGain(new DGain(2, 2, 2), 0, 3));
        }

        [Fact]
        public void GetIpmGainConvertsFactorsToRegisters()
        {
            // ipm truncates: 1.999 gives 159; clamps to 0..464 and 0..696.
            Assert.Equal(new Gain(160, 159, 360), CamGain.GetIpmGain(new DGain(2.0, 1.999, 2.5), 7, 0));
            Assert.Equal(new Gain(464, 0, 696), CamGain.GetIpmGain(new DGain(5, 0.5, 4), 7, 0));
            Assert.Equal(new Gain(160, 80, 360), CamGain.GetIpmGain(new FGain(2f, 1.5f, 2.5f), 7, 0));
            // 20E: 416*log10(f)+128 truncated, within 254..504.
            Assert.Equal(new Gain(254, 504, 254), CamGain.GetIpmGain(new DGain(2.01, 10, 1), 7, 1));
            // 10E: rounded, within each channel's 250 steps.
            Assert.Equal(new Gain(405, 220, 310), CamGain.GetIpmGain(new DGain(Math.Pow(10, 0.2), 1, 0.5), 7, 3));
            // X8M: rational curve held to 0..511 below factor 8, dB curve held to 512..1023 from 8.
            Assert.Equal(new Gain(230, 511, 0), CamGain.GetIpmGain(new DGain(2.0, 7.99, 0.5), 7, 2));
            Assert.Equal(new Gain(512, 681, 1023), CamGain.GetIpmGain(new DGain(8, 16, 100), 7, 2));
            Assert.Equal(new Gain(0, 0, 0), CamGain.GetIpmGain(new DGain(2, 2, 2), 7, 9));
        }

        [Fact]
        public void CalcNewGainScalesTowardTheEarlierBrightness()
        {
            // The example's call: (reg-128)*before/after+128, 593 clamps to 504.
            Assert.Equal(new Gain(268, 283, 504), CamGain.CalcNewGain(new Gain(254, 300, 500),
                new FGain(100, 90, 100), new FGain(90, 100, 80), 1));
            Assert.Equal(new Gain(254, 254, 254), CamGain.CalcNewGain(new Gain(254, 254, 254),
                new FGain(50, 50, 50), new FGain(100, 100, 100), 1));
            // ipm: x2.0 to x2.5 is reg 240; clamps to 464 and 0.
            Assert.Equal(new Gain(240, 464, 0), CamGain.CalcNewGain(new Gain(160, 464, 240),
                new FGain(100, 2, 100), new FGain(80, 1, 400), 0));
            Assert.Equal(new Gain(0, 0, 696), CamGain.CalcNewGain(new Gain(0, 0, 696),
                new FGain(1, 1, 2), new FGain(1, 1, 1), 0));
            // 10E: x2 is 188 steps; clamps to 470 and 310.
            Assert.Equal(new Gain(468, 470, 310), CamGain.CalcNewGain(new Gain(280, 470, 310),
                new FGain(200, 2, 1), new FGain(100, 1, 2), 3));
            // X8M rational: reg 0 times 2.08 is x2.0, reg 231 rounded; below 0 clamps to 0; the
            // rational result is not held below 512 (x7.98 gives 517).
            Assert.Equal(new Gain(231, 0, 517), CamGain.CalcNewGain(new Gain(0, 0, 511),
                new FGain(208, 50, 1044), new FGain(100, 100, 1000), 2));
            // X8M dB curve: the ratio multiplies the factor, so x1.12 adds 27.81 steps, truncated
            // to 627; 1023 is the ceiling; 512 (x8.02) times 1.1 is 535.39, so 535.
            Assert.Equal(new Gain(627, 1023, 535), CamGain.CalcNewGain(new Gain(600, 1000, 512),
                new FGain(112, 2, 110), new FGain(100, 1, 100), 2));
            Assert.Equal(new Gain(0, 0, 0), CamGain.CalcNewGain(new Gain(160, 160, 240),
                new FGain(1, 1, 1), new FGain(1, 1, 1), 9));
        }

        [Fact]
        public void CheckRangeGivesRegistersForATarget()
        {
            DGain d = new DGain(9, 9, 9);
            // ipm: level 0 gives infinity, clamped to 700; a negative result clamps to 0.
            Near(new DGain(160, 700, 0), CamGain.CheckRange(d, 200, new[] { 100, 0, 400 }, 0));
            // 20E: 416*log10(2*target/level)+128 within 254..504; ratio 1 gives 253, so 254.
            Near(new DGain(416 * Math.Log10(4) + 128, 504, 254),
                CamGain.CheckRange(d, 100, new[] { 50, 10, 100 }, 1));
            // 10E: x2 is 188.14 steps above 280; below the offset clamps.
            Near(new DGain(20 * Math.Log10(2) / 0.032 + 280, 220, 310),
                CamGain.CheckRange(d, 200, new[] { 100, 200, 400 }, 3));
            // X8M: rational curve below ratio 8 held to 0..511, dB curve from 8 held to 1023.
            Near(new DGain(1.08 * 658 / 3.08, 20.04 / 0.0354, 1023),
                CamGain.CheckRange(d, 200, new[] { 100, 20, 1 }, 2));
            Near(new DGain(0, 511, 511), CamGain.CheckRange(d, 7.99, new[] { 100, 1, 1 }, 2));
            // An unknown model hands d back unchanged.
            Near(d, CamGain.CheckRange(d, 200, new[] { 100, 100, 100 }, 9));

            Assert.Throws<IndexOutOfRangeException>(() => CamGain.CheckRange(d, 200, new[] { 100, 100 }, 0));
        }

        [Fact]
        public void CheckImportGainMarksOutOfRangeChannels()
        {
            Assert.Equal(new Gain(160, -1, -1), CamGain.CheckImportGain(new DGain(2.0, 4.0, 0.5), 0));
            Assert.Equal(new Gain(254, -1, -1), CamGain.CheckImportGain(new DGain(2.01, 10, 1.0), 1));
            Assert.Equal(new Gain(405, 220, -1), CamGain.CheckImportGain(new DGain(Math.Pow(10, 0.2), 1.0, 0.5), 3));
            // X8M: each curve must land in its own register half.
            Assert.Equal(new Gain(230, 681, -1), CamGain.CheckImportGain(new DGain(2.0, 16, 7.99), 2));
            Assert.Equal(new Gain(-1, -1, -1), CamGain.CheckImportGain(new DGain(0.5, 100, 8), 2));
            Assert.Equal(new Gain(0, 0, 0), CamGain.CheckImportGain(new DGain(50, 50, 50), 9));
        }
    }
}
