// The start: `dotnet run --project example -- LEVEL` builds the scene, starts that level, then reads
// one command a line and prints the game's state after each.
using System;

Scene scene = new Scene(int.Parse(args[0]));
Console.WriteLine(scene.Status());
for (string line; (line = Console.ReadLine()) != null;)
	Console.WriteLine(scene.Run(line));
