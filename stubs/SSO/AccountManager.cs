// Stand-in for the sign-in service (WelreZa.SSO): a user signs in with any name and nothing is
// checked; it holds only the members the rest of the code calls. In place of the service's sign-in
// window, the user named by the program's appSettings key SignInUser is signed in at its creation.
using System;
using System.Configuration;

namespace WelreZa.SSO
{
    public class AccountData
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string Token { get; set; }
    }

    public class AccountManager
    {
        public static readonly AccountManager Instance = new AccountManager();

        public event Action<bool, string> OnPreSign;
        public event Action<bool, string> OnSignout;

        public AccountData CurrentAccount { get; private set; }

        public AccountManager()
        {
            string user = ConfigurationManager.AppSettings["SignInUser"];
            if (user != null) Signin(user);
        }

        public bool IsCurrentUserLogin
        {
            get { return CurrentAccount != null; }
        }

        /// <summary>
        /// Signs in under any name; the user id is derived from the name, so it stays the same.
        /// </summary>
        public void Signin(string userName)
        {
            int id = 0;
            foreach (char c in userName) id = (id * 31 + c) & 0x7fffffff;
            CurrentAccount = new AccountData { UserID = id, UserName = userName, Token = Guid.NewGuid().ToString("N") };
            if (OnPreSign != null) OnPreSign(true, userName);
        }

        public void Signout()
        {
            AccountData account = CurrentAccount;
            CurrentAccount = null;
            if (account != null && OnSignout != null) OnSignout(true, account.UserName);
        }

        /// <summary>
        /// Called when the cloud refuses the account; this stand-in has no account state to change.
        /// </summary>
        public void SetAccountActivityChange(int userId, bool isActive)
        {
        }
    }
}
