namespace li.zalronex.common.model;

public class MongoDbSettings
{
    public string ConnectionString { get; set; }
    public string Database { get; set; } = "any";
}
