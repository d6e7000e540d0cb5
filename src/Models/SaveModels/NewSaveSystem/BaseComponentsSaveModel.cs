/*
 * Saves an object as its template name, a list of typed component models and a list of
 * inventories. Writing goes through each component's virtual GetSerializedJson, which also stores
 * its TypeName. Reading dispatches on that TypeName in CreateComponent to rebuild the matching
 * subclass. GroundItemSaveModel and ConstructionObjectSaveModel call this base first and then add
 * their own fields.
 */
using System.Collections.Generic;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem
{
    /// <summary>
    /// The saved state of an object made of components: its template's name and its components'
    /// models.
    /// </summary>
    public class BaseComponentsSaveModel
    {
        public string TemplateName { get; set; }

        /// <summary>
        /// Components are kept in load order. GetComponentByType returns the first one with a given
        /// TypeName, so a second component of the same type is never found by that lookup.
        /// </summary>
        public List<ComponentOfSaveModel> Components { get; private set; }

        /// <summary>
        /// The inventories of the object's component that holds some (IInventoryThing).
        /// </summary>
        public List<InventoryBaseSaveModel> Inventories { get; private set; }

        public BaseComponentsSaveModel()
        {
            Components = new List<ComponentOfSaveModel>();
            Inventories = new List<InventoryBaseSaveModel>();
        }

        /// <summary>
        /// A component model of a type this game does not know is left out.
        /// </summary>
        public BaseComponentsSaveModel(JSONObject json) : this()
        {
            TemplateName = json.GetStringField("TemplateName");
            // A null result here leaves Components empty, as the chained constructor made it.
            var components = json.GetField("Components");
            if (components != null)
            {
                foreach (var component in components.list)
                {
                    // CreateComponent gives null for an unknown TypeName. Skipping that entry
                    // keeps it out of Components, so it is also gone after the next save.
                    var componentModel = CreateComponent(component);
                    if (componentModel != null)
                    {
                        Components.Add(componentModel);
                    }
                }
            }

            // When the read gives null, the empty list from this() is kept rather than replaced
            // with null.
            Inventories = json.GetListField("Inventories", inventory => new InventoryBaseSaveModel(inventory)) ?? Inventories;
        }

        /// <summary>
        /// The component model of the given type name, or null when there is none.
        /// </summary>
        public ComponentOfSaveModel GetComponentByType(string typeName)
        {
            // List.Find returns the first match in list order, or null when no component has that
            // TypeName.
            return Components.Find(component => component.TypeName == typeName);
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("TemplateName", TemplateName);
            // Each entry is written through its virtual override, so the subclass's fields and its
            // TypeName end up in the same object.
            json.AddListField("Components", Components, component => component.GetSerializedJson());
            json.AddListField("Inventories", Inventories, inventory => inventory.GetSerializedJson());
            return json;
        }

        private static ComponentOfSaveModel CreateComponent(JSONObject json)
        {
            // The case labels are the StringName constants that each model stores as TypeName. A
            // component model without a case here is dropped on load.
            switch (json.GetStringField("TypeName"))
            {
                case MarketSaveModelComponent.StringName:
                    return new MarketSaveModelComponent(json);
                case OilRefinerySaveModelComponent.StringName:
                    return new OilRefinerySaveModelComponent(json);
                case LootPointSaveModel.StringName:
                    return new LootPointSaveModel(json);
                case StaticLootPointSaveModel.StringName:
                    return new StaticLootPointSaveModel(json);
                case RebelBaseSaveModelComponent.StringName:
                    return new RebelBaseSaveModelComponent(json);
                case SafehouseTerminalSaveModelComponent.StringName:
                    return new SafehouseTerminalSaveModelComponent(json);
                case FuelTankSaveModelComponent.StringName:
                    return new FuelTankSaveModelComponent(json);
                case PowerControlUnitSaveModelComponent.StringName:
                    return new PowerControlUnitSaveModelComponent(json);
                // The lamp and switch models carry only TypeName, so they are built without
                // reading the JSON.
                case ElectricHomeLampInteractiveSaveModelComponent.StringName:
                    return new ElectricHomeLampInteractiveSaveModelComponent();
                case RgbLampSaveModelComponent.StringName:
                    return new RgbLampSaveModelComponent(json);
                case ElectricSwitchInteractiveSaveModelComponent.StringName:
                    return new ElectricSwitchInteractiveSaveModelComponent();
                case ConversionSaveModelComponent.StringName:
                    return new ConversionSaveModelComponent(json);
                case TurretSaveModelComponent.StringName:
                    return new TurretSaveModelComponent(json);
                case DoghouseSaveModelComponent.StringName:
                    return new DoghouseSaveModelComponent(json);
                default:
                    return null;
            }
        }
    }
}
