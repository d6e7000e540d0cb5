/*
 * Building template read from JSON: a names list, the localized name, icon and prefab strings, and
 * the recipe as string keys mapped to integer counts.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.BaseBuildingModels
{
    public class BaseBuildingTemplate : TemplateBase
    {
        /// <summary>
        /// Static type label for this template class.
        /// </summary>
        public static string TemplateType = "BaseBuildingTemplate";

        public List<string> Names;
        public string Icon;
        public string LocalizedName;
        public string BuildingPrefab;
        public Dictionary<string, int> ResourcesToBuild;

        public BaseBuildingTemplate(JSONObject json)
        {
            Names = json.GetListStringField("names");
            LocalizedName = json.GetField("localized_name").str;
            Icon = json.GetField("icon").str;
            BuildingPrefab = json.GetField("prefab").str;
            ResourcesToBuild = json["recipe"].ConvertToDictStringInt();
        }
    }

}
