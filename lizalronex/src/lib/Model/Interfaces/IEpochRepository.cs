/*
 * Asynchronous lookup of an epoch configuration by its integer id.
 */
using System.Threading.Tasks;
using li.zalronex.lib.model.Configuration;

namespace li.zalronex.lib.model.Interfaces;

public interface IEpochRepository
{
    Task<EpochConfiguration> GetAsync(int id);
}
