// Stand-in: the host program's reader of a module's profile, which is not part of this project.
// It reads each unit's profile from a plain JSON file in Profiles/ beside this assembly, named
// after the unit ("<unit name>.json"); every channel of a unit shares the profile's items.
namespace Mileria.GXW3.Dialog.UnitTool.UnitToolOperation.Managed.UnitToolGroup.ProfileAccess
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.Json;

    /// <summary>
    /// エラー情報
    /// </summary>
    public struct ST_ERROR_INFO
    {
        /// <summary>エラーコード</summary>
        public int iErrorCode;
        /// <summary>エラー内容</summary>
        public string strErrorMessage;
    }

    /// <summary>
    /// アラーム情報
    /// </summary>
    public struct ST_ALARM_INFO
    {
        /// <summary>アラームコード</summary>
        public int iAlarmCode;
        /// <summary>アラーム内容</summary>
        public string strAlarmMessage;
    }

    /// <summary>
    /// レンジ情報
    /// </summary>
    public struct ST_RANGE_INFO
    {
        /// <summary>境界値</summary>
        public int rangeValue;
        /// <summary>比較フラグ</summary>
        public ushort compareFlag;
    }

    /// <summary>
    /// プロファイルアクセサー
    /// </summary>
    public interface IProfileAccessor : IDisposable
    {
        /// <summary>ユニットのプロファイルを読み込む</summary>
        bool Initialize(string unitName);
        /// <summary>チャンネル数</summary>
        bool GetChannelCount(ref int chCount);
        /// <summary>エラー情報</summary>
        bool GetErrorInfo(ref List<ST_ERROR_INFO> errorInfo);
        /// <summary>アラーム情報</summary>
        bool GetAlarmInfo(ref List<ST_ALARM_INFO> alarmInfo);
        /// <summary>CH毎: 制御モード → (入力レンジ値 → レンジ文字列)</summary>
        bool GetRangeComboInfo(string sheet, string item, ref List<Dictionary<int, Dictionary<int, string>>> comboInfo);
        /// <summary>CH毎: 入力レンジ値 → (条件キー → レンジ情報)</summary>
        bool GetRangeInfo(string sheet, string item, ref List<Dictionary<int, Dictionary<int, List<ST_RANGE_INFO>>>> rangeInfo);
        /// <summary>CH毎: 入力レンジ値 → 工学値単位(単位のないレンジは含まない)</summary>
        bool GetEngUnitInfo(string sheet, string item, ref List<Dictionary<int, string>> engUnitInfo);
    }

    /// <summary>
    /// プロファイルアクセサー(JSONファイル読込み)
    /// </summary>
    public class ProfileAccessor : IProfileAccessor
    {
        private static readonly JsonSerializerOptions OPTIONS = new JsonSerializerOptions { IncludeFields = true };

        private ProfileData m_profile;

        public bool Initialize(string unitName)
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(ProfileAccessor).Assembly.Location),
                                       "Profiles", unitName + ".json");
            if (false == File.Exists(path))
            {
                return false;
            }
            m_profile = JsonSerializer.Deserialize<ProfileData>(File.ReadAllText(path), OPTIONS);
            return true;
        }

        public bool GetChannelCount(ref int chCount)
        {
            chCount = m_profile.ChannelCount;
            return true;
        }

        public bool GetErrorInfo(ref List<ST_ERROR_INFO> errorInfo)
        {
            errorInfo.AddRange(m_profile.Errors.Select(
                error => new ST_ERROR_INFO { iErrorCode = error.Key, strErrorMessage = error.Value }));
            return true;
        }

        public bool GetAlarmInfo(ref List<ST_ALARM_INFO> alarmInfo)
        {
            alarmInfo.AddRange(m_profile.Alarms.Select(
                alarm => new ST_ALARM_INFO { iAlarmCode = alarm.Key, strAlarmMessage = alarm.Value }));
            return true;
        }

        public bool GetRangeComboInfo(string sheet, string item, ref List<Dictionary<int, Dictionary<int, string>>> comboInfo)
        {
            return ForEachChannel(FindItem(sheet, item)?.Combo, comboInfo);
        }

        public bool GetRangeInfo(string sheet, string item, ref List<Dictionary<int, Dictionary<int, List<ST_RANGE_INFO>>>> rangeInfo)
        {
            return ForEachChannel(FindItem(sheet, item)?.Ranges, rangeInfo);
        }

        public bool GetEngUnitInfo(string sheet, string item, ref List<Dictionary<int, string>> engUnitInfo)
        {
            return ForEachChannel(FindItem(sheet, item)?.EngUnits, engUnitInfo);
        }

        public void Dispose()
        {
            m_profile = null;
        }

        /// <summary>
        /// シートの項目(なければnull)
        /// </summary>
        private ProfileItem FindItem(string sheet, string item)
        {
            Dictionary<string, ProfileItem> items;
            ProfileItem found;
            if (m_profile.Sheets.TryGetValue(sheet, out items) && items.TryGetValue(item, out found))
            {
                return found;
            }
            return null;
        }

        /// <summary>
        /// 項目の情報を全CH分格納(情報がなければ失敗)
        /// </summary>
        private bool ForEachChannel<T>(T itemInfo, List<T> list) where T : class
        {
            if (null == itemInfo)
            {
                return false;
            }
            list.AddRange(Enumerable.Repeat(itemInfo, m_profile.ChannelCount));
            return true;
        }

        /// <summary>
        /// プロファイルファイルの内容
        /// </summary>
        private class ProfileData
        {
            public int ChannelCount { get; set; }
            public Dictionary<int, string> Errors { get; set; }
            public Dictionary<int, string> Alarms { get; set; }
            public Dictionary<string, Dictionary<string, ProfileItem>> Sheets { get; set; }
        }

        /// <summary>
        /// シートの項目: 持つ情報のみ記述
        /// </summary>
        private class ProfileItem
        {
            public Dictionary<int, Dictionary<int, string>> Combo { get; set; }
            public Dictionary<int, Dictionary<int, List<ST_RANGE_INFO>>> Ranges { get; set; }
            public Dictionary<int, string> EngUnits { get; set; }
        }
    }
}
