// Example for the network client library (001-009): connects through GameNetworkClient, registers
// and logs in with the e-mail and password given, calls a few managers, prints every callback.
// Usage: NetworkExample <email> <password> [host:port]   (default 127.0.0.1:5056)
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Network.ClientEngine.GameClient;
using Network.ClientEngine.GameClient.Builder.EconomicsInfo;
using Network.ClientEngine.GameClient.Builder.GameInfo;
using Network.ClientEngine.GameClient.Builder.ProfileInfo;
using Network.ClientEngine.GameClient.Login;
using Network.ClientEngine.GameClient.Social.UsersInfo;
using Network.Common;
using Network.Data.CityBuilder;

public static class Program
{
    public static int Main(string[] args)
    {
        // The exit code is 2 for missing arguments, 1 for a failed start, login, disconnect or
        // timeout, and 0 only once logout is answered.
        if (args.Length < 2) { Console.WriteLine("usage: NetworkExample <email> <password> [host:port]"); return 2; }
        string email = args[0], password = args[1], address = args.Length > 2 ? args[2] : "127.0.0.1:5056";
        int result = 1;
        bool done = false;

        var login = LoginManager.Instance;
        // Login is sent whatever code registration returned, so the chain continues even when
        // registration fails.
        login.OnUserRegisteredCallback = code => { Console.WriteLine("RegisterUser -> {0}", code); login.LoginUser(email, password); };
        login.OnUserLoggedInCallback = (code, profileCompleted, serverTime) =>
        {
            Console.WriteLine("LoginUser -> {0}, profile completed: {1}, server time: {2}", code, profileCompleted, serverTime);
            // Any other code ends the run with result still 1.
            if (code != (short)ClientReturnCode.UserLoggedIn) { done = true; return; }
            // A new profile gets the part of the e-mail before '@' as its nickname, with avatar
            // and fraction 1, so abc@x gives abc.
            if (!profileCompleted) ProfileManager.Instance.CompleteProfile(new ProfileData { NickName = email.Split('@')[0], AvatarNo = 1, FractionId = 1 });
            ProfileManager.Instance.GetProfile();
            EconomicsInfoManager.Instance.GetResources();
            GameInfoManager.Instance.GetFracrions();
            UsersInfoManager.Instance.GetCurrentUserStatistics();
        };
        ProfileManager.Instance.OnCompleteProfileCallback = code => Console.WriteLine("CompleteProfile -> {0}", code);
        // p?. prints empty fields for a null profile, while the other callbacks read their data
        // without a null check.
        ProfileManager.Instance.OnGetProfileCallback = (code, p) => Console.WriteLine("GetProfile -> {0}, nick: {1}, avatar: {2}, fraction: {3}", code, p?.NickName, p?.AvatarNo, p?.FractionId);
        EconomicsInfoManager.Instance.OnGetResourcesCallback = (code, r) => Console.WriteLine("GetResources -> {0}, materials: {1}, energy: {2}, money: {3}", code, r.Materials, r.Energy, r.Money);
        GameInfoManager.Instance.OnGetFractionsCallback = (code, list) => Console.WriteLine("GetFracrions -> {0}, {1}", code, string.Join(", ", list.Select(f => f.Id + " " + f.Name)));
        UsersInfoManager.Instance.OnGetCurrentUserStatisticsCallback = (code, s) =>
        {
            Console.WriteLine("GetCurrentUserStatistics -> {0}, character: {1}, battles: {2}, victories: {3}", code, s.CharacterId, s.ConductedBattles, s.TotalVictories);
            // Logout is sent only from the statistics reply, and its reply sets result 0 and ends
            // the loop.
            login.LogoutUser();
        };
        login.OnUserLoggedOutCallback = code => { Console.WriteLine("LogoutUser -> {0}", code); result = 0; done = true; };

        var client = GameNetworkClient.Create("FullServer", address);
        // The first handler runs on connect and starts registration, and the second ends the loop
        // on a disconnect, leaving result as it is.
        bool started = client.Start(
            () => { Console.WriteLine("Connected to {0}", address); login.RegisterUser(email, password); },
            () => { Console.WriteLine("Disconnected from {0}", address); done = true; });
        var clock = Stopwatch.StartNew();
        // Updates the client every 10 ms until done is set or 10 seconds pass, and if Start
        // returned false the loop is skipped.
        while (started && !done && clock.Elapsed < TimeSpan.FromSeconds(10))
        {
            client.Update();
            Thread.Sleep(10);
        }
        if (!done) Console.WriteLine("No answer from {0}", address);
        // Finish and Destroy run on every path after Start, a timeout included.
        client.Finish();
        GameNetworkClient.Destroy();
        return result;
    }
}
