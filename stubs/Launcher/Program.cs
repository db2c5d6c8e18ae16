// Stand-in for Android's launcher: starts MainActivity as a tap on the app's icon does, then prints
// the screen that shows. The device's storage is the folder given (else HOME): the app's personal
// folder is its Documents folder, which .NET gives as MyDocuments when it exists.
using System;
using System.IO;
using Android;
using Android.Content;
using LorbeNo.Droid;

if (args.Length > 0)
    Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(args[0]));
Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents"));

var launch = new Intent(DeviceState.Application, typeof(MainActivity)).AddFlags(ActivityFlags.NewTask);
DeviceState.Application.StartActivity(launch);
foreach (var line in DeviceState.DescribeScreen())
    Console.WriteLine(line);
