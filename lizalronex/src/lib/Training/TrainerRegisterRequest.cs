using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Interfaces.Training;
using System;
using System.Collections.Generic;

namespace li.zalronex.lib.Training
{
    public class TrainerRegisterRequest
        : BaseMessage, ITrainerRegisterRequest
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
        public Dictionary<string,string>? HwInfo { get; set; }  
        public byte[] Nonce { get; set; }
    }
}
