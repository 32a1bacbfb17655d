using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game for each test, driven through the example's command interpreter. The scripts keep
/// static state, so tests run one at a time; a script's exception fails the test.
/// </summary>
public abstract class Session : IDisposable
{
    readonly StringWriter _output = new StringWriter();
    protected readonly Host host;

    protected Session()
    {
        host = new Host(Host.DataPath);
        Player.output = _output;
        UnityEngine.Random.InitState(7);
        host.Start();
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    protected string Do(params string[] commands)
    {
        _output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            host.Run(command);
        }
        return _output.ToString();
    }

    protected string Show(string name = null) => Do(name == null ? "show" : "show " + name);

    public void Dispose()
    {
        Assert.Empty(Player.errors);
    }
}
