/*
 * Exercises the connection handler against a proxy-backed station: connecting through a proxy the
 * handler builds itself or one passed in, refusing buffer-memory access and monitoring when the
 * module's code does not match, writing and reading back single bits and words, and keeping a
 * monitor list only between StartMonitor and StopMonitor. It also pins down which error codes
 * CheckMonCondError treats as tolerable. The Station helper is used wherever a handler that is
 * already initialized is enough.
 */
namespace Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.SensorCompTypeR.Tests
{
    using System.Collections.Generic;
    using Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.UnitToolCommonOperationController;
    using Xunit;

    public class SensorCompCabHandlerTests
    {
        /// <summary>
        /// The host's controller as it would be for a tool opened on another module than the one mounted.
        /// </summary>
        private class OtherUnitProxy : UnitToolCommonOperationControllerProxy, IUnitToolCommonOperationController
        {
            /// <summary>
            /// Because the class lists IUnitToolCommonOperationController again, calls made through
            /// that interface map to this hiding method rather than to the base one.
            /// </summary>
            public new uint GetProperCode()
            {
                // This value differs from the mounted unit's code, so the handler's module check
                // cannot match it.
                return 0x1234;
            }
        }

        [Fact]
        public void ConnectsWithItsOwnProxyOrTheOneHandedIn()
        {
            // With null the handler makes its own proxy, and by default that proxy answers as the
            // R unit.
            SensorCompCabHandler handler = new SensorCompCabHandler(null);
            // The handler reports no connection until Initialize has run.
            Assert.False(handler.NeoWhoAreYou());
            Assert.True(handler.Initialize());
            Assert.True(handler.NeoWhoAreYou());
            Assert.True(handler.CheckSysMonData());
            Assert.Equal(Station.R_UNIT, handler.GetUnitName());

            // Station's constructor has already called Initialize, so the handler is connected
            // here.
            SensorCompCabHandler quHandler = new Station(Station.QU_UNIT).Handler;
            Assert.True(quHandler.NeoWhoAreYou());
            Assert.True(quHandler.CheckSysMonData());
            // The QU unit sits at a different start I/O from the R unit's 0x0020.
            Assert.Equal(0x0120, quHandler.GetStartIO());
        }

        [Fact]
        public void OtherModuleAtTheStartIOFailsTheGuard()
        {
            SensorCompCabHandler handler = new SensorCompCabHandler(new OtherUnitProxy());
            Assert.True(handler.Initialize());
            // Initialize succeeds even though the codes differ; only the system-monitor check
            // fails, and the read and the monitor start below are refused as well.
            Assert.False(handler.CheckSysMonData());
            int val = 0;
            Assert.False(handler.ReadBufferMemoryData("U2\\G100", ref val));
            Assert.False(handler.StartMonitor(new List<string> { "U2\\G100" }, 200));
        }

        [Fact]
        public void UnitSelectDialogIsOkOnlyWhenTheMountedUnitIsInTheFilter()
        {
            SensorCompCabHandler handler = new Station(null).Handler;
            ST_GD2COMUIINTELLITOOL_UNITCODETYPE mounted = new ST_GD2COMUIINTELLITOOL_UNITCODETYPE { uiUnitCode = handler.GetProperCode() };
            ST_GD2COMUIINTELLITOOL_UNITCODETYPE other = new ST_GD2COMUIINTELLITOOL_UNITCODETYPE { uiUnitCode = 0x1234 };
            // The dialog succeeds when any entry in the filter has the mounted unit's code,
            // whatever its position, and fails when none does.
            Assert.True(handler.ShowUnitSelectDlg(new[] { other, mounted }));
            Assert.False(handler.ShowUnitSelectDlg(new[] { other }));
        }

        [Fact]
        public void SingleDevicesAreWrittenAndReadBack()
        {
            SensorCompCabHandler handler = new Station(null).Handler;
            uint bit = 0;
            Assert.True(handler.WritePcOneDeviceData("Y25", 1));
            Assert.True(handler.ReadPcOneDeviceData("Y25", ref bit));
            Assert.Equal(1u, bit);
            // A bit that was never written reads back as 0.
            Assert.True(handler.ReadPcOneDeviceData("Y26", ref bit));
            Assert.Equal(0u, bit);

            int word = 0;
            // The lowest 16-bit signed value is written so the test can check that it reads back
            // with its sign intact rather than as 32768.
            Assert.True(handler.WriteBufferMemoryData("U2\\G500", -32768));
            Assert.True(handler.WriteBufferMemoryData("U2\\G501", 1234));
            Assert.True(handler.ReadBufferMemoryData("U2\\G500", ref word));
            Assert.Equal(-32768, word);
            Assert.True(handler.ReadBufferMemoryData("U2\\G501", ref word));
            Assert.Equal(1234, word);
        }

        [Fact]
        public void MonitorReadsOnlyAfterStartAndARestartReplacesTheList()
        {
            SensorCompCabHandler handler = new Station(null).Handler;
            List<ushort> values = new List<ushort>();
            // Before any StartMonitor there is no device list, so the read fails.
            Assert.False(handler.ReadRandomDeviceData(ref values));

            Assert.True(handler.WriteBufferMemoryData("U2\\G600", 11));
            Assert.True(handler.WriteBufferMemoryData("U2\\G601", 22));
            Assert.True(handler.WriteBufferMemoryData("U2\\G602", 33));
            Assert.True(handler.StartMonitor(new List<string> { "U2\\G600", "U2\\G601", "U2\\G602" }, 200));
            Assert.True(handler.ReadRandomDeviceData(ref values));
            // Values come back in the order of the device list, not sorted by address.
            Assert.Equal(new ushort[] { 11, 22, 33 }, values);

            // A second StartMonitor replaces the list instead of adding to it, so both the count
            // and the order follow the new list.
            Assert.True(handler.StartMonitor(new List<string> { "U2\\G602", "U2\\G600" }, 200));
            Assert.True(handler.ReadRandomDeviceData(ref values));
            Assert.Equal(new ushort[] { 33, 11 }, values);

            handler.StopMonitor();
            // After StopMonitor the list is gone and reads fail again, just as before the first
            // start.
            Assert.False(handler.ReadRandomDeviceData(ref values));
        }

        [Fact]
        public void OnlyTheCompletionLikeErrorsAreTolerated()
        {
            SensorCompCabHandler handler = new SensorCompCabHandler(null);
            // The codes are given partly in decimal and partly in hex; each one must be accepted.
            ulong[] tolerated = { 17432578, 17449225, 17694722, 0x01802007, 0x01802045, 0x0180840B, 0x01808505, 0x01808507, 0x0180FFF0 };
            Assert.All(tolerated, code => Assert.True(handler.CheckMonCondError(code)));
            Assert.False(handler.CheckMonCondError(0x01801003));
            // Zero is not in the set, so it is reported as a real error.
            Assert.False(handler.CheckMonCondError(0));
        }
    }
}
