//WORKING REPLACEMENT OF PHOTON REALTIME'S PLAYER AND ROOM, NOT PHOTON'S CODE
namespace Photon.Realtime;

public class Player
{
    public int ActorNumber;
    public string NickName;
}

public class Room
{
    public string Name;
}

public enum DisconnectCause { DisconnectByClientLogic }
