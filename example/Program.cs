// Does Unity's part for the game: builds its scenes (Scenes.cs), runs frames through the stand-in's loop, and takes
// typed commands, one a line, as the UI's clicks: Class.method [arg…], wait SECONDS, show.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Scenes.Start also runs when this entry point is invoked from the tests, so each run starts from
// freshly built scenes.
Scenes.Start();
for (string line; (line = Console.ReadLine()) != null;) {
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	// Redirected input is not echoed by the console, so each command is printed to keep it next to
	// the output it causes.
	if (Console.IsInputRedirected) {
		Console.WriteLine("> " + line);
	}
	try {
		// A blank line is skipped without running a frame.
		if (words.Length == 0) {
		} else if (words[0] == "wait") {
			// The invariant culture makes "0.5" parse the same in every locale. A "wait" with no
			// number fails here and is printed like any other error.
			Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
		} else if (words[0] == "show") {
			Show();
		} else {
			Click(words);
			// After each click one frame runs, so whatever the click starts is under way before
			// the next command.
			Engine.Frame();
		}
	} catch (Exception e) {
		// Method.Invoke wraps the called method's exception, so the inner one carries the useful
		// message.
		Console.WriteLine("error: " + (e.InnerException ?? e).Message);
	}
}

// Calls the public method of the scene's active component of that class, as a button's or a slider's event would.
static void Click(string[] words) {
	string[] names = words[0].Split('.');
	// Only the type name is matched, and the first active match is used. With no dot, names[0] and
	// names[^1] are the same word.
	MonoBehaviour target = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == names[0]) ?? throw new Exception("no active " + names[0]);
	MethodInfo method = target.GetType().GetMethod(names[^1]) ?? throw new Exception("no method " + words[0]);
	ParameterInfo[] parameters = method.GetParameters();
	object[] arguments = words.Skip(1).Select((word, i) => Argument(word, parameters.ElementAtOrDefault(i)?.ParameterType ?? typeof(string))).ToArray();
	// Words beyond the parameter count are still converted above, so a trailing NAME=VALUE only
	// moves its slider. Too few words end the command with an error.
	method.Invoke(target, arguments.Take(parameters.Length).ToArray());
}

// A number, true/false, a word, or a scene object's name; NAME=VALUE sets the slider NAME to VALUE first, then stands
// for NAME's object or for VALUE.
static object Argument(string word, Type type) {
	string[] slider = word.Split('=');
	if (slider.Length == 2) {
		// If no object has that name, the command ends with an error.
		GameObject.Find(slider[0]).GetComponent<Slider>().value = float.Parse(slider[1], CultureInfo.InvariantCulture);
	}
	if (type == typeof(GameObject)) {
		return GameObject.Find(slider[0]);
	}
	// For other types only VALUE is converted, for example "Music=0.4" gives 0.4.
	return typeof(Component).IsAssignableFrom(type) ? GameObject.Find(slider[0]).GetComponent(type) : Convert.ChangeType(slider[^1], type, CultureInfo.InvariantCulture);
}

// What the screen shows; cameras and the people and vehicles on the map with where they are.
static void Show() {
	foreach (Component c in Object.FindObjectsOfType<Component>()) {
		string shown = c switch {
			Text text => '"' + text.text + '"',
			Button button => button.interactable ? "can be clicked" : "can't be clicked",
			Slider slider => slider.value.ToString(CultureInfo.InvariantCulture),
			Image image => image.sprite?.name,
			Camera or AI or Civilian or VehicleControl => "at " + c.transform.position,
			_ => null
		};
		// An image with no sprite prints no line.
		if (shown != null) {
			Console.WriteLine($"{c.GetType().Name} {c.gameObject.name}: {shown}");
		}
	}
}
