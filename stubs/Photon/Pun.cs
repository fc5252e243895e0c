//WORKING REPLACEMENT OF THE PUN 2 CLIENT, NOT PHOTON'S CODE, THROUGH THE SERVER STAND-IN THAT THE HOST HANDS IN
using Photon.Realtime;
using PhotonServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Photon.Pun;

public static class PhotonNetwork
{
    //THE HOST'S SERVER, AND PREFABS BY NAME (PUN'S RESOURCES)
    public static Server server;
    public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    public static string NickName;
    public static bool AutomaticallySyncScene;
    internal static List<MonoBehaviourPunCallbacks> targets = new List<MonoBehaviourPunCallbacks>();
    internal static int actor = -1;
    static List<Player> players = new List<Player>();
    //ONE PLAYER OBJECT PER ACTOR
    static Dictionary<int, Player> known = new Dictionary<int, Player>();
    static int views;

    public static bool IsConnected, InLobby;
    public static Room CurrentRoom;

    public static Player[] PlayerList => players.ToArray();

    public static bool IsMasterClient => players.Count > 0 && players[0].ActorNumber == actor;

    //REFUSED UNTIL A DISCONNECT IS DONE
    public static void ConnectUsingSettings()
    {
        actor = actor < 0 ? server.AddClient() : actor;
        if (!IsConnected)
        {
            server.Send(actor, "OnConnectedToMaster");
        }
    }

    public static void JoinLobby() => server.Send(actor, "OnJoinedLobby");

    public static void CreateRoom(string roomName) => server.Join(actor, roomName, NickName, true);

    public static void JoinRoom(string roomName) => server.Join(actor, roomName, NickName, false);

    //DROPS WHAT IS QUEUED; DONE AT ONDISCONNECTED
    public static void Disconnect()
    {
        while (actor >= 0 && server.Receive(actor) != null) { }
        server.Leave(actor);
        if (IsConnected)
        {
            server.Send(actor, "OnDisconnected");
        }
    }

    public static void LoadLevel(string levelName) => LoadLevel(SceneManager.scenes.FindIndex(s => s.name == levelName));

    //FROM THE MASTER WITH AUTOMATICALLYSYNCSCENE, ON EVERY CLIENT IN THE ROOM
    public static void LoadLevel(int levelNumber)
    {
        if (IsMasterClient && AutomaticallySyncScene)
        {
            server.SendOthers(actor, "Load", levelNumber);
        }
        SceneManager.LoadScene(levelNumber);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
    {
        float[] at = { position.x, position.y, position.z, rotation.x, rotation.y, rotation.z, rotation.w };
        int id = actor * 1000 + ++views;
        server.SendOthers(actor, "Instantiate", prefabName, actor, id, at);
        return Make(prefabName, actor, id, at);
    }

    //MADE INACTIVE, GIVEN ITS VIEW'S OWNER, THEN ACTIVATED
    static GameObject Make(string prefabName, int owner, int id, float[] at)
    {
        GameObject prefab = prefabs[prefabName];
        prefab.SetActive(false);
        GameObject copy = Object.Instantiate(prefab, new Vector3(at[0], at[1], at[2]), new Quaternion(at[3], at[4], at[5], at[6]));
        prefab.SetActive(true);
        foreach (PhotonView view in copy.GetComponents<PhotonView>())
        {
            (view.ViewID, view.Owner, view.IsMine) = (id, known.GetValueOrDefault(owner), owner == actor);
        }
        copy.SetActive(true);
        return copy;
    }

    //EACH FRAME: WHAT THE SERVER SENT, THEN WHAT MY VIEWS' OBSERVED COMPONENTS WRITE
    public static void Service()
    {
        for (object[] m; actor >= 0 && (m = server.Receive(actor)) != null;)
        {
            try
            {
                Handle(m);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>())
        {
            // Only the first IPunObservable on the view's object is written, and on every Service
            // call; PUN writes the components in the view's observed list, at its serialization
            // rate.
            if (view.IsMine && view.GetComponent<IPunObservable>() is IPunObservable observed)
            {
                PhotonStream stream = new PhotonStream { IsWriting = true };
                // The info passed here carries no sender or timestamp, unlike PUN's, which reports
                // them.
                observed.OnPhotonSerializeView(stream, new PhotonMessageInfo());
                server.SendOthers(actor, "Serialize", view.ViewID, stream.data.ToArray());
            }
        }
    }

    //A CALLBACK AFTER ITS STATE, OR ANOTHER CLIENT'S LOAD, COPY, RPC OR SERIALIZATION
    static void Handle(object[] m)
    {
        switch (m[0])
        {
            case "OnConnectedToMaster":
                IsConnected = true;
                break;
            case "OnJoinedLobby":
                InLobby = true;
                break;
            case "OnCreatedRoom" or "OnJoinedRoom":
                CurrentRoom = new Room { Name = (string)m[1] };
                players = ((int[])m[2]).Select((a, i) => PlayerOf(a, ((string[])m[3])[i])).ToList();
                InLobby = false;
                break;
            case "OnPlayerEnteredRoom":
                players.Add(PlayerOf((int)m[1], (string)m[2]));
                Call("OnPlayerEnteredRoom", players.Last());
                return;
            case "OnPlayerLeftRoom":
                Player left = known[(int)m[1]], master = players[0];
                players.Remove(left);
                Call("OnPlayerLeftRoom", left);
                if (master == left)
                {
                    Call("OnMasterClientSwitched", players[0]);
                }
                return;
            case "OnDisconnected":
                IsConnected = InLobby = false;
                Call("OnDisconnected", DisconnectCause.DisconnectByClientLogic);
                return;
            case "OnLeftRoom":
                CurrentRoom = null;
                players.Clear();
                break;
            case "Load":
                SceneManager.LoadScene((int)m[1]);
                return;
            case "Instantiate":
                Make((string)m[1], (int)m[2], (int)m[3], (float[])m[4]);
                return;
            case "RPC":
                View((int)m[1])?.gameObject.SendMessage((string)m[2]);
                return;
            case "Serialize":
                View((int)m[1])?.GetComponent<IPunObservable>().OnPhotonSerializeView(new PhotonStream { data = ((object[])m[2]).ToList() }, new PhotonMessageInfo());
                return;
        }
        Call((string)m[0]);
    }

    //TO THE ENABLED TARGETS, IN THE ORDER THEY REGISTERED
    static void Call(string callback, params object[] args)
    {
        foreach (MonoBehaviourPunCallbacks target in targets.ToList().Where(targets.Contains))
        {
            Engine.Send(target, callback, args);
        }
    }

    static Player PlayerOf(int actorNumber, string nickName)
    {
        Player player = known[actorNumber] = known.GetValueOrDefault(actorNumber) ?? new Player { ActorNumber = actorNumber };
        player.NickName = nickName;
        return player;
    }

    static PhotonView View(int id) => Object.FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.ViewID == id);
}

public class PhotonView : MonoBehaviour
{
    public int ViewID;

    public Player Owner;
    public bool IsMine;

    //HERE AT ONCE, AND ON THE COPIES AT THE OTHERS
    public void RPC(string methodName, RpcTarget target)
    {
        // The target is ignored, and the method runs by name whether or not it carries PunRPC; PUN
        // requires that attribute and routes the call by the target given.
        PhotonNetwork.server.SendOthers(PhotonNetwork.actor, "RPC", ViewID, methodName);
        gameObject.SendMessage(methodName);
    }
}

public class MonoBehaviourPunCallbacks : MonoBehaviour
{
    public virtual void OnEnable() => PhotonNetwork.targets.Add(this);

    public virtual void OnDisable() => PhotonNetwork.targets.Remove(this);

    public virtual void OnConnectedToMaster() { }

    public virtual void OnJoinedLobby() { }

    public virtual void OnCreatedRoom() { }

    public virtual void OnJoinedRoom() { }

    public virtual void OnLeftRoom() { }

    public virtual void OnDisconnected(DisconnectCause cause) { }

    public virtual void OnPlayerEnteredRoom(Player newPlayer) { }

    public virtual void OnPlayerLeftRoom(Player otherPlayer) { }

    public virtual void OnMasterClientSwitched(Player newMasterClient) { }
}

public class PunRPC : Attribute { }

public enum RpcTarget { All }

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public struct PhotonMessageInfo { }

//VECTORS AND QUATERNIONS CROSS AS PLAIN NUMBERS
public class PhotonStream
{
    internal List<object> data = new List<object>();
    int read;

    public bool IsWriting { get; internal set; }

    public void SendNext(object obj) => data.Add(obj is Vector3 v ? new[] { v.x, v.y, v.z } : obj is Quaternion q ? new[] { q.x, q.y, q.z, q.w } : obj);

    public object ReceiveNext()
    {
        object obj = data[read++];
        return obj is float[] f ? f.Length == 3 ? (object)new Vector3(f[0], f[1], f[2]) : new Quaternion(f[0], f[1], f[2], f[3]) : obj;
    }
}
