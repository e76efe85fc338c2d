/*
 * Runs the login flow over the network connection. Init subscribes to the NetworkController's
 * connect and disconnect observers. Each connect marks the connection as up and calls TryToLogin
 * with the credentials kept by SetCredentials. The server's answer comes back through a
 * subscription token to OnLoginComplete, which raises the success or the failure observer.
 * SetCredentials must run before the connect, or the automatic login does nothing.
 */
using System;
using Network.ClientEngine.GameClient;
using Network.ClientEngine.GameClient.Login;
using Network.Utils;

public class ConnectionController
{
    private readonly Observer<bool> loginSucceededObserver = new Observer<bool>();
    private readonly Observer<short> loginFailedObserver = new Observer<short>();
    private readonly Observer connectionStatusChangedObserver = new Observer();
    private string login;
    private string password;

    /// <summary>
    /// Set to true after a successful login and to false after a failed one. When a later login
    /// returns -8, a true value reports success instead of failure.
    /// </summary>
    private bool treatAreadyLoggedInAsSuccess = false;

    public ConnectionController()
    {
    }

    public Observer<bool> LoginSucceededObserver
    {
        get { return loginSucceededObserver; }
    }

    public Observer<short> LoginFailedObserver
    {
        get { return loginFailedObserver; }
    }

    public Observer ConnectionStatusChangedObserver
    {
        get { return connectionStatusChangedObserver; }
    }

    public bool IsConnectionEstablished
    {
        // Written only by Init (false), OnConnected (true) and OnDisconnected (false).
        get; private set;
    }

    /// <summary>
    /// Must run before the network controller connects, because OnConnected is what starts the
    /// login.
    /// </summary>
    public void Init()
    {
        IsConnectionEstablished = false;

        NetworkController networkController = GlobalControllers.Instance.NetworkController;

        networkController.OnConnectedObserver.Subscribe(OnConnected);
        networkController.OnDisconnectedObserver.Subscribe(OnDisconnected);
    }

    public void SetCredentials(string login, string password)
    {
        this.login = login;
        this.password = password;
    }

    public void TryToLogin()
    {
        // If either credential is missing, nothing is sent and no observer fires.
        if (login == null || password == null)
        {
            return;
        }

        var email = new EmailValidator(login);
        var pass = new PasswordValidator(password);

        if (email.IsEmailValid && pass.IsPasswordValid)
        {
            // The ref lets the subscriptions controller rebind LoginManager's callback field to
            // the token's handler, so the server result reaches OnLoginComplete through the
            // token's observer.
            GlobalControllers.Instance.NetworkSubscriptionsController.
                GetSubscriptionToken<short, bool, DateTime?>(
                    ref LoginManager.Instance.OnUserLoggedInCallback
                ).SubscriptionObserver.Subscribe(OnLoginComplete);

            LoginManager.Instance.LoginUser(login, password);
        }
        else
        {
            // A bad email or password format is reported locally with code -5, through the same
            // failure path as a server error, and nothing is sent.
            this.ProcessUnsuccessfullLogin(-5);
        }
    }

    private void OnLoginComplete(short result, bool isProfileConfigured, DateTime? serverTime)
    {
        // Unsubscribing first makes the handler fire once per TryToLogin, so reconnects don't
        // stack handlers.
        GlobalControllers.Instance.NetworkSubscriptionsController.
            GetSubscriptionToken<short, bool, DateTime?>(
                ref LoginManager.Instance.OnUserLoggedInCallback
            ).SubscriptionObserver.UnSubscribe(OnLoginComplete);

        // 2 means success, -8 depends on the last outcome, and anything else fails. For example, a
        // first login that returns -8 finds the flag false, so the failure observer gets -8.
        switch (result)
        {
            case 2:
                ProcessSuccessfullLogin(isProfileConfigured);
                break;

            case -8:
            {
                if (this.treatAreadyLoggedInAsSuccess)
                    this.ProcessSuccessfullLogin(isProfileConfigured);
                else
                    this.ProcessUnsuccessfullLogin(result);
            }
                break;

            default:
                ProcessUnsuccessfullLogin(result);
                break;
        }
    }

    private void ProcessSuccessfullLogin(bool isProfileConfigured)
    {
        GlobalControllers.Instance.LoggedToServer = true;
        this.treatAreadyLoggedInAsSuccess = true;
        this.loginSucceededObserver.RaiseEvent(isProfileConfigured);
    }

    private void ProcessUnsuccessfullLogin(short result)
    {
        GlobalControllers.Instance.LoggedToServer = false;
        this.treatAreadyLoggedInAsSuccess = false;
        this.loginFailedObserver.RaiseEvent(result);
    }

    private void OnConnected()
    {
        this.IsConnectionEstablished = true;
        // A login is tried on every connect, reconnects included, before listeners hear of the
        // status change.
        TryToLogin();
        this.connectionStatusChangedObserver.RaiseEvent();
    }

    private void OnDisconnected()
    {
        this.IsConnectionEstablished = false;
        this.connectionStatusChangedObserver.RaiseEvent();
    }
}
