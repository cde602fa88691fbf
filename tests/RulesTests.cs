/*
 * Checks rules the gameplay builds on: how LevelGenerator maps heights below the tunnel start to
 * ground bands and where it puts rocks, when a timer runs out, and where Utils places HUD
 * transforms against the camera view. Each test starts a fresh game and reads scene objects or
 * static helpers directly, not through taps.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on in the classes the build added: the ground, the timers, the HUD anchors.</summary>
public class RulesTests
{
    [Fact]
    public void GroundLiesInBandsWithRocksInTheStoneBands()
    {
        Play.Start();
        LevelGenerator level = Play.Find<LevelGenerator>();
        float top = level.tunnelStart.position.y;
        // Samples the middle of each of the 101 one-unit feet below the tunnel start: foot 0 at
        // top - 0.5, foot 100 at top - 100.5.
        GroundType[] types = Enumerable.Range(0, 101).Select(foot => level.YPosToTile(top - foot - 0.5f).type).ToArray();
        Assert.Equal(GroundType.Dirt, types[0]);
        Assert.Equal(GroundType.Magma, types[100]);
        // Every GroundType appears, and the next check requires each step down to keep or raise
        // the enum value, so bands follow the enum's order.
        Assert.Equal(Enum.GetValues(typeof(GroundType)).Cast<GroundType>(), types.Distinct());
        Assert.True(types.Zip(types.Skip(1)).All(pair => pair.First <= pair.Second));
        // Half a unit above the top and the foot just past the 101 sampled both give no tile.
        Assert.Null(level.YPosToTile(top + 0.5f));
        Assert.Null(level.YPosToTile(top - 101.5f));

        GameObject[] rocks = PlayerLoop.SceneObjects().Where(o => o.tag == "Rock").ToArray();
        Assert.NotEmpty(rocks);
        foreach (GameObject rock in rocks)
        {
            Assert.Equal(GroundType.Stone, rock.GetComponent<GroundTile>().type);
            Assert.NotNull(rock.GetComponent<Collider2D>());
            // Each rock sits on the tunnel's x, and its own tile type is Stone even where the band
            // around it is a mixed one.
            Assert.Equal(level.tunnelStart.position.x, rock.transform.position.x);
            GroundType band = level.YPosToTile(rock.transform.position.y).type;
            Assert.Contains(band, new[] { GroundType.SandstoneStone, GroundType.Stone, GroundType.StoneMagma });
        }
    }

    [Fact]
    public void TimersRunOutAtTheEndOfTheirCooldown()
    {
        Play.Start();
        Assert.True(Timer.IsTimerDone(TimerType.DrillTimer));
        Timer.InitTimer(TimerType.DrillTimer);
        Assert.False(Timer.IsTimerDone(TimerType.DrillTimer));
        // 1140 updates leave the drill timer running and 1260 finish it, so its length lies
        // between the two; read as 60 updates a second, that is between 19 and 21 seconds.
        for (int i = 0; i < 60 * 19; i++)
        {
            Timer.UpdateTimers();
        }
        Assert.False(Timer.IsTimerDone(TimerType.DrillTimer));
        for (int i = 0; i < 60 * 2; i++)
        {
            Timer.UpdateTimers();
        }
        Assert.True(Timer.IsTimerDone(TimerType.DrillTimer));
    }

    [Fact]
    public void HudAnchorsMeasureFromTheCameraViewsSides()
    {
        Play.Start();
        Camera camera = Play.Find<GameCamera>().attachedCamera;
        // Half the view width is the orthographic half-height times the screen's aspect ratio.
        float halfWidth = camera.orthographicSize * Screen.width / Screen.height;
        Transform t = new GameObject("anchored").transform;
        // Starting at (9, 9, 3) shows that each placement overwrites x and y but keeps z.
        t.position = new Vector3(9f, 9f, 3f);

        // The expected y of 5 at the top and -5 at the bottom means an orthographic size of 5 on a
        // camera centred at the origin.
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_LEFT, 0.5f, 0.35f, t, camera);
        Assert.Equal(new Vector3(-halfWidth + 0.5f, 5f - 0.35f, 3f), t.position);
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_RIGHT, 0.5f, 1.75f, t, camera);
        Assert.Equal(new Vector3(halfWidth - 0.5f, 5f - 1.75f, 3f), t.position);
        // For the top and bottom edges, the x argument becomes the x position itself: -1 here and
        // 0 next.
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_BOTTOM, -1f, 0.75f, t, camera);
        Assert.Equal(new Vector3(-1f, -5f + 0.75f, 3f), t.position);
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP, 0f, 0.6f, t, camera);
        Assert.Equal(new Vector3(0f, 5f - 0.6f, 3f), t.position);
        Utils.SetTransformToCenter(t, camera);
        Assert.Equal(new Vector3(0f, 0f, 3f), t.position);
    }
}
