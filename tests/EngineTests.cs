using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Unity stand-in's rules that every job rests on.
public class EngineTests : Game
{
	class Probe : MonoBehaviour
	{
		public static List<string> Log = new List<string>();
		void Awake() { Log.Add("Awake"); }
		void OnEnable() { Log.Add("OnEnable"); }
		void Start() { Log.Add("Start"); }
		void Update() { if (!Log.Contains("Update")) Log.Add("Update"); }
		void Ping() { Log.Add("Ping"); }
		public IEnumerator Wait(float seconds) { yield return new WaitForSeconds(seconds); Log.Add("Waited"); }
	}

	[Fact]
	public void MessagesComeInUnitysOrderAndAwakeWaitsForAnInactiveObject()
	{
		Probe.Log.Clear();
		var go = new GameObject("probe");
		go.SetActive(false);
		go.AddComponent<Probe>();
		Assert.Empty(Probe.Log);
		go.SetActive(true);
		Engine.Step();
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update" }, Probe.Log);
	}

	[Fact]
	public void InvokeByNameAndCoroutinesWaitTheirSeconds()
	{
		Probe.Log.Clear();
		Probe probe = new GameObject("probe").AddComponent<Probe>();
		probe.Invoke("Ping", 0.2f);
		probe.StartCoroutine(probe.Wait(0.3f));
		Engine.Step();
		Assert.DoesNotContain("Ping", Probe.Log);
		Assert.DoesNotContain("Waited", Probe.Log);
		Assert.True(Engine.RunUntil(() => Probe.Log.Contains("Waited"), 2f));
		Assert.Contains("Ping", Probe.Log);
	}

	[Fact]
	public void TheLanguageOfTheSceneLoadedByThePlayerGivesEnglishTexts()
	{
		Boot();
		Assert.Equal("Play", Language.GetText("BUTTON_PLAY"));
		Assert.Equal("NO_SUCH_KEY", Language.GetText("NO_SUCH_KEY"));
	}

	[Fact]
	public void ATappedButtonRunsItsListenersUnlessItIsNotInteractable()
	{
		Boot();
		int taps = 0;
		Button button = new GameObject("Button").AddComponent<Button>();
		button.onClick.AddListener(() => taps++);
		Run("tap /Button");
		button.interactable = false;
		Run("tap /Button", "tap /Nothing");
		Assert.Equal(1, taps);
		Assert.Contains("not interactable", Output.ToString());
		Assert.Contains("no button at /Nothing", Output.ToString());
	}
}
