/*
 * Runs the target range with no screen. Load passes Build to SceneManager and loads "Range". Build
 * then creates the TargetManager and gives each public Material field a material named after the
 * field. It gives each public Component-typed field a component on a new object, places the
 * muzzle, a wall, three rows of positions, three displays and six tagged targets, and calls Start.
 * Console commands then aim the muzzle, hold button 0 for one frame or pass time, all in frames of
 * 1/60 s through Wait, which sets Time and calls Update. Each accepted command prints a one-line
 * summary from Show.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static TargetManager manager;
	static int frame;

	public static void Main()
	{
		Load();
		string line;
		float seconds;
		while ((line = Console.ReadLine()) != null && line != "quit")
		{
			if (line == "aim 0" || line == "aim 1" || line == "aim 2")
			{
				// line[4] is the digit, so "aim 2" gives '2' - '0' = 2, the third middle position.
				Aim(manager.midPositionsArray[line[4] - '0'].transform.position);
			}
			else if (line == "aim wall")
			{
				// At x = 5 the point lies to the right of every middle position (-2, 0, 2), and
				// the wall test expects this aim to reach the Wall.
				Aim(new Vector3(5, 0, 0));
			}
			else if (line == "fire")
			{
				Fire();
			}
			else if (line.StartsWith("wait ") && float.TryParse(line.Substring(5), out seconds))
			{
				Wait(seconds);
			}
			else
			{
				Console.WriteLine("commands: aim 0, aim 1, aim 2, aim wall, fire, wait SECONDS, quit");
				continue;
			}
			Console.WriteLine(Show());
		}
	}

	public static void Load()
	{
		SceneManager.build = Build;
		SceneManager.LoadScene("Range");
	}

	public static void Aim(Vector3 point)
	{
		Vector3 direction = point - manager.muzzle.transform.position;
		// Only turns about the up axis. Aiming at (2, 0, 0) from (0, 0, -10) gives atan2(2, 10) ≈
		// 11.3°, and any height difference is ignored.
		manager.muzzle.transform.rotation = Quaternion.AngleAxis((float) (Math.Atan2(direction.x, direction.z) * 180 / Math.PI), Vector3.up);
		Wait(1 / 60f);
	}

	public static void Fire()
	{
		// The button reads as pressed for exactly one Update, so each Fire is a single press.
		Input.buttonDown = 0;
		Wait(1 / 60f);
		Input.buttonDown = -1;
	}

	public static void Wait(float seconds)
	{
		// The frame count is seconds × 60, rounded: 0.1 s runs 6 frames, and anything under 1/120
		// s runs none.
		for (int i = 0; i < Math.Round(seconds * 60); i++)
		{
			Time.deltaTime = 1 / 60f;
			// frame is never reset by Load, so Time.time keeps rising across reloaded scenes.
			Time.time = ++frame / 60f;
			manager.Update();
		}
	}

	static void Build(string sceneName)
	{
		manager = new GameObject("TargetManager").AddComponent<TargetManager>();
		foreach (FieldInfo field in typeof(TargetManager).GetFields())
		{
			if (field.FieldType == typeof(Material))
			{
				field.SetValue(manager, new Material { name = field.Name });
			}
			else if (field.FieldType.IsSubclassOf(typeof(Component)))
			{
				field.SetValue(manager, new GameObject(field.Name).AddComponent(field.FieldType));
			}
		}
		manager.ceilingRend.material = manager.ceilingBlue;
		manager.miss.text = "Miss=0";
		manager.score.text = "000000";
		manager.muzzle = Place("muzzle", new Vector3(0, 0, -10), null);
		manager.laserDot = Place("laserDot", new Vector3(), null);
		manager.gameOver = Place("gameOver", new Vector3(), null);
		manager.gameOver.SetActive(false);
		// The wall is 40 wide with its front at z = 1.5, behind the targets at z = 0, so a ray
		// that passes every face still hits it.
		Place("Wall", new Vector3(0, 0, 2), null).AddComponent<Collider>().size = new Vector3(40, 10, 1);
		for (int i = 0; i < 3; i++)
		{
			// Positions are 2 apart: left at x = -8 to -4, middle at -2 to 2, right at 4 to 8. The
			// displays sit 1 above the middle ones and start hidden.
			manager.leftPositionsArray[i] = Place("left " + i, new Vector3(2 * i - 8, 0, 0), null);
			manager.midPositionsArray[i] = Place("middle " + i, new Vector3(2 * i - 2, 0, 0), null);
			manager.rightPositionsArray[i] = Place("right " + i, new Vector3(2 * i + 4, 0, 0), null);
			manager.displaysArray[i] = Place("display " + i, new Vector3(2 * i - 2, 1, 0), null);
			manager.displaysArray[i].SetActive(false);
		}
		for (int i = 0; i < 6; i++)
		{
			string tag = i < 3 ? "Enemy" : "Friendly";
			GameObject target = Place(tag, new Vector3(0, -100, 0), null);
			GameObject board = Place("board", new Vector3(), target);
			GameObject face = Place(tag + " face", new Vector3(), board);
			Place("cover", new Vector3(), target);
			Place("pole", new Vector3(), target);
			Place("lamp", new Vector3(), target);
			// The quaternion (0, 1, 0, 0) is a half turn about y.
			board.transform.localRotation = new Quaternion(0, 1, 0, 0);
			face.AddComponent<Collider>().size = new Vector3(1, 1, 0.1f);
			target.tag = face.tag = tag;
			manager.targetsArray[i] = target;
		}
		manager.Start();
	}

	static GameObject Place(string name, Vector3 position, GameObject parent)
	{
		GameObject place = new GameObject(name);
		place.transform.parent = parent?.transform;
		place.transform.localPosition = position;
		return place;
	}

	static string Show()
	{
		string line = manager.round.text + " " + manager.miss.text + " score " + manager.score.text + " time " + manager.counterText.text + " room " + (manager.ceilingRend.material.name.Contains("Red") ? "red" : "blue");
		for (int i = 0; i < 3; i++)
		{
			GameObject target = manager.polesArray[i];
			line += " | " + target?.tag + (target?.transform.GetChild(0).gameObject.activeSelf == true ? " face" : "") + (manager.displaysArray[i].activeSelf ? " display" : "");
		}
		return line + " | laser on " + manager.obj?.name + (manager.gameOver.activeSelf ? " | " + manager.gemeOverText.text : "");
	}
}
