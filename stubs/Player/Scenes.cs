// The scene stand-in: the HOME and EVENT scenes as lists of root objects holding the game's components,
// with the row pools that the code reads with GetComponentsInChildren. Everything else is created by the
// components themselves (Transform.Find and GetComponent fill in the missing scene objects).
using System;
using UnityEngine;

namespace MagnatePlayer
{
	public static class Scenes
	{
		public const string HOME = "HOME";
		public const string EVENT = "EVENT";

		public static void Register()
		{
			Engine.RegisterScene(HOME, BuildHome);
			Engine.RegisterScene(EVENT, BuildEvent);
		}

		static GameObject Root(string name, params Type[] components)
		{
			var go = new GameObject(name);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		static GameObject Root<T>(string name = null) where T : Component
		{
			return Root(name ?? typeof(T).Name, typeof(T));
		}

		// A pool: a root path holding `count` rows, each with the component T.
		static void Pool<T>(string path, int count) where T : Component
		{
			Transform pool = new GameObject("Pool").transform.Find(path);
			for (int i = 0; i < count; i++)
			{
				var row = new GameObject(typeof(T).Name + i);
				row.transform.SetParent(pool, false);
				row.AddComponent<T>();
			}
		}

		// The objects that live through both scenes (DontDestroyOnLoad): built with the first scene only.
		static void BuildPersistent()
		{
			if (MainController.instance != null) return;
			Root("MainController", typeof(MainController));
			Root<Language>();
			Root<ImageBank>();
			Root<ImageBankEvent>();
			Root<RalreTroController>();
			Root<SoundManager>();
			Root<InAppPurchasesUnity>();
			Root<AdControllerIronSource>();
			Root<SpriteLoader>();
			Root<PinataMinigameController>();
			Root<LoadingPopUp>();
			Root<MakeItRainController>("CanvasMiniGameMakeItRain");
		}

		static void BuildHome()
		{
			BuildPersistent();
		}

		static void BuildEvent()
		{
		}
	}
}
