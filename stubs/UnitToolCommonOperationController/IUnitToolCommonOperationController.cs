// Stand-in: the host program's common operation controller interface, which is not part of this
// project. Only the members that SensorCompCabHandler calls are declared, with the types its calls
// imply. UnitToolCommonOperationControllerProxy implements it on a simulated PLC station.
namespace Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.UnitToolCommonOperationController
{
    using System;

    /// <summary>
    /// ユニット選択ダイアログのフィルタ条件(ユニットコード)
    /// </summary>
    public struct ST_GD2COMUIINTELLITOOL_UNITCODETYPE
    {
        /// <summary>ユニットコード</summary>
        public UInt32 uiUnitCode;
    }

    /// <summary>
    /// UnitTool共通操作コントローラ
    /// </summary>
    public interface IUnitToolCommonOperationController
    {
        /// <summary>初期化</summary>
        bool Initialize();
        /// <summary>初期設定</summary>
        bool SetInitialParameter(ref int errorCode);
        /// <summary>接続先の確認</summary>
        bool NeoWhoAreYou(ref int errorCode, int commType, string logicalStation, int stationNo,
                          ref int cpuCount, ref int maxIO, ref uint startIO, int targetKind,
                          ref uint startIOBefore, ref int existFlag);
        /// <summary>ユニット名</summary>
        string GetUnitName();
        /// <summary>ユニットコード</summary>
        UInt32 GetProperCode();
        /// <summary>先頭I/O</summary>
        UInt16 GetStartIO();
        /// <summary>実装スロット番号</summary>
        uint GetSlotNoIO();
        /// <summary>最後のエラーコード</summary>
        void GetLastError(ref uint errorCode);
        /// <summary>最後のエラーを表示</summary>
        void ShowNaviErrorMessage();

        /// <summary>ダイレクトアクセス 読込みオープン</summary>
        bool DeviceReadOpen(ref int openMode);
        /// <summary>ダイレクトアクセス 書込みオープン</summary>
        bool DeviceWriteOpen(ref int openMode);
        /// <summary>ダイレクトアクセス 読込みクローズ</summary>
        bool DeviceReadClose(ref int openMode);
        /// <summary>ダイレクトアクセス 書込みクローズ</summary>
        bool DeviceWriteClose(ref int openMode);
        /// <summary>ビット/ワードデバイス読込み</summary>
        bool DeviceReadRun(ulong cmdBit, ulong cmdWord, ulong cmdDouble, ulong cmdBlock,
                           string devBit, string devWord, string devDouble, string devBlock,
                           ref ushort[] datBit, ref ushort[] datWord, ref ulong[] adrBit, ref ulong[] blk,
                           int option, ref int naviCode);
        /// <summary>ビット/ワードデバイス書込み</summary>
        bool DeviceWriteRun(ulong cmdBit, ulong cmdWord, ulong cmdDouble, ulong cmdBlock,
                            string devBit, string devWord, string devDouble, string devBlock,
                            ushort[] datBit, ushort[] datWord, ulong[] adrBit, ulong[] blk,
                            ref int naviCode);

        /// <summary>システムモニタ オープン</summary>
        bool GetSystemMonitorDataOpenForX(ref int openMode);
        /// <summary>システムモニタ データ取得</summary>
        bool GetSystemMonitorDataRunForX(int kind, int slotNo, int slotNum, ref int slotCount,
                                         ref byte[] data, ref byte[] xyInfo, ref int openMode);
        /// <summary>システムモニタ クローズ</summary>
        bool GetSystemMonitorDataCloseForX(ref int openMode);

        /// <summary>ランダムデバイスモニタ 作成</summary>
        bool MMRandomDeviceCreate(ref int errCode);
        /// <summary>ランダムデバイスモニタ 命令オープン</summary>
        bool MMRandomDeviceCrtOpen(int cycleTime, ref int errCode);
        /// <summary>ランダムデバイスモニタ 登録・開始</summary>
        bool MMRandomDeviceStart(ulong monitorMode, ulong devCount, ulong cycle, ulong points,
                                 string fileName, string devList, string varList, string condition,
                                 ref int errCode);
        /// <summary>ランダムデバイスモニタ 現在値取得</summary>
        bool MMRandomDeviceGetValue(ref ulong beforeValue, ref ulong checkDevNum, ref ulong realDataNum,
                                    ref ulong readDevNum, ref ushort[] wordData, ref ushort[] data,
                                    ref ulong[] addr, ref ulong[] needBlock, ref int errorCount);
        /// <summary>ランダムデバイスモニタ 停止</summary>
        bool MMRandomDeviceStop(ref int errCode);
        /// <summary>ランダムデバイスモニタ 登録全削除</summary>
        bool MMRandomDeviceDeleteAll(ref int errCode);
        /// <summary>ランダムデバイスモニタ 命令クローズ</summary>
        bool MMRandomDeviceCrtOpenClose(ref int errCode);
        /// <summary>ランダムデバイスモニタ 破棄</summary>
        bool MMRandomDeviceCreateClose(ref int errCode);

        /// <summary>ユニット選択ダイアログ タイトル設定</summary>
        void SetTitle(string title);
        /// <summary>ユニット選択ダイアログ フィルタ設定</summary>
        void SetCodeFilterAry(ST_GD2COMUIINTELLITOOL_UNITCODETYPE[] codes, bool clear);
        /// <summary>ユニット選択ダイアログ 表示(1:OK、2:キャンセル)</summary>
        int DoModal();
    }
}
