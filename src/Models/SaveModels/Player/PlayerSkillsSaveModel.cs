/*
 * Stores the player's level, unspent skill points and experience as three integers. They are
 * written and read under keys named like the properties.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.Player
{
    public class PlayerSkillsSaveModel
    {
        public int PlayerLevel { get; set; }
        public int FreeSkillPoints { get; set; }
        public int Experience { get; set; }

        public PlayerSkillsSaveModel()
        {
        }

        /// <summary>
        /// PlayerSaveModel nests this model under "PlayerSkills" and passes that entry to this
        /// constructor on load.
        /// </summary>
        public PlayerSkillsSaveModel(JSONObject json)
        {
            PlayerLevel = json.GetIntField("PlayerLevel");
            FreeSkillPoints = json.GetIntField("FreeSkillPoints");
            Experience = json.GetIntField("Experience");
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("PlayerLevel", PlayerLevel);
            json.AddField("FreeSkillPoints", FreeSkillPoints);
            json.AddField("Experience", Experience);
            return json;
        }
    }
}
