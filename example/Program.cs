// The host's part: starts the local clock server, builds and registers the game's scenes, loads
// scene 0 and runs the player loop on the device commands read from standard input.
using System;
using UnityEngine;

using (var clock = new ClockServer())
{
    Scenes.Register(clock.Url);
    Host.Load(0);
    string line;
    while ((line = Console.ReadLine()) != null && Device.Execute(line)) { }
    if (line == null) Device.Execute("quit");
}
