// Stand-in: the host program's common operation controller together with the PLC station behind
// it, which are not rebuilt here. One temperature-sensor compensation module is mounted; its bit
// devices and buffer-memory words live in this process, keyed by device strings such as "X21" or
// "U2\G100", and a device never written reads 0. The module answers each handshake at once, on
// write. The unit names, codes and addresses are made up; the addresses are the same as those of
// SensorCompUnitDB, which this assembly cannot reference.
namespace Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.UnitToolCommonOperationController
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// UnitTool共通操作コントローラ(模擬局)
    /// </summary>
    public class UnitToolCommonOperationControllerProxy : IUnitToolCommonOperationController
    {
        /// <summary>未オープン</summary>
        private const uint ESCOMM_NOOPEN_ERR = 0x01801003;
        /// <summary>ランダムデバイスモニタ未開始(模擬局の独自コード)</summary>
        private const uint ESMON_NOT_STARTED_ERR = 0x0200FFF1;
        /// <summary>未対応のシステムモニタ種別(模擬局の独自コード)</summary>
        private const uint ESMON_UNKNOWN_KIND_ERR = 0x0200FFF2;
        /// <summary>システムモニタ XY情報</summary>
        private const int SYSMON_XY_INFO = 5;
        /// <summary>システムモニタ ユニットのみコード</summary>
        private const int SYSMON_UNIT_ONLYCODE = 11;
        /// <summary>エラーリセット指令/エラー発生フラグの先頭I/Oからのオフセット</summary>
        private const int ERROR_RESET_OFFSET = 0x0E;
        /// <summary>指令に状態が追従する入出力信号のオフセット(動作モード、設定値変更、バックアップ)</summary>
        private static readonly int[] HANDSHAKE_OFFSETS = { 0x01, 0x02, 0x03 };

        /// <summary>
        /// 模擬局に実装できるユニット: 先頭がパラメータなしのコンストラクタで実装されるR形ユニット
        /// </summary>
        private static readonly MountedUnit[] UNITS =
        {
            // 名称, コード, 先頭I/O, スロット, CH数, エラーコード, 仮補正値1/2のラッチ指令・状態の先頭
            new MountedUnit("SENSORCOMP-R8", 0x5A01, 0x0020, 2, 8, 0, new uint[] { 240, 250, 260, 270 }),
            new MountedUnit("SENSORCOMP-QU4", 0x5A02, 0x0120, 5, 4, 1, new uint[] { 90, 100, 110, 120 }),
        };

        private MountedUnit m_unit;
        private Dictionary<string, ushort> m_memory = new Dictionary<string, ushort>();
        private Dictionary<string, string> m_followers = new Dictionary<string, string>(); // 指令 → 追従する状態
        private uint m_lastError = 0;
        private bool m_isReadOpen = false;
        private bool m_isWriteOpen = false;
        private bool m_isSysMonOpen = false;
        private bool m_isMonitorStarted = false;
        private List<string> m_monitorDevices = new List<string>();
        private List<ST_GD2COMUIINTELLITOOL_UNITCODETYPE> m_codeFilter = new List<ST_GD2COMUIINTELLITOOL_UNITCODETYPE>();
        private string m_title = "";

        #region Public Method
        /// <summary>
        /// R形ユニットを実装した局
        /// </summary>
        public UnitToolCommonOperationControllerProxy() : this(UNITS[0].Name)
        {
        }

        /// <summary>
        /// 指定ユニットを実装した局
        /// </summary>
        /// <param name="unitName">ユニット名</param>
        public UnitToolCommonOperationControllerProxy(string unitName)
        {
            m_unit = UNITS.FirstOrDefault(unit => unit.Name == unitName);
            if (m_unit == null)
            {
                throw new ArgumentException("unknown unit: " + unitName + " (known: "
                                            + string.Join(", ", UNITS.Select(unit => unit.Name)) + ")");
            }
            foreach (int offset in HANDSHAKE_OFFSETS)
            {
                m_followers[BitDevice("Y", offset)] = BitDevice("X", offset);
            }
            for (uint chNo = 0; chNo < m_unit.ChCount; chNo++)
            {
                m_followers[WordDevice(m_unit.LatchTops[0] + chNo)] = WordDevice(m_unit.LatchTops[1] + chNo);
                m_followers[WordDevice(m_unit.LatchTops[2] + chNo)] = WordDevice(m_unit.LatchTops[3] + chNo);
            }
        }

        public bool Initialize()
        {
            return true;
        }

        public bool SetInitialParameter(ref int errorCode)
        {
            errorCode = 0;
            return true;
        }

        public bool NeoWhoAreYou(ref int errorCode, int commType, string logicalStation, int stationNo,
                                 ref int cpuCount, ref int maxIO, ref uint startIO, int targetKind,
                                 ref uint startIOBefore, ref int existFlag)
        {
            errorCode = 0;
            cpuCount = 1;
            maxIO = 0x1000;
            startIO = m_unit.StartIO;
            startIOBefore = 0;
            existFlag = 0;
            return true;
        }

        public string GetUnitName()
        {
            return m_unit.Name;
        }

        public UInt32 GetProperCode()
        {
            return m_unit.Code;
        }

        public UInt16 GetStartIO()
        {
            return m_unit.StartIO;
        }

        public uint GetSlotNoIO()
        {
            return m_unit.SlotNo;
        }

        public void GetLastError(ref uint errorCode)
        {
            errorCode = m_lastError;
        }

        public void ShowNaviErrorMessage()
        {
            Console.Error.WriteLine("navi error 0x{0:X8}", m_lastError);
        }

        public bool DeviceReadOpen(ref int openMode)
        {
            m_isReadOpen = true;
            return true;
        }

        public bool DeviceWriteOpen(ref int openMode)
        {
            m_isWriteOpen = true;
            return true;
        }

        public bool DeviceReadClose(ref int openMode)
        {
            bool wasOpen = m_isReadOpen;
            m_isReadOpen = false;
            return Result(wasOpen, ESCOMM_NOOPEN_ERR);
        }

        public bool DeviceWriteClose(ref int openMode)
        {
            bool wasOpen = m_isWriteOpen;
            m_isWriteOpen = false;
            return Result(wasOpen, ESCOMM_NOOPEN_ERR);
        }

        public bool DeviceReadRun(ulong cmdBit, ulong cmdWord, ulong cmdDouble, ulong cmdBlock,
                                  string devBit, string devWord, string devDouble, string devBlock,
                                  ref ushort[] datBit, ref ushort[] datWord, ref ulong[] adrBit, ref ulong[] blk,
                                  int option, ref int naviCode)
        {
            if (false == Result(m_isReadOpen, ESCOMM_NOOPEN_ERR))
            {
                naviCode = (int)m_lastError;
                return false;
            }
            if (0 != cmdBit)
            {
                datBit[0] = ReadDevice(devBit);
            }
            if (0 != cmdWord)
            {
                datWord[0] = ReadDevice(devWord);
            }
            return true;
        }

        public bool DeviceWriteRun(ulong cmdBit, ulong cmdWord, ulong cmdDouble, ulong cmdBlock,
                                   string devBit, string devWord, string devDouble, string devBlock,
                                   ushort[] datBit, ushort[] datWord, ulong[] adrBit, ulong[] blk,
                                   ref int naviCode)
        {
            if (false == Result(m_isWriteOpen, ESCOMM_NOOPEN_ERR))
            {
                naviCode = (int)m_lastError;
                return false;
            }
            if (0 != cmdBit)
            {
                WriteDevice(devBit, datBit[0]);
            }
            if (0 != cmdWord)
            {
                WriteDevice(devWord, datWord[0]);
            }
            return true;
        }

        public bool GetSystemMonitorDataOpenForX(ref int openMode)
        {
            m_isSysMonOpen = true;
            return true;
        }

        public bool GetSystemMonitorDataRunForX(int kind, int slotNo, int slotNum, ref int slotCount,
                                                ref byte[] data, ref byte[] xyInfo, ref int openMode)
        {
            if (false == Result(m_isSysMonOpen, ESCOMM_NOOPEN_ERR))
            {
                return false;
            }
            // 1スロット2バイト(下位バイトが先): XY情報は先頭I/O/16、ユニットのみコードはコード
            uint value = 0;
            switch (kind)
            {
                case SYSMON_XY_INFO:
                    value = (uint)m_unit.StartIO >> 4;
                    break;
                case SYSMON_UNIT_ONLYCODE:
                    value = m_unit.Code;
                    break;
                default:
                    return Result(false, ESMON_UNKNOWN_KIND_ERR);
            }
            data[0] = (byte)value;
            data[1] = (byte)(value >> 8);
            // 指定スロットにユニットがなければ0バイト
            slotCount = (slotNo == m_unit.SlotNo) ? 2 : 0;
            return true;
        }

        public bool GetSystemMonitorDataCloseForX(ref int openMode)
        {
            bool wasOpen = m_isSysMonOpen;
            m_isSysMonOpen = false;
            return Result(wasOpen, ESCOMM_NOOPEN_ERR);
        }

        public bool MMRandomDeviceCreate(ref int errCode)
        {
            return true;
        }

        public bool MMRandomDeviceCrtOpen(int cycleTime, ref int errCode)
        {
            return true;
        }

        public bool MMRandomDeviceStart(ulong monitorMode, ulong devCount, ulong cycle, ulong points,
                                        string fileName, string devList, string varList, string condition,
                                        ref int errCode)
        {
            // '\0'区切りのデバイス列を登録
            m_monitorDevices = devList.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            m_isMonitorStarted = true;
            return true;
        }

        public bool MMRandomDeviceGetValue(ref ulong beforeValue, ref ulong checkDevNum, ref ulong realDataNum,
                                           ref ulong readDevNum, ref ushort[] wordData, ref ushort[] data,
                                           ref ulong[] addr, ref ulong[] needBlock, ref int errorCount)
        {
            if (false == Result(m_isMonitorStarted, ESMON_NOT_STARTED_ERR))
            {
                return false;
            }
            // 登録順に現在値を格納
            int count = Math.Min(data.Length, m_monitorDevices.Count);
            for (int i = 0; i < count; i++)
            {
                data[i] = ReadDevice(m_monitorDevices[i]);
            }
            realDataNum = (ulong)count;
            readDevNum = (ulong)count;
            errorCount = 0;
            return true;
        }

        public bool MMRandomDeviceStop(ref int errCode)
        {
            m_isMonitorStarted = false;
            return true;
        }

        public bool MMRandomDeviceDeleteAll(ref int errCode)
        {
            m_monitorDevices.Clear();
            return true;
        }

        public bool MMRandomDeviceCrtOpenClose(ref int errCode)
        {
            return true;
        }

        public bool MMRandomDeviceCreateClose(ref int errCode)
        {
            return true;
        }

        public void SetTitle(string title)
        {
            m_title = title;
        }

        public void SetCodeFilterAry(ST_GD2COMUIINTELLITOOL_UNITCODETYPE[] codes, bool clear)
        {
            if (clear)
            {
                m_codeFilter.Clear();
            }
            m_codeFilter.AddRange(codes);
        }

        public int DoModal()
        {
            // 実装ユニットがフィルタに合えばOK(1)で選択、なければキャンセル(2)
            bool found = m_codeFilter.Any(code => code.uiUnitCode == m_unit.Code);
            Console.WriteLine("[{0}] {1}: {2}", m_title, m_unit.Name, found ? "OK" : "Cancel");
            return found ? 1 : 2;
        }
        #endregion Public Method

        #region Private Method
        /// <summary>
        /// 成否を返し、失敗時はエラーコードを保持する
        /// </summary>
        private bool Result(bool success, uint errorCode)
        {
            if (false == success)
            {
                m_lastError = errorCode;
            }
            return success;
        }

        /// <summary>
        /// デバイス読込み(未書込みは0)
        /// </summary>
        private ushort ReadDevice(string device)
        {
            ushort value = 0;
            m_memory.TryGetValue(device, out value);
            return value;
        }

        /// <summary>
        /// デバイス書込みとユニットの応答
        /// </summary>
        private void WriteDevice(string device, ushort value)
        {
            m_memory[device] = value;
            string follower;
            if (m_followers.TryGetValue(device, out follower))
            {
                m_memory[follower] = value;
            }
            // エラーリセット指令ONでエラー発生フラグとエラーコードをクリア
            if (device == BitDevice("Y", ERROR_RESET_OFFSET) && 0 != value)
            {
                m_memory[BitDevice("X", ERROR_RESET_OFFSET)] = 0;
                m_memory[WordDevice(m_unit.ErrorCodeAddr)] = 0;
            }
        }

        /// <summary>
        /// 先頭I/Oからの入出力信号名(16進)
        /// </summary>
        private string BitDevice(string kind, int offset)
        {
            return kind + (m_unit.StartIO + offset).ToString("X");
        }

        /// <summary>
        /// バッファメモリのデバイス名
        /// </summary>
        private string WordDevice(uint address)
        {
            return string.Format("U{0:X}\\G{1}", m_unit.StartIO / 16, address);
        }
        #endregion Private Method

        /// <summary>
        /// 実装ユニット
        /// </summary>
        private class MountedUnit
        {
            public string Name;
            public uint Code;
            public ushort StartIO;
            public uint SlotNo;
            public uint ChCount;
            public uint ErrorCodeAddr;
            public uint[] LatchTops;

            public MountedUnit(string name, uint code, ushort startIO, uint slotNo, uint chCount,
                               uint errorCodeAddr, uint[] latchTops)
            {
                Name = name;
                Code = code;
                StartIO = startIO;
                SlotNo = slotNo;
                ChCount = chCount;
                ErrorCodeAddr = errorCodeAddr;
                LatchTops = latchTops;
            }
        }
    }
}
