namespace OpenEducation.IRC
{
    /// <summary>
    /// irc_message_coin.type: the kind of item taken ("0-金币，1-宝箱", 0 coin, 1 chest).
    /// </summary>
    public enum DataImgCoin
    {
        EAE_ABLE_IMG_COIN_REQ = 0,
    }
}
