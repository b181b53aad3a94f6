// Stand-in for the character customization asset that MTAvatar calls: CharacterGenerator keeps an
// avatar config ("gender|category|element|...") and makes a placeholder character from it;
// MaterialPack holds the materials of the local avatar parts.
using UnityEngine;

public class CharacterGenerator
{
    string config;

    CharacterGenerator(string config) { this.config = config; }

    public static bool ReadyToUse { get { return true; } }
    public static CharacterGenerator CreateWithConfig(string config) { return new CharacterGenerator(config); }
    public static CharacterGenerator CreateWithRandomConfig(string gender) { return new CharacterGenerator(gender.ToLower()); }

    public bool ConfigReady { get { return true; } }
    public float CurrentConfigProgress { get { return 1f; } }
    public string GetConfig() { return config; }

    Transform parent;
    public void assignParent(Transform parent) { this.parent = parent; }

    public GameObject Generate()
    {
        var character = new GameObject("Character");
        character.AddComponent<Animation>();
        character.AddComponent<SkinnedMeshRenderer>();
        if (parent != null) character.transform.parent = parent;
        return Generate(character);
    }

    public GameObject Generate(GameObject character)
    {
        character.name = "Character " + config;
        return character;
    }

    public void ChangeCharacter(bool next)
    {
        config = config.StartsWith("male") ? "female" : "male";
    }

    public void ChangeElement(string category, bool next) { }
}

public class MaterialPack : MonoBehaviour
{
    public Material[] materials;
}
