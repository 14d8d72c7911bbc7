// Working replacement for the GuidComponent asset: gives its GameObject a stable System.Guid, kept as text in a serialized field (created once when empty; a test may set it).
using System;
using UnityEngine;

public class GuidComponent : MonoBehaviour
{
    public string serializedGuid;

    void Awake()
    {
        GetGuid();
    }

    public Guid GetGuid()
    {
        if (string.IsNullOrEmpty(serializedGuid) || !Guid.TryParse(serializedGuid, out Guid guid))
        {
            guid = Guid.NewGuid();
            serializedGuid = guid.ToString();
        }
        return guid;
    }
}
