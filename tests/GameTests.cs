// The jobs of the game, each driven through the example host's commands as a player would.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Host.Start();
    }

    static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Host.Do(command);
    }

    static bool Shown(string name) => Host.Find(name).activeInHierarchy;

    [Fact]
    public void SplashLogsAndLoadsMainMenuAfterTwoSeconds()
    {
        Do("wait 1.9");
        Assert.Equal("Splash", Engine.sceneName);
        Do("wait 0.2");
        Assert.Equal("Main Menu", Engine.sceneName);
        Assert.Contains("analytics Splash", output.ToString());
    }
}
