using li.zalronex.common.Model.Messages;
using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.common.Training;

public class TrainerRegisterRequest : BaseMessage, ITrainerRegisterRequest
{
    public TrainerRegisterRequest() : base(MessageType.RegisterRequest)
    {
    }

    public TrainerRegisterRequest(string deviceId) : base(MessageType.RegisterRequest)
    {
        DeviceId = deviceId;
    }

    public string DeviceId { get; set; }
    public string Alias { get; set; }
    public string Version { get; set; }
    public List<ITrainerRegisterRequest.Feature> Features { get; set; }
    public Dictionary<string, string> HwInfo { get; set; }
    public byte[] Nonce { get; set; }
}
