// Stand-in for the Photon networking library: only what the project calls. There is no server
// here, so leaving a room only says so.
using System;

public static class PhotonNetwork
{
    public static void LeaveRoom() => Console.WriteLine("[photon] left the room");
}

public class PhotonPlayer
{
}
