/*
 * Starts on the menu, then runs each input line until the game quits or input ends.
 */
using System;
using UnityEngine;

Host.Start();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
    Host.Run(line);
