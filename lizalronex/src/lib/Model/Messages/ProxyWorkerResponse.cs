/*
 * Message carrying a list of Worker entries. The given list is stored as is, and the parameterless
 * form leaves Workers null.
 */
using System.Reflection;
using System.Collections.Generic;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Configuration;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class ProxyWorkerResponse:BaseMessage
{
    public ProxyWorkerResponse():base(MessageType.ProxyWorkerResponse)
    {
    }

    public ProxyWorkerResponse(List<Worker> workers):this()
    {
        this.Workers = workers;
    }

    public List<Worker> Workers { get; set; }
}
