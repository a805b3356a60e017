//	プロフィールランキング（ProfileRanking）の項目：表示名とフィールド名
public static class NetworkFieldList
{
    //	フィールド名の列
    public const int FIELD = 1;

    //	都道府県（JISコード順、NiftyNetworkの地方の配列はこの番号）
    public static readonly string[,] AddressList =
    {
        { "北海道", "address_hokkaido" },
        { "青森県", "address_aomori" },
        { "岩手県", "address_iwate" },
        { "宮城県", "address_miyagi" },
        { "秋田県", "address_akita" },
        { "山形県", "address_yamagata" },
        { "福島県", "address_fukushima" },
        { "茨城県", "address_ibaraki" },
        { "栃木県", "address_tochigi" },
        { "群馬県", "address_gunma" },
        { "埼玉県", "address_saitama" },
        { "千葉県", "address_chiba" },
        { "東京都", "address_tokyo" },
        { "神奈川県", "address_kanagawa" },
        { "新潟県", "address_niigata" },
        { "富山県", "address_toyama" },
        { "石川県", "address_ishikawa" },
        { "福井県", "address_fukui" },
        { "山梨県", "address_yamanashi" },
        { "長野県", "address_nagano" },
        { "岐阜県", "address_gifu" },
        { "静岡県", "address_shizuoka" },
        { "愛知県", "address_aichi" },
        { "三重県", "address_mie" },
        { "滋賀県", "address_shiga" },
        { "京都府", "address_kyoto" },
        { "大阪府", "address_osaka" },
        { "兵庫県", "address_hyogo" },
        { "奈良県", "address_nara" },
        { "和歌山県", "address_wakayama" },
        { "鳥取県", "address_tottori" },
        { "島根県", "address_shimane" },
        { "岡山県", "address_okayama" },
        { "広島県", "address_hiroshima" },
        { "山口県", "address_yamaguchi" },
        { "徳島県", "address_tokushima" },
        { "香川県", "address_kagawa" },
        { "愛媛県", "address_ehime" },
        { "高知県", "address_kochi" },
        { "福岡県", "address_fukuoka" },
        { "佐賀県", "address_saga" },
        { "長崎県", "address_nagasaki" },
        { "熊本県", "address_kumamoto" },
        { "大分県", "address_oita" },
        { "宮崎県", "address_miyazaki" },
        { "鹿児島県", "address_kagoshima" },
        { "沖縄県", "address_okinawa" }
    };

    //	得意科目
    public static readonly string[,] SubjectList =
    {
        { "国語", "subject_japanese" },
        { "数学", "subject_math" },
        { "英語", "subject_english" },
        { "理科", "subject_science" },
        { "社会", "subject_social" },
        { "音楽", "subject_music" },
        { "美術", "subject_art" },
        { "体育", "subject_pe" },
        { "技術・家庭", "subject_home" }
    };

    //	部活
    public static readonly string[,] ClubList =
    {
        { "野球部", "club_baseball" },
        { "サッカー部", "club_soccer" },
        { "テニス部", "club_tennis" },
        { "卓球部", "club_table_tennis" },
        { "バスケットボール部", "club_basketball" },
        { "バレーボール部", "club_volleyball" },
        { "陸上部", "club_track" },
        { "水泳部", "club_swimming" },
        { "吹奏楽部", "club_brass_band" },
        { "美術部", "club_art" },
        { "帰宅部", "club_none" }
    };
}
