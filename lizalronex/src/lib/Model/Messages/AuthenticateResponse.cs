using li.zalronex.lib.model.Interfaces.Messaging;
using System;
using System.Reflection;

namespace li.zalronex.lib.Model.Messages
{
    [Obfuscation(Feature = "properties renaming")]
    public class AuthenticateResponse : BaseMessage
    {
        public AuthenticateResponse() : base(MessageType.AuthenticateResponse)
        {
        }

        public AuthenticateResponse(bool success, string message = null) : base(MessageType.AuthenticateResponse)
        {
            Success = success;
            Message = message;
        }

        public AuthenticateResponse(bool success, Guid userId, string message = null) : base(MessageType.AuthenticateResponse)
        {
            Success = success;
            Message = message;
            Id = userId.ToString();
        }

        public bool Success { get; set; }

        public string Message { get; set; }
        public string Id { get; set; }

        public uint InstanceIndex { get; set; }
    }
}
