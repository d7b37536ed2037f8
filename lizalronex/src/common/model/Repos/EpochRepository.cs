using li.zalronex.common.model.Configuration;
using li.zalronex.common.model.Interfaces;
using Microsoft.Extensions.Options;
using MongoDB.Driver;

namespace li.zalronex.common.model.Repos;

public class EpochRepository : IEpochRepository
{
    private readonly IMongoCollection<EpochConfiguration> _epochs;
    public EpochRepository(
        IOptions<MongoDbSettings> dbSettings)
    {
        var mongoClient = new MongoClient(dbSettings.Value.ConnectionString);
        var mongoDatabase = mongoClient.GetDatabase(dbSettings.Value.Database);

        _epochs = mongoDatabase.GetCollection<EpochConfiguration>("EpochConfiguration");
    }

    public async Task<List<EpochConfiguration>> GetAsync() =>
        await _epochs.Find(_ => true).ToListAsync();

    public async Task<EpochConfiguration> GetAsync(int id) =>
        await _epochs.Find(x => x.Id == id).FirstOrDefaultAsync();

    public async Task CreateAsync(EpochConfiguration newBook) =>
        await _epochs.InsertOneAsync(newBook);

    public async Task UpdateAsync(int id, EpochConfiguration updatedBook, bool isUpsert = false) =>
        await _epochs.ReplaceOneAsync(x => x.Id == id, updatedBook, new ReplaceOptions { IsUpsert = isUpsert });

    public async Task RemoveAsync(int id) =>
        await _epochs.DeleteOneAsync(x => x.Id == id);
}
