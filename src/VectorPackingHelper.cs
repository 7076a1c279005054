/*
 * Packs a list of unsigned values into 32-bit stream elements after a given first element, and
 * returns the whole sequence as bytes, four per element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVINIX.SAT.Fitting.DeviceAccess.FapiFramework.Contracts;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    internal class VectorPackingHelper
    {
        internal static byte[] CreatePackedByteStreamForVectorRepresentation(RequestStreamElement32 firstElement,
           IReadOnlyCollection<uint> values,
           uint streamElements,
           uint bitSize,
           uint valuesPerStreamElement)
        {
            var finalRequestStream = new List<RequestStreamElement32> { firstElement };

            var valueCount = 0;
            // Element i (counting from 1) holds values valueCount to
            // valueCount+valuesPerStreamElement-1, with value j at bit offset j*bitSize. For
            // example, with bitSize 8 and 4 values per element, value 5 lands at bits 8–15 of
            // element 2. Slots past the end of values stay zero.
            for (var i = 1; i <= streamElements; i++)
            {
                finalRequestStream.Add(new RequestStreamElement32(0));
                for (var j = 0; j < valuesPerStreamElement; j++)
                {
                    var valueIndex = valueCount + j;
                    if (valueIndex < values.Count)
                        finalRequestStream[i].SetValue((int) bitSize, (int) (j*bitSize),
                            values.ElementAt(valueIndex));
                }
                valueCount += (int) valuesPerStreamElement;
            }

            // The output length is (streamElements+1)*4 bytes, the extra element being
            // firstElement.
            var finalStreamAsByteArray = new byte[finalRequestStream.Count*sizeof (uint)];
            var byteIndex = 0;
            foreach (var requestElement in finalRequestStream)
            {
                Buffer.BlockCopy(requestElement.ToStream(), 0, finalStreamAsByteArray, byteIndex, sizeof (uint));
                byteIndex += sizeof (uint);
            }

            return finalStreamAsByteArray;
        }
    }
}
