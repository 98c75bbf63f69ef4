// Stand-in for the client library of the machine's power agent, a Windows system service that
// can't be had here. It does the agent's work in memory for the life of the process: the settings
// start at 0 (nothing set), each setter stores what the matching getter returns next, and both
// features are reported available and capable.
using System;

[Flags]
public enum FeatureAvailability : uint
{
    E_ISCT_FEATURE_AVAILABLE_PW = 1,
    E_ISCT_FEATURE_AVAILABLE_RW = 2
}

[Flags]
public enum FeatureCapability : uint
{
    E_ISCT_FEATURE_CAPABLE_PW = 1,
    E_ISCT_FEATURE_CAPABLE_RW = 2
}

namespace iSCT
{
    public static class AgentConnect
    {
        static bool connected;
        static UInt32 enableState;
        static UInt32 sleepDuration;
        static UInt32 dawnMinutes;
        static UInt32 duskMinutes;
        static UInt32 remoteWakeState;

        public static void isctConnect() { connected = true; }

        /// <summary>
        /// A read before isctConnect fails with UInt32.MaxValue.
        /// </summary>
        static UInt32 Read(UInt32 value) { return connected ? value : UInt32.MaxValue; }

        public static UInt32 isctGetEnableState() { return Read(enableState); }
        public static UInt32 isctGetDaytimeSleepDuration() { return Read(sleepDuration); }
        public static UInt32 isctGetDawnMinutes() { return Read(dawnMinutes); }
        public static UInt32 isctGetDuskMinutes() { return Read(duskMinutes); }
        public static UInt32 isctGetRemoteWakeState() { return Read(remoteWakeState); }
        public static UInt32 isctGetPlatformRemoteWakeOnS4Capability() { return Read(0); }
        public static UInt32 isctGetBiosOrDiskPasswordState() { return Read(0); }

        public static void isctEnable() { enableState = 1; }
        public static void isctDisable() { enableState = 0; }
        public static void isctEnableRemoteWake() { remoteWakeState = 1; }
        public static void isctDisableRemoteWake() { remoteWakeState = 0; }
        public static void isctSetDaytimeSleepDuration(UInt32 value) { sleepDuration = value; }
        public static void isctSetDawnMinutes(UInt32 value) { dawnMinutes = value; }
        public static void isctSetDuskMinutes(UInt32 value) { duskMinutes = value; }

        public static FeatureAvailability GetFeatureAvailability()
        {
            return FeatureAvailability.E_ISCT_FEATURE_AVAILABLE_PW | FeatureAvailability.E_ISCT_FEATURE_AVAILABLE_RW;
        }

        public static FeatureCapability GetFeatureCapability()
        {
            return FeatureCapability.E_ISCT_FEATURE_CAPABLE_PW | FeatureCapability.E_ISCT_FEATURE_CAPABLE_RW;
        }
    }
}
