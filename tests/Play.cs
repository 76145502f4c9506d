using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host from the given saves only, and runs its commands.</summary>
static class Play
{
    public static string Start(params (string key, int value)[] saves)
    {
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in saves)
            PlayerPrefs.SetInt(key, value);
        var output = Host.Start();
        Assert.DoesNotContain("error:", output);
        return output;
    }

    /// <summary>Runs the commands; a script that throws fails the test.</summary>
    public static string Run(params string[] commands)
    {
        var output = string.Concat(commands.Select(Host.Run));
        Assert.DoesNotContain("error:", output);
        return output;
    }

    public static GameObject Obj(string name) => Engine.objects.First(o => o.name == name);

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
}
