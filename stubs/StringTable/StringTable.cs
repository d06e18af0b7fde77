// Stand-in: the host program's string table, which is not part of this project. It gives a short
// text for each ID that the unit tool asks for; the three item names (21, 34, 47) are the item
// names that the profile stand-in's data files use.
namespace Mileria.GXW3.Resource.StringTable.Managed
{
    using System.Collections.Generic;

    /// <summary>
    /// 文字列ID
    /// </summary>
    public enum GXW3StringID
    {
        /// <summary>ユニット選択ダイアログのタイトル</summary>
        SSR_STRING_ID_DLG_TITLE_ONLY_CPU,
        /// <summary>"CH"</summary>
        Dialog_UnitTool_Group_SensorCompCH,
        /// <summary>基本設定シートの制御モード</summary>
        Dialog_UnitTool_Group_SensorComp21,
        /// <summary>基本設定シートの表示領域工学値単位選択/スイッチ設定値</summary>
        Dialog_UnitTool_Group_SensorComp34,
        /// <summary>1点補正値の範囲「{0}～{1}」</summary>
        Dialog_UnitTool_Group_SensorComp40,
        /// <summary>1点補正値の入力説明文「{0}～{1}」</summary>
        Dialog_UnitTool_Group_SensorComp41,
        /// <summary>基本設定シートの下限設定</summary>
        Dialog_UnitTool_Group_SensorComp47,
        /// <summary>1点補正値の固定範囲「-50.00～50.00」</summary>
        Dialog_UnitTool_Group_SensorComp58,
        /// <summary>1点補正値の固定範囲の入力説明文</summary>
        Dialog_UnitTool_Group_SensorComp60,
    }

    /// <summary>
    /// 文字列管理
    /// </summary>
    public class StringTable
    {
        private static readonly Dictionary<GXW3StringID, string> TEXTS = new Dictionary<GXW3StringID, string>
        {
            { GXW3StringID.SSR_STRING_ID_DLG_TITLE_ONLY_CPU, "ユニット選択" },
            { GXW3StringID.Dialog_UnitTool_Group_SensorCompCH, "CH" },
            { GXW3StringID.Dialog_UnitTool_Group_SensorComp21, "制御モード" },
            { GXW3StringID.Dialog_UnitTool_Group_SensorComp34, "表示領域工学値単位選択/スイッチ設定値" },
            { GXW3StringID.Dialog_UnitTool_Group_SensorComp40, "{0}～{1}" },
            { GXW3StringID.Dialog_UnitTool_Group_SensorComp41, "{0}～{1}の範囲で入力してください。" },
            { GXW3StringID.Dialog_UnitTool_Group_SensorComp47, "下限設定" },
            { GXW3StringID.Dialog_UnitTool_Group_SensorComp58, "-50.00～50.00" },
            { GXW3StringID.Dialog_UnitTool_Group_SensorComp60, "-50.00～50.00の範囲で入力してください。" },
        };

        /// <summary>
        /// 文字列管理の生成
        /// </summary>
        /// <param name="owner">利用元</param>
        /// <returns></returns>
        public static StringTable CreateStringTable(object owner)
        {
            return new StringTable();
        }

        /// <summary>
        /// 文字列取得
        /// </summary>
        /// <param name="id">文字列ID</param>
        /// <returns></returns>
        public string GetString(GXW3StringID id)
        {
            return TEXTS[id];
        }
    }
}
