/*
 * Tests how a networked player instance sets itself up for its own peer and for others. It also
 * checks how NetCharCon mirrors a remote player through RPCs sent to that instance's networkView.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RemotePlayerTests : NetworkTest
{
    [Fact]
    public void YourOwnNetworkPlayerGetsAFollowingCameraAndAnswersHeyImNew()
    {
        StartGame();
        // An own instance from Network.Instantiate gets a following camera and a blue background.
        // HeyImNew then copies the CharControler's power to NetCharCon and leaves CharControler
        // enabled.
        var own = (GameObject)Network.Instantiate(NetPlayer(), new Vector3(0, 2, 2), Quaternion.identity, 0);
        Assert.Contains(GameObject.FindGameObjectsWithTag("MainCamera"), c => c.GetComponent<FollowOnX>().target == own);
        Assert.Equal(Color.blue, Camera.main.backgroundColor);
        var cc = own.GetComponent<CharControler>();
        cc.SetPower(3);
        cc.SetColor(new Color(1, 0, 0));
        own.networkView.RPC("HeyImNew", Network.player, Network.player);
        Assert.Equal(Power.fox, own.GetComponent<NetCharCon>().PowerUp);
        Assert.True(cc.enabled);
        NoErrors();
    }

    [Fact]
    public void AnotherPeersPlayerIsMarkedRemoteAndMirroredByNetCharCon()
    {
        StartGame();
        Prefab("Shell", "Untagged");
        Network.Connect("127.0.0.1", 25002);
        // Sending OnNetworkInstantiate by hand as a client marks the copy Remote, disables its
        // CharControler and detector, and enables NetCharCon.
        var remote = Host.Instantiate(NetPlayer(), new Vector3(0, 2, 2)); // the host's player, as it arrives here
        remote.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo());
        Assert.Equal("NetPlayer(Clone)Remote", remote.name);
        Assert.False(remote.GetComponent<CharControler>().enabled);
        Assert.False(remote.transform.Find("Detector").gameObject.active);
        var nc = remote.GetComponent<NetCharCon>();
        Assert.True(nc.enabled);

        // Local helper aimed at this remote's own networkView rather than at NetCom.
        void Rpc(string name, params object[] args) => remote.networkView.RPC(name, RPCMode.All, args);
        Rpc("SetRemPower", 2);
        Assert.Equal(Power.zilla, nc.PowerUp);
        // RemAni 0 shows the zilla duck frame and shrinks the controller to 0.7; RemAni 1 shows
        // the jump frame.
        Rpc("RemAni", 0);
        Assert.Equal("zilla.duck", Texture(nc.Sprite1));
        Assert.Equal(0.7f, remote.GetComponent<CharacterController>().height);
        Rpc("RemAni", 1);
        Assert.Equal("zilla.jump", Texture(nc.Sprite1));
        Rpc("SetRemColor", new Vector3(1, 0, 0));
        Assert.Equal(new Color(1, 0, 0), nc.NameTag.renderer.material.color);
        Rpc("SetRemName", "Wario");
        Assert.Equal("Wario", nc.NameTag.GetComponent<TextMesh>().text);
        Rpc("HoldShell", "Shell(Clone)");
        Assert.Same(remote.transform, GameObject.Find("Shell(Clone)").transform.parent);
        Rpc("NukeShell");
        Rpc("NoHat");
        Assert.False(nc.cowboyhat.renderer.enabled);
        // Two steps after the scale is flipped to -1, the name tag sits at x 0.5, the shell is
        // gone and CharControler has been removed.
        remote.transform.localScale = new Vector3(-1, 1, 1);
        Engine.Step(2);
        Assert.Null(GameObject.Find("Shell(Clone)"));
        Assert.Null(remote.GetComponent<CharControler>());
        Assert.Equal(0.5f, nc.NameTag.transform.localPosition.x);
        Rpc("PlayerRemDie");
        Assert.Equal(-5, remote.transform.position.z);

        var other = (GameObject)Network.Instantiate(NetPlayer(), Vector3.zero, Quaternion.identity, 0);
        Network.InitializeServer(1, 12345, false);
        other.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo());
        Assert.True(other.transform.Find("Detector").gameObject.active, "a server keeps remote detectors on");
    }
}
