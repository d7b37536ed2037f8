using li.zalronex.common.Model.Messages;
using System.Reflection;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.common.Model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class AuthenticateResponse : BaseMessage
{
    public AuthenticateResponse() : base(MessageType.AuthenticateResponse)
    {

    }

    public AuthenticateResponse(bool success, string? message = null) : base(MessageType.AuthenticateResponse)
    {
        Success = success;
        Message = message;
    }

    public bool Success { get; set; }
    public string Message { get; set; }
}
