using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 28: the developer tools, each on an object set up as a scene would set it up.
/// </summary>
public class ToolsTests : GameTest
{
    static void Press(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
        {
            Driver.PressKey(key);
        }
    }

    static List<Vector3[]> DebugLines()
    {
        return (List<Vector3[]>)typeof(Debug).GetField("lines", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    // Job 28: FPSCounter shows the frame rate only when not limited to debug builds; FrameRateLimit sets the target rate.
    [Fact]
    public void FrameRateCounterAndLimit()
    {
        Driver.RegisterScene("Tools", () =>
        {
            GameObject tools = new GameObject("tools");
            tools.AddComponent<FPSCounter>();
            tools.AddComponent<FrameRateLimit>().frameLimit = 20;
            new GameObject("fps").AddComponent<FPSCounter>().debugOnly = false;
        });
        Load("Tools");
        Wait(1.2f);
        Assert.Equal(20, Application.targetFrameRate);
        ScreenItem label = Assert.Single(Driver.Visible(), i => i.kind == "gui.label");
        Assert.Equal(30f, float.Parse(label.name), 2);
    }

    // Job 28: AnimationTest blends Attack1 into Attack1Fail with up and down and scrubs both with left and right, within 0 to 1.
    [Fact]
    public void AnimationTestBlendsAndScrubs()
    {
        Animation animation = null;
        Driver.RegisterScene("Blend", () =>
        {
            GameObject enemy = (GameObject)Object.Instantiate(EnemySetups.Build()[0].enemyAnimated);
            enemy.AddComponent<AnimationTest>();
            animation = enemy.animation;
        });
        Load("Blend");
        Driver.Step(Host.kFrame);
        AnimationState attack = animation["Attack1"], fail = animation["Attack1Fail"];
        Assert.True(attack.enabled && fail.enabled);
        Assert.Equal(1f, attack.weight);
        Press(KeyCode.UpArrow, KeyCode.RightArrow);
        Driver.Step(0.75f);
        Near(0.25f, attack.weight);
        Near(0.75f, fail.weight);
        Near(0.75f, attack.normalizedTime);
        Near(0.75f, fail.normalizedTime);
        Press(KeyCode.UpArrow, KeyCode.RightArrow);
        Driver.Step(0.75f);
        Assert.Equal(1f, fail.weight);
        Assert.Equal(1f, fail.normalizedTime);
        Press(KeyCode.DownArrow, KeyCode.LeftArrow);
        Driver.Step(0.5f);
        Near(0.5f, attack.weight);
        Near(0.5f, attack.normalizedTime);
    }

    // Job 28: PlayerAnimationTest on the level's player (before a level takes its clips) starts on Run2, a number key picks any pair of its list and names the object, time wraps round.
    [Fact]
    public void PlayerAnimationTestPicksPairsAndWraps()
    {
        Animation animation = null;
        Driver.RegisterScene("Player", () =>
        {
            SharedAssets.Build();
            MainController main = Find<MainController>();
            main.enabled = false;
            animation = main.player.animation;
            main.player.AddComponent<PlayerAnimationTest>();
        });
        Load("Player");
        Driver.Step(Host.kFrame);
        Assert.Equal("Run2", animation.name);
        Assert.True(animation["Run2Low"].enabled && animation["Run2High"].enabled);
        Press(KeyCode.Alpha3);
        Driver.Step(Host.kFrame);
        Assert.Equal("Hit1", animation.name);
        Assert.False(animation["Run2Low"].enabled || animation["Run2High"].enabled);
        AnimationState low = animation["Hit1Low"], high = animation["Hit1High"];
        Assert.True(low.enabled && high.enabled);
        Press(KeyCode.LeftArrow, KeyCode.UpArrow);
        Driver.Step(0.25f);
        Near(0.75f, low.normalizedTime);
        Near(0.25f, high.weight);
        Near(0.75f, low.weight);
        Press(KeyCode.RightArrow);
        Driver.Step(0.5f);
        Near(0.25f, high.normalizedTime);

        // The player holds every pair of the tool's list.
        for (KeyCode key = KeyCode.Alpha1; key <= KeyCode.Alpha9; key++)
        {
            Press(key);
            Driver.Step(Host.kFrame);
            Assert.True(animation[animation.name + "Low"].enabled && animation[animation.name + "High"].enabled);
        }
        Assert.Equal("SwingForward1", animation.name);
    }

    // Job 28: EnemyAnimationTest plays a copy of the enemy, weighs its Attack1 pair by the keys, and
    // AnimationDebugOutput writes each playing state's weight and time.
    [Fact]
    public void EnemyAnimationTestWritesItsStates()
    {
        GUIText debug = null;
        Driver.RegisterScene("Enemy", () =>
        {
            EnemyAnimationTest test = new GameObject("enemy_test").AddComponent<EnemyAnimationTest>();
            test.enemy = EnemySetups.Build()[1];
            debug = test.debugText = new GameObject("debug").AddComponent<GUIText>();
        });
        Load("Enemy");
        Wait(0.1f);
        Assert.NotNull(Find<AnimationDebugOutput>());
        Assert.Equal("Attack1 0.00 0.00\nAttack1Fail 1.00 0.00\n", debug.text);
        Press(KeyCode.DownArrow, KeyCode.RightArrow);
        Driver.Step(0.5f);
        Assert.Equal("Attack1 0.25 0.25\nAttack1Fail 0.75 0.25\n", debug.text);
        Press(KeyCode.UpArrow);
        Driver.Step(1f);
        Assert.Equal("Attack1 0.00 0.25\nAttack1Fail 1.00 0.25\n", debug.text);
    }

    // Job 28: HSVInspector routes the cameras into a texture shown on its own plane and camera, keys pick
    // the mode, and L swaps lightmapped and textured shaders both ways.
    [Fact]
    public void HSVInspectorShowsTheViewAndSwapsShaders()
    {
        Renderer road = null, rock = null;
        Driver.RegisterScene("HSV", () =>
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            road = Art.Quad("road").renderer;
            road.sharedMaterial = Art.Material("road", "Lightmapped");
            rock = Art.Quad("rock").renderer;
            rock.sharedMaterial = Art.Material("rock", "Textured");
            new GameObject("hsv").AddComponent<HSVInspector>();
        });
        Load("HSV");
        Driver.Step(Host.kFrame);
        Camera main = GameObject.Find("Main Camera").camera, view = GameObject.Find("_ColorCamera").camera;
        Assert.Equal("_ColorTexture", main.targetTexture.name);
        Assert.Null(view.targetTexture);
        Assert.True(view.orthographic);
        Assert.Equal(1 << 30, view.cullingMask);
        Assert.Contains(Driver.Visible(), i => i.name == "_ColorPlane" && i.texture == "_ColorTexture");
        Assert.Equal("Lightmapped", rock.sharedMaterial.shader.name);
        Press(KeyCode.L, KeyCode.V);
        Driver.Step(Host.kFrame);
        Assert.Equal("Textured", road.sharedMaterial.shader.name);
        Assert.Equal("Textured", rock.sharedMaterial.shader.name);
        Assert.Equal(2, typeof(HSVInspector).GetField("mode", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<HSVInspector>()));
        Press(KeyCode.L);
        Driver.Step(Host.kFrame);
        Assert.Equal("Lightmapped", road.sharedMaterial.shader.name);
    }

    // Job 28: UVRenderer draws its mesh's second UV set in lightmap space each frame; DrawRect outlines
    // a screen rectangle in front of the orthographic main camera.
    [Fact]
    public void UVRendererAndDrawRectDrawLines()
    {
        Driver.RegisterScene("Lines", () =>
        {
            GameObject camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>().orthographic = true;
            camera.transform.position = new Vector3(1, 2, 0);
            GameObject quad = Art.Quad("lightmapped");
            quad.GetComponent<MeshFilter>().sharedMesh.uv2 = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
            quad.renderer.lightmapIndex = 1;
            quad.renderer.lightmapTilingOffset = new Vector4(0.5f, 0.5f, 0.25f, 0);
            quad.AddComponent<UVRenderer>();
        });
        Load("Lines");
        Driver.Step(Host.kFrame);
        List<Vector3[]> lines = DebugLines();
        Assert.Equal(6, lines.Count);
        // Corner (u, v) lands at ((0.5 u + 0.25 + 1.1) * 10, 0.5 v * 10).
        Near(new Vector3(13.5f, 0, 0), lines[0][0]);
        Near(new Vector3(13.5f, 5, 0), lines[0][1]);
        Near(new Vector3(18.5f, 5, 0), lines[3][1]);

        lines.Clear();
        // Size 5 around the camera at (1, 2) on a 480 x 320 screen: 1 unit is 32 pixels.
        GraphicsUtils.DrawRect(new Rect(360, 80, 48, 32));
        Vector3[] corners = { new Vector3(4.75f, -0.5f, 10), new Vector3(6.25f, -0.5f, 10), new Vector3(6.25f, 0.5f, 10), new Vector3(4.75f, 0.5f, 10) };
        Assert.Equal(4, lines.Count);
        for (int i = 0; i < 4; i++)
        {
            Near(corners[i], lines[i][0]);
            Near(corners[(i + 1) % 4], lines[i][1]);
        }
    }
}
