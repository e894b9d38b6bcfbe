/*
 * Tests the level generator against chunk files written to a fresh temp folder. Each file has a
 * difficulty on its first line, then one line per object: a prefab name, a comma-separated
 * position and one more field. Generate makes the prefabs the lines name, a start chunk whose
 * ChunkEnd sits at x 10 and an inactive end chunk, then runs 40 frames. The tests read the built
 * chunks by their "chunk" names and check where the end chunk lands.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// The Guid keeps each test's chunk files in a folder of its own.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "tpn-" + System.Guid.NewGuid());
    LevelGen gen;

    void Chunk(string file, params string[] lines)
    {
        // CreateDirectory does nothing when the folder already exists, so Chunk can be called once
        // per file.
        Directory.CreateDirectory(folder);
        File.WriteAllLines(Path.Combine(folder, file), lines);
    }

    /// <summary>
    /// A prefab holding only OnChunkLoaded; its offset inside each chunk is what the generator adds
    /// up when it places the end (see the worked example below).
    /// </summary>
    static GameObject ChunkEnd() => Engine.Prefab("ChunkEnd", () =>
    {
        var end = new GameObject();
        end.AddComponent<OnChunkLoaded>();
        return end;
    });

    /// <summary>A generator level whose chunks are the files written; every chunk is 10 long.</summary>
    void Generate(int toMake, System.Action<LevelGen> setup = null)
    {
        // These prefabs exist so that chunk lines can name them; Enemy has a NetworkView so the
        // tests can check its view id.
        Prefab("Block", "Untagged");
        Prefab("Enemy", "BadGuy", typeof(NetworkView));
        Engine.Prefab("Suragate", () => new GameObject().AddComponent<Suragate>().gameObject);
        var chunkEnd = ChunkEnd();
        StartIn("Generated", () =>
        {
            gen = new GameObject("Generator").AddComponent<LevelGen>();
            gen.levelname = folder;
            // With toMake 0 no override is set and ChunksToMake starts at 2; the first test
            // expects 4 once the level has run.
            gen.amountoverride = toMake > 0;
            gen.ChunksToMake = toMake > 0 ? toMake : 2;
            gen.StartChunk = new GameObject("Start");
            // The start chunk's ChunkEnd is at x 10; the start and end chunks both begin inactive.
            Host.Instantiate(chunkEnd, new Vector3(10, 0, 0)).transform.parent = gen.StartChunk.transform;
            gen.StartChunk.SetActiveRecursively(false);
            gen.EndChunk = new GameObject("End");
            gen.EndChunk.active = false;
            gen.CheckPoints = Prefab("CheckPoints", "Untagged");
            setup?.Invoke(gen);
        });
        // 40 frames let the generator read the files and chain all the chunks.
        Engine.Step(40);
    }

    /// <summary>
    /// Built chunks are found among untagged objects by the name prefix "chunk".
    /// </summary>
    static string[] Chunks() => GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name.StartsWith("chunk")).Select(g => g.name).ToArray();

    [Fact]
    public void TheGeneratorKeepsChunksUpToTheDifficultyChainsThemAndEndsTheLevel()
    {
        // With hardness 1 the asserts expect the difficulty 1 and 2 chunks kept and the difficulty
        // 3 chunk dropped, so no Block lands at y 5.
        PlayerPrefs.SetInt("hardness", 1);
        // The current culture is switched to comma decimals and dot grouping. The Block at y 0.5
        // is still found there, so positions are read the same whatever the culture.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        (comma.NumberFormat.NumberDecimalSeparator, comma.NumberFormat.NumberGroupSeparator) = (",", ".");
        CultureInfo.CurrentCulture = comma;
        Chunk("easy.tpn", "1", "Block:0,0.5,2:0", "ChunkEnd:10,0,0:0");
        Chunk("hard.tpn", "2", "Enemy:5,1,2:0", "ChunkEnd:10,0,0:0");
        Chunk("insane.tpn", "3", "Block:0,5,2:0", "ChunkEnd:10,0,0:0");
        Generate(0);
        Assert.NotNull(gen.GetComponent<Loader>());
        Assert.Equal(4, gen.ChunksToMake);
        Assert.Equal(2, gen.Chunks.Length);
        Assert.Equal(new[] { "chunk1", "chunk2", "chunk3", "chunk4" }, Chunks().OrderBy(n => n));
        Assert.Equal(new Vector3(40, 0, 0), gen.EndChunk.transform.position);
        Assert.True(gen.EndChunk.active);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "Block" && g.transform.position.y == 5);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Untagged"), g => g.transform.position.y == 0.5f);
        // The asserted view id above 0 shows the spawned Enemy got a network view id.
        Assert.Contains(GameObject.FindGameObjectsWithTag("BadGuy"), g => g.name == "Enemy(Clone)" && g.networkView.viewID.id > 0);
        // GetMeSomething returns one of the kept chunks.
        Assert.Contains(gen.GetMeSomething(), gen.Chunks);
        NoErrors();
    }

    [Fact]
    public void InOrderEveryChunkIsUsedOnceThenTheEnd()
    {
        Generate(0, g =>
        {
            // Each of the three chunks holds a ChunkEnd at (10, i, 0), an Enemy, a Block and
            // OnChunkLoad, and all start inactive.
            g.enoverride = true;
            g.Chunks = Enumerable.Range(1, 3).Select(i =>
            {
                var c = new GameObject("C" + i);
                Host.Instantiate(ChunkEnd(), new Vector3(10, i, 0)).transform.parent = c.transform;
                Host.Instantiate((GameObject)Resources.Load("Enemy"), new Vector3(5, 3, 2)).transform.parent = c.transform;
                Host.Instantiate((GameObject)Resources.Load("Block"), new Vector3(5, 0, 2)).transform.parent = c.transform;
                c.AddComponent<OnChunkLoad>();
                c.SetActiveRecursively(false);
                return c;
            }).ToArray();
        });
        Assert.Equal(new[] { "chunk1", "chunk2", "chunk3", "chunk4" }, Chunks());
        // The end is the sum of the ChunkEnd offsets: the start's (10, 0) plus (10, 1), (10, 2)
        // and (10, 3) gives (40, 6, 0).
        Assert.Equal(new Vector3(40, 6, 0), gen.EndChunk.transform.position);
        // Each of the three Enemies gets a network view id.
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("BadGuy").Count(g => g.networkView.viewID.id > 0));
        // Six objects whose names start with g and that hold NetFwoosh, two for each of the three
        // chunks.
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name.StartsWith("g") && g.GetComponent<NetFwoosh>() != null));
    }

    [Fact]
    public void EverySixthChunkHasACheckPointAndUsedUpChunksAreShuffledAgain()
    {
        // A single chunk file serves all eight chunks made.
        Chunk("a.tpn", "1", "ChunkEnd:10,0,0:0");
        Generate(8);
        Assert.Equal(8, Chunks().Length);
        var checkpoint = GameObject.Find("CheckPoints(Clone)");
        // Exactly one checkpoint clone is made, at x 60, which is six chunk lengths of 10.
        Assert.Equal(new Vector3(60, 1, 2), checkpoint.transform.position);
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "CheckPoints(Clone)");
    }
}
