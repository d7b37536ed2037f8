/*
 * Message holding a mining job, either a V3 payload in Job or a V2 payload in JobNew, each set by
 * its own constructor. TaskIndex, TaskGroupKey and UniqueKey read whichever payload is present,
 * preferring Job when both are set, and fall back to zero values when neither is. JobCreated is
 * derived from TaskIndex, so it depends on the same payload choice.
 */
using li.zalronex.common.Helper;
using li.zalronex.common.model.Zalronex;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;
using System;

namespace li.zalronex.lib.model.Configuration
{
    public class CustomMiningTask : BaseMessage
    {
        /// <summary>
        /// time when the job arrived at the client
        /// </summary>
        public DateTime JobReceived { get; set; } = DateTime.UtcNow;

        public CustomMiningTask() : base(MessageType.CustomMiningTask)
        {

        }

        /// <summary>
        /// Sets only the V3 payload; JobNew stays null.
        /// </summary>
        public CustomMiningTask(CustomMiningTaskPayloadV3 job) : base(MessageType.CustomMiningTask)
        {
            Job = job;
        }

        /// <summary>
        /// Sets only the V2 payload; Job stays null.
        /// </summary>
        public CustomMiningTask(CustomMiningTaskPayloadV2 job) : base(MessageType.CustomMiningTask)
        {
            JobNew = job;
        }

        /// <summary>
        /// time when the job was created on the server
        /// </summary>
        public DateTime JobCreated { get { 
                return DateTimeHelper.UnixTimeStampToDateTime((long)this.TaskIndex);
            } }

        public CustomMiningTaskPayloadV3? Job { get; set; }
        public CustomMiningTaskPayloadV2? JobNew { get; set; }

        public ulong TaskIndex { 
            get
            {
                // Job takes precedence, so when both payloads are set JobNew is ignored here and
                // in the keys below.
                if (Job == null)
                {
                    if(JobNew == null)
                    {
                        // No payload gives 0, which JobCreated then converts as well.
                        return 0;
                    }
                    return JobNew.Value.taskIndex;
                }
                return Job.Value.taskIndex;
            } 
        }

        public string TaskGroupKey { 
            get
            {
                // The group key is "0" for no payload, the computor range for V2, and "V3" for
                // every V3 task.
                if(Job == null)
                {
                    if (JobNew == null)
                    {
                        return "0";
                    }
                    // For example, first computor index 0 and last 675 give "0_675".
                    return JobNew.Value.firstComputorIndex+ "_" + JobNew.Value.lastComputorIndex;
                }
                else
                {
                    return "V3";
                }
            } 
        }

        public string UniqueKey { 
            get
            {
                if(Job == null)
                {
                    if (JobNew == null)
                    {
                        // Every task without a payload gets the same key "0", so such tasks are
                        // not unique.
                        return "0";
                    }
                    // For example, first computor index 3 and task index 17 give "3_17".
                    return  JobNew.Value.firstComputorIndex  +"_" + this.TaskIndex;
                }
                else
                {
                    // Here this.TaskIndex equals Job.Value.taskIndex, so task index 42 yields
                    // "V3_4242" with no separator.
                    return "V3_" + Job.Value.taskIndex + this.TaskIndex;
                }
            } 
        }
    }
}
