// Stand-in for the Chinese converter plug-in: traditional to simplified Chinese by a short table of common characters.
public static class ChineseConvertor
{
    const string Traditional = "這們時國來會個為開關說戰鬥獎勵務維護請線體間學實對發經現動後過還從進將與產點於樣長頭問無義機當業員見氣給話錢買賣東車門馬聽讓認識錯號幫節級電權據陣隊軍擊敗勝寶幣積難選項領禮連續碼設資訊網絡統換兌歡嗎謝補償雙異狀態戲遊閉貨額儲獲萬億區轉運營贈愛龍書題覺處內總結參場幾鐘兒麼裡邊讀寫滿並優數庫衝騎戶術師圖靈殺傷禦築糧礦階許證應該試";
    const string Simplified = "这们时国来会个为开关说战斗奖励务维护请线体间学实对发经现动后过还从进将与产点于样长头问无义机当业员见气给话钱买卖东车门马听让认识错号帮节级电权据阵队军击败胜宝币积难选项领礼连续码设资讯网络统换兑欢吗谢补偿双异状态戏游闭货额储获万亿区转运营赠爱龙书题觉处内总结参场几钟儿么里边读写满并优数库冲骑户术师图灵杀伤御筑粮矿阶许证应该试";

    // Characters not in the table are kept as they are.
    public static string TCtoSC(string text)
    {
        char[] chars = text.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            int k = Traditional.IndexOf(chars[i]);
            if (k >= 0)
                chars[i] = Simplified[k];
        }
        return new string(chars);
    }
}
