/*
 * Exercises the three channel triples (Gain with ints, DGain and FGain with fractions) through
 * their comma-separated text form, their fallback for bad fields, conversion to and from Color,
 * and per-channel arithmetic. Several tests re-check an operand after a call to show that methods
 * returning a new triple leave it unchanged.
 */
using System;
using System.Drawing;
using RalleTro.Parameter;
using Xunit;

namespace VisGain.Tests
{
    public class GainTests
    {
        [Fact]
        public void TriplesWriteAndReadTheirTextForm()
        {
            Assert.Equal("1,-2,300", new Gain(1, -2, 300).ToString());
            // The double is written with fewer digits, so 0.123456789 comes out as 0.12345679.
            Assert.Equal("2.5,1,0.12345679", new DGain(2.5, 1, 0.123456789).ToString());
            Assert.Equal("100,90.5,0", new FGain(100f, 90.5f, 0f).ToString());

            Gain gain = new Gain();
            gain.GetValue("254,300,500");
            Assert.Equal(new Gain(254, 300, 500), gain);
            DGain dgain = new DGain();
            dgain.GetValue("2.5,1,0.125");
            Assert.Equal(new DGain(2.5, 1, 0.125), dgain);
            FGain fgain = new FGain();
            fgain.GetValue("100,90.5,0");
            Assert.Equal(new FGain(100f, 90.5f, 0f), fgain);
        }

        [Fact]
        public void MissingOrBadFieldsBecome255AndNullThrows()
        {
            Gain gain = new Gain();
            // A field that is missing or will not parse becomes 255, as does the absent third one
            // here.
            gain.GetValue("10,x");
            Assert.Equal(new Gain(10, 255, 255), gain);
            DGain dgain = new DGain();
            dgain.GetValue("y,z,1.5");
            Assert.Equal(new DGain(255, 255, 1.5), dgain);
            FGain fgain = new FGain();
            fgain.GetValue("0.5,,z");
            Assert.Equal(new FGain(0.5f, 255f, 255f), fgain);

            // A null string fails with NullReferenceException, not an argument exception.
            Assert.Throws<NullReferenceException>(() => gain.GetValue(null));
        }

        [Fact]
        public void ParseClampsInPlaceAndReadsAColor()
        {
            Gain gain = new Gain(300, -5, 128);
            // Parse clamps the triple itself to 0..255 and returns those values as a Color.
            Color color = gain.Parse();
            Assert.Equal((255, 0, 128), (color.R, color.G, color.B));
            Assert.Equal(new Gain(255, 0, 128), gain);

            gain.Parse(Color.FromArgb(1, 2, 3));
            Assert.Equal(new Gain(1, 2, 3), gain);
        }

        [Fact]
        public void ArithmeticWorksPerChannelAndLeavesOperandsAlone()
        {
            Gain gain = new Gain(200, 100, 0);
            Assert.Equal(new Gain(300, 101, 2), gain.Add(new Gain(100, 1, 2)));
            Assert.Equal(new Gain(200, 100, 0), gain);
            Assert.Equal(new DGain(2, 3, 5), new DGain(1.5, 2, 3).Add(new DGain(0.5, 1, 2)));

            FGain fgain = new FGain(200f, 50f, 80f);
            FGain other = new FGain(50f, 100f, 20f);
            Assert.Equal(new FGain(250f, 150f, 100f), fgain.Add(other));
            Assert.Equal(new FGain(150f, -50f, 60f), fgain.Sub(other));
            // Ratio gives other over this in percent: 50/200*100 is 25, 100/50*100 is 200.
            Assert.Equal(new FGain(25f, 200f, 25f), fgain.Ratio(other));
            Assert.Equal(new FGain(200f, 50f, 80f), fgain);

            // A zero channel in the base gives infinity, or NaN for 0/0.
            FGain ratio = new FGain(0f, 0f, 1f).Ratio(new FGain(5f, 0f, 1f));
            Assert.True(float.IsPositiveInfinity(ratio.R));
            Assert.True(float.IsNaN(ratio.G));
        }
    }
}
