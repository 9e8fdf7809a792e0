using System;

namespace PelnoTia.Definitions
{
/// <summary>
/// Lite operation code values for caching settings.
/// </summary>
public enum EventCaching : byte
{
    /// <summary>(0) Default value for operations: Do not cache. Not sent to clients that join later. The event is only sent to clients currently in the room.</summary>
    DoNotCache = 0,
    /// <summary>(1) Deprecated! Merges this event with existing events according to the rules for keys existing in both events.\n IMPORTANT! Value may be removed in future versions.</summary>
    [Obsolete] MergeCache = 1,
    /// <summary>(2) Deprecated! Replaces existing events that are cached. Stores this event in the cache: Will replace all existing events with the newly provided event. Useful e.g. for a "currently shooting" event when it replaces all previous events.\n IMPORTANT! Value may be removed in future versions.</summary>
    [Obsolete] ReplaceCache = 2,
    /// <summary>(3) Deprecated! Removes all existing events of the target actor. Must have \ref EvKey::ActorNr set.</summary>
    [Obsolete] RemoveCache = 3,
    /// <summary>(4) Adds an event to the room's cache.</summary>
    AddToRoomCache = 4,
    /// <summary>(5) Adds this event to the cache of actor with ActorNumber = \ref EvKey::ActorNr. Must have \ref EvKey::ActorNr set.</summary>
    AddToRoomCacheGlobal = 5,
    /// <summary>(6) Remove event from cache if both operation request's and original event's parameters match.</summary>
    RemoveFromRoomCache = 6,
    /// <summary>(7) Remove all events in this room which targeted the player with ActorNumber = \ref EvKey::ActorNr.</summary>
    RemoveFromRoomCacheForActorsLeft = 7,
    ///<summary>(10) Adds an event with given index to the room's cache.
    ///              Note: Not available with Master Server!</summary>
    SliceIncreaseIndex = 10,
    /// <summary>(11) Sets given index to the current value (not available with Master Server).
    ///               Note: Not available with Master Server!</summary>
    SliceSetIndex = 11,
    /// <summary>(12) Empties this and all previous slices.
    ///               Note: Not available with Master Server!</summary>
    SlicePurgeIndex = 12,
    /// <summary>(13) Removes all events in all slices with index lower than \ref ParameterCode::Index.
    ///               Note: Not available with Master Server!</summary>
    SlicePurgeUpToIndex = 13,
}
}
