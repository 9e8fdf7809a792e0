using System;

/// <summary>
/// Marks a method that networked RPCs may call by name (NormerelView.OnRPC, App.Serialization.RPC).
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class MunRPC : Attribute
{
}
