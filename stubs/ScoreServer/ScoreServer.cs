// Stand-in for the game's score server: keeps submitted scores in a file under persistentDataPath (one line each:
// board, user id, name, score, region, platform; a user's best is kept) and answers the top list and a set of users' scores.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace ScoreServer
{
    public class ScoreRecord
    {
        public string Board, UserId, Name, Region, Platform;
        public float Score;
        public int Rank;
    }

    public static class Scores
    {
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "scores.txt"); } }

        private static List<ScoreRecord> Load()
        {
            if (!File.Exists(FilePath)) return new List<ScoreRecord>();
            return File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length >= 4)
                .Select(p => new ScoreRecord { Board = p[0], UserId = p[1], Name = p[2], Score = float.Parse(p[3]), Region = p.ElementAtOrDefault(4), Platform = p.ElementAtOrDefault(5) }).ToList();
        }

        public static void Submit(string board, string userId, string name, float score, string region, string platform)
        {
            var all = Load();
            var mine = all.FirstOrDefault(r => r.Board == board && r.UserId == userId);
            if (mine == null) all.Add(mine = new ScoreRecord { Board = board, UserId = userId });
            mine.Name = name;
            mine.Region = region;
            mine.Platform = platform;
            mine.Score = Math.Max(mine.Score, score);
            File.WriteAllLines(FilePath, all.Select(r => string.Join("\t", r.Board, r.UserId, r.Name, r.Score, r.Region, r.Platform)));
        }

        /// <summary>The board ranked highest first; rank counts from 1.</summary>
        public static List<ScoreRecord> Ranked(string board)
        {
            var ranked = Load().Where(r => r.Board == board).OrderByDescending(r => r.Score).ToList();
            for (var i = 0; i < ranked.Count; i++) ranked[i].Rank = i + 1;
            return ranked;
        }
    }
}
