/*
 * Plays the example through Game.Start and Game.Command, the same text commands the console loop
 * takes, and checks the resulting scene through Game's static fields and Engine.objects. Every
 * test begins with Game.Start, directly or through Race. Engine.Load then destroys all objects and
 * resets time, input and Random, so no state carries over from an earlier test. While time runs,
 * each frame is 0.02 s, so "50" is one second of game time. Named only sees scene objects, so
 * prefabs never count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the example's scenes, as the program joins them, and checks the rules it rests on.</summary>
public class GameTests
{
    static GameObject P1 => Game.player1;
    static GameObject P2 => Game.player2;
    static string Text => Game.finish.GetComponent<Text>().text;

    static void Run(string command) => Game.Command(command);

    static void Race()
    {
        Game.Start();
        Run("click StartGame");
        // Engine.Step applies a pending Application.LoadLevel only at its end, so the race objects
        // are read after this one frame; the menu test shows the race scene in place by then.
        Run("1");
    }

    static GameObject[] Named(params string[] names) => Engine.objects.Where(g => names.Contains(g.name)).ToArray();
    static T Find<T>() => Engine.objects.Select(g => g.GetComponent<T>()).First(c => c != null);
    static SpeedControl Speed(GameObject player) => player.GetComponent<SpeedControl>();
    static Vector3 Velocity(GameObject body) => body.GetComponent<Rigidbody>().velocity;
    static bool Playing(SoundSingleton music) => music.GetComponent<AudioSource>().isPlaying;

    [Fact]
    public void MenuTurnsToEachPageAndStopsThenStartsOrQuits()
    {
        Game.Start();
        // Each button turns the menu to its page's y angle; 100 frames give 2 s of game time for
        // the turn to finish.
        foreach (var (button, angle) in new[] { ("ShowPlay", 180f), ("ShowCredits", 90f), ("ShowMenu", 0f) })
        {
            Run("click " + button);
            Run("100");
            Assert.Equal(angle, Game.menu.transform.eulerAngles.y);
        }
        Run("click StartGame");
        Run("1");
        Assert.Equal("MainGameLoop", Engine.scene);
        Game.Start();
        Run("click QuitGame");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void MusicCarriesIntoTheRaceStopsAtTheFinishAndPlaysBackInTheMenu()
    {
        Game.Start();
        var music = SoundSingleton.GetInstance();
        Assert.True(Playing(music));
        Run("click StartGame");
        Run("1");
        Assert.Same(music, SoundSingleton.GetInstance());
        Assert.True(Playing(music));
        // z = 173 is 2 short of the finish line at 175.
        P1.transform.position = new Vector3(-2, 0.25f, 173);
        Run("30");
        Assert.Equal("Player 1 wins", Text);
        Assert.False(Playing(music));
        Run("1 Escape");
        Assert.Equal("Menu", Engine.scene);
        Assert.Single(Engine.objects, g => g.GetComponent<SoundSingleton>() != null);
        Assert.Same(music, SoundSingleton.GetInstance());
        Assert.True(Playing(music));
        // A race started on its own, with no music object from the menu, still finishes and goes back.
        Engine.Load("MainGameLoop");
        P1.transform.position = new Vector3(-2, 0.25f, 173);
        Run("200");
        Assert.Equal("Player 1 wins\n Press esc to continue.", Text);
        Run("1 Escape");
        Assert.Equal("Menu", Engine.scene);
    }

    [Fact]
    public void TrackLaysModulesDecorObstaclesAndTheFinishLine()
    {
        Race();
        // Six modules 30 apart from z = 0; each is mirrored or not in x, and at least one is
        // mirrored.
        Assert.Equal(new float[] { 0, 30, 60, 90, 120, 150 }, Named("Module").Select(m => m.transform.position.z));
        Assert.All(Named("Module"), m => Assert.Equal(1, System.Math.Abs(m.transform.localScale.x)));
        Assert.Contains(Named("Module"), m => m.transform.localScale.x < 0);
        Assert.Equal(2 + 3 * 4, Named("Decor").Length);
        Assert.Equal(4, Named("Kid", "Crate").Length);
        Assert.Equal(25 + 30 * 5, Game.finish.transform.position.z);
        var track = Find<TerrainGenerator>();
        // Removing takes away the module at z = 0; adding brings the count back to six and lays
        // one more obstacle, going from 4 to 5.
        track.RemoveModuleFromQueue();
        Assert.Equal(new float[] { 30, 60, 90, 120, 150 }, Named("Module").Select(m => m.transform.position.z));
        track.AddModuleToQueue();
        Assert.Equal(6, Named("Module").Length);
        Assert.Equal(5, Named("Kid", "Crate").Length);
    }

    [Fact]
    public void ObstaclesThatSettleStayAndOnesStillMovingAfterASecondGo()
    {
        Race();
        var falling = Named("Kid", "Crate").Last();
        // Sent 50 below the ground, it is still falling after 51 frames (1.02 s), and by then it
        // is gone.
        falling.transform.position = new Vector3(0, -50, 60);
        Run("51");
        Assert.True(falling == null);
        var generator = Find<ObstacleGenerator>();
        // With the limit at 3, each spawned obstacle rests with its 1-high box centred at y = 0.5
        // and is given a second; after the third, the first of them is gone while the second
        // stays.
        generator.numberOfObstacles = 3;
        var settled = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            generator.SpawnObstacle();
            settled.Add(Engine.objects.Last());
            settled[i].transform.position = new Vector3(0, 0.5f, 60 + 2 * i);
            Run("51");
            Assert.True(settled[i] != null);
        }
        Assert.True(settled[0] == null);
        Assert.True(settled[1] != null);
    }

    [Fact]
    public void SteeringPushesAndTurnsEachCarAndTheAnimatorsFollow()
    {
        Race();
        // Ten frames of opposite steering turn P1 to y = 10 and P2 to y = 350, which is -10
        // wrapped into the range 0 to 360.
        Run("10 Horizontal1=1 Horizontal2=-1");
        Assert.True(P1.transform.position.x > -2);
        Assert.True(P2.transform.position.x < 2);
        Assert.Equal(10, P1.transform.eulerAngles.y, 3);
        Assert.Equal(350, P2.transform.eulerAngles.y, 3);
        Animator left = P1.GetComponent<Animator>(), right = P2.GetComponent<Animator>();
        Assert.True(left.bools["Droite"] && !left.bools["Gauche"]);
        Assert.True(right.bools["Gauche"] && !right.bools["Droite"]);
        Run("1");
        Assert.All(new[] { left, right }, a => Assert.False(a.bools["Droite"] || a.bools["Gauche"]));
    }

    [Fact]
    public void FirePillowThrowsOneFromTheThrowerAndNoSecondBeforeReload()
    {
        Race();
        // A throw right at the start does nothing; after 50 frames (one second), a throw puts one
        // Pillow at the thrower's x to one decimal, and a press in the very next frame adds none.
        Run("1 FirePillow2");
        Assert.Empty(Named("Pillow"));
        Run("50");
        Run("1 FirePillow2");
        var pillow = Assert.Single(Named("Pillow"));
        Assert.Equal(P2.transform.position.x, pillow.transform.position.x, 1);
        Run("1 FirePillow2");
        Assert.Single(Named("Pillow"));
        Run("50");
        Run("1 FirePillow2");
        Assert.NotSame(pillow, Named("Pillow").Last());
    }

    [Fact]
    public void APillowHitCostsACounterAndDropsABoostBehind()
    {
        Race();
        Run("50");
        Run("1 FirePillow1");
        var pillow = Named("Pillow").Single();
        for (int i = 0; i < 50 && Speed(P2).speedFactorCounter == 3; i++)
            Run("1");
        Assert.True(pillow == null);
        Assert.Equal(2, Speed(P2).speedFactorCounter);
        var boost = Named("SpeedBoost").Single().transform.position;
        Assert.Equal(P2.transform.position + new Vector3(0, 1, -1), boost);
    }

    [Fact]
    public void AtZeroAHitDropsNoBoostAndAFallenPillowGoes()
    {
        Race();
        Speed(P2).speedFactorCounter = 0;
        Run("50");
        Run("1 FirePillow1");
        // Placed 0.3 above P2, the pillow touches P2 in the next frame; starting from 0, the hit
        // takes the counter to -1 and drops no boost.
        Named("Pillow").Single().transform.position = P2.transform.position + new Vector3(0, 0.3f, 0);
        Run("1");
        Assert.Equal(-1, Speed(P2).speedFactorCounter);
        Assert.Empty(Named("SpeedBoost"));
        Run("50");
        Run("1 FirePillow1");
        var pillow = Named("Pillow").Single();
        pillow.transform.position = new Vector3(0, -11, 0);
        Run("1");
        Assert.True(pillow == null);
    }

    [Fact]
    public void AKidGainsACounterAndBoostZonesPushTheCarForward()
    {
        Race();
        // A kid is copied 3 ahead of P1 with its 1-high box resting on the ground; after a second
        // it is gone, P1's counter is 4, and P1's forward speed is 1 above P2's.
        var kid = (GameObject)Object.Instantiate(Find<ObstacleGenerator>().obstaclePrefabs[0], P1.transform.position + new Vector3(0, 0.25f, 3), Quaternion.identity);
        Run("50");
        Assert.True(kid == null);
        Assert.Equal(4, Speed(P1).speedFactorCounter);
        Assert.Equal(1, Velocity(P1).z - Velocity(P2).z, 3);
        // Set 1 up, the boost's trigger box, centred 0.75 lower, spans y 0 to 1 and meets the car;
        // another second raises the speed lead to 2.
        Object.Instantiate(Speed(P1).SpeedBoostPrefab, P1.transform.position + new Vector3(0, 1, 5), Quaternion.identity);
        Run("50");
        Assert.Equal(2, Velocity(P1).z - Velocity(P2).z, 3);
    }

    [Fact]
    public void SuperJumpOnlyForAPlayerFarBehindAndNotTwiceWithin3Seconds()
    {
        Race();
        // After 160 frames (3.2 s), a jump while P2 is not far ahead does nothing; with P2 moved
        // 120 further on, P1 jumps, and another try one second later does not.
        Run("160");
        Run("1 space1");
        Assert.Equal(0, Velocity(P1).y);
        P2.transform.position += new Vector3(0, 0, 120);
        Run("1 space1");
        Assert.True(Velocity(P1).y > 0);
        Run("50");
        Run("1 space1");
        Assert.Equal(0, Velocity(P1).y);
    }

    [Fact]
    public void CarsGoBackToTheLastCheckpointWhenFallenOrUpsideDownOver2Seconds()
    {
        Race();
        Run("250");
        Assert.InRange(P1.transform.position.z, 31, 60);
        P1.transform.position = new Vector3(-2, -4, 50);
        Run("1");
        Assert.Equal(0, P1.transform.position.x);
        Assert.Equal(31, P1.transform.position.z, 1);
        // Upside down for 90 frames (1.8 s), then upright, then upside down again: each spell is
        // under 2 s, so there is no reset yet; 15 more frames make the last spell 2.1 s, and the
        // car is set upright near z 31.
        foreach (var roll in new float[] { 180, 0, 180 })
        {
            P1.transform.eulerAngles = new Vector3(0, 0, roll);
            Run("90");
        }
        Assert.Equal(180, P1.transform.eulerAngles.z);
        Run("15");
        Assert.Equal(0, P1.transform.eulerAngles.z);
        Assert.InRange(P1.transform.position.z, 31, 32);
    }

    [Fact]
    public void ProgressIconsRiseWithEachPlayersDistance()
    {
        Race();
        // P2 at z = 87.5, half of 175, gives icon y = 87.5 * 400 / 175 - 200 = 0; P1 near z = 0
        // gives about -200.
        P2.transform.position = new Vector3(2, 0.25f, 87.5f);
        Run("1");
        foreach (var (icon, player, x) in new[] { (Game.bar.playerIcon1, P1, -20), (Game.bar.playerIcon2, P2, 20) })
        {
            Assert.Equal(x, icon.rectTransform.anchoredPosition.x);
            Assert.Equal(player.transform.position.z * 400 / 175 - 200, icon.rectTransform.anchoredPosition.y, 3);
        }
    }

    [Fact]
    public void EscapePausesTimeAndInputThenResumes()
    {
        Race();
        // Engine.time grows by Time.deltaTime, which is 0.02 * timeScale, so an unchanged time
        // over 50 frames shows that the pause has set the scale to 0.
        Run("1 Escape");
        Assert.Equal("Paused", Text);
        var (place, time) = (P1.transform.position, Engine.time);
        Run("50 Horizontal1=1 FirePillow1");
        Assert.Equal(place, P1.transform.position);
        Assert.Equal(time, Engine.time);
        Assert.False(P1.GetComponent<Animator>().bools["Droite"]);
        Run("1 Escape");
        Assert.Equal("", Text);
        Run("10");
        Assert.True(P1.transform.position.z > place.z);
    }

    [Fact]
    public void TheFirstPlayerInWinsTheOtherIsFrozenAndEscapeThenReturnsToTheMenu()
    {
        Race();
        // P2 is set 2 short of the finish and wins within 30 frames; the loser becomes kinematic,
        // the pinata piece can fall, the dust plays, only the end camera stays on, and the bar is
        // hidden.
        P2.transform.position = new Vector3(2, 0.25f, 173);
        Run("30");
        Assert.Equal("Player 2 wins", Text);
        Assert.True(P1.GetComponent<Rigidbody>().isKinematic);
        Assert.False(Named("Pina1").Single().GetComponent<Rigidbody>().isKinematic);
        Assert.True(Find<ParticleSystem>().isPlaying);
        Assert.Equal(new[] { Game.cameras[2] }, Game.cameras.Where(c => c.gameObject.activeSelf));
        Assert.False(Game.bar.gameObject.activeSelf);
        P1.transform.position = new Vector3(-2, 0.25f, 175);
        Run("150");
        Assert.Equal("Player 2 wins\n Press esc to continue.", Text);
        Run("1 Escape");
        Assert.Equal("Menu", Engine.scene);
    }

    [Fact]
    public void CameraDepthIsTurnedOnOnlyWhereNoModeIsSet()
    {
        Race();
        // Camera 0 had no mode set, so it held None, the enum's first value, and is given Depth;
        // camera 1 keeps the DepthNormals set in the scene builder.
        Assert.Equal(DepthTextureMode.Depth, Game.cameras[0].depthTextureMode);
        Assert.Equal(DepthTextureMode.DepthNormals, Game.cameras[1].depthTextureMode);
    }
}
