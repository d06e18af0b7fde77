/*
 * Drives a sensor-compensation unit from the command line, step by step. The handler is
 * initialized, then the unit. Monitoring is started and every channel's monitor data is printed.
 * One compensation value is then written to one channel in setting mode, read back and registered.
 * The unit is returned to operation mode before monitoring stops.
 */
namespace Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.SensorCompTypeR.Example
{
    using System;
    using Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.UnitToolCommonOperationController;

    /// <summary>
    /// ホストのダイアログに代わってユニットツールを動かす例
    /// 引数: [ユニット名] [CH番号(1～)] [1点補正値]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // ユニット名の指定がなければコントローラを渡さず、ハンドラが自らプロクシを生成する
            IUnitToolCommonOperationController controller =
                (0 < args.Length) ? new UnitToolCommonOperationControllerProxy(args[0]) : null;
            // The channel number on the command line starts at 1 and is turned into a zero-based
            // index, so "3" gives 2 and the default 1 gives 0; the index must be below the number
            // of channels returned later, because it indexes that array.
            int chNo = ((1 < args.Length) ? int.Parse(args[1]) : 1) - 1;
            // Without a third argument the compensation value is 150.
            int compensationValue = (2 < args.Length) ? int.Parse(args[2]) : 150;

            SensorCompCabHandler handler = new SensorCompCabHandler(controller);
            // The handler must succeed before the unit is built on it; a failure here ends the
            // program with exit code 1.
            if (false == Step("handler Initialize", handler.Initialize()))
            {
                return 1;
            }
            SensorCompUnit unit = new SensorCompUnit(handler);
            if (false == Step("unit Initialize", unit.Initialize()))
            {
                return 1;
            }
            // The start I/O is printed as four hex digits, for example 0x0020.
            Console.WriteLine("unit: {0}, start I/O 0x{1:X4}", unit.GetUnitName(), unit.GetStartIO());
            string[] channels = unit.GetChannelList();
            Console.WriteLine("channels: {0}", string.Join(", ", channels));

            // The StartMonitor result is only printed; the loop below runs even if it failed.
            Step("StartMonitor", unit.StartMonitor());
            for (int i = 0; i < channels.Length; i++)
            {
                // A fresh struct is filled for each channel, so nothing from the previous channel
                // carries over.
                SensorCompUnit.ST_MONITOR_DATA data = new SensorCompUnit.ST_MONITOR_DATA();
                bool ret = unit.GetMonitorData(i, ref data);
                Console.WriteLine("GetMonitorData {0}: {1}, range \"{2}\", PV {3} {4} (decimal point {5}), error {6}, alarm {7}, "
                                  + "one-point {8}..{9} \"{10}\" \"{11}\", two-point {12}..{13}",
                                  channels[i], ret, data.inputRange, data.PVValue, data.engUnit, data.decimalPoint,
                                  data.errorCode, data.alarmCode, data.onePointMin, data.onePointMax,
                                  data.onePointValueStr, data.onePointDescStr, data.twoPointMin, data.twoPointMax);
            }

            // Compensation is written only after switching to setting mode. ExecRegistration
            // follows it, and only then does the unit go back to operation mode.
            Step("ChangeToSettingMode", unit.ChangeToSettingMode());
            Console.WriteLine("ExecSensorCompensation {0} = {1}: {2}", channels[chNo], compensationValue,
                              unit.ExecSensorCompensation(chNo, compensationValue));
            int kind = 0;
            int value = 0;
            // Neither getter's result is checked, so the printed kind and value are whatever the
            // calls leave in these variables, which start at 0.
            unit.GetCompensationKind(chNo, ref kind);
            unit.GetCompensationValue(chNo, ref value);
            Console.WriteLine("compensation kind {0}, value {1}", kind, value);
            Console.WriteLine("ExecRegistration: {0}", unit.ExecRegistration());
            Step("ChangeToOperationMode", unit.ChangeToOperationMode());
            unit.StopMonitor();
            Console.WriteLine("StopMonitor: done");
            // The exit code is 0 whenever both Initialize steps succeeded, whatever the later
            // steps returned.
            return 0;
        }

        /// <summary>
        /// 手順の結果を表示
        /// </summary>
        private static bool Step(string name, bool result)
        {
            // The result is passed through unchanged so a step can be printed and tested in the
            // same if.
            Console.WriteLine("{0}: {1}", name, result ? "OK" : "failed");
            return result;
        }
    }
}
