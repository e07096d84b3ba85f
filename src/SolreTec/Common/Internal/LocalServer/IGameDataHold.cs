using System.Collections.Generic;

namespace SolreTec.Common.Internal.LocalServer
{
    /// <summary>
    /// T is the key type and TK is the stored data type.
    /// </summary>
    public interface IGameDataHold<T, TK>
    {
        void SaveData(T key, TK data);
        TK   LoadData(T key);

        void RemoveData(T key);

        Dictionary<T, TK> LoadAllData();
    }
}
