/*
 * Wraps an IUnitToolCommonOperationController to check a unit, run a registered-device monitor and
 * do single bit and word reads and writes through direct access. The unit check, CheckSysMonData,
 * opens system monitor data, finds the slot whose XY position equals the controller's start I/O
 * and compares that slot's code with the controller's proper code, then closes again. StartMonitor
 * and each single-device or buffer-memory read and write call it first. Each single access then
 * opens device access, runs one read or write and closes it. StartMonitor records its progress in
 * three flags that StopMonitor unwinds in reverse order, and stores the device count that
 * ReadRandomDeviceData uses to size its result.
 */
namespace Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.SensorCompTypeR
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.UnitToolCommonOperationController;
    using Mileria.GXW3.Resource.StringTable.Managed;
    
    /// <summary>
    /// Cabへの操作要求を行うクラス
    /// </summary>
    internal class SensorCompCabHandler
    {
        /// <summary>
        /// システムモニタのスロット数
        /// </summary>
        private const int SYSMON_MAXSLOT = 65;
        /// <summary>
        /// OKメッセージ
        /// </summary>
        private const Int32 DLG_OK = 1;
        /// <summary>
        /// ESMON_NO_GET_CURVALUE エラー時 100msecで再送を待つ
        /// </summary>
        private const Int32 SLEEP_ESMON_NO_GET_CURVALUE = 100;
        /// <summary>
        /// ESCOMM_NOOPEN_ERR エラー時 500msecで再送を待つ
        /// </summary>
        private const Int32 SLEEP_ESCOMM_NOOPEN_ERR = 500;

        /// <summary>
        /// DNaviエラーコード
        /// </summary>
        private const UInt32 ESMON_NO_GET_CURVALUE = 0x02000010;
        /// <summary>
        /// ESCOMM_NOOPEN_ERR is retried, with a limit, in ReadRandomDeviceData; the constants below
        /// are only matched in CheckMonCondError, where a failed read ending with one of them is
        /// taken as completion.
        /// </summary>
        private const UInt32 ESCOMM_NOOPEN_ERR = 0x01801003;
        private const UInt64 ESCOMM_TIMEOUT_ERR = 0x0180840B;
        private const UInt64 ESCOMM_RECEIVE_DATA_ERR = 0x01802007;
        private const UInt64 ESCOMM_CONDITION_FAIL_ERR = 0x01802045;
        private const UInt64 ESCOMM_USBD_TIMEOUT_ERR = 0x01808505;
        private const UInt64 ESCOMM_USBD_MISC_ERR = 0x01808507;
        private const UInt64 DNAVI_FAKE_ESERR__MM_SAME_ERROR = 0x0180FFF0;

        /// <summary>
        /// Each device address is followed by a NUL character, so the list becomes one
        /// NUL-separated string; for ["D0", "M10"] the result is "D0\0M10\0".
        /// </summary>
        private const string MONITOR_DEVICE_FORMAT = "{0}\0";

        /// <summary>
        /// Set only while ShowNaviErrorMessage is inside the controller's message call; any call
        /// that sees it set returns without showing a message.
        /// </summary>
        private bool m_lock = false; // 連続呼び出しのガード用
        /// <summary>
        /// 排他制御
        /// </summary>
        private object m_lockErrorMessage = new object();

        /// <summary>
        /// Set by Open after a read or write open succeeds and cleared by Close, which makes no
        /// controller call while it is false.
        /// </summary>
        private bool m_isOpen = false; // ダイレクトアクセス オープンフラグ
        /// <summary>
        /// The three monitor flags record how far StartMonitor got: device created, open done,
        /// monitor registered. StopMonitor checks each one, so it undoes only the steps that
        /// succeeded and a second call does nothing.
        /// </summary>
        private bool m_isStartMonitor = false;  // ランダムデバイスモニタ開始フラグ
        private bool m_isCabOpen = false; // キャブランダムデバイスモニタ リソースオープン中フラグ
        private bool m_isStartCabMonitor = false; // キャブランダムデバイスモニタ開始フラグ
        /// <summary>
        /// Device count of the last successful MMRandomDeviceStart; ReadRandomDeviceData returns
        /// false while it is zero and otherwise sizes its result array from it. StopMonitor does
        /// not change it.
        /// </summary>
        private ulong m_addrListCount = 0; // 登録デバイス数
        /// <summary>
        /// Null until set by the constructor or by GetCabClient. Methods that call GetCabClient
        /// first can recover a null client; NeoWhoAreYou checks for null itself; the getters,
        /// ShowUnitSelectDlg and ShowNaviErrorMessage require a client to be present already.
        /// </summary>
        private IUnitToolCommonOperationController m_dzClient;  // CabClient
        
        #region Public Method
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dzClient">UnitTool共通操作ダイアログ</param>
        public SensorCompCabHandler(IUnitToolCommonOperationController dzClient)
        {
            // A null client is accepted here; Initialize or the first call that goes through
            // GetCabClient creates one.
            m_dzClient = dzClient;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns>bool</returns>
        public bool Initialize()
        {
            // Succeeds at once when the constructor supplied a client; otherwise the new proxy
            // must pass both Initialize and SetInitialParameter.
            if (!GetCabClient())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// CPUタイプ指定処理が可能か判別する
        /// </summary>
        /// <returns>bool</returns>
        public bool CheckSysMonData()
        {
            // Returns true only when the slot whose XY value equals the start I/O also carries the
            // proper code; a failed open, a failed run, no matching slot or a code mismatch all
            // give false.
            bool ret = false;
            byte[] info = new byte[500];    // XY情報
            byte[] data = new byte[500];    // CPU コード
            byte[] xyInfo = new byte[42];   // システムボードのXY座標情報
            // Stays -1 if the run does not set it, and then the slot loop does not run at all.
            int slotCount = -1;
            // Passed by reference to the open, both runs and the close, in that order.
            int openMode = 0;

            // The result is ignored; the null check below decides whether a client is available.
            GetCabClient();

            if (m_dzClient == null)
            {
                return false;
            }

            // Once this open succeeds there is no early return, so every path reaches the close at
            // the end of the method.
            if (!m_dzClient.GetSystemMonitorDataOpenForX(ref openMode))
            {
                return false;
            }

            //-----------------------------
            // XY情報取得
            //-----------------------------
            bool bRet = false;
            // Both runs ask for one slot, starting at GetSlotNoIO; the first fills info and the
            // second fills data, reusing the same slotCount and xyInfo variables.
            bRet = m_dzClient.GetSystemMonitorDataRunForX(
                (int)SensorCompCabHandler.SYSMON_DATA.XY_INFO,      // XY情報
                (int)m_dzClient.GetSlotNoIO(),                     // 実装順
                1,                                                 // スロット数
                ref slotCount,                                          // 台数情報
                ref info,                                               // XY情報
                ref xyInfo,                                             // 座標情報
                ref openMode);                                          // 取得モード

            if (!bRet)
            {
                // A failed run shows the error but still falls through to the close below.
                this.ShowNaviErrorMessage();
            }
            else
            {
                //-----------------------------
                // ユニットコード取得
                //-----------------------------
                bRet = m_dzClient.GetSystemMonitorDataRunForX(
                    (int)SensorCompCabHandler.SYSMON_DATA.UNIT_ONLYCODE,  // ユニットのみコード
                    (int)m_dzClient.GetSlotNoIO(),                     // 実装順
                    1,                                                 // スロット数
                    ref slotCount,                                     // 台数情報
                    ref data,                                          // ユニットのみコードデータ
                    ref xyInfo,                                        // XY情報データ
                    ref openMode);                                     // 取得モード

                if (!bRet)
                {
                    this.ShowNaviErrorMessage();
                }
                else
                {
                    //-----------------------------
                    // スロット数分ループ
                    //-----------------------------
                    for (int n = 0; n < slotCount && n < SYSMON_MAXSLOT * 2; n += 2)
                    {
                        // Each entry takes two bytes, so n steps by 2 and stops at slotCount or at
                        // 130 bytes (SYSMON_MAXSLOT * 2), whichever is lower. The high byte is
                        // shifted to bit 12 and the low byte to bit 4, truncated to 16 bits:
                        // info[n]=0x02 and info[n+1]=0x01 give 0x1000 + 0x20 = 0x1020.
                        ushort xy = (ushort)((info[n + 1] << 12) + (info[n] << 4));
                        if (xy == m_dzClient.GetStartIO())
                        {
                            // The code is read little-endian from the same offset in data:
                            // data[n]=0x34 and data[n+1]=0x12 give 0x1234.
                            ushort nKindCode = (ushort)((data[n + 1] << 8) + data[n]);
                            //-----------------------------
                            // CPUタイプ指定処理が可能なCPUか判別する
                            //-----------------------------
                            if (nKindCode != m_dzClient.GetProperCode())
                            {
                                // 対象外のCPU
                                break;
                            }
                            // The loop ends at the first slot whose XY value matches the start
                            // I/O, whether or not its code matched, so later slots are never
                            // examined.
                            ret = true;
                            break;
                        }
                    }
                }
            }
            
            // Reached after a successful open on every path, including failed runs; its result is
            // not checked.
            m_dzClient.GetSystemMonitorDataCloseForX(ref openMode);
            return ret;
        }

        /// <summary>
        /// 登録デバイスモニタを開始する
        /// </summary>
        /// <param name="addrList">登録アドレスリスト</param>
        /// <param name="cycleTime">モニタ周期</param>
        /// <returns>成功時true</returns>
        public bool StartMonitor(List<string> addrList, int cycleTime)
        {
            //ガードチェック
            if (!CheckSysMonData())
            {
                // A failed unit check returns before StopMonitor, so a monitor that is already
                // running keeps running.
                return false;
            }

            //モニタキャンセル
            if (m_isStartMonitor == true)
            {
                // A running monitor is torn down first, so each start registers a fresh device
                // list.
                StopMonitor();
            }

            //デバイスモニタを開始する
            int errCode = 0;
            ulong monitorMode = 0;

            //デバイス作成
            if (!m_dzClient.MMRandomDeviceCreate(ref errCode))
            {
                // Nothing is set up yet, so no cleanup is needed for this failure.
                return false;
            }

            // Set before the open, so that StopMonitor on the next failure closes the created
            // device.
            m_isStartMonitor = true;

            //命令オープン
            if (!m_dzClient.MMRandomDeviceCrtOpen(cycleTime, ref errCode))
            {                
                //後処理
                StopMonitor();
                // At this point only m_isStartMonitor is set, so StopMonitor only closes the
                // created device.
                return false;
            }

            //全デバイス数
            ulong devListCount = (ulong)addrList.Count;
            
            //デバイスアドレス
            string devListString = addrList.Aggregate(new StringBuilder(), (sb, addr) => sb.AppendFormat(MONITOR_DEVICE_FORMAT, addr)).ToString();

            // Set only after the open succeeded, so any later failure makes StopMonitor close it
            // too.
            m_isCabOpen = true;

            //モニタ登録
            if (this.m_isStartCabMonitor == false)
            {
                // By this point the flag has either never been set or was cleared by StopMonitor
                // above, so registration runs. The zeros and nulls fill the reserved arguments. An
                // empty address list gives a count of 0 and an empty string; m_addrListCount then
                // becomes 0, and ReadRandomDeviceData returns false.
                bool retFun = m_dzClient.MMRandomDeviceStart(
                                monitorMode,     // モニタモード
                                devListCount,    // 登録デバイス数
                                0,               // 更新周期(ms)予約
                                0,               // 取得点数予約
                                null,            // ファイル名予約
                                devListString,   // 登録デバイス文字列領域へのポインタ
                                null,            // 登録変数文字列領域へのポインタ予約
                                null,            // 条件指定文字列領域予約
                                ref errCode);    // 取得エラーコード

                if (!retFun)
                {
                    //後処理
                    StopMonitor();
                    // A failed registration undoes both the open and the created device through
                    // StopMonitor.
                    return false;
                }
                m_isStartCabMonitor = true;
                // With three addresses this is 3, and each later ReadRandomDeviceData returns a
                // three-element list.
                m_addrListCount = devListCount;
            }

            return true;
        }

        /// <summary>
        /// 登録デバイスモニタを停止する
        /// </summary>
        public void StopMonitor()
        {
            // Teardown runs in the reverse order of StartMonitor: it stops and deletes the
            // registration, closes the open, then closes the device. Results are ignored, and each
            // flag is cleared even if its close fails.
            int errCode = 0;
            if (m_isStartCabMonitor)
            {
                StopCabMonitor();
            }
            if (m_isCabOpen)
            {
                m_dzClient.MMRandomDeviceCrtOpenClose(ref errCode); // 命令クローズ
                m_isCabOpen = false;
            }
            if (m_isStartMonitor)
            {
                m_dzClient.MMRandomDeviceCreateClose(ref errCode); // デバイスクローズ
                m_isStartMonitor = false;
            }
        }

        /// <summary>
        /// 登録デバイスの読み込み処理を行う
        /// </summary>
        /// <param name="val">対象データを返却する</param>
        /// <returns>成功時true</returns>
        public bool ReadRandomDeviceData(ref List<ushort> val)
        {
            // A zero count comes from no successful start or from an empty address list; the
            // method returns false without calling the controller or touching val.
            if (m_addrListCount <= 0)
            {
                return false;
            }

            bool bRet = false;
            // 前回値保有フラグ
            ulong beforeValue = 0;
            // チェックを行うデバイス数
            ulong noChkDeviceNum = m_addrListCount;
            // 実保存データ数
            ulong realDataNum = 0;
            // 実行後 読み込んだデータのデバイス数
            ulong readDataDevNum = 0;

            // デバイス数分の配列を作成
            ushort[] usDataArry = new ushort[1];
            // One value per registered device; this is the only buffer copied into val.
            ushort[] dataArry = new ushort[m_addrListCount];
            // ビット単位で見たときのビット数を指定 
            ulong[] nNeedblock = new ulong[1];
            // データを読み込んだアドレス作成
            ulong[] adrry = new ulong[1];
            // エラー回数
            int errorCount = 0;
            // 読み込み回数
            int readCount = 0;
            // エラーコード
            uint retdNaviCode = 0;

            // Only two error codes are retried. ESMON_NO_GET_CURVALUE waits 100 ms and has no
            // retry counter, so it repeats for as long as that code comes back. ESCOMM_NOOPEN_ERR
            // waits 500 ms up to 10 times, which gives at most 11 attempts when every failure is
            // that code. Any other failure ends the loop at once.
            while (true)
            {
                //-----------------------------
                // 現在値取得
                //-----------------------------
                //データ取得
                bRet = m_dzClient.MMRandomDeviceGetValue(
                        ref beforeValue,            // 前回値保有フラグ
                        ref noChkDeviceNum,         // チェックを行うデバイス数
                        ref realDataNum,            // 実保存データ数
                        ref readDataDevNum,         // 実行後 読み込んだデータのデバイス数
                        ref usDataArry,              // ワードユニット単位で見たときのデバイスデータへのポインタ
                        ref dataArry,                // チェックを行うデバイスのデータ
                        ref adrry,                   // データを読み込んだアドレスへのポインタ
                        ref nNeedblock,              // ビット単位で見たときのビット数へのポインタ
                        ref errorCount);             // 前回値を持っているときに対象デバイスのデータを読まなかった時のデバイス番号へのポインタ

                if (bRet)
                {
                    //取得完了
                    break;
                }

                //-------------------------------
                // リトライ 確認
                //-------------------------------
                retdNaviCode = 0;
                // The code read here is kept after the loop, and CheckMonCondError uses it to
                // decide whether the failure still counts as completion.
                m_dzClient.GetLastError(ref retdNaviCode);
                
                //-------------------------------
                // エラー判別
                //-------------------------------
                if (ESMON_NO_GET_CURVALUE == retdNaviCode)
                {
                    // 100msで再送を待つ
                    Thread.Sleep(SLEEP_ESMON_NO_GET_CURVALUE);
                    continue;
                }
                else if (ESCOMM_NOOPEN_ERR == retdNaviCode)
                {
                    // readCount counts only these waits; retries for ESMON_NO_GET_CURVALUE do not
                    // raise it.
                    if (readCount >= 10)
                    {
                        // 再送回数を超えた場合終了
                        break;
                    }
                    // 500msで再送を待つ
                    Thread.Sleep(SLEEP_ESCOMM_NOOPEN_ERR);
                    readCount++;
                    continue;
                }
                else
                {
                    break;
                }
            }

            // 完了判定
            if (!bRet && CheckMonCondError(retdNaviCode))
            {
                //完了とみなす
                bRet = true;
            }

            // When CheckMonCondError accepts the last error code, the method returns true without
            // a message, and val receives dataArry as it stands after the failed call; that buffer
            // starts as zeros.
            if (bRet)
            {
                // val is assigned a new list, so the list object the caller passed in is not
                // modified.
                val = dataArry.ToList();
            }
            else
            {
                this.ShowNaviErrorMessage();
            }

            return bRet;
        }

        /// <summary>
        /// エラーIDから完了判定に来たか判断
        /// </summary>
        /// <param name="dwDNaviError">エラーID</param>
        /// <returns>スルーしていいエラーならtrue</returns>
        public bool CheckMonCondError(ulong dwDNaviError)
        {
            // Returns true only for the listed codes, which ReadRandomDeviceData treats as a
            // finished read; every other code, including 0, returns false.
            bool bRet = false;
            switch (dwDNaviError)
            {
                // The first three cases are literal values named only by their trailing comments;
                // the rest use the class constants.
                case 17432578:// ESCPU_NOREADY_TIMEOUT_ERR
                case 17449225:// ESCPU_NOREADY_ERR
                case 17694722:// ESCPU_REQUEST_ERR
                case ESCOMM_RECEIVE_DATA_ERR:
                case ESCOMM_CONDITION_FAIL_ERR:
                case ESCOMM_TIMEOUT_ERR:
                case ESCOMM_USBD_TIMEOUT_ERR:// USBドライバのタイムアウト（USBバス切断）
                case ESCOMM_USBD_MISC_ERR:// USBドライバの転送エラー（USBバス切断）
                case DNAVI_FAKE_ESERR__MM_SAME_ERROR:// スキャン時情報機能処理での同アドレスエラー
                    bRet = true;
                    break;
                default:
                    //エラー
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// ランダムデバイスモニタを停止する
        /// </summary>
        /// <returns>成功時はtrue</returns>
        private bool StopCabMonitor()
        {
            //終了
            int errCode = 0;
            // Both calls are made even if the first fails, and the flag is cleared whatever they
            // return, so StopMonitor does not repeat this step on a later call.
            bool retFun1 = m_dzClient.MMRandomDeviceStop(ref errCode);
            bool retFun2 = m_dzClient.MMRandomDeviceDeleteAll(ref errCode);
            m_isStartCabMonitor = false;

            // True only when both calls succeeded; StopMonitor ignores this result.
            if (!retFun2 || !retFun1)
            {
                return false;
            }

            return true;
        }

        
        /// <summary>
        /// 単一デバイスの書込み処理を行う
        /// </summary>
        /// <param name="addr">アドレス</param>
        /// <param name="val">書込む値</param>
        /// <returns>成功時true</returns>
        public bool WritePcOneDeviceData(string addr, uint val)
        {
            //ガードチェック
            if (!CheckSysMonData())
            {
                // The unit check runs on every write, opening and closing system monitor data
                // before device access is opened.
                return false;
            }

            //-----------------------------
            // データ書込み
            //-----------------------------
            bool bRet = true;

            //ダイレクトアクセスBit デバイス書込みオープン
            bRet = this.Open(DEVICE_IO_TYPE.Write);
            // Close runs only after a successful open, and its result does not affect the return
            // value, which comes from Write.
            if (bRet)
            {
                //デバイスBIT値書込み
                bRet = this.Write(DEVICE_RW_DATATYPE.BIT, addr, val);
                // ダイレクトアクセス アクセスクローズ
                this.Close(DEVICE_IO_TYPE.Write);
            }
            return bRet;
        }

        /// <summary>
        /// 単一デバイスの読み込み処理を行う
        /// </summary>
        /// <param name="addr">アドレス</param>
        /// <param name="val">取得した値</param>
        /// <returns>成功時true</returns>
        public bool ReadPcOneDeviceData(string addr, ref uint val)
        {
            //ガードチェック
            if (!CheckSysMonData())
            {
                return false;
            }

            //-----------------------------
            // データ読込み
            //-----------------------------
            bool bRet = true;

            //ダイレクトアクセスBit デバイス読込みオープン
            bRet = this.Open(DEVICE_IO_TYPE.READ);
            // Close runs only after a successful open. On a failed Read, val keeps whatever the
            // caller passed in.
            if (bRet)
            {
                //デバイスBIT値読込み
                bRet = this.Read(DEVICE_RW_DATATYPE.BIT, addr, ref val);
                // ダイレクトアクセス アクセスクローズ
                this.Close(DEVICE_IO_TYPE.READ);
            }
            return bRet;
        }

                
        /// <summary>
        /// 単一バッファメモリの書き込み処理を行う
        /// </summary>
        /// <param name="addr">アドレス</param>
        /// <param name="val">書き込む値</param>
        /// <returns>成功時true</returns>
        public bool WriteBufferMemoryData(string addr, int val)
        {
            //ガードチェック
            if (!CheckSysMonData())
            {
                return false;
            }

            //-----------------------------
            // データ書込み
            //-----------------------------
            bool bRet = true;

            //ダイレクトアクセスWord デバイス書込みオープン
            bRet = this.Open(DEVICE_IO_TYPE.Write);
            // The int is cast to uint, and Write keeps its low 16 bits: -1 becomes 0xFFFFFFFF and
            // is written as 0xFFFF, and 70000 is written as 4464.
            if (bRet)
            {
                //デバイスWord値書込み
                bRet = this.Write(DEVICE_RW_DATATYPE.WORD, addr, (uint)val);
                // ダイレクトアクセス アクセスクローズ
                this.Close(DEVICE_IO_TYPE.Write);
            }
            return bRet;
        }

        /// <summary>
        /// 単一バッファメモリの読み込み処理を行う
        /// </summary>
        /// <param name="addr">アドレス</param>
        /// <param name="val">取得した値</param>
        /// <returns>成功時true</returns>
        public bool ReadBufferMemoryData(string addr, ref int val)
        {
            //ガードチェック
            if (!CheckSysMonData())
            {
                return false;
            }

            //-----------------------------
            // データ読込み
            //-----------------------------
            bool bRet = true;

            //ダイレクトアクセスWord デバイス読込みオープン
            bRet = this.Open(DEVICE_IO_TYPE.READ);
            if (bRet)
            {
                //デバイスWord値読込み
                uint sw = 0;
                bRet = this.Read(DEVICE_RW_DATATYPE.WORD, addr, ref sw);
                // The 16-bit word is sign-extended through Int16, so 0xFFFF reads back as -1 and
                // 0x7FFF as 32767. This runs even when Read failed, and then val becomes 0 from
                // sw's starting value.
                val = (Int16)sw;
                // ダイレクトアクセス アクセスクローズ
                this.Close(DEVICE_IO_TYPE.READ);
            }
            return bRet;
        }

        /// <summary>
        /// CPUコードを取得する
        /// </summary>
        /// <returns>今回使用するCPUタイプに付けるCPUコード</returns>
        public UInt32 GetProperCode()
        {
            // This getter and the two below pass straight through to the controller and need it to
            // be present.
            return m_dzClient.GetProperCode();
        }

        /// <summary>
        /// ユニット名を取得する
        /// </summary>
        /// <returns>ユニット名</returns>
        public String GetUnitName()
        {
            return m_dzClient.GetUnitName();
        }

        /// <summary>
        /// 目的装置の入出力先頭番号取得
        /// </summary>
        /// <returns>入出力先頭番号</returns>
        public UInt16 GetStartIO()
        {
            return m_dzClient.GetStartIO();
        }
        #endregion Public Method

        #region Private Method

        /// <summary>
        /// Cabクライアントがないとき取得
        /// </summary>
        /// <returns> 失敗するとfalse </returns>
        private bool GetCabClient()
        {
            // A client from the constructor, or one made here whose setup succeeded, is reused on
            // every later call. A client whose setup fails is not kept, so the next call tries again.
            if (m_dzClient != null)
            {
                return true;
            }

            // 共通操作コントローラプロクシ生成
            IUnitToolCommonOperationController dzClient = new UnitToolCommonOperationControllerProxy();
            if (dzClient == null)
            {
                return false;
            }

            //-------------------------------
            // CABモジュール初期化
            //-------------------------------
            if (!dzClient.Initialize())
            {
                // The proxy must pass Initialize before SetInitialParameter is asked for.
                return false;
            }

            int iErrorCode = 0;
            //-------------------------------
            // ツールコントローラユニットに、初期設定を依頼する
            //-------------------------------
            if (!dzClient.SetInitialParameter(ref iErrorCode))
            {
                return false;
            }
            // A nonzero error code counts as failure even when the call itself returned true.
            if (iErrorCode != 0)
            {
                return false;
            }

            // The proxy is stored only after both setup steps pass.
            m_dzClient = dzClient;
            return true;
        }

        /// <summary>
        /// Navi確認
        /// </summary>
        /// <returns>Naviつながっていればtrue</returns>
        public bool NeoWhoAreYou()
        {
            // This method does not create a client; it returns false when none is present.
            if (m_dzClient == null)
            {
                return false;
            }

            int errorCode = 0;
            string LogicalStationNumberSystem = "";
            int CPU_Count = 0;
            int maxIO = 0;
            uint startIO = 0;
            uint startIOBefore = 0;
            int iaExistFlag = 0;
            
            // Only success matters: the CPU count, I/O values and existence flag returned by
            // reference are discarded. The fixed arguments are an empty logical station string and
            // connection station 0.
            if (!m_dzClient.NeoWhoAreYou(
                ref errorCode, // エラーチェック 参照渡し
                1, // 通信デバイスタイプ（USB）
                LogicalStationNumberSystem, // 論理局番号
                0, // 接続局番号
                ref CPU_Count, // CPUオブジェクトの台数 参照渡し
                ref maxIO, // 参照渡し
                ref startIO, // 目的装置のI/O先頭 参照渡し
                1,
                ref startIOBefore, // 目的装置前のI/O先頭を格納 参照渡し
                ref iaExistFlag)) // 目的装置前の有無 参照渡し
            {

                ShowNaviErrorMessage();
                return false;
            }
            return true;
        }

        /// <summary>
        /// デバイスオープン
        /// </summary>
        /// <param name="type">オープンタイプ</param>
        /// <returns>成功時true</returns>
        private bool Open(DEVICE_IO_TYPE type)
        {
            int openMode = 0;
            bool bRet = false;
            GetCabClient();
            // Without a client this returns false without showing a message and leaves m_isOpen as
            // it is.
            if (m_dzClient != null)
            {
                if (type == DEVICE_IO_TYPE.READ)
                {
                    bRet = m_dzClient.DeviceReadOpen(ref openMode);
                }
                else
                {
                    bRet = m_dzClient.DeviceWriteOpen(ref openMode);
                }
                if (!bRet)
                {
                    this.ShowNaviErrorMessage();
                }
                else
                {
                    // openMode is not kept; Close passes its own 0 to the matching close call.
                    m_isOpen = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// デバイスクローズ
        /// </summary>
        /// <param name="type">クローズタイプ</param>
        /// <returns>成功時true</returns>
        private bool Close(DEVICE_IO_TYPE type)
        {
            bool bRet = false;
            GetCabClient();
            // Without a successful Open since the last Close, this returns false and makes no
            // controller call.
            if (m_dzClient != null && m_isOpen)
            {
                int openMode = 0;
                if (type == DEVICE_IO_TYPE.READ)
                {
                    bRet = m_dzClient.DeviceReadClose(ref openMode);
                }
                else
                {
                    bRet = m_dzClient.DeviceWriteClose(ref openMode);
                }

                if (!bRet)
                {
                    this.ShowNaviErrorMessage();
                }
                // Cleared even when the close fails, so a later Close makes no controller call.
                m_isOpen = false;
            }
            return bRet;
        }

        /// <summary>
        /// デバイスより値取得
        /// </summary>
        /// <param name="datatype">タイプ</param>
        /// <param name="addr">アドレス</param>
        /// <param name="value">取得値</param>
        /// <returns>成功時true</returns>
        private bool Read(DEVICE_RW_DATATYPE datatype, string addr, ref uint value)
        {
            bool bRet = false;

            // Slots are indexed by the enum value, BIT 0 and WORD 1: a WORD read gives cmdRead {0,
            // 1, 0} and devStr {"", addr, ""}. Only the first two slots are passed to
            // DeviceReadRun.
            ulong[] cmdRead = { 0, 0, 0 };
            string[] devStr = { "", "", "" };

            ushort[] datBit = new ushort[1];
            ushort[] datWord = new ushort[1];
            ulong[] adrBit = new ulong[1];
            ulong[] blk = new ulong[1];
            int naviCode = 0;

            if (m_dzClient != null)
            {
                cmdRead[(int)datatype] = 1;
                devStr[(int)datatype] = addr;
                bRet = m_dzClient.DeviceReadRun(
                    cmdRead[0],
                    cmdRead[1],
                    0, 0,
                    devStr[0],
                    devStr[1],
                    "",
                    "",
                    ref datBit,
                    ref datWord,
                    ref adrBit,
                    ref blk,
                    0,
                    ref naviCode);

                if (!bRet)
                {
                    this.ShowNaviErrorMessage();
                }
                else
                {
                    // value changes only on success, taken from the first element of the buffer
                    // that matches the requested type.
                    switch(datatype)
                    {
                        case DEVICE_RW_DATATYPE.BIT:
                            value = datBit[0];
                            break;
                        case DEVICE_RW_DATATYPE.WORD:
                            value = datWord[0];
                            break;
                        default:
                            break;
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// デバイス書込み
        /// </summary>
        /// <param name="datatype">タイプ</param>
        /// <param name="addr">アドレス</param>
        /// <param name="value">書込値</param>
        /// <returns>成功時true</returns>
        private bool Write(DEVICE_RW_DATATYPE datatype, string addr, uint value)
        {
            bool bRet = false;

            ulong[] cmdWrite = { 0, 0, 0 };
            string[] devStr = { "", "", "" };

            ushort[] datBit = new ushort[1];
            ushort[] datWord = new ushort[1];
            ulong[] adrBit = new ulong[1];
            ulong[] blk = new ulong[1];
            int naviCode = 0;

            if (m_dzClient != null)
            {
                // The same indexing as in Read selects the bit or word slot, and the value goes
                // into the matching one-element buffer.
                cmdWrite[(int)datatype] = 1;
                devStr[(int)datatype] = addr;
                switch (datatype)
                {
                    case DEVICE_RW_DATATYPE.BIT:
                        // Only the low 16 bits are written: 0x12345 becomes 0x2345 (9029).
                        datBit[0] = (UInt16)value;
                        break;
                    case DEVICE_RW_DATATYPE.WORD:
                        datWord[0] = (UInt16)value;
                        break;
                    default:
                        break;
                }

                bRet = m_dzClient.DeviceWriteRun(
                    cmdWrite[0],
                    cmdWrite[1],
                    0, 0,
                    devStr[0],
                    devStr[1],
                    "",
                    "",
                    datBit,
                    datWord,
                    adrBit,
                    blk,
                    ref naviCode);

                if (!bRet)
                {
                    this.ShowNaviErrorMessage();
                }
            }
            return bRet;
        }

        /// <summary>
        /// ユニット選択のダイアログを表示する
        /// </summary>
        /// <param name="supportCpu">サポート対象CPU情報</param>
        /// <returns>成功ならtrue</returns>
        public bool ShowUnitSelectDlg(ST_GD2COMUIINTELLITOOL_UNITCODETYPE[] supportCpu)
        {
            // The title from the string table and the code filter are both applied to the
            // controller before DoModal shows the dialog.
            var stringTable = StringTable.CreateStringTable(this);

            string title = stringTable.GetString(GXW3StringID.SSR_STRING_ID_DLG_TITLE_ONLY_CPU);
            m_dzClient.SetTitle(title);

            // フィルタ条件更新
            m_dzClient.SetCodeFilterAry(supportCpu, true);

            // Any result other than DLG_OK (1) returns false.
            if (DLG_OK != m_dzClient.DoModal())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取得したDnaviエラーよりメッセージを出力
        /// </summary>
        private void ShowNaviErrorMessage()
        {
            //呼び先でリトライ処理を行っているのでメッセージを出力しない。
            if (m_lock == false)
            {
                // m_lock is read before the lock is taken, so a call made while the controller is
                // showing a message returns at once instead of waiting. The lock still orders
                // calls that pass the check at the same moment.
                lock (m_lockErrorMessage)
                {
                    m_lock = true;
                    m_dzClient.ShowNaviErrorMessage();
                    m_lock = false;
                }
            } 
        }
        #endregion Private Method

        /// <summary>
        /// デバイスオープン、クローズ処理の際の処理の種類を表す値
        /// </summary>
        private enum DEVICE_IO_TYPE
        {
            /// <summary>
            /// 読込み
            /// </summary>
            READ = 0,

            /// <summary>
            /// 書込み
            /// </summary>
            Write = 1
        }

        /// <summary>
        /// デバイスの読書き、データ型の種類を表す値
        /// </summary>
        public enum DEVICE_RW_DATATYPE
        {
            /// <summary>
            /// ビット
            /// </summary>
            BIT = 0,

            /// <summary>
            /// Word
            /// </summary>
            WORD = 1
        }

        /// <summary>
        /// システムモニタの種類
        /// </summary>
        public enum SYSMON_DATA
        {
            /// <summary>
            /// 基本情報 実装
            /// </summary>
            BASE_JISSO = 1,
            /// <summary>
            /// 基本情報 動作
            /// </summary>
            BASE_DOUSA,
            /// <summary>
            /// ユニット情報 実装
            /// </summary>
            UNIT_JISSO,
            /// <summary>
            /// ユニット情報 動作
            /// </summary>
            UNIT_DOUSA,
            /// <summary>
            /// XY情報
            /// </summary>
            XY_INFO,
            /// <summary>
            /// ユニット詳細情報
            /// </summary>
            UNIT_DETAIL,
            /// <summary>
            /// 基本情報 モニタ
            /// </summary>
            BASE_MON,
            /// <summary>
            /// 全ユニット情報
            /// </summary>
            UNIT_ALLMON,
            /// <summary>
            /// ユニット情報 1
            /// </summary>
            DETAIL_MON1,
            /// <summary>
            /// ユニット情報 2
            /// </summary>
            DETAIL_MON2,
            /// <summary>
            /// ユニットのみコード
            /// </summary>
            UNIT_ONLYCODE,
            /// <summary>
            /// 基本情報 全体
            /// </summary>
            BASE_INFOALL,
            /// <summary>
            /// システムステータス
            /// </summary>
            SYSTEM_STATUS,
            /// <summary>
            /// マルチ CPU 動作情報
            /// </summary>
            MULTI_INFO,
            /// <summary>
            /// サポート情報
            /// </summary>
            SUPPORT_INF,
            /// <summary>
            /// 電力容量情報
            /// </summary>
            ELECAP_INFO,
            /// <summary>
            /// 停止要因カウント数
            /// </summary>
            STOPELE_CNT,
            /// <summary>
            /// ユニット情報 実装 第2版
            /// </summary>
            UNIT_JISSO2,
        }
    }
}
