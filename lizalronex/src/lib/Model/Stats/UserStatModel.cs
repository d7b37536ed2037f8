/*
 * Per-epoch share counts for one user plus a list of worker stats, keyed by a Guid created at
 * construction. The explicit interface property converts between the concrete list and IWorkerStat
 * lists by casting each item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using li.zalronex.lib.model.Interfaces;
using li.zalronex.common.model.Stats;

namespace li.zalronex.lib.model.Stats;

public class UserStatModel: IUserStatProvider
{
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    public Guid Id { get; set; } = Guid.NewGuid();
    public int Epoch { get; set; }
    public Guid? UserId { get; set; }
    public int ActiveConnections { get; set; }
    public int TotalShares { get; set; }
    public int PpsShares { get; set; }
    public int InvalidShares { get; set; }
    public int TotalSolutions { get; set; }
    public int XmrShares { get; set; }
    public int InvalidXmrShares { get; set; }
    public List<WorkerStatModel> Workers { get; set; } = new List<WorkerStatModel>();

    List<IWorkerStat> IUserStatProvider.Workers
    {
        get
        {
            // Builds a new list on each read, so adding to it through the interface leaves Workers
            // unchanged.
            return Workers.Select(s => (IWorkerStat)s).ToList();
        }
        set
        {
            // Every item must be a WorkerStatModel or the cast throws. The list is replaced, not
            // merged.
            Workers = value.Select(s => (WorkerStatModel)s).ToList();
        }
    }
}
