namespace li.zalronex.lib.model.Interfaces.Messaging;

public enum MessageType
{
    /// <summary>
    /// The client sends this message, if it want to refresh its connection/session, e.g. reauthenticate.
    /// </summary>
    KeepAliveRequest = 0,

    /// <summary>
    /// The client sends this message to atuhenticate and for begin working.
    /// </summary>
    AuthenticateRequest = 1,

    /// <summary>
    /// The appropriate responding message to an IAuthenticateRequest.
    /// </summary>
    AuthenticateResponse = 2,

    /// <summary>
    /// deprecated
    /// </summary>
    RegisterRequest = 3,

    /// <summary>
    /// deprecated
    /// </summary>
    RegisterResponse = 4,

    /// <summary>
    /// The trainer client sends this message for reporting its state.
    /// </summary>
    ReportRequest = 5,

    /// <summary>
    /// The appropriate responding message to an IReportRequest.
    /// </summary>
    ReportResponse = 6,

    /// <summary>
    /// A random mining seed, which should be used for generating mining - public key(s).
    /// The cpu trainer may append this seed to its miningdata buyer key
    /// </summary>
    MiningRandomSeed = 7,

    /// <summary>
    /// A message with the current network tick and mining seed supplied
    /// </summary>
    CurrentTick = 8,

    /// <summary>
    /// The client request a new mining task if it has finished its work
    /// </summary>
    TaskRequest = 9,

    /// <summary>
    /// The new mining data/state for the client so that it can start searching for a solution
    /// </summary>
    TaskResponse = 10,

    /// <summary>
    /// The cpu trainer sends this message to report a found solution to the pool
    /// </summary>
    SolutionSubmitRequest = 11,

    /// <summary>
    /// Response message indicating a found solution was accepted by the pool
    /// </summary>
    SolutionSubmitResponse = 12,

    /// <summary>
    /// The cpu trainer reqeust the address information about the worker/miner
    /// The worker identity is used to identify him and calc pps
    /// </summary>
    WorkerRequest = 13,

    /// <summary>
    /// Response message contain informations about the worker and mining data
    /// </summary>
    WorkerResponse = 14,

    /// <summary>
    /// deprecated
    /// </summary>
    ProxyAuthenticateRequest = 15,

    /// <summary>
    /// Message contain informations about the current epoch,
    /// The proxy may push this message to all client to force all clients to restart with the new epoch
    /// </summary>
    ProxyEpochConfiguration = 16,

    /// <summary>
    /// Request seeds based on the current epoch with computoridtoseed conversion
    /// </summary>
    ProxyTargetSeedsRequest = 17,

    ProxyTargetSeedsResponse = 18,

    /// <summary>
    /// Message with current stats of the proxy
    /// </summary>
    ProxyStatsRequest = 19,

    ProxyStatsResponse = 20,

    /// <summary>
    /// Message with a proxy solution submit to the network
    /// </summary>
    ProxySolutionSubmit = 21,

    ProxySolutionError = 22,

    /// <summary>
    /// For proxy -> proxy requests and responses and between mh train clients for overwrite custom mining tasks
    /// </summary>
    ProxyCustomWorkerHashsRequest = 23,

    ProxyCustomWorkerHashsResponse = 24,

    ClientVersionCheckRequest = 25,

    ClientVersionCheckResponse = 26,

    CustomMiningTask = 27,

    /// <summary>
    /// XMR solution submission (for RandomX/Monero mining)
    /// Used by XMR training client to submit found solutions
    /// </summary>
    XmrSolution = 28,

    /// <summary>
    /// Request XMR mining target and current block info from coordinator
    /// Used by training client to get XMR target before mining
    /// </summary>
    ProxyXmrStatusRequest = 29,

    /// <summary>
    /// Response with XMR mining target and current block info
    /// Contains target hash, block height, seed, and solution payload structure info
    /// </summary>
    ProxyXmrStatusResponse = 30,

    /// <summary>
    /// Request worker authentication for local coordinator, which will verify the client ist in the db with its subuserId and deviceId,     /// </summary>
    ProxyWorkerRequest = 31,

    /// <summary>
    /// Response to ProxyWorkerRequest containing whether the worker is allowed to submit jobs on this coordinator instance
    /// </summary>
    ProxyWorkerResponse = 32,

    /// <summary>
    /// Configuration overwrite for training client to override its local configuration with the leader's configuration
    /// </summary>
    ClientConfigOverwrite = 33,

    /// <summary>
    /// there was a mining seed change/refresh - cpu worker shpould overwrite their seed partially and continue with their mining loop
    /// </summary>
    MiningSeedFlushHint = 34,

    /// <summary>
    /// The current tick/Epoch info is send with this message, current in testing for usage on some cpu trainer
    /// </summary>
    MiningCurrentTick = 35,

    /// <summary>
    /// Deprecated for version 2.0
    /// </summary>
    Bpp9000TaskChangedNotification = 36,

    /// <summary>
    /// Deprecated for version 2.0
    /// </summary>
    ProxyWorkerPushNotification = 37,

    /// <summary>
    /// Deprecated for version 2.0
    /// </summary>
    TargetSeedsChangedNotification = 38,

    AntColonyParentRequest = 39,

    // response of a `AntColonyParentRequest` message
    AntColonyParentResponse = 40,

    // update to miner on a new mining info
    AntColonyMiningInfoUpdate = 41,

    //  update to miner on a new config
    AntColonyMinerConfigUpdate = 42,

    // notification by a child to miner that it has a new parent
    AntColonyParentAssignment = 43,

    SolutionSubmitRejected = 44,

    /// <summary>
    /// ping by miner for mining info
    /// </summary>
    AntColonyMiningInfoRequest = 45,

    AntColonyAwaitParentUpdate = 46,

    // Tree-Bundle-Submit Messages (TBS-Protocol v1.0)
    /// <summary>
    /// A miner submits a bundle of N micro-shares for PoT inclusion
    /// </summary>
    TreeSubmitRequest = 47,

    /// <summary>
    /// Response to a TreeSubmitRequest containing inclusion proof and FreshAnchor
    /// </summary>
    TreeSubmitResponse = 48,

    /// <summary>
    /// Request status of a previously submitted bundle
    /// </summary>
    TreeStatusRequest = 49,

    /// <summary>
    /// Response containing bundle status (TREE_PENDING, TREE_VALIDATED, TREE_REJECTED)
    /// </summary>
    TreeStatusResponse = 50,

    /// <summary>
    /// Batch request: fetch balance for multiple addresses in a single round trip
    /// </summary>
    AddressInfoRequest = 51,

    /// <summary>
    /// Response to AddressInfoRequest containing balance data for all requested addresses
    /// </summary>
    AddressInfoResponse = 52,

    /// <summary>
    /// Request the current PoT FreshAnchor (last BLAKE(MerkleRoot) for miner bundles)
    /// </summary>
    FreshAnchorRequest = 53,

    /// <summary>
    /// Response containing the current PoT FreshAnchor and its commit epoch
    /// </summary>
    FreshAnchorResponse = 54,

    /// <summary>
    /// The node reports its latest tick/epoch data
    /// </summary>
    Tick = 100,

    /// <summary>
    /// The node reports peer informations and system informations
    /// </summary>
    SystemInfo = 101,

    /// <summary>
    /// The node sends a random mining seed for the current tick
    /// </summary>
    RandomMiningSeed = 200,

    ComputorListRequest = 230,
    ComputorListResponse = 231,

    /// <summary>
    /// A transfer of qus from one account to another or multiple addresses with burning possible
    /// </summary>
    QuTransfer = 300,

    /// <summary>
    /// A log for issuing a new asset.
    /// </summary>
    AssetIssuance = 301,

    /// <summary>
    /// A log for transferring ownership of shares of an asset.
    /// </summary>
    AssetOwnershipChange = 302,

    /// <summary>
    /// A log for changing the possessor/holder of shares of an asset.
    /// </summary>
    AssetPossessionChange = 303,

    ContractError = 304,
    ContractWarning = 305,
    ContractInfo = 306,
    ContractDebug = 307,
    Burning = 308,

    /// <summary>
    /// A request from the stratum xmr miner for an available job
    /// </summary>
    StratumLogin = 500,

    /// <summary>
    /// A new job for the stratum xmr miner
    /// </summary>
    StratumJob = 501,

    /// <summary>
    /// A submit resonse from the stratum xmr miner
    /// </summary>
    StratumSubmit = 502,

    TextMessage = 998,

    None = 999
}
