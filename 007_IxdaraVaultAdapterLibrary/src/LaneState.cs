using System;
using System.Runtime.Serialization;

using GardaZo.POD;

namespace Ixdara.Vault.AdapterLibrary
{
    /// <summary>
    /// Contains per lane state data that needs to persist over terminal instantiations.
    /// </summary>
    [Serializable]
    public class LaneState : ISerializable
   {
        public DateTime EarliestUpdateTime = DateTime.MinValue;

        public LaneState()
        {
        }

        protected LaneState(SerializationInfo info, StreamingContext context)
        {
            EarliestUpdateTime = info.GetDateTime("EarliestUpdateTime");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("EarliestUpdateTime", EarliestUpdateTime);
        }
   }
}
