namespace Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.SensorCompTypeR.Tests
{
    using Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.UnitToolCommonOperationController;
    using Xunit;

    /// <summary>
    /// The handler, the unit and the unit's layout, joined as the example joins them, on the
    /// stand-in station; buffer-memory words and X/Y bits are reached through the handler.
    /// </summary>
    internal class Station
    {
        public const string R_UNIT = "SENSORCOMP-R8";
        public const string QU_UNIT = "SENSORCOMP-QU4";

        public SensorCompCabHandler Handler;
        public SensorCompUnit Unit;
        public SensorCompUnitDB DB;

        /// <summary>Connects (null: the handler makes its own proxy) and opens the unit.</summary>
        public Station(string unitName)
        {
            Handler = new SensorCompCabHandler((null == unitName) ? null : new UnitToolCommonOperationControllerProxy(unitName));
            Assert.True(Handler.Initialize());
            DB = SensorCompUnitDB.CreateDB(Handler.GetProperCode())();
            Unit = new SensorCompUnit(Handler);
        }

        public Station Open()
        {
            Assert.True(Unit.Initialize());
            return this;
        }

        public int Word(uint realAddr)
        {
            int val = 0;
            Assert.True(Handler.ReadBufferMemoryData(DB.GetDeviceAddr(Handler.GetStartIO(), realAddr), ref val));
            return val;
        }

        public void SetWord(uint realAddr, int val)
        {
            Assert.True(Handler.WriteBufferMemoryData(DB.GetDeviceAddr(Handler.GetStartIO(), realAddr), val));
        }

        public uint Bit(SensorCompUnitDB.OPERATION_TYPE type)
        {
            uint val = 0;
            Assert.True(Handler.ReadPcOneDeviceData(DB.GetDeviceAddr(type, Handler.GetStartIO()), ref val));
            return val;
        }

        public void SetBit(SensorCompUnitDB.OPERATION_TYPE type, uint val)
        {
            Assert.True(Handler.WritePcOneDeviceData(DB.GetDeviceAddr(type, Handler.GetStartIO()), val));
        }
    }
}
