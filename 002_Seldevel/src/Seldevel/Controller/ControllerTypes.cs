namespace Seldevel.Controller
{
    public interface ICommentChangeArgs { }

    public interface IHostHasAlertChangedArgs { }

    internal static class ErrorMessages
    {
        internal static string RequiresImportToStartException() => nameof(RequiresImportToStartException);
    }
}
