using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is one for the process, as in a running game: the tests play one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives Play in-process with typed commands and returns what it prints.</summary>
public static class Game {

	public static string Run (string commands) {
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			Play.Run(new StringReader(commands));
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>Victoria picks up what she stands at; the host plays the animation's curves.</summary>
	public static string PickUp (string thing) {
		return "touch Victoria " + thing + "\npress Use\nanim Victoria handOnGrabPoint 1\nwait 0.04\nanim Victoria usingProgression 1\nwait 0.04\n"
			+ "anim Victoria handOnGrabPoint 0\nanim Victoria usingProgression 0\n";
	}

	/// <summary>Aims, loads an arrow of the key's type, shoots and stops aiming.</summary>
	public static string Shoot (string arrowKey) {
		return "press " + arrowKey + "\nhold Fire2 1\nwait 0.04\nhold Fire1 1\nwait 0.04\nhold Fire1 0\nwait 0.04\nhold Fire2 0\nwait 0.04\n";
	}

	public static T Get<T> (string name) { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>The oldest zombie of the level: its spawner's first.</summary>
	public static ZombieController FirstZombie () { return GameObject.FindGameObjectsWithTag("Zombie")[0].GetComponent<ZombieController>(); }
}
