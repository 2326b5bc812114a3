/*
 * Holds red, green and blue values as int (Gain), double (DGain) and float (FGain) triples that
 * round-trip through comma-separated text: ToString writes "R,G,B" and GetValue reads it back,
 * putting 255 into any field that fails to parse. Gain also converts to and from
 * System.Drawing.Color, clamping to 0–255 on the way out. Add, and on FGain also Sub and Ratio,
 * build new triples channel by channel and leave the receiver unchanged.
 */
using System;
using System.Drawing;

namespace RalleTro.Parameter
{
    public struct Gain
    {
        public int R;
        public int G;
        public int B;

        public Gain(int r, int g, int b)
        {
            R = r;
            G = g;
            B = b;
        }

        public override String ToString()
        {
            return R + "," + G + "," + B;
        }

        /// <summary>
        /// Parses "R,G,B" in place. Each field has its own try, so a bad or missing field falls
        /// back to 255 without touching the others: "10,x" gives (10,255,255). str must not be
        /// null, because Split runs outside the try blocks.
        /// </summary>
        public void GetValue(String str)
        {
            String[] fields = str.Split(',');

            try
            {

                R = Int32.Parse(fields[0]);
            }
            catch
            {
                R = 255;
            }
            try
            {
                G = Int32.Parse(fields[1]);
            }
            catch
            {
                G = 255;
            }
            try
            {
                B = Int32.Parse(fields[2]);
            }
            catch
            {
                B = 255;
            }
        }

        /// <summary>
        /// Clamps each channel to 0–255 and writes the clamped values back into this struct before
        /// building the opaque Color. So (300,-5,128) both returns and leaves behind (255,0,128).
        /// </summary>
        public Color Parse()
        {
            if (R > 255) R = 255;
            if (G > 255) G = 255;
            if (B > 255) B = 255;

            if (R < 0) R = 0;
            if (G < 0) G = 0;
            if (B < 0) B = 0;

            return Color.FromArgb(R, G, B);
        }

        public void Parse(Color color)
        {
            R = color.R;
            G = color.G;
            B = color.B;
        }

        /// <summary>
        /// Works on a copy, so the receiver is unchanged. Sums are not clamped: (200,10,0) plus
        /// (100,5,0) gives (300,15,0) until Parse clamps it.
        /// </summary>
        public Gain Add(Gain gain)
        {
            Gain ngain = new Gain(this.R, this.G, this.B);

            ngain.R = ngain.R + gain.R;
            ngain.G = ngain.G + gain.G;
            ngain.B = ngain.B + gain.B;

            return ngain;
        }
    }


    public struct DGain
    {
        public double R;
        public double G;
        public double B;

        public DGain(Double r, Double g, Double b)
        {
            R = r;
            G = g;
            B = b;
        }

        /// <summary>
        /// Uses the same per-field fallback to 255 as Gain.GetValue. An empty field fails too, so
        /// "1.5,,2" gives (1.5,255,2).
        /// </summary>
        public void GetValue(String str)
        {
            String[] fields = str.Split(',');

            try
            {

                R = Double.Parse(fields[0]);
            }
            catch
            {
                R = 255;
            }
            try
            {
                G = Double.Parse(fields[1]);
            }
            catch
            {
                G = 255;
            }
            try
            {
                B = Double.Parse(fields[2]);
            }
            catch
            {
                B = 255;
            }
        }

        public override String ToString()
        {
            // Writes up to eight decimal places with trailing zeros dropped, so 2.0 prints as "2"
            // and 1.25 as "1.25". GetValue reads this form back.
            String f = "0.########";
            return R.ToString(f) + "," + G.ToString(f) + "," + B.ToString(f);
        }

        public DGain Add(DGain dgain)
        {
            DGain ndgain = new DGain(this.R, this.G, this.B);

            ndgain.R = ndgain.R + dgain.R;
            ndgain.B = ndgain.B + dgain.B;
            ndgain.G = ndgain.G + dgain.G;

            return ndgain;
        }
    }

    public struct FGain
    {
        public float R;
        public float G;
        public float B;

        public FGain(float r, float g, float b)
        {
            R = r;
            G = g;
            B = b;
        }

        public void GetValue(String str)
        {
            String[] fields = str.Split(',');

            try
            {

                R = Single.Parse(fields[0]);
            }
            catch
            {
                R = 255;
            }
            try
            {
                G = Single.Parse(fields[1]);
            }
            catch
            {
                G = 255;
            }
            try
            {
                B = Single.Parse(fields[2]);
            }
            catch
            {
                B = 255;
            }
        }

        public FGain Add(FGain fg)
        {
            FGain nfg = new FGain(this.R, this.G, this.B);
            nfg.R = this.R + fg.R;
            nfg.G = this.G + fg.G;
            nfg.B = this.B + fg.B;
            return nfg;
        }

        public FGain Sub(FGain fg)
        {
            FGain nfg = new FGain(this.R, this.G, this.B);
            nfg.R = this.R - fg.R;
            nfg.G = this.G - fg.G;
            nfg.B = this.B - fg.B;
            return nfg;
        }

        public FGain Ratio(FGain fg)
        {
            FGain nfg = new FGain(this.R, this.G, this.B);
            // Gives fg as a percentage of this, per channel: this.R=200 and fg.R=50 give 25. Float
            // division by a zero channel in this yields infinity or NaN, not an exception.
            nfg.R = fg.R / this.R *100;
            nfg.G = fg.G / this.G *100;
            nfg.B = fg.B / this.B *100;
            return nfg;
        }

        public override String ToString()
        {
            String f = "0.########";
            return R.ToString(f) + "," + G.ToString(f) + "," + B.ToString(f);
        }

    }
}
