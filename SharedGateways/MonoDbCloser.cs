/*
 * Closes the injected database when the Unity application quits.
 */
using SharedGateways.Database;
using UnityEngine;
using Zenject;

namespace SharedGateways
{
    public class MonoDbCloser : MonoBehaviour
    {
        [Inject] private Database.Database db;
        
        private void OnApplicationQuit()
        {
            db.Close();
        }
    }
}
