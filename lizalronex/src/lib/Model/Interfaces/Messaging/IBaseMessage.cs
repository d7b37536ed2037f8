namespace li.zalronex.lib.model.Interfaces.Messaging;


public interface IBaseMessage
{
    /// <summary>
    /// The type of the message send for deserialization.
    /// </summary>
    MessageType MessageType { get; set; }
}
