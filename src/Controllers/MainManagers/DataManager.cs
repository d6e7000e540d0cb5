/*
 * Builds the game's manager components in two phases. Each manager is a child GameObject under
 * this one and is initialized right after AddComponent. Initialize creates network, resources and
 * utilities in that order, and PostInitialization creates the shop and main game logic. Each
 * property stays null until its phase runs, so code that reads ShopManager or MainGameLogic
 * depends on PostInitialization having run.
 */
using System.Diagnostics.CodeAnalysis;
using UI;
using UnityEngine;

namespace Controllers.MainManagers
{
  public class DataManager : MonoBehaviour
  {
    public GameResourcesManager ResourcesManager { get; private set; }

    public NetworkPartManager NetworkPart { get; private set; }

    public ShopManager ShopManager { get; private set; }

    public GameUtilitiesManager Utilities { get; private set; }

    public MainGameLogicManager MainGameLogic { get; private set; }


    /// <summary>
    /// Initialize first calls in game. Like partly parsing json data and starting network part
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public void Initialize(GameManager gameManager)
    {
      // pre-initializing of random
      GameUtilitiesManager.GenerateRandomInt();

      // create network part
      GameObject networkPartManagerObject = AssetResourcesManager.CreateEmptyGameObject("NetworkPartScripts", transform);
      // Network comes first, before resources and utilities are created.
      NetworkPart = networkPartManagerObject.AddComponent<NetworkPartManager>();
      NetworkPart.Initialize();

      // create resource manager
      GameObject resourceManagerObject = AssetResourcesManager.CreateEmptyGameObject("GameResourcesManagerScripts", transform);
      ResourcesManager = resourceManagerObject.AddComponent<GameResourcesManager>();
      ResourcesManager.Initialize();
      
      // creates game utilities manager
      GameObject gameUtilitiesManager = AssetResourcesManager.CreateEmptyGameObject("GameUtilitiesManager", transform);
      Utilities = gameUtilitiesManager.AddComponent<GameUtilitiesManager>();
      Utilities.Initialize();
    }

    /// <summary>
    /// A separate second phase; ShopManager and MainGameLogic are null until this runs.
    /// </summary>
    public void PostInitialization()
    {
      // create shop manager
      GameObject shopManager = AssetResourcesManager.CreateEmptyGameObject("ShopManager", transform);
      this.ShopManager = shopManager.AddComponent<ShopManager>();
      this.ShopManager.Initialize();

      // create gameplay manager
      GameObject mainGameLogicObject = AssetResourcesManager.CreateEmptyGameObject("MainGameLogic", transform);
      // Created last, after the shop manager has been initialized.
      MainGameLogic = mainGameLogicObject.AddComponent<MainGameLogicManager>();
      MainGameLogic.Initialize();
    }
  }
}
