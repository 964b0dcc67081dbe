/*
 * A ScriptableObject singleton holding spell and quest definitions. On first access, Instance
 * loads the resource named ItemsAsset, or creates an empty one if none exists. It then builds
 * lookups of active and passive spells keyed by spell type and gives each quest its array index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class ItemsAsset : ScriptableObject
{
    [SerializeField]
    private Spell[] activeSpells = new Spell[0];

    [SerializeField]
    private Spell[] passiveSpells = new Spell[0];

    [SerializeField]
    public Quest[] Quests = new Quest[0];

    /// <summary>
    /// Not serialized: the lookup is built at runtime by Initialize, which Instance runs before
    /// returning the asset.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<SpellType, Spell> activeSpellsDictionary;

    public Dictionary<SpellType, Spell> ActiveSpells { get { return activeSpellsDictionary; } }

    [System.NonSerialized]
    private Dictionary<SpellType, Spell> passiveSpellsDictionary;

    public Dictionary<SpellType, Spell> PassiveSpells { get { return passiveSpellsDictionary; } }

    private static ItemsAsset instance;

    private void Initialize()
    {
        passiveSpellsDictionary = new Dictionary<SpellType, Spell>();
        foreach (var spell in passiveSpells)
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each SpellType may
            // appear only once per list.
            passiveSpellsDictionary.Add(spell.SpellType, spell);
        }

        activeSpellsDictionary = new Dictionary<SpellType, Spell>();
        foreach (var spell in activeSpells)
        {
            activeSpellsDictionary.Add(spell.SpellType, spell);
        }

        for (int i = 0; i < Quests.Length; i++)
        {
            Quests[i].NumInArray = i;
        }
    }

    public static ItemsAsset Instance {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<ItemsAsset>("ItemsAsset");
                if (instance == null)
                {
                    instance = CreateInstance<ItemsAsset>();
                }
                instance.Initialize();
            }
            return instance;
        }
    }
}
