/*
 * Numeric function codes for protocol requests, and flag qualifiers for Close. The values are
 * explicit, so member order is free, but renumbering a member changes the code written into
 * requests.
 */
using System;

namespace DORVINIX.SAT.Fitting.DeviceAccess.FapiSerializer
{
    public enum FapiProtocolFunctions
    {
        Version = 0,
        /// <summary>
        /// Code 13 is listed with discovery, out of numeric order.
        /// </summary>
        GetServicesCount = 13,
        DiscoverServices = 1,

        SetInput = 2,
        SetInputVector = 3,
        SetInputVectorElement = 4,

        GetInput = 5,
        GetInputVector = 6,
        GetInputVectorElement = 7,

        GetOutput = 8,
        GetOutputVector = 9,
        GetOutputVectorElement = 10,

        Command = 11,
        Authentication = 12,
        SelectProgram = 14,
        Close = 15,
        Lock=16,
        InvalidRequest=255
    }


    /// <summary>
    /// Store is 1, Activate 2 and EvaluateStatic 4; every other member is an OR of these, e.g. 5 =
    /// 4|1.
    /// </summary>
    [Flags]
    public enum FapiProtocolFunctionQualifiersForClose
    {
        JustClose = 0,
        Store = 1,
        Activate = 2,
        StoreAndActivate = 3,
        EvaluateStatic = 4,
        EvaluateStaticAndStore = 5,
        EvaluateStaticAndActivate = 6,
        EvaluateStaticStoreAndActivate = 7
    }
}
