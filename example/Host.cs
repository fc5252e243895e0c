//THE PROGRAM'S START: A CLIENT PER NAME, IN ITS OWN LOAD CONTEXT AND SAVE FOLDER; ONE SERVER STAND-IN
using System.Reflection;
using System.Runtime.Loader;
using PhotonServer;

public class Host
{
    /// <summary>
    /// THE CLIENTS ARE KEPT IN THE ORDER NAMED, AND STEP RUNS THEM IN THAT ORDER.
    /// </summary>
    readonly List<(string name, Func<string, string> run)> clients = new List<(string, Func<string, string>)>();

    public Host(string folder, params string[] names)
    {
        Server server = new Server();
        foreach (string name in names)
        {
            // A NEW CONTEXT PER CLIENT LOADS THIS ASSEMBLY AGAIN, SO EACH CLIENT HAS ITS OWN
            // STATICS. ONLY THE SERVER IS SHARED.
            Type client = new ClientContext().LoadFromAssemblyPath(typeof(Host).Assembly.Location).GetType("Client");
            // THE SEEDS ARE 0, 1, 2 BY POSITION, AND EACH CLIENT SAVES UNDER FOLDER/NAME.
            clients.Add((name, (Func<string, string>)client.GetMethod("Open").Invoke(null, new object[] { server, Path.Combine(folder, name), clients.Count })));
        }
    }

    //STEP <N>: N FRAMES, EVERY CLIENT IN TURN; ELSE TO THE CLIENT NAMED FIRST
    public string Do(string line)
    {
        string[] words = line.Split(' ', 2);
        if (words[0] == "step")
        {
            // FRAMES INTERLEAVE: STEP 2 WITH CLIENTS A AND B RUNS A, B, A, B. A MISSING OR
            // NON-NUMBER COUNT MEANS 1.
            return string.Concat(Enumerable.Range(0, int.TryParse(words.ElementAtOrDefault(1), out int frames) ? frames : 1).SelectMany(i => clients.Select(c => Said(c.name, c.run("step")))).ToList());
        }
        (string name, Func<string, string> run) = clients.Find(c => c.name == words[0]);
        // WITH DUPLICATE NAMES, THE FIRST CLIENT GETS EVERY COMMAND.
        return run == null ? $"no client {words[0]}\n" : Said(name, run(words.Length > 1 ? words[1] : ""));
    }

    static string Said(string name, string text) => string.Concat(text.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => $"{name}: {l}\n"));

    static void Main(string[] args)
    {
        Host host = new Host(Path.Combine(AppContext.BaseDirectory, "saves"), args);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.Write(host.Do(line));
        }
    }
}

//A CLIENT'S OWN COPY OF THE ASSEMBLIES BESIDE THE HOST, ALL BUT THE SERVER STAND-IN
class ClientContext : AssemblyLoadContext
{
    protected override Assembly Load(AssemblyName name)
    {
        string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
        // NULL FALLS BACK TO THE DEFAULT CONTEXT, SO ALL CLIENTS SHARE THE HOST'S SERVER TYPE.
        return name.Name != "PhotonServer" && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
    }
}
