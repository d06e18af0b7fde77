/*
 * Drives the sensor-compensation unit through a Station to check that the channel layout follows
 * the unit's code, and that error and alarm lookups work. It covers the monitor values derived per
 * channel from its input range and decimal point, reading settings back, and switching between
 * setting and operation mode. That switching rewrites each channel's stop-mode word and later
 * restores the values saved at Initialize. It also covers the compensation, offset, gain, fix and
 * registration commands. Where a test must control what Initialize sees, such as stop modes or the
 * control mode, it writes those words between building the Station and calling Open.
 */
namespace Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.SensorCompTypeR.Tests
{
    using System.Linq;
    using Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.ProfileAccess;
    using Xunit;
    using OPERATION_TYPE = SensorCompUnitDB.OPERATION_TYPE;
    using RESULT = SensorCompUnit.SENSORCOMP_RESULT_TYPE;

    public class SensorCompUnitTests
    {
        /// <summary>
        /// Writes the same value into every channel's stop-mode word, taking the addresses from the
        /// layout DB.
        /// </summary>
        private static void SetStopModes(Station station, int val)
        {
            foreach (uint addr in station.DB.StopMode)
            {
                station.SetWord(addr, val);
            }
        }

        /// <summary>
        /// Reads the stop-mode word of each channel in channel order, so the result can be compared
        /// with an expected array.
        /// </summary>
        private static int[] StopModes(Station station)
        {
            return station.DB.StopMode.Select(addr => station.Word(addr)).ToArray();
        }

        [Fact]
        public void OpensEachUnitWithTheLayoutOfItsCode()
        {
            Station r = new Station(null).Open();
            // The R unit has eight channels, named CH1 to CH8.
            Assert.Equal(Enumerable.Range(1, 8).Select(n => "CH" + n), r.Unit.GetChannelList());
            Assert.Equal(Station.R_UNIT, r.Unit.GetUnitName());
            Assert.Equal(0x0020, r.Unit.GetStartIO());

            Station qu = new Station(Station.QU_UNIT).Open();
            // The QU unit has four channels and starts at a different start I/O.
            Assert.Equal(new[] { "CH1", "CH2", "CH3", "CH4" }, qu.Unit.GetChannelList());
            Assert.Equal(Station.QU_UNIT, qu.Unit.GetUnitName());
            Assert.Equal(0x0120, qu.Unit.GetStartIO());
        }

        [Fact]
        public void LooksUpErrorAndAlarmCodes()
        {
            SensorCompUnit unit = new Station(null).Open().Unit;
            ST_ERROR_INFO error = new ST_ERROR_INFO();
            // Code 120 is in the error table and 999 is not; likewise alarm code 61 is known and
            // 62 is not.
            Assert.True(unit.GetErrorInfo(120, ref error));
            Assert.Equal("補正値設定範囲外", error.strErrorMessage);
            Assert.False(unit.GetErrorInfo(999, ref error));

            ST_ALARM_INFO alarm = new ST_ALARM_INFO();
            Assert.True(unit.GetAlarmInfo(61, ref alarm));
            Assert.Equal("下限警報", alarm.strAlarmMessage);
            Assert.False(unit.GetAlarmInfo(62, ref alarm));
        }

        [Fact]
        public void MonitorsEachChannelWithItsRangeAndTheSharedCodes()
        {
            Station station = new Station(null).Open();
            SensorCompUnitDB db = station.DB;
            // CH1: range 0 with one decimal, signed PV; CH2: range 1 (LT and RT bounds); CH3: range 2 (no unit)
            station.SetWord(db.InputRange[0], 0);
            // The raw PV is signed, and with one decimal place -10 stands for -1.0.
            station.SetWord(db.PVValue[0], -10);
            station.SetWord(db.DecimalPoint[0], 1);
            station.SetWord(db.InputRange[1], 1);
            station.SetWord(db.PVValue[1], 1234);
            station.SetWord(db.InputRange[2], 2);
            // The error code and the alarm code are single words for the whole unit, so every
            // channel reports the same values.
            station.SetWord(db.ErrorCode, 110);
            station.SetWord(db.AlarmCode, 60);
            // GetMonitorData works only while monitoring has been started.
            Assert.True(station.Unit.StartMonitor());

            SensorCompUnit.ST_MONITOR_DATA data = new SensorCompUnit.ST_MONITOR_DATA();
            Assert.True(station.Unit.GetMonitorData(0, ref data));
            Assert.Equal("Pt100 -200.0～850.0℃", data.inputRange);
            Assert.Equal(-10, data.PVValue);
            Assert.Equal("℃", data.engUnit);
            Assert.Equal(1, data.decimalPoint);
            Assert.Equal(110, data.errorCode);
            Assert.Equal(60, data.alarmCode);
            // The one-point limits equal the span of the two-point range, 8500 - (-2000) = 10500,
            // and shown with one decimal this gives ±1050.0.
            Assert.Equal(-10500, data.onePointMin);
            Assert.Equal(10500, data.onePointMax);
            Assert.Equal(1, data.onePointDecimalPoint);
            Assert.Equal("-1050.0～1050.0", data.onePointValueStr);
            Assert.Equal("-1050.0～1050.0の範囲で入力してください。", data.onePointDescStr);
            // The two-point bounds of range 0 carry the channel's decimal point of 1, so -200.0 to
            // 850.0 becomes -2000 to 8500.
            Assert.Equal(-2000, data.twoPointMin);
            Assert.Equal(8500, data.twoPointMax);

            Assert.True(station.Unit.GetMonitorData(1, ref data));
            Assert.Equal("Pt100 -20.0～120.0℃", data.inputRange);
            Assert.Equal(1234, data.PVValue);
            // CH2's decimal-point word was never written, so it reads as 0.
            Assert.Equal(0, data.decimalPoint);
            Assert.Equal(-200, data.twoPointMin);
            Assert.Equal(1200, data.twoPointMax);
            // For range 1 the span is 1200 - (-200) = 1400; with no decimals this gives ±1400.
            Assert.Equal("-1400～1400", data.onePointValueStr);

            Assert.True(station.Unit.GetMonitorData(2, ref data));
            Assert.Equal("電圧 0～10000", data.inputRange);
            // Range 2 has no engineering unit, so the unit string is empty.
            Assert.Equal("", data.engUnit);
            Assert.Equal(110, data.errorCode);

            // Channels are zero-based, so index 8 is past the last of the eight channels.
            Assert.False(station.Unit.GetMonitorData(8, ref data));
            station.Unit.StopMonitor();
            // Once monitoring has stopped, every request fails, including one for a valid channel.
            Assert.False(station.Unit.GetMonitorData(0, ref data));
        }

        [Fact]
        public void QUnitHasAFixedOnePointRangeAndRangesByControlMode()
        {
            Station station = new Station(Station.QU_UNIT).Open();
            station.SetWord(station.DB.DecimalPoint[3], 1);
            station.SetWord(station.DB.InputRange[2], 2);
            Assert.True(station.Unit.StartMonitor());

            SensorCompUnit.ST_MONITOR_DATA data = new SensorCompUnit.ST_MONITOR_DATA();
            Assert.True(station.Unit.GetMonitorData(3, ref data));
            // On the QU unit the one-point range is fixed at ±5000 with two decimals, even though
            // this channel's decimal-point word is 1.
            Assert.Equal(-5000, data.onePointMin);
            Assert.Equal(5000, data.onePointMax);
            Assert.Equal(2, data.onePointDecimalPoint);
            Assert.Equal("-50.00～50.00", data.onePointValueStr);
            Assert.Equal("-50.00～50.00の範囲で入力してください。", data.onePointDescStr);
            Assert.Equal(-200, data.twoPointMin);
            // The two-point bounds here are -200 to 850 and are not scaled by the channel's
            // decimal point.
            Assert.Equal(850, data.twoPointMax);

            // range 2 exists in control mode 0 only
            Assert.True(station.Unit.GetMonitorData(2, ref data));
            station.SetWord(station.DB.ControlMode, 1);
            // The control mode is read again on each request, so changing it after StartMonitor
            // makes range 2 invalid for the next call.
            Assert.False(station.Unit.GetMonitorData(2, ref data));
            station.Unit.StopMonitor();
        }

        [Fact]
        public void ReadsTheCurrentSettings()
        {
            Station station = new Station(null).Open();
            // A status bit of 1 reads back as ON.
            station.SetBit(OPERATION_TYPE.SETTING_OPERATION_MODE_STATUS, 1);
            station.SetWord(station.DB.CompensationKind[3], 2);
            station.SetWord(station.DB.Compensation[3], -300);
            station.SetWord(station.DB.Offset[3], 100);
            station.SetWord(station.DB.Gain[3], 900);

            SensorCompUnitDB.ON_OFF status = SensorCompUnitDB.ON_OFF.OFF;
            int val = 0;
            Assert.True(station.Unit.GetSettingOperationModeStatus(ref status));
            Assert.Equal(SensorCompUnitDB.ON_OFF.ON, status);
            Assert.True(station.Unit.GetCompensationKind(3, ref val));
            Assert.Equal(2, val);
            Assert.True(station.Unit.GetCompensationKind(2, ref val));
            // Channel 2's kind word was never written, so it reads as 0.
            Assert.Equal(0, val);
            Assert.True(station.Unit.GetCompensationValue(3, ref val));
            Assert.Equal(-300, val);
            Assert.True(station.Unit.GetOffsetValue(3, ref val));
            Assert.Equal(100, val);
            Assert.True(station.Unit.GetGainValue(3, ref val));
            Assert.Equal(900, val);
        }

        [Fact]
        public void QUnitCompensationKindKeepsTheOtherChannelsFields()
        {
            Station station = new Station(Station.QU_UNIT).Open();
            // The QU layout keeps a single kind word that holds a separate 4-bit field for each
            // channel.
            uint kindAddr = station.DB.CompensationKind.Single();
            station.SetWord(kindAddr, 0x1111);

            // No switch to setting mode comes first, and the command still succeeds.
            Assert.Equal(RESULT.SUCCESS, station.Unit.ExecSensorCompensation(1, 200));
            // Only channel 1's field, bits 4 to 7, changes from 1 to 0, so 0x1111 becomes 0x1101
            // and the other channels' fields keep their value.
            Assert.Equal(0x1101, station.Word(kindAddr));
            int val = 0;
            Assert.True(station.Unit.GetCompensationKind(1, ref val));
            Assert.Equal(0, val);
            Assert.True(station.Unit.GetCompensationKind(2, ref val));
            Assert.Equal(1, val);

            Assert.Equal(RESULT.SUCCESS, station.Unit.ExecGainSetting(1, 900));
            // The gain setting writes 1 back into channel 1's field alone, which restores the
            // original word.
            Assert.Equal(0x1111, station.Word(kindAddr));
        }

        [Fact]
        public void SettingModeSetsTheControlModesChannelsToMonitorAndOperationModeRestoresThem()
        {
            Station station = new Station(null);
            // The stop modes and the control mode are written before Open, because Initialize
            // saves the stop modes and the mode switches go by the control mode.
            SetStopModes(station, 3);
            station.SetWord(station.DB.ControlMode, 1);
            station.Open();
            SensorCompUnitDB.ON_OFF status = SensorCompUnitDB.ON_OFF.ON;

            Assert.True(station.Unit.ChangeToSettingMode());
            Assert.True(station.Unit.GetSettingOperationModeStatus(ref status));
            Assert.Equal(SensorCompUnitDB.ON_OFF.OFF, status);
            // In control mode 1 only every other channel is switched to 1, and the rest keep the 3
            // written before Open; the status bit reads OFF while in setting mode.
            Assert.Equal(new[] { 1, 3, 1, 3, 1, 3, 1, 3 }, StopModes(station));

            Assert.True(station.Unit.ChangeToOperationMode());
            Assert.True(station.Unit.GetSettingOperationModeStatus(ref status));
            Assert.Equal(SensorCompUnitDB.ON_OFF.ON, status);
            // Operation mode writes back the values saved at Initialize, so all eight return to 3.
            Assert.Equal(Enumerable.Repeat(3, 8), StopModes(station));
        }

        [Fact]
        public void StopModesSavedAtInitializeAreRestoredAndAnUnknownControlModeFails()
        {
            Station station = new Station(Station.QU_UNIT);
            SetStopModes(station, 2);
            station.Open();
            // Overwriting the stop modes after Open does not change what was saved, so operation
            // mode restores 2 rather than 0.
            SetStopModes(station, 0);
            Assert.True(station.Unit.ChangeToOperationMode());
            Assert.Equal(new[] { 2, 2, 2, 2 }, StopModes(station));

            // Control mode 9 is not a known mode, so both mode switches fail, and so does
            // registration, which also sets the stop modes by control mode.
            station.SetWord(station.DB.ControlMode, 9);
            Assert.False(station.Unit.ChangeToSettingMode());
            Assert.False(station.Unit.ChangeToOperationMode());
            Assert.Equal(RESULT.ERROR, station.Unit.ExecRegistration());
        }

        [Fact]
        public void ClearErrorClearsTheFlagAndTheCode()
        {
            Station station = new Station(null).Open();
            station.SetBit(OPERATION_TYPE.ERROR_FLAG, 1);
            station.SetWord(station.DB.ErrorCode, 110);

            Assert.True(station.Unit.ClearError());
            Assert.Equal(0u, station.Bit(OPERATION_TYPE.ERROR_FLAG));
            Assert.Equal(0, station.Word(station.DB.ErrorCode));
            // The error-reset command bit is also left off once the clear has completed.
            Assert.Equal(0u, station.Bit(OPERATION_TYPE.ERROR_RESET_COMMAND));
        }

        [Fact]
        public void OnePointCompensationSetsTheKindAndTheValue()
        {
            Station station = new Station(null).Open();
            Assert.True(station.Unit.ChangeToSettingMode());
            Assert.Equal(RESULT.SUCCESS, station.Unit.ExecSensorCompensation(2, 150));

            int val = 0;
            Assert.True(station.Unit.GetCompensationKind(2, ref val));
            // The kind value is compared with the enum member, not with a raw number.
            Assert.Equal((int)SensorCompUnitDB.COMPRNSATION_KIND.POINT1, val);
            Assert.True(station.Unit.GetCompensationValue(2, ref val));
            Assert.Equal(150, val);
            // The setting-change command bit is back at 0 once the command has finished.
            Assert.Equal(0u, station.Bit(OPERATION_TYPE.SETTING_CHANGE_COMMAND));
        }

        [Fact]
        public void TwoPointCompensationLatchesOffsetAndGainThenFixes()
        {
            Station station = new Station(null).Open();
            Assert.True(station.Unit.ChangeToSettingMode());
            Assert.Equal(RESULT.SUCCESS, station.Unit.ExecOffsetSetting(1, -100));
            Assert.Equal(RESULT.SUCCESS, station.Unit.ExecGainSetting(1, 900));
            Assert.Equal(RESULT.SUCCESS, station.Unit.ExecFixSetting(1));

            int val = 0;
            Assert.True(station.Unit.GetCompensationKind(1, ref val));
            Assert.Equal((int)SensorCompUnitDB.COMPRNSATION_KIND.POINT2, val);
            Assert.True(station.Unit.GetOffsetValue(1, ref val));
            Assert.Equal(-100, val);
            Assert.True(station.Unit.GetGainValue(1, ref val));
            Assert.Equal(900, val);
            // Both latch command words are back at 0 after the fix, while the offset and gain
            // values that were written are kept.
            Assert.Equal(0, station.Word(station.DB.OffsetLatchCommand[1]));
            Assert.Equal(0, station.Word(station.DB.GainLatchCommand[1]));
        }

        [Fact]
        public void RegistrationBacksUpAndSetsTheMonitorStopModeAgain()
        {
            Station station = new Station(null);
            SetStopModes(station, 3);
            station.Open();
            Assert.True(station.Unit.ChangeToSettingMode());

            // Registration needs the mode switch first; it clears the backup command bit once it
            // is done.
            Assert.Equal(RESULT.SUCCESS, station.Unit.ExecRegistration());
            Assert.Equal(0u, station.Bit(OPERATION_TYPE.SETTING_VALUE_BUCKUP_COMMAND));
            // After the backup the stop modes are set again for control mode 0, which switches all
            // eight channels to 1; operation mode then brings back the saved 3.
            Assert.Equal(Enumerable.Repeat(1, 8), StopModes(station));
            Assert.True(station.Unit.ChangeToOperationMode());
            Assert.Equal(Enumerable.Repeat(3, 8), StopModes(station));
        }
    }
}
