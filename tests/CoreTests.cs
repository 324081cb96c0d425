/*
 * Checks core pieces built outside any scene: the GameSave singleton reloaded from disk, its
 * refusal of a file holding another serialized type, a timed scene switch, Perlin-noise rails that
 * follow the camera, and path point ID bookkeeping. Each test creates its objects directly and
 * advances time with StandIn frames, relying on EngineTest for a fresh save folder and engine.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using TalteNix;
using UnityEngine;
using Xunit;

public class CoreTests : EngineTest
{
	[Fact]
	public void SaveIsReadBackAfterARestart()
	{
		GameSave.instance.coins = 42;
		GameSave.instance.unlockedCharacters.Add(2);
		GameSave.instance.Save();
		// Clearing the cached instance makes the next GameSave.instance access load the file Save
		// wrote, so the asserts below read what reached disk.
		ForgetSave();
		Assert.Equal(42, GameSave.instance.coins);
		// Character 0 is unlocked from the start, so adding 2 gives { 0, 2 }.
		Assert.Equal(new List<int> { 0, 2 }, GameSave.instance.unlockedCharacters);
	}

	[Fact]
	public void SaveFileHoldingAnotherTypeIsRefused()
	{
		Directory.CreateDirectory(dataPath);
		// The file name and folder are the ones GameSave reads, so the getter below deserializes
		// this list and has to throw instead of accepting it.
		using (FileStream file = File.Create(Path.Combine(dataPath, "GameSave.gd")))
			new BinaryFormatter().Serialize(file, new List<string> { "not a save" });
		Assert.Throws<SerializationException>(() => GameSave.instance);
	}

	[Fact]
	public void GoToSceneAfterTimeLoadsItsSceneAfterItsTime()
	{
		StandIn.AddScene("Splash", () => {
			GoToSceneAfterTime go = new GameObject("splash").AddComponent<GoToSceneAfterTime>();
			go.scene = "Next";
			go.time = 0.5f;
		});
		StandIn.AddScene("Next", () => { });
		StandIn.LoadScene("Splash");
		// 25 frames stay short of the 0.5 s delay and 35 frames pass it, so the switch is checked
		// on both sides of its time.
		StandIn.Frames(25);
		Assert.Equal("Splash", Application.loadedLevelName);
		StandIn.Frames(10);
		Assert.Equal("Next", Application.loadedLevelName);
	}

	[Fact]
	public void TerrainGeneratorLaysNoiseHeightsAndExtendsAheadOfTheCamera()
	{
		Camera cam = MakeCamera();
		GameObject rails = new GameObject("rails");
		TerrainGenerator generator = rails.AddComponent<TerrainGenerator>();
		generator.path = rails.AddComponent<GeekTerrainGroup>();
		generator.offset = 123;
		generator.heightScale = 6;
		// The range -4 to 4 is inclusive, which gives 9 points spaced one unit apart.
		generator.GenerateTerrain(-4, 4);

		EendTerrainPath path = generator.path.path;
		Assert.Equal(9, path.Length);
		for (int i = 0; i < path.Length; i++)
		{
			float x = path.points[i].position.x;
			Assert.Equal(-4 + i, x);
			// Each height is PerlinNoise((x + offset) / 15, offset / 15) * heightScale; for x = -4
			// that is PerlinNoise(119 / 15, 123 / 15) * 6, compared to 4 decimal places.
			Assert.Equal(Mathf.PerlinNoise((x + 123) / 15, 123f / 15) * 6, path.points[i].position.y, 4);
		}

		// After one frame the generator has extended the path to at least the camera's right edge,
		// and moving the camera 50 units right pushes the last point 50 further.
		StandIn.Frame();
		float firstEnd = path.points[path.Length - 1].position.x;
		Assert.True(firstEnd >= ManlyTools.getCamRect().xMax);
		cam.transform.position += new Vector3(50, 0, 0);
		StandIn.Frame();
		Assert.True(path.points[path.Length - 1].position.x >= firstEnd + 50);
	}

	[Fact]
	public void PathPointIdsFollowTheirIndices()
	{
		EendTerrainPath path = new EendTerrainPath();
		ObsanoPathPoint first = path.AddPoint(Vector3.zero, 0);
		path.AddPoint(Vector3.right, 0);
		path.AddPoint(Vector3.right * 2, 0);
		// Inserting at index 1 renumbers the points so each ID equals its index.
		ObsanoPathPoint inserted = path.AddPointAt(1, Vector3.up, 1);
		Assert.Equal(1, inserted.ID);
		// Removing the first point and then the one at index 1 leaves [inserted (0, 1), (2, 0)],
		// renumbered 0 and 1.
		path.RemovePoint(first);
		path.removePointAt(1);
		Assert.Equal(new[] { 0, 1 }, path.points.ConvertAll(p => p.ID));
		Assert.Same(inserted, path.points[0]);
		// getVector(0) runs from point 0 to point 1: (2, 0) - (0, 1) = (2, -1); the last point has
		// no successor, so its vector is zero.
		Assert.Equal(new Vector2(0, -1) + Vector2.right * 2, path.getVector(0));
		Assert.Equal(Vector2.zero, path.getVector(1));
	}
}
