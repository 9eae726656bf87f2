// Stand-in for Firebase's app object (Firebase.FirebaseApp) and its editor settings
// (Firebase.Unity.Editor.FirebaseEditorExtensions): they only keep the values they are given.
namespace Firebase
{
    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        /// <summary>The last URL the code set; every URL is served by the one local database file.</summary>
        public string databaseUrl { get; internal set; }
        internal string p12FileName, serviceAccountEmail, p12Password;

        FirebaseApp() { }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) => app.databaseUrl = url;
        public static void SetEditorP12FileName(this FirebaseApp app, string fileName) => app.p12FileName = fileName;
        public static void SetEditorServiceAccountEmail(this FirebaseApp app, string email) => app.serviceAccountEmail = email;
        public static void SetEditorP12Password(this FirebaseApp app, string password) => app.p12Password = password;
    }
}
