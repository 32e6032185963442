using System;
using UnityEngine;

// tap X Y | drag X1 Y1 X2 Y2 | fingers N | wait S | quit  (game pixels, seconds)
Host.Start(1280, 720);
Console.WriteLine(Host.State());
string line;
while (!Application.isQuitting && (line = Console.ReadLine()) != null)
{
	string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0)
		continue;
	Func<int, int> n = i => int.Parse(w[i]);
	switch (w[0])
	{
		case "tap": Host.Tap(n(1), n(2)); break;
		case "drag": Host.Drag(n(1), n(2), n(3), n(4)); break;
		case "fingers": Host.Fingers(n(1)); break;
		case "wait": Host.Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
		case "quit": return;
		default: Console.WriteLine("? " + line); continue;
	}
	Console.WriteLine("> " + line + " | " + Host.State());
}
