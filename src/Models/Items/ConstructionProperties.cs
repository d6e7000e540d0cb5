namespace Models.Items
{
    /// <summary>
    /// A construction piece is either a detail (foundation, wall, ceiling, roof …) placed on the
    /// part placers of placed pieces, or a custom object (furniture, devices) on custom placers.
    /// </summary>
    public class ConstructionProperties
    {
        public ConstructionPieceProperties ConstructionDetailProperties { get; private set; }
        public ConstructionPieceProperties ConstructionCustomProperties { get; private set; }

        public ConstructionProperties(JSONObject json)
        {
            ConstructionDetailProperties = new ConstructionPieceProperties(json == null ? null : json["detail"]);
            ConstructionCustomProperties = new ConstructionPieceProperties(json == null ? null : json["custom"]);
        }
    }
}
