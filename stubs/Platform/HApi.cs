// Stand-in for the maker's platform SDK (HFramework): the services stay null until the host
// sets them, as the platform would before the game scene. No purchase is made here: the shop
// only activates items.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HFramework.API
{
    public static class HApi
    {
        public static HUtils Utils { get; set; }
        public static HGameplay Gameplay { get; set; }
        public static HEconomy Economy { get; set; }
    }

    public class HUtils
    {
        private readonly Dictionary<Type, Config.AbstractConfig> configs = new Dictionary<Type, Config.AbstractConfig>();

        public void RegisterConfig(Config.AbstractConfig config)
        {
            configs[config.GetType()] = config;
        }

        /// <summary>
        /// The config that the host registered for T, or null.
        /// </summary>
        public T GetConfig<T>() where T : Config.AbstractConfig
        {
            return configs.TryGetValue(typeof(T), out Config.AbstractConfig config) ? (T)config : null;
        }
    }

    public class HGameplay
    {
        public bool gameRunning { get; private set; }
        public int currentScore { get; private set; }
        public int bestScore { get; private set; }

        public event Action OnGameContinue;
        public event Action<bool> OnGamePause;

        public void StartGame()
        {
            gameRunning = true;
            currentScore = 0;
        }

        public void LoseGame()
        {
            gameRunning = false;
        }

        public void SetCurrentScore(int score)
        {
            currentScore = score;
        }

        public void UpdateBestScore()
        {
            bestScore = Math.Max(bestScore, currentScore);
        }

        /// <summary>
        /// The platform's continue button.
        /// </summary>
        public void PressContinue()
        {
            gameRunning = true;
            OnGameContinue?.Invoke();
        }

        /// <summary>
        /// The platform's pause and resume buttons.
        /// </summary>
        public void PressPause(bool paused)
        {
            OnGamePause?.Invoke(paused);
        }
    }

    public class CustomizationID
    {
        public string itemID;
    }

    public class HEconomy
    {
        private readonly Dictionary<string, string> activeItems = new Dictionary<string, string>();

        public int softCurrency { get; private set; }

        public event Action<CustomizationID> OnCustomizationItemActivated;

        public void AddSoftCurrency(int amount)
        {
            softCurrency += amount;
        }

        public string GetActiveCustomizationItemID(string category)
        {
            return activeItems.TryGetValue(category, out string id) ? id : null;
        }

        /// <summary>
        /// The platform's shop makes an item the active one of its category.
        /// </summary>
        public void ActivateItem(string category, string itemID)
        {
            activeItems[category] = itemID;
            OnCustomizationItemActivated?.Invoke(new CustomizationID { itemID = itemID });
        }
    }
}

namespace HFramework.Config
{
    public abstract class AbstractConfig : ScriptableObject
    {
    }
}
