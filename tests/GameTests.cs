/*
 * Tests the game end to end. Most tests rebuild the scene, run its first frame, feed commands to
 * Program.Run and match the returned state line. Others inspect objects, payload serialization or
 * the transform's authority rule directly. The engine stubs keep static state across tests, such
 * as the object list, singletons, the frame rate and the pointer flag; Build clears the objects,
 * but values such as targetFrameRate carry over unless a test sets them.
 */
using System.Diagnostics;
using System.Reflection;
using Unity.Netcode;
using UnityEngine;
using valbedex;
using Xunit;

public class GameTests
{
    // The state line after the scene's first frame and the commands.
    static string Run(params string[] commands)
    {
        Scene.Build();
        var state = Program.Run("frames 1");
        foreach (var command in commands)
            state = Program.Run(command);
        return state;
    }

    /// <summary>
    /// Each row is a regular expression followed by the commands. \| matches the state's separator,
    /// and the two spaces after "server" or "host" are the transport printing nothing while no
    /// address is set.
    /// </summary>
    [Theory]
    [InlineData(@"network: server  \| players:  \|", "click StartServerButton")]
    [InlineData(@"^open:  \|.*server 1", "click StartServerButton", "click GuestButton")]
    [InlineData(@"cursor: None, visible True", "key Escape", "mouse ui")]
    [InlineData(@"cursor: Locked, visible False", "mouse")]
    [InlineData(@"cursor: None, visible True", "mouse", "key Escape")]
    [InlineData(@"network: host  \| players: Guess ", "click HostButton")]
    [InlineData(@"dance \(dance1, 0\) \|", "click GuestButton", "click Dance1")]
    [InlineData(@"dance \(dance2, 0\) \|", "click GuestButton", "click Dance2")]
    [InlineData(@"dance \(dance3, 0\) \|", "click GuestButton", "click Dance3")]
    [InlineData(@"muted: True, icon False", "click GuestButton", "click SoundButton")]
    [InlineData(@"muted: False, icon True", "click GuestButton", "click SoundButton", "click SoundButton")]
    [InlineData(@"^open: WaitingUI \|", "click MetaMaskButton")]
    [InlineData(@"^open: InGameUI .*client 1.*players: Guess .*metamask: True 0x5a \|", "click MetaMaskButton", "send WebGLInteract Receive_Account 0x5a")]
    [InlineData(@"^open: LoginErrorUI .*error: No$", "click MetaMaskButton", "send WebGLInteract Receive_LoginError No")]
    [InlineData(@"^open: SigninUI \|", "click MetaMaskButton", "send WebGLInteract Receive_LoginError No", "click OkButton")]
    [InlineData(@""" yaw 27, dance", "click GuestButton", "look 1 -0.5 2")]
    [InlineData(@"yaw 270 \|", "look -1 0 0")]
    [InlineData(@"yaw 0 \|", "look 0 0 1")]
    public void Job(string state, params string[] commands) => Assert.Matches(state, Run(commands));

    [Fact]
    public void StartUpOpensSignInCapsTheFrameRateAndAnimatesTheNpc()
    {
        // Reset first because the frame rate is static and another test sets it to 20, so a 60
        // afterwards must come from start-up.
        Application.targetFrameRate = -1;
        Assert.StartsWith("open: SigninUI | cursor", Run());
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(GameObject.Find("NPC").GetComponent<Animator>().GetBool("isDancing"));
    }

    [Fact]
    public void BatchModeServesOnTheSanitizedAddress()
    {
        var start = new ProcessStartInfo("dotnet", "Host.dll -batchmode") { RedirectStandardOutput = true, RedirectStandardInput = true };
        using var host = Process.Start(start);
        // Closing input ends the host's read loop after the first state is printed, so ReadToEnd
        // returns.
        host.StandardInput.Close();
        Assert.Matches(@"Server Starting...\n.*network: server 127\.0\.0\.1:7777", host.StandardOutput.ReadToEnd());
        Run();
        typeof(GameManager).GetField("_serverAddress", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameManager.Instance, "my-host.local");
        // The expected address has the hyphen of my-host.local removed.
        Assert.Contains("client myhost.local:7777", Program.Run("click GuestButton"));
    }

    [Fact]
    public void GuestSignInPlacesANamedPlayerAtSpawnPosWithTheCameraOnItsLookPoint()
    {
        // The captured name must appear again as the label text, through \1.
        Assert.Matches(@"^open: InGameUI .*client 127\.0\.0\.1:7777 \| players: (Guess [A-Za-z0-9]{5}) at \(4\.00, 0\.00, -6\.00\) yaw 90, "
            + @"label ""\1"".*follows LookPoint\(Clone\), looks at LookPoint\(Clone\).*metamask: False  \|", Run("click GuestButton"));
        Player.Instance.PlayerName.Value = "Guess again";
        Assert.Contains("label \"Guess again\"", Program.Run("frames 1"));
    }

    [Fact]
    public void TheDanceClientRpcPlaysForOthersOnly()
    {
        Run("click GuestButton");
        // Cloned without a Netcode spawn, so this player's behaviours keep IsOwner false and
        // OnNetworkSpawn never runs on them.
        var other = Object.Instantiate(NetworkManager.Singleton.NetworkConfig.PlayerPrefab);
        foreach (var player in new[] { Player.Instance.gameObject, other })
            player.GetComponent<Player>().PlayDance_ClientRpc("dance2");
        // The spawned, owning player keeps layer 4 empty while the clone plays dance2.
        Assert.Matches(@"players: Guess \w+ at \(4.*dance \(, 0\), .*dance \(dance2, 0\) \|", Program.Run("frames 1"));
    }

    [Fact]
    public void ClientNetworkTransformIsServerAuthoritativeOnlyWhenSetToServer()
    {
        var transform = new ClientNetworkTransform();
        Assert.False(transform.IsServerAuthoritative());
        transform.authorityMode = AuthorityMode.Server;
        Assert.True(transform.IsServerAuthoritative());
    }

    [Fact]
    public void PayloadsReadBackAsWritten()
    {
        var input = new InputPayload { Tick = 7, Move = new Vector2(0.5f, -1), Euler = 270 };
        var state = new StatePayload { Tick = 8, Position = new Vector3(1, 2, 3), Rotation = new Quaternion(0, 0.6f, 0, 0.8f) };
        var writer = new BufferSerializerWriter();
        input.NetworkSerialize(new BufferSerializer<BufferSerializerWriter>(writer));
        state.NetworkSerialize(new BufferSerializer<BufferSerializerWriter>(writer));
        // The reader must consume the same bytes in the same order as the writer, since both
        // payloads share one buffer.
        var reader = new BufferSerializer<BufferSerializerReader>(new BufferSerializerReader(writer.ToArray()));
        var (inputBack, stateBack) = (new InputPayload(), new StatePayload());
        inputBack.NetworkSerialize(reader);
        stateBack.NetworkSerialize(reader);
        Assert.Equal((input, state), (inputBack, stateBack));
    }

    [Fact]
    public void TheLookPointCoversHalfTheWayAt60FpsAndLandsUnder30()
    {
        Run("click GuestButton");
        var lookPoint = GameObject.Find("LookPoint(Clone)").transform;
        var target = Player.Instance.transform.position + new Vector3(0, 1.172f, 0);
        // Halfway between the current point and the target: at 60 frames per second, one frame
        // must cover half the remaining distance.
        var halfWay = (lookPoint.position + target) * 0.5f;
        Program.Run("frames 1");
        // Compared as text at two decimals, so float rounding below that is tolerated.
        Assert.Equal(halfWay.ToString(), lookPoint.position.ToString());
        Application.targetFrameRate = 20;
        Program.Run("frames 1");
        // At 20 frames per second, the point must land exactly on the target, not merely near it.
        Assert.Equal(target, lookPoint.position);
    }
}
