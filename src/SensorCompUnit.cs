/*
 * Drives temperature-sensor compensation for one module. It loads profile tables (channels, input
 * ranges, bounds, units, error and alarm codes), polls live monitor data, and runs flag handshakes
 * on command and status devices and buffer memory to switch modes, write or latch compensation
 * values and back up settings. Every device access goes through the handler, with addresses
 * resolved by the unit DB from the start I/O. Initialize must run after construction and before
 * the other methods, since it loads the string table, the profile tables and a stop-mode snapshot.
 * ChangeToSettingMode, ExecRegistration and ChangeToOperationMode share that snapshot to set stop
 * modes to monitor and back.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Mileria.GXW3.Resource.StringTable.Managed;
using Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.ProfileAccess;

namespace Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.SensorCompTypeR
{
    /// <summary>
    /// 温度センサ補正ユニットの処理クラス
    /// </summary>
    class SensorCompUnit
    {
        /// <summary>
        /// モニタ開始フラグ設定間隔
        /// </summary>
        private const int SLEEP_MS = 100;

        /// <summary>
        /// フラグ状態確認のリトライ回数
        /// </summary>
        private const int SLEEP_LOOP_NUM = 50;
        /// <summary>
        /// Poll count for the backup-completion handshake in ExecRegistration. The loops run from 0
        /// through the limit inclusive, so this gives 201 polls at SLEEP_MS (100 ms), roughly 20
        /// seconds, against 51 polls (about 5 seconds) for SLEEP_LOOP_NUM.
        /// </summary>
        private const int SLEEP_BACKUP_LOOP_NUM = 200;

        /// <summary>
        /// モニタデータ取得周期
        /// </summary>
        private const int MONITOR_MS = 200;

        /// <summary>
        /// 1点補正値のレンジ最小値
        /// </summary>
        private const int ONEPOINT_INPUT_VALUE_MIN = -5000;
        /// <summary>
        /// 1点補正値のレンジ最大値
        /// </summary>
        private const int ONEPOINT_INPUT_VALUE_MAX = 5000;

        /// <summary>
        /// 補正値の小数部桁数
        /// </summary>
        private const int COMP_DECIMALPOINT = 2;

        /// <summary>
        /// 基本設定シートの定義名
        /// </summary>
        private const string B_BASICSETTING = "B_BasicSetting";

        #region メンバ変数

        /// <summary>
        /// チャンネル数
        /// </summary>
        private int m_chCount;

        /// <summary>
        /// 停止モードの状態
        /// </summary>
        private List<int> m_stopModeState;

        /// <summary>
        /// エラー情報
        /// </summary>
        private List<ST_ERROR_INFO> m_errorInfo;

        /// <summary>
        /// アラーム情報
        /// </summary>
        private List<ST_ALARM_INFO> m_alarmInfo;

        /// <summary>
        /// 入力レンジ情報
        /// </summary>
        private List<Dictionary<int, Dictionary<int, string>>> m_inputRangeInfo;

        /// <summary>
        /// レンジ情報(入力上限値)
        /// </summary>
        private List<Dictionary<int, Dictionary<int, List<ST_RANGE_INFO>>>> m_rangeInfoMax;

        /// <summary>
        /// レンジ情報(入力下限値)
        /// </summary>
        private List<Dictionary<int, Dictionary<int, List<ST_RANGE_INFO>>>> m_rangeInfoMin;

        /// <summary>
        /// 入力レンジの工学値単位
        /// </summary>
        private List<Dictionary<int, string>> m_inputRangeEngUnit;

        /// <summary>
        /// 文字列管理
        /// </summary>
        private StringTable m_stringTable;

        /// <summary>
        /// 通信先別の処理ハンドラ
        /// </summary>
        private SensorCompCabHandler m_handler;

        /// <summary>
        /// 通信先別のDBハンドラ
        /// </summary>
        private SensorCompUnitDB m_unitDB;

        #endregion
        #region 外部公開メソッド

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="handler"></param>
        public SensorCompUnit(SensorCompCabHandler handler)
        {
            // The handler is stored first because the unit DB choice below depends on its proper
            // code, and every later device access in this class goes through it.
            m_handler = handler;

            uint properCode = m_handler.GetProperCode();
            // CreateDB returns a factory chosen by the proper code; invoking it on the next line
            // builds the address table used for every buffer-memory and device lookup here.
            Func<SensorCompUnitDB> createDB = SensorCompUnitDB.CreateDB(properCode);
            m_unitDB = createDB();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns></returns>
        public bool Initialize()
        {
            // 文字列管理作成
            m_stringTable = StringTable.CreateStringTable(this);

            //プロファイル読み込み
            if (!ReadProfileData())
            {
                // A profile failure returns before the channel check, so the profile fields may be
                // only partly loaded at this point.
                return false;
            }

            //停止モード情報の個数とチャンネル数が食い違っていたら異常
            if (m_chCount != m_unitDB.StopMode.Count())
            {
                // Stop-mode entries are later indexed by channel number (RestoreStopMode reads
                // m_stopModeState[chNo]), so a count that differs from the profile channel count
                // is rejected.
                return false;
            }


            //2014.3.5 "停止モード"情報は、復旧(元に戻す)が必要となるため、ダイアログオープン時に情報をバックアップしておく。
            m_stopModeState = new List<int>();

            // Snapshots the current stop mode of every channel in StopMode order, so index i of
            // m_stopModeState matches StopMode[i] and RestoreStopMode can write back the exact
            // values.
            foreach (uint stopModeRealAdr in m_unitDB.StopMode)
            {
                int val = 0;
                if (!ReadBufferMemoryData(stopModeRealAdr, ref val))
                {
                    // A partial snapshot is discarded so the list never holds fewer entries than
                    // channels while the method reports success.
                    m_stopModeState.Clear();
                    return false;
                }
                m_stopModeState.Add(val);
            }

            return true;
        }


        /// <summary>
        /// チャンネル情報を取得
        /// </summary>
        /// <returns></returns>
        public string[] GetChannelList()
        {
            // "CH"文字列
            string chLabel = m_stringTable.GetString(GXW3StringID.Dialog_UnitTool_Group_SensorCompCH);

            // リストボックスに表示するデータ作成
            string[] items = Enumerable.Range(1, m_chCount).Select(chNo => chLabel + chNo).ToArray();

            // Entries are the localized channel label followed by a 1-based number, so with 4
            // channels the numbers run 1 to 4. Position 0 therefore corresponds to chNo 0 as used
            // by the other methods.
            return items;
        }

        /// <summary>
        /// エラーコード情報を読み込む
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <param name="errorInfo">エラー情報</param>
        /// <returns>読込に成功したらtrue</returns>
        public bool GetErrorInfo(int errorCode, ref ST_ERROR_INFO errorInfo)
        {
            // Linear search over the profile error table where the first matching code wins. When
            // nothing matches, errorInfo keeps what the caller passed in and false is returned.
            bool findFlag = false;

            foreach (var info in m_errorInfo)
            {
                if (errorCode == info.iErrorCode)
                {
                    errorInfo = info;
                    findFlag = true;
                    break;
                }
            }

            return findFlag;
        }

        /// <summary>
        /// アラームコード情報を読み込む
        /// </summary>
        /// <param name="alarmCode">アラームコード</param>
        /// <param name="alarmInfo">アラーム情報</param>
        /// <returns>読込に成功したらtrue</returns>
        public bool GetAlarmInfo(int alarmCode, ref ST_ALARM_INFO alarmInfo)
        {
            // Same first-match search as GetErrorInfo, over the alarm table; on no match alarmInfo
            // is left untouched.
            bool findFlag = false;

            foreach (var info in m_alarmInfo)
            {
                if (alarmCode == info.iAlarmCode)
                {
                    alarmInfo = info;
                    findFlag = true;
                    break;
                }
            }

            return findFlag;
        }

        /// <summary>
        /// 比較情報による入力レンジ値の取得
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <param name="inputRange">入力レンジ値</param>
        /// <param name="rangeInfo">レンジ情報</param>
        /// <param name="val">取得した入力レンジ値</param>
        /// <returns></returns>
        private bool GetRangeInfo(
            int chNo,
            int inputRange,
            List<Dictionary<int, Dictionary<int, List<ST_RANGE_INFO>>>> rangeInfo,
            ref int[] val
        )
        {
            //引数チェック(CH番号が範囲外)
            if (0 > chNo || rangeInfo.Count <= chNo)
            {
                // The range tables nest as channel, then input range value, then an inner key,
                // then a list of bounds. An out-of-range channel, an unknown input range or an
                // empty inner dictionary each yields false with val unchanged.
                return false;
            }

            //CHで絞り込み
            Dictionary<int, Dictionary<int, List<ST_RANGE_INFO>>> dicCh = rangeInfo[chNo];

            //引数チェック(入力レンジ値が存在しない)
            if (false == dicCh.ContainsKey(inputRange))
            {
                return false;
            }

            //入力レンジ値で絞り込み
            Dictionary<int, List<ST_RANGE_INFO>> dicInputRange = dicCh[inputRange];

            //引数チェック(情報が存在しない)
            if (false == dicInputRange.Any())
            {
                return false;
            }

            // 比較方法に応じて設定
            // この段階で絞り込みが必須条件のケースはない
            val = dicInputRange[0].Select(info =>
            {
                // Each bound is adjusted by its compare flag: with the RT bit set 1 is added,
                // otherwise with the LT bit set 1 is subtracted, and any other flag keeps the
                // value. For example rangeValue 1000 gives 1001 with RT and 999 with LT. Only the
                // list stored under inner key 0 is read.
                int tmpVal = info.rangeValue;
                if (0 != (info.compareFlag & (ushort)RANGE_COMPARE_TYPE.RT)) // 以下
                {
                    tmpVal += 1;
                }
                else if (0 != (info.compareFlag & (ushort)RANGE_COMPARE_TYPE.LT)) // 未満
                {
                    tmpVal -= 1;
                }
                return tmpVal;
            }).ToArray();

            return true;
        }

        /// <summary>
        /// 制御モードによる入力レンジ文字列の取得
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <param name="controlMode">制御モード</param>
        /// <param name="inputRange">入力レンジ値</param>
        /// <param name="val">取得した入力レンジ文字列</param>
        /// <returns></returns>
        private bool GetInputRangeInfo(
            int chNo,
            int controlMode,
            int inputRange,
            ref string val
        )
        {
            //引数チェック(CH番号が範囲外)
            if (0 > chNo || m_inputRangeInfo.Count <= chNo)
            {
                // Looks up the display string by channel, then control mode, then input range
                // value. A missing channel, control mode or input range each returns false and
                // leaves val unchanged, which makes GetMonitorData fail for that poll.
                return false;
            }

            //CHで絞り込み
            Dictionary<int, Dictionary<int, string>> dicCh = m_inputRangeInfo[chNo];

            //引数チェック(制御モードが存在しない)
            if (false == dicCh.ContainsKey(controlMode))
            {
                return false;
            }

            //制御モードで絞り込み
            Dictionary<int, string> dicControllMode = dicCh[controlMode];

            //引数チェック(入力レンジ値が存在しない)
            if (false == dicControllMode.ContainsKey(inputRange))
            {
                return false;
            }
            //入力レンジ値で絞り込み
            val = dicControllMode[inputRange];

            return true;
        }

        /// <summary>
        /// 入力レンジの工学値単位
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <param name="inputRange">入力レンジ値</param>
        /// <param name="val">値</param>
        /// <returns></returns>
        private bool GetInputRangeEngUnit(
            int chNo,
            int inputRange,
            ref string val
        )
        {
            //引数チェック(CH番号が範囲外)
            if (0 > chNo || m_inputRangeEngUnit.Count <= chNo)
            {
                return false;
            }

            //CHで絞り込み
            Dictionary<int, string> dicEngUnit = m_inputRangeEngUnit[chNo];

            //入力レンジ値で絞り込み
            if (false == dicEngUnit.ContainsKey(inputRange))
            {
                // Unlike the other lookups, a missing input range is not a failure here. The unit
                // string becomes empty and the method still returns true, so only a bad channel
                // number fails.
                val = "";//そのレンジは工学値単位はなし
            }
            else
            {
                val = dicEngUnit[inputRange];
            }

            return true;
        }

        /// <summary>
        /// 監視開始
        /// </summary>
        /// <returns></returns>
        public bool StartMonitor()
        {
            //リード対象デバイス一覧を作成
            List<string> devList = new List<string>();
            // Device order matters. Three entries per channel (input range, PV, decimal point) go
            // in channel order, then error code, alarm code and control mode once at the end. With
            // 4 channels the list holds 15 entries, and GetMonitorData reads the result by these
            // positions.
            ushort startIO = m_handler.GetStartIO();
            string addr = "";
            for (int i = 0; i < m_chCount; i++)
            {
                //入力レンジ
                addr = m_unitDB.GetDeviceAddr(startIO, m_unitDB.InputRange[i]);
                devList.Add(addr);
                //PV値
                addr = m_unitDB.GetDeviceAddr(startIO, m_unitDB.PVValue[i]);
                devList.Add(addr);
                //小数点位置
                addr = m_unitDB.GetDeviceAddr(startIO, m_unitDB.DecimalPoint[i]);
                devList.Add(addr);
            }
            //エラーコード
            addr = m_unitDB.GetDeviceAddr(startIO, m_unitDB.ErrorCode);
            devList.Add(addr);
            //アラームコード
            addr = m_unitDB.GetDeviceAddr(startIO, m_unitDB.AlarmCode);
            devList.Add(addr);
            //現在制御モード
            addr = m_unitDB.GetDeviceAddr(startIO, m_unitDB.ControlMode);
            devList.Add(addr);


            //モニタ開始
            if (false == m_handler.StartMonitor(devList, MONITOR_MS))
            {
                // Monitoring is registered with the handler at a MONITOR_MS (200 ms) period, and a
                // false result is passed straight back to the caller.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 監視終了
        /// </summary>
        public void StopMonitor()
        {
            //モニタ終了
            m_handler.StopMonitor();
        }

        /// <summary>
        /// モニタデータを取得
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <param name="val">モニタデータ</param>
        /// <returns></returns>
        public bool GetMonitorData(int chNo, ref ST_MONITOR_DATA val)
        {
            // Each call reads the whole registered device set through the handler and then picks
            // out one channel's entries. The list must be in the order StartMonitor built.
            List<UInt16> monitorDataList = new List<UInt16>();

            //リードした結果を1つの配列にまとめる
            if (false == m_handler.ReadRandomDeviceData(ref monitorDataList))
            {
                // Every failure path in this method returns before any field of val is assigned,
                // so on false val still holds whatever the caller passed in.
                return false;
            }

            //CHごとのモニタ対象データ数
            int paramNum = System.Enum.GetValues(typeof(MONITOR_DATA_KIND)).Length;

            //モニタ対象データの「CH」に該当する先頭インデックスの計算
            int paramStartIndex = chNo * paramNum;

            //モニタ対象データの「全体(末尾)」に該当するインデックスの計算
            int paramEndIndex = monitorDataList.Count() - 1;


            //CHモニタ対象データ(CH固有)
            UInt16 inputRange = monitorDataList[paramStartIndex + (int)MONITOR_DATA_KIND.INPUT_RANGE];
            // Channel entries sit at chNo times paramNum plus the kind offset, and paramNum is the
            // number of MONITOR_DATA_KIND values (3). For chNo 1 that gives indexes 3, 4 and 5 for
            // input range, PV and decimal point.
            UInt16 pvValue = monitorDataList[paramStartIndex + (int)MONITOR_DATA_KIND.PV_VALUE];
            UInt16 decimalPoint = monitorDataList[paramStartIndex + (int)MONITOR_DATA_KIND.DECIMAL_POINT];
            // Shared values are addressed backwards from the last index using the negative
            // MONITOR_DATA_ALL_KIND offsets. With 15 entries paramEndIndex is 14, so the error
            // code is at 12, the alarm code at 13, and the control mode is the last entry, read
            // just below.
            UInt16 errorCode = monitorDataList[paramEndIndex + (int)MONITOR_DATA_ALL_KIND.ERROR_CODE];
            UInt16 alarmCode = monitorDataList[paramEndIndex + (int)MONITOR_DATA_ALL_KIND.ALARM_CODE];
            //CHモニタ対象データ(共通)
            UInt16 controlMode = monitorDataList.Last();

            //入力レンジ値文字列を取得
            string inputRangeStr = "";
            // The input range string depends on both the current control mode and the channel's
            // input range value, so either one missing from the profile tables fails the whole
            // poll.
            if (false == GetInputRangeInfo(chNo, controlMode, inputRange, ref inputRangeStr))
            {
                return false;
            }

            //入力レンジ工学値単位を取得
            string engUnit = "";
            if (false == GetInputRangeEngUnit(chNo, inputRange, ref engUnit))
            {
                return false;
            }

            // Upper and lower bounds for the current input range come from separate tables. Both
            // feed the one-point span for non-Q units and twoPointMin and twoPointMax further
            // down.
            int[] inputRangeMaxs = new int[] { };
            if (false == GetRangeInfo(chNo, inputRange, m_rangeInfoMax, ref inputRangeMaxs))
            {
                return false;
            }
            int[] inputRangeMins = new int[] { };
            if (false == GetRangeInfo(chNo, inputRange, m_rangeInfoMin, ref inputRangeMins))
            {
                return false;
            }


            //更新
            val.inputRange = inputRangeStr;
            // The raw word is reinterpreted as signed, so 0xFFFF becomes -1 and 0x8000 becomes
            // -32768.
            val.PVValue = (Int16)pvValue;
            val.engUnit = engUnit;
            val.decimalPoint = decimalPoint;

            val.errorCode = errorCode;
            val.alarmCode = alarmCode;


            // Q units use the fixed constants (plus or minus 5000 with 2 decimal places) and fixed
            // display strings from the string table. The profile bounds do not affect the
            // one-point values in this branch.
            if (m_unitDB.IsQUnit)
            {
                // QUピースなら
                val.onePointMax = ONEPOINT_INPUT_VALUE_MAX;
                val.onePointMin = ONEPOINT_INPUT_VALUE_MIN;
                val.onePointDecimalPoint = COMP_DECIMALPOINT;
                // 『-50.00～50.00』
                val.onePointValueStr = m_stringTable.GetString(GXW3StringID.Dialog_UnitTool_Group_SensorComp58);
                // "-50.00～50.00"の入力説明文
                val.onePointDescStr = m_stringTable.GetString(GXW3StringID.Dialog_UnitTool_Group_SensorComp60);
            }
            else
            {
                //1点補正値の入力範囲を計算
                int inputTempVal = inputRangeMaxs.Max() - inputRangeMins.Min();
                // The one-point limit is the full span of the input range, mirrored around zero.
                // For example, a largest upper bound of 13000 and a smallest lower bound of -2000
                // give 15000, so the allowed range is -15000 to 15000 in raw units at the
                // channel's decimal point.
                val.onePointMax = inputTempVal;
                val.onePointMin = inputTempVal * -1;
                val.onePointDecimalPoint = decimalPoint;
                //1点補正値「最小値の表示用文字列」「最大値の表示用文字列」
                string mindisp = val.onePointMin.ToString();
                string maxdisp = val.onePointMax.ToString();
                // The decimal point is inserted by counting digits from the right of the integer
                // text. With decimalPoint 1, "15000" becomes "1500.0" and "-15000" becomes
                // "-1500.0"; with 0 the integers are shown as they are.
                if (0 < val.onePointDecimalPoint)
                {
                    mindisp = mindisp.Insert(mindisp.Length - decimalPoint, ".");
                    maxdisp = maxdisp.Insert(maxdisp.Length - decimalPoint, ".");
                }
                //1点補正エラーの表示メッセージ「-○○.○～○○.○」
                val.onePointValueStr =
                      string.Format(m_stringTable.GetString(GXW3StringID.Dialog_UnitTool_Group_SensorComp40)
                      , mindisp, maxdisp);
                //1点補正値の入力説明文「-○○.○～○○.○」
                val.onePointDescStr =
                    string.Format(m_stringTable.GetString(GXW3StringID.Dialog_UnitTool_Group_SensorComp41)
                    , mindisp, maxdisp);
            }
            //2点補正エラーの判定用
            val.twoPointMin = inputRangeMins.Min();
            // Two-point limits are the widest bounds, the smallest lower bound and the largest
            // upper bound in raw units, and they are set for both unit kinds.
            val.twoPointMax = inputRangeMaxs.Max();


            return true;
        }


        /// <summary>
        /// ユニット名を取得
        /// </summary>
        /// <returns></returns>
        public string GetUnitName()
        {
            // Delegates to the handler; ReadProfileData uses this same name to open the profile.
            return m_handler.GetUnitName();
        }


        /// <summary>
        /// 先頭I/O取得
        /// </summary>
        /// <returns></returns>
        public ushort GetStartIO()
        {
            // Read from the handler on each call; every device address in this class is computed
            // from this value too.
            return m_handler.GetStartIO();
        }

        /// <summary>
        /// 設定値動作モード状態取得
        /// </summary>
        /// <param name="statusKind">状態</param>
        /// <returns></returns>
        public bool GetSettingOperationModeStatus(ref SensorCompUnitDB.ON_OFF statusKind)
        {
            // Reads the flag device that reports whether the module is in setting-change mode. On
            // failure statusKind keeps its incoming value.
            if (false == ReadPcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_OPERATION_MODE_STATUS
                                            , ref statusKind))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 現在の補正種別を取得
        /// 
        /// Q単体は補正値一括設定
        /// ４チャンネル以外の場合はチャンネルごとに補正値設定
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <param name="val">値</param>
        /// <returns></returns>
        public bool GetCompensationKind(int chNo, ref int val)
        {
            //補正値設定の方法が、(QUは４CH一括)と(４CH以外はCHごと)で異なる

            uint realAddr = 0;
            // Q units keep one shared compensation-kind word for all channels, so its first
            // address is used. Other units have one address per channel, indexed by chNo.
            if (m_unitDB.IsQUnit)
            {
                // QUの場合はCH毎ではなく1つだけ
                realAddr = m_unitDB.CompensationKind.First();
            }
            else
            {
                //CH毎
                realAddr = m_unitDB.CompensationKind[chNo];
            }

            // On Q units the word read here is narrowed to this channel's field below; on other
            // units it is returned exactly as read.
            if (false == ReadBufferMemoryData(realAddr, ref val))
            {
                return false;
            }

            if (m_unitDB.IsQUnit)
            {
                // QUの場合はビット毎にフラグ
                uint origVal = Convert.ToUInt32(val);
                // Each channel owns a 4-bit field, with channel 0 in the lowest nibble. For chNo 2
                // and a read value of 0x0100, shifting right by 8 and masking with 0xF yields 1.
                uint shiftVal = (origVal >> (chNo * 4)) & 0xF;
                val = (int)shiftVal;
            }

            return true;
        }

        /// <summary>
        /// 補正値を取得
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <param name="val">値</param>
        /// <returns></returns>
        public bool GetCompensationValue(int chNo, ref int val)
        {
            //補正値
            uint realAddr = m_unitDB.Compensation[chNo];
            // Reads the per-channel compensation word, the same address ExecSensorCompensation
            // writes.
            if (false == ReadBufferMemoryData(realAddr, ref val))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 仮補正値1を取得
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <param name="val">値</param>
        /// <returns></returns>
        public bool GetOffsetValue(int chNo, ref int val)
        {
            //仮補正値1
            uint realAddr = m_unitDB.Offset[chNo];
            // Reads temporary value 1 from the per-channel Offset address, which ExecOffsetSetting
            // writes and latches.
            if (false == ReadBufferMemoryData(realAddr, ref val))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 仮補正値2を取得
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <param name="val">値</param>
        /// <returns></returns>
        public bool GetGainValue(int chNo, ref int val)
        {
            //仮補正値2
            uint realAddr = m_unitDB.Gain[chNo];
            // Reads temporary value 2 from the per-channel Gain address, which ExecGainSetting
            // writes and latches.
            if (false == ReadBufferMemoryData(realAddr, ref val))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 設定変更動作モード状態に切替え
        /// </summary>
        /// <returns></returns>
        public bool ChangeToSettingMode()
        {
            // Setting mode is entered by writing OFF to the operation-mode command and then
            // waiting for the status device to read OFF as well.
            if (false == WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_OPERATION_MODE_COMMAND
                                            , SensorCompUnitDB.ON_OFF.OFF))
            {
                return false;
            }


            //フラグを確認
            SensorCompUnitDB.ON_OFF setModeStatus = SensorCompUnitDB.ON_OFF.ON;
            // Polls up to 51 times (i from 0 through SLEEP_LOOP_NUM), sleeping 100 ms before each
            // read, about 5 seconds in all. Any read failure ends the method at once with false.
            for (int i = 0; SLEEP_LOOP_NUM >= i; i++)
            {
                //スリープ
                System.Threading.Thread.Sleep(SLEEP_MS);

                //状態確認
                if (false == ReadPcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_OPERATION_MODE_STATUS
                                                , ref setModeStatus))
                {
                    return false;
                }

                //チェックオフは完了
                if (SensorCompUnitDB.ON_OFF.OFF == setModeStatus)
                {
                    break;
                }
            }

            //チェックオフができなかったら、何かがおかしい
            if (SensorCompUnitDB.ON_OFF.ON == setModeStatus)
            {
                // The status variable starts at ON, so if no poll ever reads OFF the switch is
                // reported as failed and no stop mode is touched.
                return false;
            }

            //2014.3.5 "停止モード"情報は、復旧(元に戻す)が必要となるため、ダイアログオープン入りにて情報をバックスアップしておく。
            m_stopModeState.Clear();

            // The snapshot taken in Initialize is refreshed here, after the mode switch succeeds
            // and before any stop mode is overwritten. RestoreStopMode will therefore write back
            // the values current at this moment.
            foreach (uint stopModeRealAdr in m_unitDB.StopMode)
            {
                int val = 0;
                if (!ReadBufferMemoryData(stopModeRealAdr, ref val))
                {
                    m_stopModeState.Clear();
                    return false;
                }
                m_stopModeState.Add(val);
            }

            // 停止モードを変更する
            if (!ChangeStopModeToMonitor())
            {
                // Reached when the stop-mode change fails. The module has already been switched
                // into setting mode, and this method does not switch it back.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 設定変更動作モード状態をチェック→チェックオフで元に戻す
        /// </summary>
        /// <returns></returns>
        public bool ChangeToOperationMode()
        {
            // 停止モードを元に戻す
            if (!RestoreStopMode())
            {
                // Saved stop modes are written back first, while the module is still in setting
                // mode. If that fails, the mode command is never sent.
                return false;
            }

            // Leaving setting mode writes ON to the same command device and waits for the status
            // to read ON, the mirror of ChangeToSettingMode.
            if (false == WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_OPERATION_MODE_COMMAND
                                            , SensorCompUnitDB.ON_OFF.ON))
            {
                return false;
            }


            //フラグを確認
            SensorCompUnitDB.ON_OFF setModeStatus = SensorCompUnitDB.ON_OFF.OFF;
            for (int i = 0; SLEEP_LOOP_NUM >= i; i++)
            {
                //スリープ
                System.Threading.Thread.Sleep(SLEEP_MS);

                //状態確認
                if (false == ReadPcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_OPERATION_MODE_STATUS
                                                , ref setModeStatus))
                {
                    return false;
                }

                //チェックオンは完了
                if (SensorCompUnitDB.ON_OFF.ON == setModeStatus)
                {
                    break;
                }
            }

            //チェックオンができなかったら、何かがおかしい
            if (SensorCompUnitDB.ON_OFF.OFF == setModeStatus)
            {
                // The status variable starts at OFF, so a status that never reads ON within the
                // poll limit is reported as failure, even though stop modes were already restored.
                return false;
            }

            return true;
        }


        /// <summary>
        /// エラーをクリア
        /// </summary>
        /// <returns></returns>
        public bool ClearError()
        {
            //一応初期化する(OFF時は特になにもしない)
            if (false == WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.ERROR_RESET_COMMAND
                                            , SensorCompUnitDB.ON_OFF.OFF))
            {
                // The reset command is driven OFF first so the following ON write is a change of
                // state. A failure of either write aborts the method.
                return false;
            }

            //変更コマンドON
            if (false == WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.ERROR_RESET_COMMAND
                                            , SensorCompUnitDB.ON_OFF.ON))
            {
                return false;
            }

            //フラグを確認
            SensorCompUnitDB.ON_OFF resetFlag = SensorCompUnitDB.ON_OFF.ON;
            // The error flag is polled until it reads OFF, up to 51 times at 100 ms. Unlike the
            // mode switches, a flag that stays ON is not treated as failure.
            for (int i = 0; SLEEP_LOOP_NUM >= i; i++)
            {
                //スリープ
                System.Threading.Thread.Sleep(SLEEP_MS);

                //状態確認
                if (false == ReadPcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.ERROR_FLAG
                                                , ref resetFlag))
                {
                    return false;
                }

                //チェックオフは完了
                if (SensorCompUnitDB.ON_OFF.OFF == resetFlag)
                {
                    break;
                }
            }

            //値の変更ではないので失敗してもかまわず進める

            //一応初期化する(OFF時は特になにもしない)
            if (false == WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.ERROR_RESET_COMMAND
                                            , SensorCompUnitDB.ON_OFF.OFF))
            {
                // The command is returned to OFF at the end whether or not the error flag cleared;
                // only a failed write makes the method return false.
                return false;
            }

            return true;
        }


        /// <summary>
        /// 温度センサ補正実行
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <param name="compensationValue">補正値</param>
        /// <returns></returns>
        public SENSORCOMP_RESULT_TYPE ExecSensorCompensation(int chNo, int compensationValue)
        {
            //補正値設定を見る
            //補正値設定の方法が、Q(CH数は４)と(４以外CH)で異なる
            if (false == SetCompensationKind(chNo, SensorCompUnitDB.COMPRNSATION_KIND.POINT1))
            {
                // One-point compensation sets the channel's kind to POINT1, writes the value, then
                // runs the setting-change handshake. A failed write before the handshake returns
                // ERROR without running it, so the module may already hold the new kind.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //補正値
            if (false == WriteBufferMemoryData(m_unitDB.Compensation[chNo], compensationValue))
            {
                // The value goes to the same per-channel Compensation address that
                // GetCompensationValue reads.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }


            //補正値変更
            return ExecSettingChangeCommand();
        }

        /// <summary>
        /// 仮補正値1の設定
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <param name="offsetValue">仮補正値1</param>
        /// <returns></returns>
        public SENSORCOMP_RESULT_TYPE ExecOffsetSetting(int chNo, int offsetValue)
        {
            //補正値設定を見る
            //補正値設定の方法が、Q(CH数は４)と(４以外CH)で異なる
            if (false == SetCompensationKind(chNo, SensorCompUnitDB.COMPRNSATION_KIND.POINT2))
            {
                // Temporary values belong to two-point compensation, so the kind is set to POINT2
                // before the offset is written. On Q units only this channel's nibble of the
                // shared word changes.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //仮補正値1更新
            if (false == WriteBufferMemoryData(m_unitDB.Offset[chNo], offsetValue))
            {
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //この時点で補正の設定に「2」がセットされているので、
            //「補正している」とＳＱ側が認識する事に留意

            //ラッチ手順、まずは初期化
            if (false == WriteBufferMemoryData(m_unitDB.OffsetLatchCommand[chNo], 0))
            {
                // Latch handshake: the command word is written 0 and then 1, the status word is
                // polled until it reads 1, and the command goes back to 0 whatever the outcome.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //ラッチ手順、ラッチ
            if (false == WriteBufferMemoryData(m_unitDB.OffsetLatchCommand[chNo], 1))
            {
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //確認
            int latchFlag = 0;
            // Up to 51 polls at 100 ms. latchFlag holds the last value read, and the loop exits
            // early only when that value equals 1.
            for (int i = 0; SLEEP_LOOP_NUM >= i; i++)
            {
                //スリープ
                System.Threading.Thread.Sleep(SLEEP_MS);

                //状態確認
                if (false == ReadBufferMemoryData(m_unitDB.OffsetLatchStatus[chNo], ref latchFlag))
                {
                    return SENSORCOMP_RESULT_TYPE.ERROR;
                }

                //チェックオフは完了
                if (1 == latchFlag)
                {
                    break;
                }
            }

            //ラッチコマンド
            if (false == WriteBufferMemoryData(m_unitDB.OffsetLatchCommand[chNo], 0))
            {
                // The latch command is cleared before the timeout check, so a timed-out latch
                // still leaves the command at 0.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //ラッチ完了フラグ
            if (0 == latchFlag)
            {
                // TIME_OUT is returned only when the last status read was 0; otherwise the result
                // is SUCCESS.
                return SENSORCOMP_RESULT_TYPE.TIME_OUT;
            }
            return SENSORCOMP_RESULT_TYPE.SUCCESS;
        }

        /// <summary>
        /// 仮補正値2の設定
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <param name="gainValue">仮補正値2</param>
        /// <returns></returns>
        public SENSORCOMP_RESULT_TYPE ExecGainSetting(int chNo, int gainValue)
        {
            //補正値設定を見る
            //補正値設定の方法が、Q(CH数は４)と(４以外CH)で異なる
            if (false == SetCompensationKind(chNo, SensorCompUnitDB.COMPRNSATION_KIND.POINT2))
            {
                // Same sequence as ExecOffsetSetting, applied to the Gain value and its own latch
                // command and status addresses.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //仮補正値2更新
            if (false == WriteBufferMemoryData(m_unitDB.Gain[chNo], gainValue))
            {
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //この時点で補正の設定に「2」がセットされているので、
            //「補正している」とＳＱ側が認識する事に留意

            //ラッチ手順、まずは初期化
            if (false == WriteBufferMemoryData(m_unitDB.GainLatchCommand[chNo], 0))
            {
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //ラッチ手順、ラッチ
            if (false == WriteBufferMemoryData(m_unitDB.GainLatchCommand[chNo], 1))
            {
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //確認
            int latchFlag = 0;
            // Same 51-poll limit as the offset latch; only a status of 1 ends the wait early.
            for (int i = 0; SLEEP_LOOP_NUM >= i; i++)
            {
                //スリープ
                System.Threading.Thread.Sleep(SLEEP_MS);

                //状態確認
                if (false == ReadBufferMemoryData(m_unitDB.GainLatchStatus[chNo], ref latchFlag))
                {
                    return SENSORCOMP_RESULT_TYPE.ERROR;
                }

                //チェックオフは完了
                if (1 == latchFlag)
                {
                    break;
                }
            }

            //ラッチコマンド
            if (false == WriteBufferMemoryData(m_unitDB.GainLatchCommand[chNo], 0))
            {
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //ラッチ完了フラグ
            if (0 == latchFlag)
            {
                // As with the offset latch, only a last read of 0 gives TIME_OUT.
                return SENSORCOMP_RESULT_TYPE.TIME_OUT;
            }
            return SENSORCOMP_RESULT_TYPE.SUCCESS;
        }

        /// <summary>
        /// 仮補正値の変更を適用（＆仮補正値1、仮補正値2から補正値を計算して適用）
        /// </summary>
        /// <param name="chNo">CH番号</param>
        /// <returns></returns>
        public SENSORCOMP_RESULT_TYPE ExecFixSetting(int chNo)
        {
            //補正値設定の方法が、Q(CH数は４)と(４以外CH)で異なる
            if (false == SetCompensationKind(chNo, SensorCompUnitDB.COMPRNSATION_KIND.POINT2))
            {
                // The kind is written as POINT2 again so the handshake runs with two-point
                // compensation in place, even if no offset or gain was set just before.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //変更コマンド
            return ExecSettingChangeCommand();
        }


        /// <summary>
        /// 温度センサ補正値登録
        /// </summary>
        /// <returns></returns>
        public SENSORCOMP_RESULT_TYPE ExecRegistration()
        {
            //2014.3.5
            //"停止モード"情報を変更するため、復旧(元に戻す)
            if (false == RestoreStopMode())
            {
                // Stop modes go back to the snapshot before the backup command and are switched to
                // monitor again after it, so the backup runs with the snapshot values in place.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //一応初期化処理（再登録ボタンが押された場合も含む）
            WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_VALUE_BUCKUP_COMMAND
                                           , SensorCompUnitDB.ON_OFF.OFF);

            //変更コマンドON
            if (false == WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_VALUE_BUCKUP_COMMAND
                                            , SensorCompUnitDB.ON_OFF.ON))
            {
                // The initial OFF write above ignores its result; only this ON write can fail the
                // method at this step.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //フラグを確認
            SensorCompUnitDB.ON_OFF settingChangeFlag = SensorCompUnitDB.ON_OFF.OFF;
            // This handshake allows up to 201 polls (SLEEP_BACKUP_LOOP_NUM) at 100 ms, about 20
            // seconds, waiting for the backup completion flag to read ON.
            for (int i = 0; SLEEP_BACKUP_LOOP_NUM >= i; i++)
            {
                //スリープ
                System.Threading.Thread.Sleep(SLEEP_MS);

                //状態確認
                if (false == ReadPcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_VALUE_BUCKUP_COMPLETION_FLAG
                                                , ref settingChangeFlag))
                {
                    return SENSORCOMP_RESULT_TYPE.ERROR;
                }

                //チェックオンは完了
                if (SensorCompUnitDB.ON_OFF.ON == settingChangeFlag)
                {
                    break;
                }
            }


            //処理が終わったのでOFFしておく
            if (false == WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_VALUE_BUCKUP_COMMAND
                                            , SensorCompUnitDB.ON_OFF.OFF))
            {
                // The command returns to OFF even after a timeout. A failed write here returns
                // ERROR before the stop modes are set back to monitor.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }


            //もとに戻す
            if (false == ChangeStopModeToMonitor())
            {
                // Stop modes are set back to monitor before the timeout is checked, so a TIME_OUT
                // result still leaves the channels as they were during setting mode.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //フラグ完了できなかったらエラーとする
            if (SensorCompUnitDB.ON_OFF.OFF == settingChangeFlag)
            {
                // TIME_OUT is reported only when the completion flag never read ON within the poll
                // limit.
                return SENSORCOMP_RESULT_TYPE.TIME_OUT;
            }

            return SENSORCOMP_RESULT_TYPE.SUCCESS;
        }




        #endregion
        #region 処理クラス内部メソッド

        /// <summary>
        /// 設定変更コマンド実行
        /// </summary>
        /// <returns></returns>
        private SENSORCOMP_RESULT_TYPE ExecSettingChangeCommand()
        {
            //一応初期化する(OFF時は特になにもしない)
            if (false == WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_CHANGE_COMMAND
                                            , SensorCompUnitDB.ON_OFF.OFF))
            {
                // Shared commit handshake for one-point and two-point compensation: command OFF,
                // command ON, poll the completion flag until ON, command OFF, then TIME_OUT if the
                // flag never turned ON.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //変更コマンドON
            if (false == WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_CHANGE_COMMAND
                                            , SensorCompUnitDB.ON_OFF.ON))
            {
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //フラグを確認
            SensorCompUnitDB.ON_OFF settingChangeFlag = SensorCompUnitDB.ON_OFF.OFF;
            // Up to 51 polls at 100 ms. A read failure returns ERROR at once, before the command
            // is written back to OFF.
            for (int i = 0; SLEEP_LOOP_NUM >= i; i++)
            {
                //スリープ
                System.Threading.Thread.Sleep(SLEEP_MS);

                //状態確認
                if (false == ReadPcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_CHANGE_COMPLETION_FLAG
                                                , ref settingChangeFlag))
                {
                    return SENSORCOMP_RESULT_TYPE.ERROR;
                }

                //チェックオンは完了
                if (SensorCompUnitDB.ON_OFF.ON == settingChangeFlag)
                {
                    break;
                }
            }


            //処理が終わったのでOFFしておく
            if (false == WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE.SETTING_CHANGE_COMMAND
                                            , SensorCompUnitDB.ON_OFF.OFF))
            {
                // The OFF write runs before the timeout check, so a timed-out command is not left
                // ON.
                return SENSORCOMP_RESULT_TYPE.ERROR;
            }

            //フラグ完了できなかったらエラーとする
            if (SensorCompUnitDB.ON_OFF.OFF == settingChangeFlag)
            {
                return SENSORCOMP_RESULT_TYPE.TIME_OUT;
            }

            return SENSORCOMP_RESULT_TYPE.SUCCESS;
        }

        /// <summary>
        /// 補正方法設定
        /// </summary>
        /// <param name="chNo"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        private bool SetCompensationKind(int chNo, SensorCompUnitDB.COMPRNSATION_KIND kind)
        {
            //補正値設定を見る
            //補正値設定の方法が、Q(CH数は４)と(４以外CH)で異なる

            uint realAddr = 0;
            int val = 0;
            // For Q units the shared word is read first. This channel's nibble is cleared, and
            // only for POINT2 is its lowest bit set, while the other channels' nibbles keep their
            // values.
            if (m_unitDB.IsQUnit)
            {
                realAddr = m_unitDB.CompensationKind.First();

                int origVal = 0;
                //1CHをビット毎に判定できるためビット演算で設定

                //となるため、今ある値を一端読み込む(失敗したらエラー)
                if (!ReadBufferMemoryData(realAddr, ref origVal))
                {
                    return false;
                }
                //まず指定CHをクリアし
                uint cnvOrig = Convert.ToUInt32(origVal);
                // The mask removes this channel's 4 bits within the low 16. For chNo 1 it is
                // 0xFFFF - 0x00F0 = 0xFF0F, so 0x1111 becomes 0x1101, and POINT2 then ORs in
                // 0x0010 to give 0x1111. Bits above the low 16 are dropped.
                uint clearVal = cnvOrig & (0xFFFFu - (0xFu << (chNo * 4)));
                //仮補正設定データにとなっていたら該当するビットをセットしていく
                if (SensorCompUnitDB.COMPRNSATION_KIND.POINT2 == kind)
                {
                    clearVal |= (1u << (chNo * 4)); // ビットでセット
                }
                val = Convert.ToInt32(clearVal);
            }
            else
            {
                realAddr = m_unitDB.CompensationKind[chNo];
                // Non-Q units store the kind per channel as the enum's numeric value, so that
                // number is what is written to the module.
                val = (int)kind;
            }


            if (false == WriteBufferMemoryData(realAddr, val))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 適切な停止モード切替えを行う
        /// </summary>
        /// <returns></returns>
        private bool ChangeStopModeToMonitor()
        {
            //現状の制御モードを読み込む
            int controlMode = 0;
            // The control mode is read live from buffer memory, not taken from the monitor data,
            // and it selects which channels' stop modes are changed.
            if (false == ReadBufferMemoryData(m_unitDB.ControlMode, ref controlMode))
            {
                return false;
            }

            //制御モードに対応した停止モード列を取得し、停止モード状況を操作する
            if (!m_unitDB.TAGET_STOP_MODE_CHANGE_LIST.ContainsKey(controlMode))
            {
                // A control mode with no entry in TAGET_STOP_MODE_CHANGE_LIST is treated as
                // failure, and no stop mode is written.
                return false;
            }

            int[] targetChList = m_unitDB.TAGET_STOP_MODE_CHANGE_LIST[controlMode];
            // Each listed channel's stop mode is written as 1. A failure ends the loop, leaving
            // earlier channels already changed and later ones untouched.
            foreach (int chNo in targetChList)
            {
                //停止モードはモニタにして停止しないように
                if (false == WriteBufferMemoryData(m_unitDB.StopMode[chNo], 1))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 停止モードを元に戻す
        /// 2014.3.5
        /// </summary>
        /// <returns>処理成否</returns>
        private bool RestoreStopMode()
        {
            //現状の制御モードを読み込む
            int controlMode = 0;
            // Uses the control mode current at restore time, so the set of channels matches
            // ChangeStopModeToMonitor only if the mode has not changed in between.
            if (false == ReadBufferMemoryData(m_unitDB.ControlMode, ref controlMode))
            {
                return false;
            }

            //制御モードに対応した停止モード列を取得し、停止モード状況を操作する
            if (!m_unitDB.TAGET_STOP_MODE_CHANGE_LIST.ContainsKey(controlMode))
            {
                return false;
            }

            int[] targetChList = m_unitDB.TAGET_STOP_MODE_CHANGE_LIST[controlMode];
            // Each listed channel gets back the value saved in m_stopModeState at its own index;
            // channels not in the list are not written.
            foreach (int chNo in targetChList)
            {
                //元に戻す
                if (false == WriteBufferMemoryData(m_unitDB.StopMode[chNo], m_stopModeState[chNo]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// プロファイル情報を読み込む
        /// </summary>
        /// <returns></returns>
        private bool ReadProfileData()
        {
            // プロファイルアクセサーを生成
            using (IProfileAccessor profileAccessor = new ProfileAccessor())
            {
                // ユニット名
                string unitName = m_handler.GetUnitName();

                // ユニットを登録
                if (false == profileAccessor.Initialize(unitName))
                {
                    // The profile is opened by unit name, and the using block disposes of the
                    // accessor whether loading succeeds or fails.
                    return false;
                }

                // 基本設定シートの 【制御モード】
                string controlDefine = m_stringTable.GetString(GXW3StringID.Dialog_UnitTool_Group_SensorComp21);
                // 基本設定シートの 【表示領域工学値単位選択/スイッチ設定値】
                string inputRangeDefine = m_stringTable.GetString(GXW3StringID.Dialog_UnitTool_Group_SensorComp34);
                // 基本設定シートの 【下限設定】
                string minDefine = m_stringTable.GetString(GXW3StringID.Dialog_UnitTool_Group_SensorComp47);


                // チャンネル数
                int chCount = 0;

                // The channel count is stored before the other tables load, and Initialize
                // compares it with the unit DB stop-mode count afterwards.
                if (!profileAccessor.GetChannelCount(ref chCount))
                {
                    return false;
                }
                m_chCount = chCount;

                //エラー情報
                m_errorInfo = new List<ST_ERROR_INFO>();
                // Each table is created empty and then filled by the accessor. The first failed
                // read ends the load, and fields not yet reached keep their earlier values, which
                // are null on the first call.
                if (!profileAccessor.GetErrorInfo(ref m_errorInfo))
                {
                    return false;
                }

                //アラーム情報
                m_alarmInfo = new List<ST_ALARM_INFO>();
                if (!profileAccessor.GetAlarmInfo(ref m_alarmInfo))
                {
                    return false;
                }

                //入力レンジ
                m_inputRangeInfo = new List<Dictionary<int, Dictionary<int, string>>>();
                // Input range strings come from the basic-setting sheet under the control-mode
                // definition name. They give the channel, control mode, input range nesting that
                // GetInputRangeInfo reads.
                if (!profileAccessor.GetRangeComboInfo(B_BASICSETTING, controlDefine, ref m_inputRangeInfo))
                {
                    return false;
                }

                //レンジ情報(入力上限値)
                m_rangeInfoMax = new List<Dictionary<int, Dictionary<int, List<ST_RANGE_INFO>>>>();
                // Upper bounds and engineering units both use the input-range definition name,
                // while lower bounds use the lower-limit definition. These tables feed
                // GetRangeInfo and GetInputRangeEngUnit.
                if (!profileAccessor.GetRangeInfo(B_BASICSETTING, inputRangeDefine, ref m_rangeInfoMax))
                {
                    return false;
                }

                //レンジ情報(入力下限値)
                m_rangeInfoMin = new List<Dictionary<int, Dictionary<int, List<ST_RANGE_INFO>>>>();
                if (!profileAccessor.GetRangeInfo(B_BASICSETTING, minDefine, ref m_rangeInfoMin))
                {
                    return false;
                }

                //入力レンジ工学値単位
                m_inputRangeEngUnit = new List<Dictionary<int, string>>();
                if (!profileAccessor.GetEngUnitInfo(B_BASICSETTING, inputRangeDefine, ref m_inputRangeEngUnit))
                {
                    return false;
                }
            }

            return true;
        }




        /// <summary>
        /// PC1デバイス書込み
        /// </summary>
        /// <param name="type">対象デバイス</param>
        /// <param name="onOff">フラグ</param>
        /// <returns></returns>
        private bool WritePcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE type,
                                          SensorCompUnitDB.ON_OFF onOff
        )
        {
            //デバイスアドレス
            string devAddr = m_unitDB.GetDeviceAddr(type, m_handler.GetStartIO());


            //書き込み
            if (false == m_handler.WritePcOneDeviceData(devAddr, (uint)onOff))
            {
                // The ON_OFF value's number is written as the flag. The address is resolved from
                // the operation type and the current start I/O.
                return false;
            }

            return true;
        }

        /// <summary>
        /// PC1デバイス読込
        /// </summary>
        /// <param name="type">対象デバイス</param>
        /// <param name="onOff">フラグ</param>
        /// <returns></returns>
        private bool ReadPcOneDeviceData(SensorCompUnitDB.OPERATION_TYPE type,
                                        ref SensorCompUnitDB.ON_OFF onOff
        )
        {
            //デバイスアドレス
            string devAddr = m_unitDB.GetDeviceAddr(type, m_handler.GetStartIO());


            //読込
            uint readVal = (uint)onOff;
            // readVal is seeded with the caller's value, and onOff is replaced only after a
            // successful read, so on failure the caller's variable is unchanged. A successful read
            // is cast to ON_OFF as it is.
            if (false == m_handler.ReadPcOneDeviceData(devAddr, ref readVal))
            {
                return false;
            }


            //フラグセット
            onOff = (SensorCompUnitDB.ON_OFF)readVal;

            return true;
        }


        /// <summary>
        /// バッファメモリ書込み
        /// </summary>
        /// <param name="realAddr">バッファメモリ実アドレス</param>
        /// <param name="val">値</param>
        /// <returns></returns>
        private bool WriteBufferMemoryData(uint realAddr,
                                           int val
        )
        {
            //デバイスアドレス
            // Buffer-memory addresses are relative to the module, so every access is resolved
            // against the current start I/O.
            string devAddr = m_unitDB.GetDeviceAddr(m_handler.GetStartIO(), realAddr);


            //書き込み
            if (false == m_handler.WriteBufferMemoryData(devAddr, val))
            {
                // Failure is reported only through the return value; callers decide whether to
                // abort the surrounding handshake.
                return false;
            }

            return true;
        }

        /// <summary>
        /// バッファメモリ読込
        /// </summary>
        /// <param name="realAddr">バッファメモリ実アドレス</param>
        /// <param name="val">値</param>
        /// <returns></returns>
        private bool ReadBufferMemoryData(uint realAddr,
                                          ref int val
        )
        {
            //デバイスアドレス
            string devAddr = m_unitDB.GetDeviceAddr(m_handler.GetStartIO(), realAddr);


            //読込
            if (false == m_handler.ReadBufferMemoryData(devAddr, ref val))
            {
                // val is passed by reference straight to the handler, so what it holds after a
                // failed read depends on the handler.
                return false;
            }

            return true;
        }



        #endregion
        #region 型
            
        /// <summary>
        /// モニタデータ
        /// </summary>
        public struct ST_MONITOR_DATA
        {
            /// <summary>入力レンジ文字列</summary>
            public string inputRange;
            /// <summary>PV値</summary>
            public Int16 PVValue;
            /// <summary>工学値単位</summary>
            public string engUnit;
            /// <summary>小数点位置</summary>
            public int decimalPoint;
            /// <summary>エラーコード</summary>
            public UInt16 errorCode;
            /// <summary>アラームコード</summary>
            public UInt16 alarmCode;
            /// <summary>1点補正値のレンジ最小値</summary>
            public int onePointMin;
            /// <summary>1点補正値のレンジ最大値</summary>
            public int onePointMax;
            /// <summary>1点補正値の小数部桁数</summary>
            public int onePointDecimalPoint;
            /// <summary>1点補正値の入力説明文（表示用）</summary>
            public string onePointValueStr;
            /// <summary>1点補正値の入力説明文（ツールチップ表示用)</summary>
            public string onePointDescStr;
            /// <summary>表示領域工学値単位の最小値（最小値の最小）</summary>
            public int twoPointMin;
            /// <summary>表示領域工学値単位の最大値（最大値の最大）</summary>
            public int twoPointMax;
        }

        /// <summary>
        /// モニタデータ取得対象
        /// </summary>
        private enum MONITOR_DATA_KIND
        {
            /// <summary>入力レンジ文字列</summary>
            INPUT_RANGE = 0,
            /// <summary>PV値</summary>
            PV_VALUE = 1,
            /// <summary>小数点位置</summary>
            DECIMAL_POINT = 2,
        }

        /// <summary>
        /// モニタデータ取得対象（CH共通）
        /// </summary>
        private enum MONITOR_DATA_ALL_KIND
        {
            /// <summary>制御モード</summary>
            CONTORL_MODE = 0,
            /// <summary>アラームコード</summary>
            ALARM_CODE = -1,
            /// <summary>エラーコード</summary>
            ERROR_CODE = -2,
        }

        /// <summary>
        /// レンジ比較フラグ
        /// </summary>
        public enum RANGE_COMPARE_TYPE : ushort
        {
            /// <summary>以外</summary>
            NEQ = 0x00,
            /// <summary>以上</summary>
            RT = 0x01,
            /// <summary>より大きい</summary>
            RTE = 0x02,
            /// <summary>未満</summary>
            LT = 0x04,
            /// <summary>より小さい</summary>
            LTE = 0x08,
        }

        /// <summary>
        /// Result of the Exec methods: ERROR for any failed read or write, TIME_OUT when a
        /// handshake or latch flag never reached its expected value within the poll limit, and
        /// SUCCESS otherwise.
        /// </summary>
        public enum SENSORCOMP_RESULT_TYPE : int
        {
            /// <summary>成功</summary>
            SUCCESS = 0,
            /// <summary>失敗</summary>
            ERROR = 1,
            /// <summary>タイムアウト</summary>
            TIME_OUT = 2
        }
       
        #endregion
    }
}
