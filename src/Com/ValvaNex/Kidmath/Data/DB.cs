/*
 * Stores players in PlayerPrefs as JSON strings under the keys db_players_0, db_players_1 and so
 * on, with a separate count key giving how many slots are in use. AddPlayer writes to the slot
 * equal to the current count and then raises the count. RemovePlayer reads every slot, drops one
 * player and rewrites the rest packed from slot 0.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Com.ValvaNex.Kidmath.Data
{
    public class DB
    {
        private const string KEY_PLAYERS = "db_players";
        private const string KEY_PLAYER_COUNT = "db_player_count";

        public static int GetPlayerCount()
        {
            return PlayerPrefs.GetInt(KEY_PLAYER_COUNT, 0);
        }

        private static void SetPlayerCount(int count)
        {
            PlayerPrefs.SetInt(KEY_PLAYER_COUNT, count);
        }

        public static Player GetPlayer(int index)
        {
            string json = PlayerPrefs.GetString(KEY_PLAYERS + "_" + index);
            // A missing key gives an empty string, which returns null.
            if (string.IsNullOrEmpty(json))
                return null;
            return JsonUtility.FromJson<Player>(json);
        }

        public static void SetPlayer(int index, Player player)
        {
            string json = JsonUtility.ToJson(player);
            PlayerPrefs.SetString(KEY_PLAYERS + "_" + index, json);
        }

        public static void AddPlayer(Player player)
        {
            int playerCount = GetPlayerCount();

            SetPlayer(playerCount, player);
            SetPlayerCount(playerCount + 1);
        }

        public static void RemovePlayer(int index)
        {
            int playerCount = GetPlayerCount();

            var list = new List<Player>();
            for (int i = 0; i < playerCount; i++)
            {
                var player = GetPlayer(i);
                list.Add(player);
            }

            // The index must be below the count, or List.RemoveAt throws before any slot is
            // rewritten.
            list.RemoveAt(index);

            for (int i = 0; i < list.Count; i++)
                SetPlayer(i, list[i]);

            SetPlayerCount(list.Count);
        }
    }
}
