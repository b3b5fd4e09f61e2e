/*
 * Applies the 3.2.1 schema by running each blank-line-separated statement of the 321.sql resource
 * against cache.db.
 */
namespace SharedGateways.Migrator
{
    using System;
    using System.IO;
    using Domain.Entities;
    using SQLite4Unity3d;
    using UnityEngine;

    public class Migration321 : Migration
    {
        public override SemVersion Version =>
            new SemVersion(3, 2, 1);

        public override void Execute(string cachePath)
        {
            // Opened without the Create flag, so cache.db must already exist; on a fresh cache
            // Migration320 runs first and creates it.
            using var connection = new SQLiteConnection(
                Path.Combine(cachePath, "cache.db"),
                SQLiteOpenFlags.ReadWrite);

            var textAsset = Resources.Load<TextAsset>("321.sql");

            var split = textAsset.text.Split(new[] { "\r\n\r\n" }, StringSplitOptions.None);
            foreach (var query in split)
            {
                connection.Execute(query);
            }

            connection.Close();
        }
    }
}
