// Stand-in for Firebase Authentication (Firebase.Auth), the game's sign-in and licence service. It
// has no accounts: every sign-in and every password reset is refused with a faulted task, whatever
// is typed, and nothing (setting, date, data file) changes that. So no user is ever signed in.
using System;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public sealed class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        FirebaseAuth() { }

        /// <summary>Always null: no sign-in ever succeeds.</summary>
        public FirebaseUser CurrentUser => null;

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password) =>
            Task.FromException<FirebaseUser>(new InvalidOperationException("Sign-in refused: the licence service accepts no account here."));

        public Task SendPasswordResetEmailAsync(string email) =>
            Task.FromException(new InvalidOperationException("Password reset refused: the licence service knows no account here."));
    }

    /// <summary>A signed-in user; never created, since every sign-in is refused.</summary>
    public sealed class FirebaseUser
    {
        FirebaseUser() { }

        public string UserId { get; }
        public string DisplayName { get; }
    }
}
