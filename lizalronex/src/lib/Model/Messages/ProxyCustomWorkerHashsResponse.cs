/*
 * Message carrying a compressed worker hash list as raw bytes. It is filled from an
 * ICustomWorkerHashs when built with one, and left null otherwise.
 */
using System.Reflection;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class ProxyCustomWorkerHashsResponse:BaseMessage
{
    public ProxyCustomWorkerHashsResponse():base(MessageType.ProxyCustomWorkerHashsResponse)
    {
    }

    public ProxyCustomWorkerHashsResponse(ICustomWorkerHashs workerHashs):this()
    {
        this.CompressedWorkerList = workerHashs.CompressedHashList;
    }
    
    public byte[] CompressedWorkerList { get; set; }
}
