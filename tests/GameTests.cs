//EACH TEST PLAYS A PART OF THE GAME, WITH ITS RULES, AS A USER TYPES IT TO THE HOST
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// EVERY TEST GETS ITS OWN INSTANCE, SO EACH ONE STARTS WITH A NEW FOLDER AND A NEW HOST FOR ALICE
/// AND BOB.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// A NEW GUID NAMES THE FOLDER, SO TESTS NEVER SEE EACH OTHER'S PLAYER FILES.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    readonly Host host;

    public GameTests() => host = new Host(folder, "Alice", "Bob");

    /// <summary>
    /// DELETES THE FOLDER AND ALL IT HOLDS WHEN THE TEST ENDS.
    /// </summary>
    public void Dispose() => Directory.Delete(folder, true);

    /// <summary>
    /// RUNS THE LINES IN ORDER AND JOINS WHAT EACH ONE RETURNS, SO AN EXACT MATCH ON THE RESULT
    /// ALSO CHECKS THAT NO OTHER LINE PRINTED ANYTHING.
    /// </summary>
    string Run(params string[] lines) => string.Concat(lines.Select(host.Do));

    //THE SCREEN AFTER THE LINES BEFORE; . TAKES NEWLINES
    void Shows(string client, string pattern, params string[] before) => Assert.Matches(new Regex(pattern, RegexOptions.Singleline), Run(before.Append(client + " show").ToArray()));

    //ALICE'S ROOM R1, THEN BOB'S LINES
    void Room(params string[] bob) => Run(new[] { "Alice click StartGame", "Bob click StartGame", "step 3", "Alice type username Al", "Alice type createInput r1", "Alice click CreateRoom", "step 1" }.Concat(bob).Append("step 1").ToArray());

    /// <summary>
    /// BOB PICKS THE NEXT SKIN, NAMES HIMSELF BO AND JOINS ALICE'S ROOM R1.
    /// </summary>
    static readonly string[] Join = { "Bob click NextSkin", "Bob type username Bo", "Bob type joinInput r1", "Bob click JoinRoom" };

    //LANDED: ALICE (PLAYER0) AT X 4, BOB (PLAYER1) AT -4
    void Round(params string[] bob)
    {
        Room(bob);
        Run("Alice click StartGame", "step 30");
    }

    //ALICE TURNS LEFT ONTO THE PICKUPS AT X 2
    void PickUp() => Run("Alice press A", "step 7", "Alice release A", "step 30");

    string Fire() => Run("Alice press Mouse0", "step 2", "Alice release Mouse0");

    //X, Y OF THE FIRST OBJECT SO NAMED
    float[] At(string client, string name, params string[] before) => Regex.Match(Run(before.Append(client + " show").ToArray()), name + @" \(([^,]+), ([^)]+)\)").Groups.Values.Skip(1).Select(g => float.Parse(g.Value)).ToArray();

    [Fact]
    public void StartScreenOpensTheMenuAndExitQuits()
    {
        Assert.Contains("Alice: MenuScene", Run("Alice click StartGame", "Alice show"));
        // THE WHOLE OUTPUT IS ONLY THE QUIT LINE, SO THE CLICK AND THE STEP PRINT NOTHING.
        Assert.Equal("Bob: quits\n", Run("Bob click Exit", "step 1", "Bob show"));
    }

    [Fact]
    public void LauncherFreesTheCursorRestoresTheSkinAndReconnectsForASecondRound()
    {
        // ALICE STARTS WITH A SAVED SKIN 2; BOB'S FILE IS BROKEN JSON AND MUST FALL BACK TO SKIN0.
        File.WriteAllText(Path.Combine(folder, "Alice", "player_.file"), "{\"skinType\":2}");
        File.WriteAllText(Path.Combine(folder, "Bob", "player_.file"), "{");
        Round();
        Shows("Bob", "connected True, in lobby True.*Skin0");
        // ALICE GOES BACK TO THE LOBBY AND OPENS R1 AGAIN WITHOUT RETYPING HER USERNAME.
        Run("Alice click BackToLobby", "Alice click StartGame", "step 3", "Alice type createInput r1", "Alice click CreateRoom");
        Shows("Alice", "cursor None, connected True, in lobby True.*Skin2");
        Shows("Alice", "Room name:r1", "step 1");
        // THE PLAYER SPAWNED IN THIS SECOND ROUND IS EXPECTED AS PLAYER2.
        Shows("Alice", "SpawnPlayers.*Player2", "Alice click StartGame", "step 1");
    }

    [Fact]
    public void SkinsWrapBothWays()
    {
        // GOING BACK FROM SKIN0 WRAPS TO SKIN2, AND GOING FORWARD FROM SKIN2 WRAPS TO SKIN0.
        Assert.Contains("Skin2", Run("Alice click StartGame", "Alice click PreviuosSkin", "Alice show"));
        Assert.Contains("Skin0", Run("Alice click NextSkin", "Alice show"));
    }

    [Fact]
    public void CreateRoomShowsTheLobby()
    {
        Room();
        Shows("Alice", "LauncherCanvas.*hidden.*MenuCanvas \\(0, 0\\) canvas\n.*Room name:r1.*Al is a Simp.*StartButton");
        // CREATING THE ROOM SAVES ALICE'S SKIN CHOICE TO HER PLAYER FILE.
        Assert.Equal("{\"skinType\":0}", File.ReadAllText(Path.Combine(folder, "Alice", "player_.file")));
    }

    [Fact]
    public void JoinRoomListsEveryPlayerAndAMissingRoomChangesNothing()
    {
        Room("Bob type joinInput r9");
        string shown = Run("Bob show");
        // JOINING THE MISSING ROOM R9 MUST LEAVE BOB'S SCREEN EXACTLY AS IT WAS.
        Assert.Equal(shown, Run("Bob click JoinRoom", "step 1", "Bob show"));
        Run(Join.Append("step 1").ToArray());
        Shows("Alice", "Al is a Simp.*Bo is a Simp");
        // NOTHING AFTER BO'S LINE MAY SAY STARTBUTTON, SO BOB, WHO DID NOT CREATE THE ROOM, HAS NO
        // START BUTTON.
        Shows("Bob", "Al is a Simp.*Bo is a Simp((?!StartButton).)*$");
    }

    [Fact]
    public void LeavingDropsThePlayerAndTheNewMasterGetsTheStartButton()
    {
        Room(Join);
        Assert.Contains("FirstScene", Run("Alice click ReturnToMainScreen", "step 1", "Alice show"));
        // ^ ANCHORS AT THE TOP OF THE SCREEN, SO NO "AL IS" LINE MAY COME BEFORE BOB'S START
        // BUTTON.
        Shows("Bob", "^((?!Al is).)*StartButton");
        Assert.Contains("FirstScene", Run("Bob click BackToMenu", "Bob show"));
    }

    [Fact]
    public void StartGameSpawnsEachPlayerOnEveryClientEachRound()
    {
        Round(Join);
        Shows("Alice", "health 100/100.*Player0 \\(4, 0.5\\).*Al is a Simp\"\n.*Camera \\(4, 1.2\\).*Player1 \\(-4, 0.5\\)");
        // AFTER PLAYER0, EXACTLY TWO PICKUP NAMES MUST FOLLOW UP TO THE END OF BOB'S SCREEN.
        Shows("Bob", "Player1 \\(-4, 0.5\\).*Camera \\(-4, 1.2\\).*Player0 \\(4, 0.5\\)((?!Pickup).)*(Pickup((?!Pickup).)*){2}$");
    }

    [Fact]
    public void MovingTurnsAndIsSeenByTheOthersAndSpaceJumpsOnlyFromTheGround()
    {
        Round(Join);
        Run("Alice press A", "step 5", "Alice release A", "step 30");
        // FIVE STEPS OF A MOVE ALICE FROM X 4 TO X 3, AND BOB SEES THE SAME POSITION.
        Shows("Bob", "Player0 \\(3, 0.5\\)\n.*\n.*Weapon \\(2.1, 0.8\\)");
        // JUMPING FROM GROUND HEIGHT 0.5 MUST PASS Y 5 AFTER 70 STEPS, AND 10 STEPS LATER SHE MUST
        // BE LOWER AGAIN.
        float high = At("Alice", "Player0", "Alice press Space", "step 70")[1];
        Assert.True(high > 5 && At("Alice", "Player0", "step 10")[1] < high);
    }

    [Fact]
    public void PickupShowsTheWeapon()
    {
        Round();
        PickUp();
        Shows("Alice", "\"X2\"\n.*\"Simp Cannon\"\n.*WeaponImage \\(0, 0\\) scale 3 image Cannon alpha 1");
    }

    [Fact]
    public void ShootingSpendsTheAmmoThenTheWeaponGoes()
    {
        Round();
        PickUp();
        Fire();
        Fire();
        // THE THIRD SHOT, WITH THE AMMO USED UP, MUST NOT THROW.
        Assert.DoesNotContain("Exception", Fire());
        // THE AMMO AND WEAPON TEXTS ARE EMPTY AND THE WEAPON IMAGE HAS ALPHA 0.
        Shows("Alice", "Ammo \\(0, 0\\) \"\"\n.*\"\"\n.*alpha 0.*Simp Cannon \\(.*Simp Cannon \\(((?!Simp Cannon).)*$");
    }

    [Fact]
    public void HitTakesDamageOnlyFromTheOwnersHealth()
    {
        Round(Join);
        PickUp();
        Fire();
        Assert.Contains("Simp Cannon (", Run("Bob show"));
        // ONE HIT TAKES BOB FROM 100 TO 50; AFTER 40 STEPS A HITEFFECT IS SHOWN AND NO CANNON
        // OBJECT IS LEFT AFTER HIS HEALTH.
        Shows("Bob", "health 50/100((?!Cannon \\().)*HitEffect((?!Cannon \\(|HitEffect).)*$", "step 40");
        // THE SHOOTER'S OWN HEALTH STAYS FULL.
        Assert.Contains("health 100/100", Run("Alice show"));
    }

    [Fact]
    public void FallingKillsOnEveryClientAndTheCameraFollowsALivingPlayer()
    {
        Round(Join);
        // BOB WALKS LEFT FOR 120 STEPS; HIS POSITION IS READ HERE.
        float[] fallen = At("Bob", "Player1", "Bob press A", "step 120", "Bob release A");
        Run("Bob press D", "step 100");
        // WITH BOB DEAD, HIS CAMERA MOVES TO X 4, WHERE ALICE LANDED.
        Shows("Bob", "health 0/100.*\"YOU DIED\"\n.*Skin1 _Fade 0.*Camera \\(4,");
        Shows("Alice", "Player1.*Skin1 _Fade 0");
        // PRESSING D AFTER DEATH MUST NOT MOVE BOB AT ALL.
        Assert.Equal(fallen, At("Bob", "Player1"));
    }

    [Fact]
    public void LastAliveSeesTheWinImage()
    {
        Round(Join);
        PickUp();
        // FOUR SHOTS, EACH FOLLOWED BY 20 STEPS; AT 50 DAMAGE A HIT, TWO HITS ARE ENOUGH TO BRING
        // BOB TO 0.
        for (int i = 0; i < 4; i++)
        {
            Fire();
            Run("step 20");
        }
        Shows("Alice", "alpha 1 _Fade 1\n", "step 60");
        Shows("Bob", "health 0/100.*WinImage.*hidden");
    }

    [Fact]
    public void InGameMenu()
    {
        Round(Join);
        Shows("Alice", "cursor None.*Menu \\(", "Alice press Escape", "step 1", "Alice release Escape");
        // AFTER RESUMING, NEITHER THE LOCKED CURSOR NOR THE MENU MAY BE SHOWN.
        Assert.DoesNotMatch("cursor None|Menu \\(", Run("Alice click ResumeGame", "Alice show"));
        Assert.Contains("FirstScene", Run("Bob click BackToLobby", "Bob show"));
        Assert.Equal("Alice: quits\n", Run("Alice click ExitGame"));
    }

    [Fact]
    public void PlatformFallsAfterThirtySeconds()
    {
        Round();
        // AFTER 1440 STEPS THE PLATFORM IS STILL AT (7, 3); 40 STEPS MORE TAKE ITS Y BELOW 3.
        Assert.Contains("FallingPlatform (7, 3)", Run("step 1440", "Alice show"));
        Assert.True(At("Alice", "FallingPlatform", "step 40")[1] < 3);
    }

    [Fact]
    public void BackgroundFollowsTheCameraByItsFactorAndWraps()
    {
        Round();
        // THE LEFT OPERAND RUNS FIRST, SO D IS PRESSED BEFORE THE BACKGROUND IS READ. A CAMERA AT
        // X 6 GIVES AN EXPECTED BACKGROUND X OF 4 + 6 × 0.5 = 7, CHECKED TO ONE DECIMAL PLACE.
        Assert.Equal(4 + At("Alice", "Camera", "Alice press D", "step 25")[0] * 0.5f, At("Alice", "Background")[0], 1);
    }
}
