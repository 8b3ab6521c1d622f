using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs, played through the example's scenes on the engine stand-in.</summary>
public class GameTests
{
    static GameTests() => Scenes.Register();

    static void Begin(int scene)
    {
        Random.InitState(1);
        Host.Begin(scene);
        Host.Step(Scenes.Frame);
    }

    static T Find<T>() => Object.FindObjectOfType<T>();

    [Fact]
    public void HungerRunsOutAndTheFrogDies()
    {
        Begin(1);
        var frog = Find<Frog>();
        frog._hungry = 0.5f;
        Scenes.Wait(1);

        Assert.True(frog._dead);
        Assert.False(frog.gameObject.activeSelf);
        Assert.Equal("Лягушка настолько голодна что упала замертво", GameObject.Find("DeathCause").GetComponent<Text>().text);
        float stopped = Find<Counter>()._timer;
        Scenes.Wait(1);
        Assert.Equal(stopped, Find<Counter>()._timer);
    }
}
