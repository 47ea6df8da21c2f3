// Small replacement for iTween, the third-party Unity tweening library, which no registry serves: only what the
// game's scripts call, written from those callers. MoveTo moves an object along a path of Transforms.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum LoopType { none, loop }
	public enum EaseType { linear }

	Hashtable args;
	Vector3[] points;
	float speed;
	int next;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	// "path": Transform[]; "speed" in units a second, or "time" in seconds for the whole path; "movetopath" (true
	// when left out) starts from where the object is; "orienttopath"; "looptype"; "oncomplete" sent to "oncompletetarget".
	public static void MoveTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.points = ((Transform[])args["path"]).Select(t => t.position).ToArray();
		if ((bool)(args["movetopath"] ?? true)) {
			tween.points = tween.points.Prepend(target.transform.position).ToArray();
		}
		float length = tween.points.Skip(1).Select((p, i) => Vector3.Distance(tween.points[i], p)).Sum();
		tween.speed = args["speed"] != null ? (float)args["speed"] : length / (float)args["time"];
	}

	public static void StopByName(GameObject target, string name) => target.components.RemoveAll(c => c is iTween tween && (string)tween.args["name"] == name);

	void Update() {
		Vector3 from = transform.position;
		transform.position = Vector3.MoveTowards(from, points[next], speed * Time.deltaTime);
		if ((bool)(args["orienttopath"] ?? false) && Vector3.Distance(from, transform.position) > 0) {
			transform.rotation = Quaternion.LookRotation(transform.position - from);
		}
		if (Vector3.Distance(transform.position, points[next]) > 0 || ++next < points.Length) {
			return;
		}
		if (args["looptype"] is LoopType.loop) {
			transform.position = points[0];
			next = 0;
		} else {
			gameObject.components.Remove(this);
			(args["oncompletetarget"] as GameObject)?.SendMessage((string)args["oncomplete"]);
		}
	}
}
