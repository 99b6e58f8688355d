using System;

namespace Summary.GameLogic
{
    /// <summary>
    /// The callbacks the report calls out to; MachineTest.Init installs them.
    /// </summary>
    public static class PublicParameter
    {
        public static Action<string> OpenUrlAction;
        public static Action<string> OpenLotterylAction;
        public static Action<string> EventTrriggerAction;
    }
}
