/*
 * Reads a model, registers and before/after brightness from the arguments and prints the gain
 * factors, the new registers and their factors.
 */
using System;
using RalleTro.Parameter;
using VisGain;

// Usage: MODEL R,G,B BEFORE AFTER, for example: 1 254,300,500 100,90,100 90,100,80
int model = Int32.Parse(args[0]);
Gain gain = new Gain();
gain.GetValue(args[1]);
FGain before = new FGain();
before.GetValue(args[2]);
FGain after = new FGain();
after.GetValue(args[3]);

// Mask 7 selects all three channels.
Console.WriteLine(CamGain.GetCamGain(gain, 7, model));
Gain ngain = CamGain.CalcNewGain(gain, before, after, model);
Console.WriteLine(ngain);
Console.WriteLine(CamGain.GetCamGain(ngain, 7, model));
