/*
 * Message wrapping an XmrComputorStatus. Both constructors tag it ProxyXmrStatusResponse, and only
 * the one taking a status sets XmrStatus.
 */
using System.Reflection;
using li.zalronex.common.model.Xmr;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class ProxyXmrStatusResponse : BaseMessage
{
    public ProxyXmrStatusResponse() : base(MessageType.ProxyXmrStatusResponse)
    {
    }

    public ProxyXmrStatusResponse(XmrComputorStatus status) : base(MessageType.ProxyXmrStatusResponse)
    {
        this.XmrStatus = status;
    }

    public XmrComputorStatus XmrStatus { get; set; }
}
