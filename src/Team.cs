using UnityEngine;

/// <summary>
/// The team the server puts a visitor in at registration.
/// </summary>
[System.Serializable]
public class Team
{
    [SerializeField]
    public int Id { get; set; }

    [SerializeField]
    public string Name { get; set; }
}
