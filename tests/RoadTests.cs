using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RoadTests : GameTest
{
    static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    static float Heading(Transform transform)
    {
        return Mathf.Atan2(transform.forward.x, transform.forward.z) * Mathf.Rad2Deg;
    }

    // The middle of the last left/right vertex pair of a placed block's mesh: where its road ends.
    static Vector3 MeshEnd(GameObject block)
    {
        Vector3[] v = block.GetComponent<MeshFilter>().sharedMesh.vertices;
        return block.transform.TransformPoint((v[v.Length - 2] + v[v.Length - 1]) * 0.5f);
    }

    // Job 13: blocks join end to start, a drift brings a turn back, blocks kept from 2.5 behind to 25 ahead, camera, skydome and player on the curve
    [Fact]
    public void RoadFollowsTheCurve()
    {
        Load("Level 2");
        Wait(0.1f);
        MainController main = Find<MainController>();
        GameCurve curve = (GameCurve)Field(main, "gameCurve");
        List<RoadBlock> road = new List<RoadBlock>();
        for (int frame = 0; frame < 240; frame++)
        {
            Driver.Step(Host.kFrame);
            float offset = (float)Field(main, "currentOffset");
            ArrayList blocks = (ArrayList)Field(Field(main, "roadBuilder"), "blocks");
            RoadBlock first = (RoadBlock)blocks[0], last = (RoadBlock)blocks[blocks.Count - 1];
            Assert.InRange(offset - 2.5f, first.startOffset, first.endOffset);
            Assert.InRange(offset + 25, last.startOffset, last.endOffset);
            Assert.Equal(blocks.Count, Shown().Count(name => name != null && name.StartsWith("Road")));
            road.AddRange(blocks.Cast<RoadBlock>().Where(block => !road.Contains(block)));

            Vector3 camera = curve.GetElevation(offset - 2.5f) + curve.GetNormal(offset - 2.5f) * 1.1f;
            Near(camera, main.playerCamera.transform.position);
            Near(camera, main.skydome.transform.position);
            Near(curve.GetElevation(offset), main.player.transform.position);
            Near((curve.GetElevation(offset) - curve.GetElevation(offset - GameCurve.kDT)).normalized, main.player.transform.forward);
        }
        Assert.True((float)Field(main, "currentOffset") > 15);
        for (int i = 1; i < road.Count; i++)
        {
            RoadBlock previous = road[i - 1], block = road[i];
            Assert.Equal(previous.endOffset, block.startOffset);
            Near(previous.GetPosition(previous.endOffset), block.GetPosition(block.startOffset));
            float drift = Heading(block.gameObject.transform);
            Assert.InRange(Mathf.Abs(drift), 0, 30.5f);
            if (Mathf.Abs(drift) > 1)
            {
                Assert.Equal(drift > 0 ? "RoadLeft" : "RoadRight", block.info.name);
            }
        }
        Assert.Contains(road, block => Mathf.Abs(Heading(block.gameObject.transform)) > 1);
        Assert.DoesNotContain(Driver.Printed, line => line.StartsWith("Error"));
    }

    // Rule: an offset at a block's end gives the block's end, on the level's road as RoadBuilder lays it, without an error
    [Fact]
    public void BlockEndsGiveTheirEndPoints()
    {
        Load("Level 2");
        RoadBuilder builder = new RoadBuilder(Find<LevelSetup>());
        GameCurve curve = builder.GetGameCurve();
        curve.GetElevation(400);
        foreach (RoadBlock block in (ArrayList)Field(builder, "blocks"))
        {
            Near(MeshEnd(block.gameObject), curve.GetElevation(block.endOffset));
            Near(Vector3.up, curve.GetNormal(block.endOffset));
        }
        Assert.DoesNotContain(Driver.Printed, line => line.StartsWith("Error"));
    }

    // Rule: ExtractPath reads the path from start to end with up normals and sides pointing right, so only the left turn is a leftTurn
    [Fact]
    public void ExtractPathSidesPointRight()
    {
        LevelBlockInfo[] blocks = RoadBlocks.Build();
        Vector3[] path, normals;
        Vector3 sideStart, sideEnd;
        ExtractPath.FindPath(blocks[2].gameObject, out path, out normals, out sideStart, out sideEnd);
        Near(Vector3.zero, path[0]);
        Near(MeshEnd(blocks[2].gameObject), path[path.Length - 1]);
        Assert.All(normals, normal => Near(Vector3.up, normal));
        Near(Vector3.right * 3, sideStart);
        Near(Vector3.right * 3, sideEnd);
        foreach (LevelBlockInfo block in blocks)
        {
            block.Init();
        }
        Assert.Equal(new[] { true, false, false }, blocks.Select(block => block.leftTurn));
    }

    // Job 28: ExtractPathTest logs the counts, puts a cube on the mesh's road end and a copy of the mesh starting there
    [Fact]
    public void ExtractPathTestPlacesACopyAtTheEnd()
    {
        GameObject road = (GameObject)Object.Instantiate(RoadBlocks.Build()[0].gameObject, new Vector3(5, 0, 2), Quaternion.Euler(0, 90, 0));
        road.name = "Road";
        new GameObject("Tool").AddComponent<ExtractPathTest>().meshGO = road;
        Driver.Step(Host.kFrame);
        Assert.True(Printed("Log: 9 9"));
        Near(MeshEnd(road), GameObject.Find("Cube").transform.position);
        Transform copy = GameObject.Find("Road(Clone)").transform;
        Near(MeshEnd(road), copy.position);
        Near(Quaternion.Euler(0, 60, 0) * Vector3.forward, copy.forward);
    }

    // Job 28: ExtractPathTest2 moves a turned block to the origin and places a copy starting at its end
    [Fact]
    public void ExtractPathTest2PlacesACopyAtTheEnd()
    {
        GameObject road = (GameObject)Object.Instantiate(RoadBlocks.Build()[0].gameObject, new Vector3(4, 0, 7), Quaternion.Euler(0, 30, 0));
        road.name = "Road";
        new GameObject("Tool").AddComponent<ExtractPathTest2>().levelBlock = road.GetComponent<LevelBlockInfo>();
        Driver.Step(Host.kFrame);
        Near(Vector3.zero, road.transform.position);
        Transform copy = GameObject.Find("Road(Clone)").transform;
        Near(MeshEnd(road), copy.position);
        Near(Vector3.forward, copy.forward);
    }
}
