/*
 * Converts between integer gain settings and linear gain multipliers for four camera models chosen
 * by camtypeflg (0 ipm, 1 20E, 2 X8M, 3 10E), each with its own formula and clamp range.
 * CalcCamGain, reached through GetCamGain, maps settings to multipliers. GetIpmGain and
 * CheckImportGain map multipliers back; the first clamps, and the second replaces out-of-range
 * channels with -1. CalcNewGain rescales an existing setting by a before/after ratio, and
 * CheckRange derives settings from a target level and three measured levels. All methods are
 * static and share no state; a camtypeflg outside 0–3 matches no branch and yields zeros or the
 * unchanged input.
 */
using System;

using RalleTro.Parameter;



namespace VisGain
{
    public  class CamGain
    {
        /// <summary>
        /// The ratio before/after, taken per channel, scales the gain before it is converted back
        /// to a setting. The after components must be nonzero, since each is a divisor.
        /// </summary>
        static public Gain CalcNewGain(Gain gain, FGain before, FGain after, int camtypeflg)
        {
            Gain ngain = new Gain();
            if (camtypeflg == 0)// ipm
            {
                // Model 0 is linear: multiplier = setting/160 + 1 (setting/240 + 1 for B).
                // Example: R=160 gives 2.0; with before 100 and after 200 that becomes 1.0, so the
                // new R is 0. Results are rounded, then clamped to 0–464 (R, G) and 0–696 (B), the
                // settings where the multiplier reaches 3.9.
                ngain.R = (int)Math.Round(((gain.R / 160.0 + 1) * before.R / after.R - 1) * 160.0, 0);
                ngain.G = (int)Math.Round(((gain.G / 160.0 + 1) * before.G / after.G - 1) * 160.0, 0);
                ngain.B = (int)Math.Round(((gain.B / 240.0 + 1) * before.B / after.B - 1) * 240.0, 0);

                if (ngain.R > 464)
                    ngain.R = 464;
                else if (ngain.R < 0)
                    ngain.R = 0;
                if (ngain.G > 464)
                    ngain.G = 464;
                else if (ngain.G < 0)
                    ngain.G = 0;
                if (ngain.B > 696)
                    ngain.B = 696;
                else if (ngain.B < 0)
                    ngain.B = 0;
            }
            else if (camtypeflg == 1)//20E
            {
                // Model 1 uses multiplier = 10^((setting−128)/416). Here the ratio multiplies the
                // exponent and Log10 undoes Pow, so the result reduces to 128 +
                // (setting−128)·before/after. For example, 300 with before 100 and after 200 gives
                // 214, which is raised to the floor of 254.
                double g = Math.Pow(10, (gain.R - 128) / 416.0 * before.R / after.R);
                ngain.R = (int)Math.Round(416.0 * Math.Log10(g) + 128.0, 0);
                if (ngain.R > 504)
                    ngain.R = 504;
                else if (ngain.R < 254)
                    ngain.R = 254;
                g = Math.Pow(10, (gain.G - 128) / 416.0 * before.G / after.G);
                ngain.G = (int)Math.Round(416.0 * Math.Log10(g) + 128.0, 0);
                if (ngain.G > 504)
                    ngain.G = 504;
                else if (ngain.G < 254)
                    ngain.G = 254;
                g = Math.Pow(10, (gain.B - 128) / 416.0 * before.B / after.B);
                ngain.B = (int)Math.Round(416.0 * Math.Log10(g) + 128.0, 0);
                if (ngain.B > 504)
                    ngain.B = 504;
                else if (ngain.B < 254)
                    ngain.B = 254;
            }
            else if (camtypeflg == 3)//10E
            {
                // Model 3 adds 0.032 dB per unit above a per-channel floor (280 R, 220 G, 310 B),
                // and the ratio scales the multiplier itself. Example: R=280 (multiplier 1) with
                // before 200 and after 100 gives 2, and 20·log10(2)/0.032 ≈ 188.1 raises R to 468.
                // Each channel is clamped to its floor plus 250.
                double g = Math.Pow(10, (gain.R - 280) * 0.032 / 20.0) * before.R / after.R;
                ngain.R = (int)Math.Round(20.0 * Math.Log10(g) / 0.032 + 280.0, 0);
                if (ngain.R > 530)
                    ngain.R = 530;
                else if (ngain.R < 280)
                    ngain.R = 280;
                g = Math.Pow(10, (gain.G - 220) * 0.032 / 20.0) * before.G / after.G;
                ngain.G = (int)Math.Round(20.0 * Math.Log10(g) / 0.032 + 220.0, 0);
                if (ngain.G > 470)
                    ngain.G = 470;
                else if (ngain.G < 220)
                    ngain.G = 220;
                g = Math.Pow(10, (gain.B - 310) * 0.032 / 20.0) * before.B / after.B;
                ngain.B = (int)Math.Round(20.0 * Math.Log10(g) / 0.032 + 310.0, 0);
                if (ngain.B > 560)
                    ngain.B = 560;
                else if (ngain.B < 310)
                    ngain.B = 310;
            }
            else if (camtypeflg == 2) //X8M
            {
                // Model 2 is piecewise. Settings below 512 use (658+d)/(658−d)/1.04, which runs
                // from about 0.96 at 0 to about 7.65 at 511. Settings from 512 up use
                // 10^((0.0354·d−0.04)/20), about 8.0 at 512 and 64 at 1023. The scaled multiplier
                // is converted back by the inverse that its own value selects, split at 8.
                double g;
                double d = gain.R;
                if (gain.R < 512)
                    g = (658.0 + d) / (658.0 - d) / 1.04 * before.R / after.R;
                else
                    g = Math.Pow(10, (0.0354 * d - 0.04) / 20.0) * before.R / after.R;

                // Below 8 the inverse is rounded; from 8 up the cast truncates it. Multipliers
                // between about 7.65 and 8 invert to settings above 511 (7.9 gives 515), and these
                // stay, because only the final 0–1023 clamp applies here.
                if (g < 8)
                    ngain.R = (int)Math.Round((g * 1.04 - 1.0) * 658.0 / (g * 1.04 + 1.0));
                else
                    ngain.R = (int)((20.0 * Math.Log10(g) + 0.04) / 0.0354);

                d = gain.G;
                if (gain.G < 512)
                    g = (658.0 + d) / (658.0 - d) / 1.04 * before.G / after.G;
                else
                    g = Math.Pow(10, (0.0354 * d - 0.04) / 20.0) * before.G / after.G;

                if (g < 8)
                    ngain.G = (int)Math.Round((g * 1.04 - 1.0) * 658.0 / (g * 1.04 + 1.0));
                else
                    ngain.G = (int)((20.0 * Math.Log10(g) + 0.04) / 0.0354);

                d = gain.B;
                if (gain.B < 512)
                    g = (658.0 + d) / (658.0 - d) / 1.04 * before.B / after.B;
                else
                    g = Math.Pow(10, (0.0354 * d - 0.04) / 20.0) * before.B / after.B;
                if (g < 8)
                    ngain.B = (int)Math.Round((g * 1.04 - 1.0) * 658.0 / (g * 1.04 + 1.0));
                else
                    ngain.B = (int)((20.0 * Math.Log10(g) + 0.04) / 0.0354);

                if (ngain.R > 1023)
                    ngain.R = 1023;
                else if (ngain.R < 0)
                    ngain.R = 0;
                if (ngain.G > 1023)
                    ngain.G = 1023;
                else if (ngain.G < 0)
                    ngain.G = 0;
                if (ngain.B > 1023)
                    ngain.B = 1023;
                else if (ngain.B < 0)
                    ngain.B = 0;
            }
            return ngain;
        }

        /// <summary>
        /// Returns each model's lowest valid setting, the same floor the other methods clamp to:
        /// 254 for model 1, the per-channel 280, 220, 310 for model 3, and zero for models 0, 2 and
        /// unknown values.
        /// </summary>
        static public Gain Init(int camtypeflg)
        {
            Gain gain = new Gain();
            if (camtypeflg == 0)// ipm
                gain = new Gain(0, 0, 0);
            else if (camtypeflg == 1)//20E
                gain = new Gain(254, 254, 254);

            else if (camtypeflg == 2)//X8M
                gain = new Gain(0, 0, 0);
            else if (camtypeflg == 3)//10E
                gain = new Gain(280, 220, 310);

            return gain;
        }


        static public Gain Init()
        {
            return new Gain(0, 0, 0);
        }

        /// <summary>
        /// col is the channel bit mask (1 R, 2 G, 4 B) passed on to CalcCamGain.
        /// </summary>
        static public DGain GetCamGain(Gain gain, int col, int camtypeflg)
        {
            return CalcCamGain(gain, col, camtypeflg);
        }

        /// <summary>
        /// Widens each float to double and delegates, so both overloads agree for equal inputs.
        /// </summary>
        static public Gain GetIpmGain(FGain fgain, int col, int camtypeflg)
        {
            DGain dgain = new DGain(fgain.R, fgain.G, fgain.B);
            return GetIpmGain(dgain, col, camtypeflg);
        }

        /// <summary>
        /// Inverse of CalcCamGain. col is a bit mask: 1 R, 2 G, 4 B. Unselected channels stay 0,
        /// except where the model's clamp lifts them to its minimum (254 for 20E; 280, 220, 310 for
        /// 10E).
        /// </summary>
        static public Gain GetIpmGain(DGain dgain, int col, int camtypeflg)
        {
            Gain gain = new Gain(0, 0, 0);
            if (camtypeflg == 0)
            {

                // Model 0 truncates toward zero instead of rounding: 1.999 gives (int)159.84,
                // which is 159.
                if ((col & 1) != 0)
                    gain.R = (int)(160.0 * (dgain.R - 1.0));

                if ((col & 2) != 0)
                    gain.G = (int)(160.0 * (dgain.G - 1.0));

                if ((col & 4) != 0)
                    gain.B = (int)(240.0 * (dgain.B - 1.0));

                if (gain.R > 464)
                    gain.R = 464;
                else if (gain.R < 0)
                    gain.R = 0;
                if (gain.G > 464)
                    gain.G = 464;
                else if (gain.G < 0)
                    gain.G = 0;
                if (gain.B > 696)
                    gain.B = 696;
                else if (gain.B < 0)
                    gain.B = 0;
            }
            else if (camtypeflg == 1)
            {
                // Model 1 inverts 10^((setting−128)/416) and truncates: 4.0 gives 416·0.602+128 ≈
                // 378.5, so 378.
                if ((col & 1) != 0)
                    gain.R = (int)(416.0 * Math.Log10(dgain.R) + 128.0);

                if ((col & 2) != 0)
                    gain.G = (int)(416.0 * Math.Log10(dgain.G) + 128.0);

                if ((col & 4) != 0)
                    gain.B = (int)(416.0 * Math.Log10(dgain.B) + 128.0);

                if (gain.R > 504)
                    gain.R = 504;
                else if (gain.R < 254)
                    gain.R = 254;
                if (gain.G > 504)
                    gain.G = 504;
                else if (gain.G < 254)
                    gain.G = 254;
                if (gain.B > 504)
                    gain.B = 504;
                else if (gain.B < 254)
                    gain.B = 254;
            }
            else if (camtypeflg == 3)
            {
                // Model 3 rounds instead of truncating: 2.0 gives 188.1 + 280, so R=468.
                if ((col & 1) != 0)
                    gain.R = (int)Math.Round(20.0 * Math.Log10(dgain.R) / 0.032 + 280.0, 0);
                if ((col & 2) != 0)
                    gain.G = (int)Math.Round(20.0 * Math.Log10(dgain.G) / 0.032 + 220.0, 0);
                if ((col & 4) != 0)
                    gain.B = (int)Math.Round(20.0 * Math.Log10(dgain.B) / 0.032 + 310.0, 0);

                if (gain.R > 530)
                    gain.R = 530;
                else if (gain.R < 280)
                    gain.R = 280;
                if (gain.G > 470)
                    gain.G = 470;
                else if (gain.G < 220)
                    gain.G = 220;
                if (gain.B > 560)
                    gain.B = 560;
                else if (gain.B < 310)
                    gain.B = 310;
            }
            else if (camtypeflg == 2)
            {
                // Model 2 picks its inverse by the multiplier. Below 8.0 the result is clamped to
                // 0–511; otherwise it is clamped to 512–1023, so each branch stays in its own half
                // of the range.
                if ((col & 1) != 0)
                {
                    if (dgain.R < 8.0)
                    {
                        gain.R = (int)((dgain.R * 1.04 - 1.0) * 658.0 / (dgain.R * 1.04 + 1.0));
 
                        if (gain.R > 511)
                            gain.R = 511;
                        else if (gain.R < 0)
                            gain.R = 0;
                    }else
                    {
                        gain.R = (int)((20.0 * Math.Log10(dgain.R) + 0.04) / 0.0354);
                        if (gain.R > 1023)
                            gain.R = 1023;
                        else if (gain.R < 512)
                            gain.R = 512;
                    }
                }
                if ((col & 2) != 0)
                {
                    if (dgain.G < 8.0)
                    {
                        gain.G = (int)((dgain.G * 1.04 - 1.0) * 658.0 / (dgain.G * 1.04 + 1.0));
                        if (gain.G > 511)
                            gain.G = 511;
                        else if (gain.G < 0)
                            gain.G = 0;
                    }
                    else
                    {
                        gain.G = (int)((20.0 * Math.Log10(dgain.G) + 0.04) / 0.0354);
                        if (gain.G > 1023)
                            gain.G = 1023;
                        else if (gain.G < 512)
                            gain.G = 512;
                    }
                }
                if ((col & 4) != 0)
                {
                    if (dgain.B < 8.0)
                    {
                        gain.B = (int)((dgain.B * 1.04 - 1.0) * 658.0 / (dgain.B * 1.04 + 1.0));
                        if (gain.B > 511)
                            gain.B = 511;
                        else if (gain.B < 0)
                            gain.B = 0;
                    }
                    else
                    {
                        gain.B = (int)((20.0 * Math.Log10(dgain.B) + 0.04) / 0.0354);
                        if (gain.B > 1023)
                            gain.B = 1023;
                        else if (gain.B < 512)
                            gain.B = 512;
                    }
                }
            }
            return gain;
        }

        /// <summary>
        /// Maps settings to multipliers only for channels set in col, clamping each to the model's
        /// min and max. Unselected channels, and every channel for an unknown camtypeflg, stay 0.0;
        /// they are not raised to min.
        /// </summary>
        private static DGain CalcCamGain(Gain g, int col, int camtypeflg)
        {
            double max;
            double min;

            DGain dg = new DGain();
            if (camtypeflg == 0)//ipm
            {
                // 3.90 is the multiplier at the top settings, 464 for R and G and 696 for B. 1 is
                // the multiplier at setting 0.
                max = 3.90;
                min = 1;
                if ((col & 1) != 0)
                {
                    dg.R = g.R / 160.0 + 1.0;
                    if (dg.R > max)
                        dg.R = max;
                    else if (dg.R < min)
                        dg.R = min;
                }
                if ((col & 2) != 0)
                {
                    dg.G = g.G / 160.0 + 1.0;
                    if (dg.G > max)
                        dg.G = max;
                    else if (dg.G < min)
                        dg.G = min;
                }
                if ((col & 4) != 0)
                {
                    dg.B = g.B / 240.0 + 1.0;
                    if (dg.B > max)
                        dg.B = max;
                    else if (dg.B < min)
                        dg.B = min;
                }
            }
            else if (camtypeflg == 1)
            {
                // Setting 254 gives 10^(126/416) ≈ 2.01, and 504 gives 10^(376/416) ≈ 8.01, which
                // the max cuts to 8.
                max = 8;
                min = 2;
                if ((col & 1) != 0)
                {
                    dg.R = Math.Pow(10, (g.R - 128) / 416.0);
                    if (dg.R > max)
                        dg.R = max;
                    else if (dg.R < min)
                        dg.R = min;
                }
                if ((col & 2) != 0)
                {
                    dg.G = Math.Pow(10, (g.G - 128) / 416.0);
                    if (dg.G > max)
                        dg.G = max;
                    else if (dg.G < min)
                        dg.G = min;
                }
                if ((col & 4) != 0)
                {
                    dg.B = Math.Pow(10, (g.B - 128) / 416.0);
                    if (dg.B > max)
                        dg.B = max;
                    else if (dg.B < min)
                        dg.B = min;
                }
            }
            else if (camtypeflg == 3)
            {
                // 250 steps of 0.032 dB make 8 dB, or 10^0.4 ≈ 2.51, so the 2.5 max trims each
                // channel's top setting slightly.
                max = 2.5;
                min = 1;
                if ((col & 1) != 0)
                {
                    dg.R = Math.Pow(10, (g.R - 280) * 0.032 / 20.0);
                    if (dg.R > max)
                        dg.R = max;
                    else if (dg.R < min)
                        dg.R = min;
                }
                if ((col & 2) != 0)
                {
                    dg.G = Math.Pow(10, (g.G - 220) * 0.032 / 20.0);
                    if (dg.G > max)
                        dg.G = max;
                    else if (dg.G < min)
                        dg.G = min;
                }
                if ((col & 4) != 0)
                {
                    dg.B = Math.Pow(10, (g.B - 310) * 0.032 / 20.0);
                    if (dg.B > max)
                        dg.B = max;
                    else if (dg.B < min)
                        dg.B = min;
                }
            }
             else  if (camtypeflg == 2)//X8M
            {
                // The min of 1 lifts the lowest settings, so setting 0 maps to 1 rather than
                // 1/1.04 ≈ 0.96. Setting 1023 reaches about 64.4, which the max cuts to 64.
                max = 64;
                min = 1;
                double d;
                if ((col & 1) != 0)
                {
                    d = g.R;
                    if (g.R < 512)
                        dg.R = (658.0 + d) / (658.0 - d) / 1.04;
                    else
                        dg.R = Math.Pow(10, (0.0354 * d - 0.04) / 20.0);
                    if (dg.R > max)
                        dg.R = max;
                    else if (dg.R < min)
                        dg.R = min;
                }
                if ((col & 2) != 0)
                {
                    d = g.G;
                    if (g.G < 512)
                        dg.G = (658.0 + d) / (658.0 - d) / 1.04;
                    else
                        dg.G = Math.Pow(10, (0.0354 * d - 0.04) / 20.0);
                    if (dg.G > max)
                        dg.G = max;
                    else if (dg.G < min)
                        dg.G = min;
                }
                if ((col & 4) != 0)
                {
                    d = g.B;
                    if (g.B < 512)
                        dg.B = (658.0 + d) / (658.0 - d) / 1.04;
                    else
                        dg.B = Math.Pow(10, (0.0354 * d - 0.04) / 20.0);
                    if (dg.B > max)
                        dg.B = max;
                    else if (dg.B < min)
                        dg.B = min;
                }
            }
             return dg;
        }


        /// <summary>
        /// Computes, for each channel, the setting whose multiplier is dTarget/lvalue[i], and
        /// returns it in d as an unrounded double. lvalue needs at least three entries, and every
        /// channel is computed because there is no col mask. A zero entry gives an infinite ratio
        /// rather than an exception, because the division is done in double. For known models the
        /// incoming d is overwritten; for others it comes back unchanged.
        /// </summary>
        static public DGain CheckRange(DGain d, double dTarget, Int32[] lvalue, int camtypeflg)
        {
            if (camtypeflg == 0)
            {
                // Example: dTarget 200 and lvalue 100 give a ratio of 2, so R and G become 160 and
                // B becomes 240. All three are clamped to 0–700.
                d.R = 160.0 * (dTarget / lvalue[0] - 1);
                d.G = 160.0 * (dTarget / lvalue[1] - 1);
                d.B = 240.0 * (dTarget / lvalue[2] - 1);

                if (d.R > 700)
                    d.R = 700;
                else if (d.R < 0)
                    d.R = 0;
                if (d.G > 700)
                    d.G = 700;
                else if (d.G < 0)
                    d.G = 0;
                if (d.B > 700)
                    d.B = 700;
                else if (d.B < 0)
                    d.B = 0;
            }
            else if (camtypeflg == 1)
            {
                // The ratio is doubled inside the log. A ratio of 1 gives 416·log10(2)+128 ≈
                // 253.2, which is raised to 254. A ratio of 4 gives about 503.7, just under the
                // 504 cap.
                d.R = 416.0 * Math.Log10(dTarget / lvalue[0] * 2.0) + 128.0;
                d.G = 416.0 * Math.Log10(dTarget / lvalue[1] * 2.0) + 128.0;
                d.B = 416.0 * Math.Log10(dTarget / lvalue[2] * 2.0) + 128.0;

                if (d.R > 504)
                    d.R = 504;
                else if (d.R < 254)
                    d.R = 254;
                if (d.G > 504)
                    d.G = 504;
                else if (d.G < 254)
                    d.G = 254;
                if (d.B > 504)
                    d.B = 504;
                else if (d.B < 254)
                    d.B = 254;
            }
            else if (camtypeflg == 3)
            {
                // Example: dTarget 200 and lvalue[0] 100 give 20·log10(2)/0.032 + 280 ≈ 468.1. A
                // ratio below 1 gives a negative log, and the result is raised to the channel
                // floor.
                d.R = 20.0 * Math.Log10(dTarget / lvalue[0]) / 0.032 + 280.0;
                d.G = 20.0 * Math.Log10(dTarget / lvalue[1]) / 0.032 + 220.0;
                d.B = 20.0 * Math.Log10(dTarget / lvalue[2]) / 0.032 + 310.0;
                
                if (d.R > 530)
                    d.R = 530;
                else if (d.R < 280)
                    d.R = 280;
                if (d.G > 470)
                    d.G = 470;
                else if (d.G < 220)
                    d.G = 220;
                if (d.B > 560)
                    d.B = 560;
                else if (d.B < 310)
                    d.B = 310;
            }
            else if (camtypeflg == 2)
            {
                // As in GetIpmGain, the ratio dTarget/r chooses the inverse at 8.0, and each
                // branch is clamped to its own half of 0–1023.
                double r = lvalue[0];
                if (dTarget / r < 8.0)
                {
                    d.R = (dTarget / r * 1.04 - 1.0) * 658.0 / (dTarget / r * 1.04 + 1.0);
                    if (d.R > 511)
                        d.R = 511;
                    else if (d.R < 0)
                        d.R = 0;
                }
                else
                {
                    d.R = (20.0 * Math.Log10(dTarget / r) + 0.04) / 0.0354;
                    if (d.R > 1023)
                        d.R = 1023;
                    else if (d.R < 512)
                        d.R = 512;
                }

                 r = lvalue[1];
                if (dTarget / r < 8.0)
                {
                    d.G = (dTarget / r * 1.04 - 1.0) * 658.0 / (dTarget / r * 1.04 + 1.0);
                    if (d.G > 511)
                        d.G = 511;
                    else if (d.G < 0)
                        d.G = 0;
                }
                else
                {
                    d.G = (20.0 * Math.Log10(dTarget / r) + 0.04) / 0.0354;
                    if (d.G > 1023)
                        d.G = 1023;
                    else if (d.G < 512)
                        d.G = 512;
                }

                r = lvalue[2];
                if (dTarget / r < 8.0)
                {
                    d.B = (dTarget / r * 1.04 - 1.0) * 658.0 / (dTarget / r * 1.04 + 1.0);
                    if (d.B > 511)
                        d.B = 511;
                    else if (d.B < 0)
                        d.B = 0;
                }
                else
                {
                    d.B = (20.0 * Math.Log10(dTarget / r) + 0.04) / 0.0354;
                    if (d.B > 1023)
                        d.B = 1023;
                    else if (d.B < 512)
                        d.B = 512;
                }
            }
            return d;
        }

        /// <summary>
        /// Converts imported multipliers to settings without clamping. A channel whose setting
        /// falls outside its model's range is replaced by -1, which lies below every valid range.
        /// An unknown camtypeflg returns all zeros.
        /// </summary>
        static public Gain CheckImportGain(DGain dg, int camtypeflg)
        {
            Gain gain = new Gain();
            if (camtypeflg == 0)
            {
                // The cast truncates toward zero, so a multiplier slightly under 1 still passes:
                // 0.995 gives −0.8, which becomes 0. A multiplier of 5.0 gives 640, so R is marked
                // -1.
                gain.R = (int)(160.0 * (dg.R - 1.0));
                gain.G = (int)(160.0 * (dg.G - 1.0));
                gain.B = (int)(240.0 * (dg.B - 1.0));

                if (gain.R > 464 || gain.R < 0)
                    gain.R = -1;
                if (gain.G > 464 || gain.G < 0)
                    gain.G = -1;
                if (gain.B > 696 || gain.B < 0)
                    gain.B = -1;
            }
            else if (camtypeflg == 1)
            {
                // Model 1 truncates, so a multiplier of exactly 2.0 gives 416·0.301+128 ≈ 253.2,
                // which becomes 253. That is below 254, so the channel is marked -1.
                gain.R = (int)(416.0 * Math.Log10(dg.R) + 128.0);
                gain.G = (int)(416.0 * Math.Log10(dg.G) + 128.0);
                gain.B = (int)(416.0 * Math.Log10(dg.B) + 128.0);

                if (gain.R > 504 || gain.R < 254)
                    gain.R = -1;
                if (gain.G > 504 || gain.G < 254)
                    gain.G = -1;
                if (gain.B > 504 || gain.B < 254)
                    gain.B = -1;
            }
            else if (camtypeflg == 3)
            {
                // Model 3 rounds, so 2.5 gives 280 + 20·0.398/0.032 ≈ 528.7. That rounds to R=529,
                // within the 530 limit.
                gain.R = (int)Math.Round(20.0 * Math.Log10(dg.R) / 0.032 + 280.0, 0);
                gain.G = (int)Math.Round(20.0 * Math.Log10(dg.G) / 0.032 + 220.0, 0);
                gain.B = (int)Math.Round(20.0 * Math.Log10(dg.B) / 0.032 + 310.0, 0);

                if (gain.R > 530 || gain.R < 280)
                    gain.R = -1;
                if (gain.G > 470 || gain.G < 220)
                    gain.G = -1;
                if (gain.B > 560 || gain.B < 310)
                    gain.B = -1;
            }
            else if (camtypeflg == 2)
            {
                // Each model-2 branch checks only its own half. A multiplier between about 7.65
                // and 8 inverts above 511 and is marked -1. A multiplier of 0.9 gives −21 and is
                // also marked -1.
                if (dg.R < 8.0)
                {
                    gain.R = (int)((dg.R * 1.04 - 1.0) * 658.0 / (dg.R * 1.04 + 1.0));
                    if (gain.R > 511 || gain.R < 0)
                        gain.R = -1;
                }
                else
                {
                    gain.R = (int)((20.0 * Math.Log10(dg.R) + 0.04) / 0.0354);
                    if (gain.R > 1023 || gain.R < 512)
                        gain.R = -1;
                }

                if (dg.G < 8.0)
                {
                    gain.G = (int)((dg.G * 1.04 - 1.0) * 658.0 / (dg.G * 1.04 + 1.0));
                    if (gain.G > 511 || gain.G < 0)
                        gain.G = -1;
                }
                else
                {
                    gain.G = (int)((20.0 * Math.Log10(dg.G) + 0.04) / 0.0354);
                    if (gain.G > 1023 || gain.G < 512)
                        gain.G = -1;
                }

                if (dg.B < 8.0)
                {
                    gain.B = (int)((dg.B * 1.04 - 1.0) * 658.0 / (dg.B * 1.04 + 1.0));
                    if (gain.B > 511 || gain.B < 0)
                        gain.B = -1;
                }
                else
                {
                    gain.B = (int)((20.0 * Math.Log10(dg.B) + 0.04) / 0.0354);
                    if (gain.B > 1023 || gain.B < 512)
                        gain.B = -1;
                }
            }
            return gain;
        }


    }
}
