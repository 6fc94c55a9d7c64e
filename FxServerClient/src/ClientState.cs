namespace FxServerClient
{
    /// <summary>
    /// New is 0, so default(ClientState) reads as New; inserting members renumbers the later ones.
    /// </summary>
    public enum ClientState
    {
        /// <summary>
        /// 新規
        /// </summary>
        New,
        /// <summary>
        /// 正常状態
        /// </summary>
        Ready,
        /// <summary>
        /// 認証エラー
        /// </summary>
        InvalidCredential,
        /// <summary>
        /// 切断
        /// </summary>
        Close,
        /// <summary>
        /// アンエクスペクテッド
        /// </summary>
        Unexpected,
    }
}
