//PLAIN STAND-IN FOR THE PHOTON GAME SERVER, IN-PROCESS: ROOMS, PLAYERS, A QUEUE PER CLIENT; PLAIN DATA ONLY

namespace PhotonServer;

public class Server
{
    readonly List<Queue<object[]>> queues = new List<Queue<object[]>>();
    //ROOMS BY NAME: THEIR CLIENTS IN JOIN ORDER
    readonly Dictionary<string, List<int>> rooms = new Dictionary<string, List<int>>();
    readonly Dictionary<int, string> nickNames = new Dictionary<int, string>();

    public int AddClient()
    {
        queues.Add(new Queue<object[]>());
        return queues.Count - 1;
    }

    public object[] Receive(int client) => queues[client].Count > 0 ? queues[client].Dequeue() : null;

    public void Send(int client, params object[] message) => queues[client].Enqueue(message);

    public void SendOthers(int client, params object[] message) => RoomOf(client).Where(c => c != client).ToList().ForEach(other => Send(other, message));

    //CREATE IS REFUSED IF THE NAME IS TAKEN, JOIN IF NO SUCH ROOM; AN EMPTY ROOM IS NONE
    public void Join(int client, string room, string nickName, bool create)
    {
        if (create == rooms.GetValueOrDefault(room)?.Count > 0)
        {
            // A REFUSED CREATE OR JOIN SENDS NOTHING BACK, WHILE PUN CALLS ONCREATEROOMFAILED OR
            // ONJOINROOMFAILED.
            return;
        }
        List<int> players = create ? rooms[room] = new List<int>() : rooms[room];
        players.ForEach(other => Send(other, "OnPlayerEnteredRoom", client, nickName));
        players.Add(client);
        nickNames[client] = nickName;
        foreach (string callback in create ? new[] { "OnCreatedRoom", "OnJoinedRoom" } : new[] { "OnJoinedRoom" })
        {
            Send(client, callback, room, players.ToArray(), players.Select(c => nickNames[c]).ToArray());
        }
    }

    public void Leave(int client)
    {
        List<int> players = RoomOf(client);
        if (!players.Remove(client))
        {
            return;
        }
        Send(client, "OnLeftRoom");
        players.ForEach(other => Send(other, "OnPlayerLeftRoom", client));
    }

    List<int> RoomOf(int client) => rooms.Values.FirstOrDefault(r => r.Contains(client)) ?? new List<int>();
}
