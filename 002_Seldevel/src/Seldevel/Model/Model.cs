namespace Seldevel.Model
{
    public interface IComment { }

    public enum CommentAction { }
}
