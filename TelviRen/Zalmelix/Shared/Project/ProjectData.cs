using Newtonsoft.Json;
using SQLite;
using TelviRen.Objects.Custom;

namespace Zalmelix.Shared.Project
{
    /// <summary>
    /// A saved project's row: its id and the project's JSON.
    /// </summary>
    public class ProjectData
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        public string Data { get; set; }

        /// <summary>
        /// The row's id goes into the project as its projectId.
        /// </summary>
        public ProjectInfo ConvertFromProjectDataToProjectInfo()
        {
            var project = JsonConvert.DeserializeObject<ZalmelixDictionary<string, object>>(Data);

            return project == null ? null : new ProjectInfo() { Project = project.AddAsNew(ProjectInfo.ProjectIdKey, Id) };
        }
    }
}
