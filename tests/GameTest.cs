using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts afresh, with its own device folders and its own NCMB store, and reads what the
// game prints.
public abstract class GameTest : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("NCMB_STORE", StorePath);
        Console.SetOut(output);
    }

    protected string StorePath
    {
        get { return Path.Combine(folder, "store.json"); }
    }

    // Builds the player's title scene for a device folder, as the player starts, and runs a frame.
    protected TitleScene Start(string device = "device")
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Path.Combine(folder, device));
        TitleScene scene = TitleScene.Build();
        Engine.RunFrame();
        return scene;
    }

    // Runs player commands and gives what was printed meanwhile.
    protected string Run(TitleScene scene, params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            Assert.True(Program.Execute(scene, command), "the player ended at: " + command);
        }
        return output.ToString();
    }

    // Runs frames until the call's callback comes.
    protected NiftyNetwork.ReturnData Call(Action<NiftyNetwork.CallBackData> call)
    {
        bool done = false;
        NiftyNetwork.ReturnData result = new NiftyNetwork.ReturnData();
        call(value =>
        {
            result = value;
            done = true;
        });
        for (int i = 0; i < 60 * 60 && !done; i++)
        {
            Engine.RunFrame();
        }
        Assert.True(done, "no callback");
        return result;
    }

    // A device that signs up; gives its user id.
    protected string SignUp(string device, string name, int address, int subject = 0, int club = 0)
    {
        NiftyNetwork network = Start(device).network;
        Assert.Equal(NiftyNetwork.RESULT.SUCCESS, Call(network.CallTime).result);
        Assert.Equal(NiftyNetwork.RESULT.SUCCESS, Call(callback => network.CallSignUp(name, 1, 2, 0, 14, subject, club, address, 1, 1, 0, 0, 0, callback)).result);
        return network.GetUserId();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }
}
