/*
 * Drives the kitchen scene through Play's tap, wait and show commands to check its serving rules,
 * then checks how the animated prop draws its frames. Bubble reads the shown bubble line as
 * space-separated food names, and Serve turns each name into a tap on its lowercased button, so a
 * test can copy the shown order straight back as taps. Each kitchen test starts a fresh game,
 * enters the kitchen, taps past the intro and waits 0.3 s for the first order before serving. The
 * prop test steps frames directly and compares the quad's UV corners with FirstUV.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The kitchen and the animated prop.</summary>
public class KitchenTests
{
    /// <summary>
    /// Splitting drops empty entries, so doubled or trailing spaces add no names; with no bubble
    /// line, Shown gives null and Split throws here.
    /// </summary>
    static string[] Bubble() => Play.Shown("bubble").Split(' ', System.StringSplitOptions.RemoveEmptyEntries);

    static void Serve(IEnumerable<string> foods)
    {
        // A name such as Pie becomes the command "tap pieButton"; all taps go through one Do call,
        // which fails if any exception was logged.
        Play.Do(foods.Select(food => "tap " + food.ToLowerInvariant() + "Button").ToArray());
    }

    [Fact]
    public void ServingTheShownSequencePaysByTimeAndCombo()
    {
        // Ten saved carrots make each payout readable: 10 to 14 for the fast serve is +4, 14 to 16
        // for the slower one is +2, and the late serve adds nothing.
        Play.Start(() => PlayerPrefs.SetInt("JB_Carrots", 10));
        Play.Do("tap directToKitchenButton", "wait 0.1");
        // The expected text holds a backslash and an n as two characters, which is how show prints
        // it.
        Assert.Equal("Match the\\nsequence", Play.Shown("messageText"));
        Play.Do("tap");
        Assert.Equal("SERVE!", Play.Shown("messageText"));
        Play.Do("wait 0.3");
        Assert.Equal(4, Bubble().Length);

        // Served as soon as the order appears, so almost no time has passed.
        Serve(Bubble());
        Assert.Equal("Excellent", Play.Shown("messageText"));
        Assert.Equal("+1", Play.Shown("comboText"));
        Assert.Equal("14", Play.Shown("carrotText"));

        // Some 3.3 s later the rating drops to Good, yet the combo still climbs to +2.
        Play.Do("wait 3.3");
        Serve(Bubble());
        Assert.Equal("Good", Play.Shown("messageText"));
        Assert.Equal("+2", Play.Shown("comboText"));
        Assert.Equal("16", Play.Shown("carrotText"));

        // After 5.5 s more the serve earns no rating, no combo and no carrots.
        Play.Do("wait 5.5");
        Serve(Bubble());
        Assert.Equal("", Play.Shown("messageText"));
        Assert.Equal("", Play.Shown("comboText"));
        Assert.Equal("16", Play.Shown("carrotText"));

        // The 16 carrots are still shown in the main scene, so the kitchen's earnings outlast the
        // scene change.
        Play.Do("wait 0.3", "tap backToMainMenuButton", "wait 0.1");
        Assert.Equal("SceneMain", PlayerLoop.sceneName);
        Assert.Equal("16", Play.Shown("carrotText"));
    }

    [Fact]
    public void WrongFoodCostsAQuarterAndRestartsTheSequence()
    {
        Play.Start();
        Play.Do("tap directToKitchenButton", "wait 0.1", "tap", "wait 0.3");
        string[] sequence = Bubble();
        // Each correctly served food shows one active foodIconBack, so two served foods give two.
        Serve(sequence.Take(2));
        Assert.Equal(2, PlayerLoop.SceneObjects().Count(o => o.activeInHierarchy && o.name.StartsWith("foodIconBack")));

        // Takes the first food in Scenes.FoodNames that differs from the third one expected, which
        // is wrong at this point.
        Serve(new[] { Scenes.FoodNames.First(food => food != sequence[2]) });
        Assert.Equal("Wrong", Play.Shown("messageText"));
        Assert.Equal(0, PlayerLoop.SceneObjects().Count(o => o.activeInHierarchy && o.name.StartsWith("foodIconBack")));
        // After one wrong food the meter reads between 0.7 and 0.75.
        Assert.InRange(Play.ShownValue("angryMeter"), 0.7f, 0.75f);

        // Served from the start again, now past the first quarter: good.
        Serve(sequence);
        Assert.Equal("Good", Play.Shown("messageText"));
    }

    [Fact]
    public void AnAngryPrisonerEndsTheComboAndTheNextComes()
    {
        Play.Start();
        Play.Do("tap directToKitchenButton", "wait 0.1", "tap", "wait 0.3");
        KitchenManager kitchen = Play.Find<KitchenManager>();
        Serve(Bubble());
        // A tap while the prisoners swap serves nothing.
        Serve(new[] { Scenes.FoodNames[0] });
        // Once the prisoners have swapped, the first stands at the middle mark and the second at
        // the end mark, and four items hang under bubble pivot A.
        Play.Do("wait 0.3");
        Assert.Equal(kitchen.prisonerMoveMiddleReference.position, kitchen.prisonerA.position);
        Assert.Equal(kitchen.prisonerMoveEndReference.position, kitchen.prisonerB.position);
        Assert.Equal(4, PlayerLoop.SceneObjects().Count(o => o.activeInHierarchy && o.transform.parent == kitchen.textBubblePivotA));
        // Waiting 10.5 s leaves the order unserved; the next prisoner then reaches the middle with
        // a four-food order and the meter at full.
        Play.Do("wait 10.5");
        Assert.Equal(kitchen.prisonerMoveMiddleReference.position, kitchen.prisonerB.position);
        Assert.Equal(4, Bubble().Length);
        // Checked to one decimal place only.
        Assert.Equal(1f, Play.ShownValue("angryMeter"), 1);
        int carrots = GameState.Carrots;
        Serve(Bubble());
        // The combo starts over at +1, and a serve made at once pays 4 again.
        Assert.Equal("+1", Play.Shown("comboText"));
        Assert.Equal(carrots + 4, GameState.Carrots);
    }

    /// <summary>
    /// Gives the UV of the lowest, leftmost corner of a frame's cell on a 256-unit sheet of 83 by
    /// 110 cells, two to a row, filling down from the top. For frame 3 that is column 1, row 1:
    /// (83/256, (256 - 220)/256) = (83/256, 36/256). It holds for frames 0 to 3 only, since frame 4
    /// would give a negative v.
    /// </summary>
    static Vector2 FirstUV(int frame)
    {
        return new Vector2(frame % 2 * 83f / 256f, (256f - (frame / 2 + 1) * 110f) / 256f);
    }

    static bool OnSheet(Vector2 uv) => uv.x >= 0f && uv.x <= 1f && uv.y >= 0f && uv.y <= 1f;

    [Fact]
    public void AnimatedPropDrawsItsSheetFramesOnItsQuad()
    {
        Play.Start();
        AnimatingObject prop = Play.Find<AnimatingObject>();
        MeshFilter quad = prop.GetComponent<MeshFilter>();
        List<int> frames = new List<int>();
        // Checks uv[0] against curFrame on every one of the 60 frames, not only at the end.
        for (int i = 0; i < 60; i++)
        {
            PlayerLoop.RunFrame();
            frames.Add(prop.curFrame);
            Assert.Equal(FirstUV(prop.curFrame), quad.mesh.uv[0]);
        }
        // Sixty frames are enough to pass through each of frames 0 to 3.
        Assert.Equal(Enumerable.Range(0, 4), frames.Distinct().OrderBy(f => f));
        // Each frame either holds the one before or moves on by one, with 3 followed by 0.
        Assert.All(frames.Zip(frames.Skip(1)), pair => Assert.Contains(pair.Second, new[] { pair.First, (pair.First + 1) % 4 }));
        // The second UV is the opposite corner, one cell width and one cell height beyond the
        // first.
        Assert.Equal(FirstUV(prop.curFrame) + new Vector2(83f / 256f, 110f / 256f), quad.mesh.uv[1]);

        prop.autoPlay = false;
        // PlayOnce sets the frame at once; with autoPlay off, one more second moves it only as far
        // as 3.
        prop.PlayOnce(2);
        Assert.Equal(2, prop.curFrame);
        Play.Do("wait 1");
        Assert.Equal(3, prop.curFrame);

        // The default sheet holds two rows of two: no frame past them is drawn off the sheet.
        for (int frame = 0; frame < 7; frame++)
        {
            prop.DrawFrame(frame);
            Assert.All(quad.mesh.uv, uv => Assert.True(OnSheet(uv)));
        }
    }
}
