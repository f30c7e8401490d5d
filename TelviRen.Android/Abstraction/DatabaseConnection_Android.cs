using SQLite;
using System.IO;
using TelviRen.Interface;

[assembly: Xamarin.Forms.Dependency(typeof(TelviRen.Android.Abstraction.DatabaseConnection_Android))]
namespace TelviRen.Android.Abstraction
{
    /// <summary>
    /// The saved-projects store: a SQLite file in the app's own folder.
    /// </summary>
    public class DatabaseConnection_Android : IDatabaseConnection
    {
        public SQLiteAsyncConnection DbConnection() =>
            new SQLiteAsyncConnection(Path.Combine(global::Android.App.Application.Context.FilesDir.AbsolutePath, "TelviRen.db3"));
    }
}
