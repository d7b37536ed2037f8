#nullable enable
using System.Reflection;
using System.Collections.Generic;
using System.Text.Json;
using li.zalronex.lib.Helper;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Configuration;
using li.zalronex.lib.model.Interfaces;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Interfaces.Training;

namespace li.zalronex.lib.Model.Messages;

//new fields should be nullable, default property values to avoid incompatiblity between different versions of client updaters and tool

[Obfuscation(Feature = "properties renaming")]
public class WorkerRequest : BaseMessage
{
    public WorkerRequest(Dictionary<TrainerType,byte[]> types):base(MessageType.WorkerRequest)
    {
        TrainerTypes = types;
    }
    public WorkerRequest():base(MessageType.WorkerRequest)
    {
    }
    public Dictionary<TrainerType,byte[]> TrainerTypes {get;set;}
}
