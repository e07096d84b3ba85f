using System.Collections.Generic;

namespace SolreTec.Common.Internal.LocalServer
{
    /// <summary>
    /// TKey is the key type and TValue is the stored data type.
    /// </summary>
    public interface IGameDataHold<TKey, TValue>
    {
        void SaveData(TKey key, TValue data);
        TValue LoadData(TKey key);

        void RemoveData(TKey key);

        Dictionary<TKey, TValue> LoadAllData();
    }
}
