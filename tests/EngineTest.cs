using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in engine is global state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Gives each test a clean engine, its own save folder and no loaded save.</summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "minecart-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		StandIn.Reset();
		ForgetSave();
		CharacterSelectionManager.selectedIndex = 0;
	}

	/// <summary>Drops the loaded save, as a restart of the game does.</summary>
	protected static void ForgetSave()
	{
		typeof(GameSave).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	protected static Camera MakeCamera()
	{
		Camera cam = new GameObject("Camera").AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);
		return cam;
	}

	public void Dispose()
	{
		var errors = StandIn.errors.ToArray();
		StandIn.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
		Assert.Empty(errors);
	}
}
