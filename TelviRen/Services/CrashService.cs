/*
 * Reports analytics events and handled errors to App Center, attaching details about the current
 * user. It also gives the app one static entry point, ZalmelixDB, to a local SQLite table of
 * ProjectData rows. Every database call goes through one shared ZalmelixDBHelper. The helper opens
 * the connection and creates the table the first time a connection is requested, and hands back
 * null if that fails. The public ZalmelixDB methods catch errors and return fallback values: 0 for
 * counts, and -1 for saves and most deletes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Threading.Tasks;
using Zalmelix.Shared.Project;
using TelviRen.Objects;
using Newtonsoft.Json;
using TelviRen.Objects.Authentication;
using SQLite;
using Xamarin.Forms;
using TelviRen.Interface;

namespace TelviRen.Services
{
    public static class CrashService
    {
        /// <summary>
        /// Adds the guest flag, username, full name and the UTC time in "u" format to the caller's
        /// dictionary, modifying it in place. If one of these keys is already present, Add throws
        /// and the empty catch stops there, keeping the entries added so far.
        /// </summary>
        private static Dictionary<string, string> BuildUserValues(Dictionary<string, string> dic)
        {
            try
            {
                dic = dic ?? new Dictionary<string, string>();
                dic.Add("Guest User", App.IsGuestUser ? "True" : "False");
                dic.Add("Username", App.Username);
                dic.Add("First and Last", $"{App.Firstname} {App.Lastname}");
                dic.Add("Time Of Error", DateTime.UtcNow.ToString("u"));
            }
            catch (Exception)
            {
                
            }

            return dic;
        }
        public static void Log(string name, Dictionary<string, string> dic = null, bool addUserInfo = false)
        {
            // User details are added only when addUserInfo is true; otherwise dic is passed
            // through as given, including null.
            Analytics.TrackEvent(name, addUserInfo ? BuildUserValues(dic) : dic);
        }

        public static void Error(Exception ex, Dictionary<string, string> dic = null)
        {
            // Error reports always carry the user details.
            Crashes.TrackError(ex, BuildUserValues(dic));
        }
    }

    public static class ZalmelixDB
    {
        /// <summary>
        /// One helper for the whole app, so all calls share a single connection.
        /// </summary>
        private static ZalmelixDBHelper Helper { get; set; } = new ZalmelixDBHelper();

        private static async Task<ProjectData> _GetProject(int? projectId)
        {
            ProjectData result = null;

            try
            {
                // A null or negative id returns null without querying; id 0 is still looked up.
                if (projectId.HasValue && projectId > -1)
                {
                    result = await (await Helper.ProjectDataTable())?.FindAsync<ProjectData>(s => s.Id == projectId);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        private static async Task<List<ProjectData>> _GetAllProject()
        {
            List<ProjectData> ret = null;

            try
            {
                // Yields null when no connection is available, so the method returns null rather
                // than an empty list.
                var dbQuery = (await Helper.ProjectDataTable())?.Table<ProjectData>().Where(proj => proj.Id > -1);

                if (dbQuery != null)
                {
                    ret = await dbQuery.ToListAsync();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ret;
        }

        private static async Task<int> _SaveProject(ProjectInfo proj)
        {
            int ret = -1;

            if (proj != null)
            {
                var saveProject = new ProjectData
                {
                    Data = JsonConvert.SerializeObject(proj.Project),
                };

                // Keep Id if project was previously saved on cloud
                if (proj.ProjectId.HasValue && proj.ProjectId > -1)
                    saveProject.Id = proj.ProjectId;

                // The result is the row's Id after exactly one row is inserted, or -1 otherwise.
                if (await (await Helper.ProjectDataTable()).InsertAsync(saveProject) == 1)
                    ret = saveProject.Id ?? -1;
            }

            return ret;
        }

        private static async Task<int> _UpdateProject(ProjectInfo proj, int? id)
        {
            int ret = -1;

            // Needs an id above 0, so an id of 0 gives -1 without touching the table.
            if (proj != null && id.HasValue && id.Value > 0)
            {
                var saveProject = proj.ConvertProjectInfoToProjectData(id);

                if (await (await Helper.ProjectDataTable()).UpdateAsync(saveProject) == 1)
                    ret = saveProject.Id ?? -1;
            }

            return ret;
        }

        private static async Task<int> _DeleteProject(ProjectData project)
        {
            int ret = 0;

            try
            {
                // Gives the number of rows deleted; any error leaves 0.
                ret = await (await Helper.ProjectDataTable()).DeleteAsync(project);
            }
            catch (Exception)
            {

            }

            return ret;
        }

        private static async Task<int> _GetCount()
        {
            int count = 0;
            try
            {
                // Any failure, including an unavailable connection, leaves the count at 0.
                count = await (await Helper.ProjectDataTable()).ExecuteScalarAsync<int>("select count(*) from ProjectData");
            }
            catch (Exception)
            {
                
            }

            return count;
        }

        public static async Task<List<ProjectData>> GetProjectList()
        {
            return await _GetAllProject();
        }

        public static async Task<ProjectData> GetProject(int? projectId)
        {
            return await _GetProject(projectId);
        }

        public static async Task<int> GetProjectCount()
        {
            int count = 0;
            try
            {
                count = await _GetCount();
            }
            catch (Exception)
            {
            }

            return count;
        }

        /// <summary>
        /// Looks up the project by its ProjectId. If a row exists it is updated; otherwise a new
        /// row is inserted. For example, ProjectId 5 with a stored row updates that row and returns
        /// 5, while a null ProjectId finds nothing and inserts. A stored row with Id 0 is found but
        /// goes to _UpdateProject, which returns -1.
        /// </summary>
        public static async Task<int> SaveProject(ProjectInfo project)
        {
            int ret = -1;

            try
            {
                // Check if project already exists
                var proj = await GetProject(project.ProjectId);

                // Update Existing Project
                if (proj != null)
                {
                    ret = await _UpdateProject(project, proj.Id);
                    return ret;
                }

                // Save New Project
                ret = await _SaveProject(project);
            }
            catch (Exception)
            {

            }

            return ret;
        }

        public static async Task<int> DeleteProject(int? projectId)
        {
            int ret = -1;

            try
            {
	            // Ids of 0 or less return -1. An id with no stored row passes null on, which the
	            // other overload also turns into -1.
	            if (projectId.HasValue && projectId > 0)
	            {
	                ret = await DeleteProject(await GetProject(projectId));
	            }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        public static async Task<int> DeleteProject(ProjectData projectData)
        {
            // -1 means null input or an error; otherwise the value is the number of rows deleted.
            int ret = -1;

            try
            {
				if (projectData != null)
				{
                    ret = await _DeleteProject(projectData);
				}
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and the open finishes in the
        /// background.
        /// </summary>
        public static async void OpenDatabase()
        {
            await TelviRen.Services.ZalmelixDB.Helper.Initialize();
        }

        public static async void CloseDatabase()
        {
            await TelviRen.Services.ZalmelixDB.Helper.CloseDatabase();
        }
    }

    /// <summary>
    /// Owns the single SQLite connection used by ZalmelixDB.
    /// </summary>
    class ZalmelixDBHelper
    {
        SQLiteAsyncConnection _dbConnection;

        /// <summary>
        /// Static, so the flag is shared by every helper instance; each ProjectDataTable call
        /// refreshes it.
        /// </summary>
        public static bool IsOpen = false;

        public ZalmelixDBHelper()
        {
            Console.WriteLine("DB Helper Initialized");
        }

        public async Task Initialize()
        {
            await ProjectDataTable();
        }

        /// <summary>
        /// Opens the connection and creates the table on first use; on failure it reports the error
        /// and returns null.
        /// </summary>
        public async Task<SQLiteAsyncConnection> ProjectDataTable()
        {

            if (_dbConnection == null)
            {
                try
                {
                    _dbConnection = DependencyService.Get<IDatabaseConnection>().DbConnection();
                    await _dbConnection.CreateTableAsync<ProjectData>();
                }
                catch (Exception ex)
                {
                    // Not kept, so the next use opens the connection and creates the table again.
                    _dbConnection = null;
                    CrashService.Error(ex);
                }
            }

            IsOpen = _dbConnection != null;
            return _dbConnection;
        }

        public async Task CloseDatabase()
        {
            // Closes only a connection marked open. IsOpen becomes false only when CloseAsync
            // succeeds, and close errors are ignored.
            if ((_dbConnection != null) && (IsOpen == true))
            {
                try
                {
                    await _dbConnection.CloseAsync();
                    IsOpen = false;
                }
                catch (Exception)
                {
                    
                }
            }
        }
    }
}
