// Stands in for the core of the RalreTro backend SDK (outside SDK, not shipped with the game):
// the base classes of every request and result model (see src/SDK/RalreTro/ClientModels).
using System;

namespace RalreTro.SharedModels
{
    /// <summary>Base of every request model; sent as JSON (its public fields) to the game server.</summary>
    [Serializable]
    public class BackEndRequestCommon
    {
    }

    /// <summary>Base of every result model; filled from the JSON the game server answers.</summary>
    [Serializable]
    public class BackEndResultCommon
    {
    }
}
