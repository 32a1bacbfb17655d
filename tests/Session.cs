using System;
using System.IO;
using System.Linq;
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

    /// <summary>A new object in the loaded scene with the component attached.</summary>
    protected static T Attach<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>From the menu into a game whose lucky panel has started the waves.</summary>
    protected void StartGame() => Do("click btn3", "wait 1");

    protected static FigureScriptableObject Card(string name) =>
        FigureManager.n_Card_BackpackItemGroup.Concat(FigureManager.r_Card_BackpackItemGroup)
            .Concat(FigureManager.sr_Card_BackpackItemGroup).Concat(FigureManager.ssr_Card_BackpackItemGroup)
            .First(card => card.figureName == name);

    /// <summary>Puts the card in the backpack, taps the ground and builds it there; null if refused.</summary>
    protected Figure Place(string name, float x, float z)
    {
        int count = GameData.pushFigures.Count;
        UIBackpack.Push(new FigureBackpackItem(Card(name)), ItemType.Card);
        int slot = Array.FindIndex(UIBackpack.GetBackpackItems(), item => item is FigureBackpackItem card && card.figure.figureName == name);
        Do($"tap {x} {z}", $"click Build/cardBtn{slot + 1}");
        return GameData.pushFigures.Count > count ? GameData.pushFigures.Last() : null;
    }

    public void Dispose()
    {
        Assert.Empty(Player.errors);
    }
}
