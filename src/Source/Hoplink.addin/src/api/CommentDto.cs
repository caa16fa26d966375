namespace Hoplink.Api;

/// <summary>Замечание к элементу модели, как его отдаёт сервер Hoplink.</summary>
public sealed class CommentDto
{
    public int Id { get; set; }
    public string ElementUid { get; set; } = "";
    public string? Author { get; set; }
    public string? AuthorAvatarUrl { get; set; }
    public string Category { get; set; } = "";
    public string Status { get; set; } = "";
    public string Body { get; set; } = "";
    public string CreatedAt { get; set; } = "";
}
