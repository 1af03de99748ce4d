/*
 * Keeps a list of request payloads and writes it as a count followed by each entry's type id and
 * its own payload. Reading takes the id first and asks the BpRequestDataHolder registry for a
 * fresh instance of the matching type, which then reads its own payload. Each id must therefore be
 * registered before a bag is read.
 */
namespace GARVOLIX.MarshalObjects.Tasks
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.CustomSerialization;

    #region Using directives

    #endregion

    
    /// <summary>
    ///     Коллекция запросных данных
    /// </summary>
    public class BpRequestDataBag
    {
        public readonly List<BpRequestData> Requests;

        public BpRequestDataBag()
        {
            Requests = new List<BpRequestData>();
        }

        public BpRequestDataBag(List<BpRequestData> requests)
        {
            Requests = requests;
        }

        public void SerializeInternal(CustomBinaryWriter bw)
        {
            // A null list and an empty list are written the same way, as a count of 0.
            if (Requests == null || Requests.Count == 0)
            {
                bw.Write(0);

                return;
            }

            bw.Write(Requests.Count);

            foreach (BpRequestData request in Requests)
            {
                bw.Write(request.RequestTypeId);
                request.SerializeInternal(bw);
            }
        }

        public void DeserializeInternal(CustomBinaryReader br)
        {
            int count = br.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                string typeId = br.ReadString();
                BpRequestData request = BpRequestDataHolder.Instance.GetInstance(typeId);
                request.DeserializeInternal(br);
                Requests.Add(request);
            }
        }
    }
}
