/*
 * Applies the 3.2.0 schema by running each statement of the 320.sql resource against cache.db,
 * which is created if absent.
 */
using System.IO;
using Domain.Entities;
using SQLite4Unity3d;
using UnityEngine;

namespace SharedGateways.Migrator
{
    using System;

    public class Migration320 : Migration
    {
        public override SemVersion Version =>
            new SemVersion(3, 2, 0);


        public override void Execute(string cachePath)
        {
            using var connection = new SQLiteConnection(
                Path.Combine(cachePath, "cache.db"),
                SQLiteOpenFlags.Create |
                SQLiteOpenFlags.ReadWrite);

            var textAsset = Resources.Load<TextAsset>("320.sql");

            // Statements must be separated by a blank line with CRLF endings; empty pieces are
            // kept, and text without that separator runs as one statement.
            var split = textAsset.text.Split(new[] { "\r\n\r\n" }, StringSplitOptions.None);
            foreach (var query in split)
            {
                connection.Execute(query);
            }

            connection.Close();
        }
    }
}
