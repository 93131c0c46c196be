/// <summary>
/// Reports a request's outcome as RequestID, success flag and message.
/// </summary>
public class UnifyResponse
{
    public string RequestID { get; set; }
    public bool Status { get; set; }
    public string Message { get; set; }
}
