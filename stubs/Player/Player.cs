// The player's commands over the Unity stand-in: tap, type, wait, show, touch, back, quit.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

namespace MagnatePlayer
{
	public class Player
	{
		readonly TextWriter output;
		bool quitted;

		public Player(TextWriter output) { this.output = output; }

		// The game server stand-in, in-process, unless one already answers on the configured port.
		public static MagnateServer.GameServer StartServerIfNone()
		{
			int port = int.TryParse(Environment.GetEnvironmentVariable("MAGNATE_PORT"), out int p) ? p : 5080;
			try
			{
				using (var c = new TcpClient("127.0.0.1", port))
				{
					if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MAGNATE_SERVER")))
						Environment.SetEnvironmentVariable("MAGNATE_SERVER", "http://127.0.0.1:" + port + "/");
					return null;
				}
			}
			catch (SocketException) { }
			var server = MagnateServer.GameServer.Start(port);
			Environment.SetEnvironmentVariable("MAGNATE_SERVER", server.BaseUrl);
			return server;
		}

		public void Boot()
		{
			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			Scenes.Register();
			Engine.LoadScene(Scenes.HOME);
			Engine.Step();
		}

		// Runs one command; false once the game has quit.
		public bool Execute(string line)
		{
			try { return Run(line.Trim()); }
			catch (Exception e) { output.WriteLine("error: " + e.Message); return !quitted; }
		}

		bool Run(string line)
		{
			if (line.Length == 0 || line.StartsWith("#")) return !quitted;
			string[] parts = line.Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "tap": Tap(arg); break;
				case "type": TypeText(arg); break;
				case "wait": Engine.Run(ParseSeconds(arg, 1f)); break;
				case "show": Show(arg); break;
				case "touch": TouchScreen(ParseSeconds(arg, 0.1f)); break;
				case "back": Engine.PressKey(KeyCode.Escape); Engine.Step(); Engine.Step(); break;
				case "quit":
					if (!quitted) { quitted = true; Engine.Quit(); output.WriteLine("bye"); }
					return false;
				default: output.WriteLine("unknown command: " + parts[0] + " (tap PATH, type PATH TEXT, wait SECONDS, show [PATH], touch [SECONDS], back, quit)"); break;
			}
			return true;
		}

		static float ParseSeconds(string s, float fallback)
		{
			return float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : fallback;
		}

		void Tap(string path)
		{
			GameObject go = Engine.Find(path);
			Button button = go == null ? null : go.GetComponents<Button>().FirstOrDefault();
			if (button == null) { output.WriteLine("no button at " + path); return; }
			if (!OnScreen(go) || !button.enabled) { output.WriteLine("button " + path + " is not active"); return; }
			if (!button.interactable) { output.WriteLine("button " + path + " is not interactable"); return; }
			button.OnPointerClick(null);
			Engine.Step();
			output.WriteLine("tapped " + path);
		}

		void TypeText(string arg)
		{
			string[] parts = arg.Split(new[] { ' ' }, 2);
			GameObject go = Engine.Find(parts[0]);
			InputField field = go == null ? null : go.GetComponents<InputField>().FirstOrDefault();
			if (field == null) { output.WriteLine("no input field at " + parts[0]); return; }
			if (!OnScreen(go)) { output.WriteLine("input field " + parts[0] + " is not active"); return; }
			field.text = parts.Length > 1 ? parts[1] : "";
			field.onEndEdit.Invoke(field.text);
			Engine.Step();
			output.WriteLine("typed into " + parts[0]);
		}

		void TouchScreen(float seconds)
		{
			Engine.Touch(TouchPhase.Began);
			Engine.Step();
			Engine.Touch(TouchPhase.Stationary);
			Engine.Run(seconds);
			Engine.Touch(TouchPhase.Ended);
			Engine.Step();
			Engine.Touch(null);
			Engine.Step();
		}

		void Show(string path)
		{
			if (path.Length == 0)
			{
				foreach (GameObject root in Engine.Roots.ToList()) Show(root, "/" + root.name, 0);
				return;
			}
			GameObject go = Engine.Find(path);
			if (go == null) output.WriteLine("nothing at " + path);
			else if (OnScreen(go)) Show(go, path.StartsWith("/") ? path : "/" + path, 0);
		}

		// On screen: active in the hierarchy, and no Canvas on the object or above it disabled.
		static bool OnScreen(GameObject go)
		{
			if (!go.activeInHierarchy) return false;
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponents<Canvas>().Any(c => !c.enabled)) return false;
			return true;
		}

		void Show(GameObject go, string path, int depth)
		{
			if (!go.activeSelf) return;
			// A screen hidden with its Canvas disabled draws nothing (CSMessageDefeat, CSCashUpgrades...).
			Canvas canvas = go.GetComponents<Canvas>().FirstOrDefault();
			if (canvas != null && !canvas.enabled) return;
			output.WriteLine(new string(' ', depth * 2) + go.name + Describe(go));
			for (int i = 0; i < go.transform.childCount; i++)
			{
				GameObject child = go.transform.GetChild(i).gameObject;
				Show(child, path + "/" + child.name, depth + 1);
			}
		}

		static string Describe(GameObject go)
		{
			string s = "";
			Text text = go.GetComponents<Text>().FirstOrDefault();
			if (text != null && !string.IsNullOrEmpty(text.text)) s += " \"" + text.text.Replace("\n", "\\n") + "\"";
			Image image = go.GetComponents<Image>().FirstOrDefault();
			if (image != null && image.fillAmount < 1f) s += " fill=" + image.fillAmount.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
			Slider slider = go.GetComponents<Slider>().FirstOrDefault();
			if (slider != null) s += " slider=" + slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
			InputField input = go.GetComponents<InputField>().FirstOrDefault();
			if (input != null) s += " input=\"" + input.text + "\"";
			Button button = go.GetComponents<Button>().FirstOrDefault();
			if (button != null) s += button.interactable ? " [button]" : " [button, not interactable]";
			return s;
		}
	}
}
