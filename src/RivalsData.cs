/*
 * Asset listing rival opponents, each with a display name and a small and a large avatar sprite,
 * created from the Data/RivalsData menu.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/RivalsData", fileName = "RivalsData")]
public class RivalsData : ScriptableObject
{
    /// <summary>
    /// Edited in the inspector. The serialized private fields back the public properties of each
    /// entry.
    /// </summary>
    public RivalProp[] rivals;
}
[Serializable]
public class RivalProp
{
    [SerializeField] private string _rivalName;
    [SerializeField] private Sprite _rivalSmallAvatar;
    [SerializeField] private Sprite _rivalBigAvatar;

    public string RivalName
    {
        get { return _rivalName; }
        set { _rivalName = value; }
    }

    public Sprite RivalSmallAvatar
    {
        get { return _rivalSmallAvatar; }
        set { _rivalSmallAvatar = value; }
    }

    public Sprite RivalBigAvatar
    {
        get { return _rivalBigAvatar; }
        set { _rivalBigAvatar = value; }
    }
}
