/*
 * Message carrying an epoch and a map of string keys to int values, either empty or copied field
 * by field from a ComputorListDto.
 */
#nullable enable
using System.Collections.Generic;
using System.Reflection;
using li.zalronex.common.model.Configuration;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class ComputorListResponse: BaseMessage
{
    public ComputorListResponse():base(MessageType.ComputorListResponse)
    {
    }

    public ComputorListResponse(ComputorListDto dto):this()
    {
        Epoch = dto.Epoch;
        // The reference is assigned, not cloned, so the DTO and the message share one dictionary.
        ComputorList = dto.ComputorList;
    }

    public int Epoch { get; set; }
    public Dictionary<string,int>? ComputorList { get; set; }
}
