/*
 * Describes where a temperature-sensor compensation module keeps its I/O signals and buffer-memory
 * words, in one of two layouts chosen by unit code. CreateDB hands back a factory for either the
 * 8-channel R-type layout or the 4-channel QU layout. Each factory fills every property with
 * buffer-memory addresses, not values, and the per-channel arrays are indexed by zero-based
 * channel. The GetDeviceAddr overloads turn a signal type or one of those addresses, together with
 * the module's start I/O, into a device string for the caller to read or write. The setters are
 * private, so a layout does not change once it is built.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.SensorCompTypeR
{
    /// <summary>
    /// 温度センサ補正ユニットのデバイス・バッファメモリ配置
    /// </summary>
    class SensorCompUnitDB
    {
        /// <summary>
        /// QUユニットのユニットコード
        /// </summary>
        private const uint PROPER_CODE_QU = 0x5A02;

        /// <summary>
        /// R形ユニットのチャンネル数
        /// </summary>
        private const int R_CH_COUNT = 8;

        /// <summary>
        /// QUユニットのチャンネル数
        /// </summary>
        private const int QU_CH_COUNT = 4;

        /// <summary>
        /// 入出力信号(X/Y)と先頭I/Oからのオフセット
        /// </summary>
        private static readonly Dictionary<OPERATION_TYPE, Tuple<string, int>> DEVICE_TABLE =
            new Dictionary<OPERATION_TYPE, Tuple<string, int>>
            {
                { OPERATION_TYPE.SETTING_OPERATION_MODE_COMMAND, Tuple.Create("Y", 0x01) },
                { OPERATION_TYPE.SETTING_OPERATION_MODE_STATUS, Tuple.Create("X", 0x01) },
                { OPERATION_TYPE.SETTING_CHANGE_COMMAND, Tuple.Create("Y", 0x02) },
                { OPERATION_TYPE.SETTING_CHANGE_COMPLETION_FLAG, Tuple.Create("X", 0x02) },
                { OPERATION_TYPE.SETTING_VALUE_BUCKUP_COMMAND, Tuple.Create("Y", 0x03) },
                { OPERATION_TYPE.SETTING_VALUE_BUCKUP_COMPLETION_FLAG, Tuple.Create("X", 0x03) },
                { OPERATION_TYPE.ERROR_RESET_COMMAND, Tuple.Create("Y", 0x0E) },
                { OPERATION_TYPE.ERROR_FLAG, Tuple.Create("X", 0x0E) },
            };

        #region 配置

        /// <summary>QUユニット(4CH、補正種別は4CH一括)ならtrue</summary>
        public bool IsQUnit { get; private set; }
        /// <summary>入力レンジ(CH毎)</summary>
        public uint[] InputRange { get; private set; }
        /// <summary>PV値(CH毎)</summary>
        public uint[] PVValue { get; private set; }
        /// <summary>小数点位置(CH毎)</summary>
        public uint[] DecimalPoint { get; private set; }
        /// <summary>補正種別(R形はCH毎、QUは1ワードにCH毎4ビット)</summary>
        public uint[] CompensationKind { get; private set; }
        /// <summary>補正値(CH毎)</summary>
        public uint[] Compensation { get; private set; }
        /// <summary>仮補正値1(CH毎)</summary>
        public uint[] Offset { get; private set; }
        /// <summary>仮補正値2(CH毎)</summary>
        public uint[] Gain { get; private set; }
        /// <summary>仮補正値1ラッチ指令(CH毎)</summary>
        public uint[] OffsetLatchCommand { get; private set; }
        /// <summary>仮補正値1ラッチ状態(CH毎)</summary>
        public uint[] OffsetLatchStatus { get; private set; }
        /// <summary>仮補正値2ラッチ指令(CH毎)</summary>
        public uint[] GainLatchCommand { get; private set; }
        /// <summary>仮補正値2ラッチ状態(CH毎)</summary>
        public uint[] GainLatchStatus { get; private set; }
        /// <summary>停止モード(CH毎)</summary>
        public uint[] StopMode { get; private set; }
        /// <summary>エラーコード</summary>
        public uint ErrorCode { get; private set; }
        /// <summary>アラームコード</summary>
        public uint AlarmCode { get; private set; }
        /// <summary>現在制御モード</summary>
        public uint ControlMode { get; private set; }
        /// <summary>制御モード → 停止モードをモニタにするCH番号</summary>
        public Dictionary<int, int[]> TAGET_STOP_MODE_CHANGE_LIST { get; private set; }

        #endregion
        #region 外部公開メソッド

        /// <summary>
        /// ユニットコードに応じた配置の生成処理を取得
        /// </summary>
        /// <param name="properCode">ユニットコード</param>
        /// <returns>配置の生成処理(QU以外はR形)</returns>
        public static Func<SensorCompUnitDB> CreateDB(uint properCode)
        {
            // Only the exact code 0x5A02 selects the QU layout; any other code, including 0 or an
            // unknown one, falls through to the R-type layout, so this method never fails.
            if (PROPER_CODE_QU == properCode)
            {
                // The method group is returned as a delegate, so no layout exists until the caller
                // invokes it, and each invocation builds new arrays.
                return CreateQUnitDB;
            }
            // Unit codes other than 0x5A02 end here and get the 8-channel R-type layout.
            return CreateRUnitDB;
        }

        /// <summary>
        /// 入出力信号のデバイス名を取得
        /// </summary>
        /// <param name="type">対象デバイス</param>
        /// <param name="startIO">先頭I/O</param>
        /// <returns>デバイス名(例: 先頭I/O 0x20の設定値変更指令は"Y22")</returns>
        public string GetDeviceAddr(OPERATION_TYPE type, ushort startIO)
        {
            // All eight OPERATION_TYPE members are in DEVICE_TABLE, so each defined member is
            // found. A value cast from some other integer would make the indexer throw
            // KeyNotFoundException.
            Tuple<string, int> device = DEVICE_TABLE[type];
            // The offset is added to the start I/O and the sum is written as upper-case hex with
            // no prefix or padding. For example, start I/O 0x20 with SETTING_CHANGE_COMMAND
            // (offset 0x02) gives "Y22", and ERROR_FLAG on start I/O 0x120 gives 0x12E, so "X12E".
            // A command and its matching status share one offset and differ only in the Y or X
            // prefix.
            return device.Item1 + (startIO + device.Item2).ToString("X");
        }

        /// <summary>
        /// バッファメモリのデバイス名を取得
        /// </summary>
        /// <param name="startIO">先頭I/O</param>
        /// <param name="realAddr">バッファメモリ実アドレス</param>
        /// <returns>デバイス名(例: 先頭I/O 0x20の100番地は"U2\G100")</returns>
        public string GetDeviceAddr(ushort startIO, uint realAddr)
        {
            // The U part is the start I/O divided by 16 with integer division, in hex; the G part
            // is the address in decimal. For example, start I/O 0x120 and address 100 give 0x12,
            // so "U12\G100". Any low hex digit of the start I/O is dropped, so 0x25 gives "U2".
            return string.Format("U{0:X}\\G{1}", startIO / 16, realAddr);
        }

        #endregion
        #region 処理クラス内部メソッド

        /// <summary>
        /// R形ユニットの配置
        /// </summary>
        /// <returns></returns>
        private static SensorCompUnitDB CreateRUnitDB()
        {
            // In the R-type layout, words 0, 1 and 2 hold the error, alarm and control-mode codes.
            // Each per-channel block takes eight consecutive words, starting every 10 words from
            // 100 for the monitored items and from 200 for the compensation items. For example,
            // CH1 PV is at 100 and CH8 PV at 107. The stop-mode map is keyed by control-mode value
            // and lists zero-based channel indexes; only control modes 0 and 1 have entries.
            return new SensorCompUnitDB
            {
                IsQUnit = false,
                ErrorCode = 0,
                AlarmCode = 1,
                ControlMode = 2,
                PVValue = ChannelAddr(100, R_CH_COUNT),
                DecimalPoint = ChannelAddr(110, R_CH_COUNT),
                InputRange = ChannelAddr(120, R_CH_COUNT),
                StopMode = ChannelAddr(130, R_CH_COUNT),
                CompensationKind = ChannelAddr(200, R_CH_COUNT),
                Compensation = ChannelAddr(210, R_CH_COUNT),
                Offset = ChannelAddr(220, R_CH_COUNT),
                Gain = ChannelAddr(230, R_CH_COUNT),
                OffsetLatchCommand = ChannelAddr(240, R_CH_COUNT),
                OffsetLatchStatus = ChannelAddr(250, R_CH_COUNT),
                GainLatchCommand = ChannelAddr(260, R_CH_COUNT),
                GainLatchStatus = ChannelAddr(270, R_CH_COUNT),
                TAGET_STOP_MODE_CHANGE_LIST = new Dictionary<int, int[]>
                {
                    { 0, new int[] { 0, 1, 2, 3, 4, 5, 6, 7 } }, // 標準制御: 全CH
                    { 1, new int[] { 0, 2, 4, 6 } },             // 2CH組制御: 奇数CH(CH1,3,5,7)のみ
                },
            };
        }

        /// <summary>
        /// QUユニットの配置
        /// </summary>
        /// <returns></returns>
        private static SensorCompUnitDB CreateQUnitDB()
        {
            // In the QU layout, the error, alarm and control-mode codes sit one word higher (1, 2,
            // 3), and word 0 is not assigned. Per-channel blocks of four words start every 10
            // words from 10, so CH4 PV is at 13. CompensationKind holds one address, word 50,
            // shared by all channels, so any index other than 0 throws IndexOutOfRangeException.
            return new SensorCompUnitDB
            {
                IsQUnit = true,
                ErrorCode = 1,
                AlarmCode = 2,
                ControlMode = 3,
                PVValue = ChannelAddr(10, QU_CH_COUNT),
                DecimalPoint = ChannelAddr(20, QU_CH_COUNT),
                InputRange = ChannelAddr(30, QU_CH_COUNT),
                StopMode = ChannelAddr(40, QU_CH_COUNT),
                CompensationKind = new uint[] { 50 },
                Compensation = ChannelAddr(60, QU_CH_COUNT),
                Offset = ChannelAddr(70, QU_CH_COUNT),
                Gain = ChannelAddr(80, QU_CH_COUNT),
                OffsetLatchCommand = ChannelAddr(90, QU_CH_COUNT),
                OffsetLatchStatus = ChannelAddr(100, QU_CH_COUNT),
                GainLatchCommand = ChannelAddr(110, QU_CH_COUNT),
                GainLatchStatus = ChannelAddr(120, QU_CH_COUNT),
                TAGET_STOP_MODE_CHANGE_LIST = new Dictionary<int, int[]>
                {
                    { 0, new int[] { 0, 1, 2, 3 } }, // 標準制御: 全CH
                    { 1, new int[] { 0, 1 } },       // 2CH制御: CH1,CH2のみ
                },
            };
        }

        /// <summary>
        /// CH毎の連続したアドレス
        /// </summary>
        /// <param name="topAddr">CH1のアドレス</param>
        /// <param name="chCount">チャンネル数</param>
        /// <returns></returns>
        private static uint[] ChannelAddr(uint topAddr, int chCount)
        {
            // Yields topAddr, topAddr+1 and so on, one address per zero-based channel; for
            // example, (240, 8) gives 240 to 247, and a count of 0 gives an empty array.
            return Enumerable.Range(0, chCount).Select(chNo => topAddr + (uint)chNo).ToArray();
        }

        #endregion
        #region 型

        /// <summary>
        /// ON/OFF
        /// </summary>
        public enum ON_OFF
        {
            /// <summary>OFF</summary>
            OFF = 0,
            /// <summary>ON</summary>
            ON = 1,
        }

        /// <summary>
        /// 入出力信号の種類
        /// </summary>
        public enum OPERATION_TYPE
        {
            /// <summary>動作条件設定要求(OFF:設定モード、ON:動作モード)</summary>
            SETTING_OPERATION_MODE_COMMAND,
            /// <summary>動作モード状態</summary>
            SETTING_OPERATION_MODE_STATUS,
            /// <summary>設定値変更指令</summary>
            SETTING_CHANGE_COMMAND,
            /// <summary>設定値変更完了フラグ</summary>
            SETTING_CHANGE_COMPLETION_FLAG,
            /// <summary>設定値バックアップ指令</summary>
            SETTING_VALUE_BUCKUP_COMMAND,
            /// <summary>設定値バックアップ完了フラグ</summary>
            SETTING_VALUE_BUCKUP_COMPLETION_FLAG,
            /// <summary>エラーリセット指令</summary>
            ERROR_RESET_COMMAND,
            /// <summary>エラー発生フラグ</summary>
            ERROR_FLAG,
        }

        /// <summary>
        /// 補正種別(R形はこの値をそのまま書込む)
        /// </summary>
        public enum COMPRNSATION_KIND
        {
            /// <summary>1点補正</summary>
            POINT1 = 1,
            /// <summary>2点補正</summary>
            POINT2 = 2,
        }

        #endregion
    }
}
