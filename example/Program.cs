// Loads scene 0 and reads typed commands, one a line, until the input ends or the game quits.
using System;
using UnityEngine;

Play.Boot();
string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
    Play.Do(line);
