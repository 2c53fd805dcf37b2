namespace ApiMivivexPC.Data
{
    /// <summary>
    /// PermissionBean.authorStatus values (an int): OK is 3, AuthorStatus.Authorized, the value
    /// PermissionManager treats as granted.
    /// </summary>
    public static class PermissionAuthorStatus
    {
        public const int OK = 3;
    }
}
