/*
 * Reads the legacy local user data JSON from the network API and decrypts its SaveData string.
 * Regex scans of that text tally item names and amounts into one dictionary. The JSON is then
 * marked as converted and written back, so only the first scan finds anything.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Controllers.Network;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers
{
  public class LegacySavedGameConverter
  {
    /// <summary>
    /// Per-item totals shared by all scans and never cleared; every ScanAndReturnLegacySaveItems
    /// call returns this same accumulated instance.
    /// </summary>
    private Dictionary<string, int> _scannedLegacyItems = new Dictionary<string, int>();

    public LegacySavedGameConverter()
    {
    }

    public Dictionary<string, int> ScanAndReturnLegacySaveItems()
    {
      ScanLegacySave();
      return _scannedLegacyItems;
    }

    public int RestoreMoney()
    {
      return 999999999;
    }

    private void ScanLegacySave()
    {
      NetworkApi networkApi = GameManager.Instance.DataManager.NetworkPart.NetworkApi;

      string localeLegacyUserDaTa = networkApi.LocalUserDataLegacy;

      if (!string.IsNullOrEmpty(localeLegacyUserDaTa))
      {
        JSONObject jsonLegacyUserDataLoaded = new JSONObject(localeLegacyUserDaTa);

        if (jsonLegacyUserDataLoaded.HasField("SaveData") &&
            !jsonLegacyUserDataLoaded["SaveData"].IsNull &&
            !string.IsNullOrEmpty(jsonLegacyUserDataLoaded["SaveData"].str) &&
            !jsonLegacyUserDataLoaded.HasField("AlreadyConverted3.0.3"))
        {
          string decodedJsonSavedGame = AES.Decrypt(jsonLegacyUserDataLoaded["SaveData"].str, "LEGACY_SAVE_KEY_PLACEHOLDER");

          FindConstructionObjects(decodedJsonSavedGame);
          FindSlotItems(decodedJsonSavedGame);

          jsonLegacyUserDataLoaded.AddField("AlreadyConverted3.0.3", true);
          networkApi.LocalUserDataLegacy = jsonLegacyUserDataLoaded.ToString();
        }
      }
    }

    private void FindConstructionObjects(string js)
    {
      // Each match counts as one item, so two "BaseItemName":"wall" entries give wall = 2; the
      // lazy (.+?) stops at the first closing quote.
      MatchCollection constructionObjectsNames = Regex.Matches(js, "\"BaseItemName\"\\s?:\\s?\"(.+?)\"");

      if (constructionObjectsNames.Count > 0)
      {
        foreach (Match constructionObjectsName in constructionObjectsNames)
        {
          AddItem(constructionObjectsName.Groups[1].Value, 1);
        }
      }
    }

    private void FindSlotItems(string js)
    {
      // Group 1 is the name and group 2 the digits. A match needs "Amount" to follow "ItemName"
      // after the comma and any tabs, line breaks or spaces, and it ends at the comma after the
      // amount.
      MatchCollection slotItemsNameWithAmount = Regex.Matches(js,
        "\"ItemName\"\\s?:\\s?\"(.+?)\",\\t*?\\r*?\\n*?\\s*?\"Amount\"\\s?:\\s?(\\d+)?,");
      // If we have any amount of slots with items
      if (slotItemsNameWithAmount.Count > 0)
      {
        foreach (Match slotItemNameWithAmount in slotItemsNameWithAmount)
        {
          AddItem(slotItemNameWithAmount.Groups[1].Value, Convert.ToInt32(slotItemNameWithAmount.Groups[2].Value));
        }
      }
    }

    private void AddItem(string itemName, int amount)
    {
      if (!CheckAndAddExtraItem(itemName, amount))
      {
        AddItemToDictionary(itemName, amount);
      }
    }

    /// <summary>
    /// Remaps two legacy names to gasoline_cell: fuel_cell one to one and gas_can_medium at 20
    /// each, so 3 medium cans add 60. Returning true makes AddItem skip the original name.
    /// </summary>
    private bool CheckAndAddExtraItem(string itemName, int amount)
    {
      if (itemName == "fuel_cell")
      {
        AddItemToDictionary("gasoline_cell", amount);
        return true;
      }

      if (itemName == "gas_can_medium")
      {
        AddItemToDictionary("gasoline_cell", 20 * amount);
        return true;
      }
      
      return false;
    }

    /// <summary>
    /// Repeated names add up: "wood" with 5 and then 3 yields wood = 8.
    /// </summary>
    private void AddItemToDictionary(string itemName, int amount)
    {
      if (_scannedLegacyItems.ContainsKey(itemName))
      {
        _scannedLegacyItems[itemName] += amount;
      }
      else
      {
        _scannedLegacyItems[itemName] = amount;
      }
    }
  }
}
