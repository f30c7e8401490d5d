/*
 * Reads the app's values out of the page's project dictionary by key and converts the whole
 * project to and from a stored row as JSON, with ProjectData putting the row id back in as
 * projectId.
 */
using Newtonsoft.Json;
using TelviRen.Objects.Custom;

namespace Zalmelix.Shared.Project
{
    /// <summary>
    /// Wraps the web page's project object; the values the app reads come from its keys.
    /// </summary>
    public class ProjectInfo
    {
        public const string ProjectIdKey = "projectId";

        public ZalmelixDictionary<string, object> Project { get; set; } = new ZalmelixDictionary<string, object>();

        public int? ProjectId => Project.Get<int?>(ProjectIdKey);
        public string ProjectName => Project.Get<string>("projectName");
        public string ProjectDescription => Project.Get<string>("projectDescription");
        public bool IsMultiOrderCart => Project.Get<bool>("isMultiOrderCart");
        public string NextDarkIconPath => Statics.ChevronGrayIcon;

        public ZalmelixDictionary<string, object> Dictionary()
        {
            return Project;
        }

        /// <summary>
        /// Project is serialized as it stands, including any projectId key; id only sets the row
        /// key, so the two can differ until ConvertFromProjectDataToProjectInfo overwrites
        /// projectId with the row's Id.
        /// </summary>
        public ProjectData ConvertProjectInfoToProjectData(int? id)
        {
            return new ProjectData() { Id = id, Data = JsonConvert.SerializeObject(Project) };
        }
    }
}
