// Stand-in for the character customization asset that MTAvatar calls: CharacterGenerator keeps an
// avatar config ("character|category|element|..."), steps it through the characters of its catalog and
// the elements of each category, and makes a placeholder character from it: an object named after the
// character with one part a category, each with a material named after its element (the assets are
// blank placeholders, so there is nothing to download). MaterialPack holds the materials of the local
// avatar parts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterGenerator
{
    // The catalog: the elements of the art the game names, "character_category[-variant][_colour]".
    static readonly string[] elements = (
        "female_eyes_brown female_eyes_green female_face-1 female_face-2 female_hair-1_brown female_hair-1_red female_hair-2_cyan "
        + "female_pants-1_dark female_pants-1_green female_pants-2_black female_pants-2_orange female_shoes-1_blue female_shoes-1_yellow "
        + "female_shoes-2_blue female_shoes-2_yellow female_top-1_blue female_top-1_pink female_top-2_green female_top-2_orange "
        + "male_eyes_blue male_eyes_brown male_eyes_green male_face-1 male_face-2 male_hair-1_blond male_hair-1_orange male_hair-2_blond "
        + "male_pants-1_blue male_pants-1_green male_pants-2_blue male_pants-2_purple male_shoes-1_black male_shoes-2_red "
        + "male_top-1_blue male_top-1_pink male_top-2_gray male_top-2_orange").Split(' ');
    static string CharacterOf(string element) { return element.Split('_')[0]; }
    static string CategoryOf(string element) { return element.Split('_')[1].Split('-')[0]; }
    static List<string> Elements(string character, string category)
    {
        return elements.Where(e => CharacterOf(e) == character && (category == null || CategoryOf(e) == category)).ToList();
    }

    string character;
    readonly SortedDictionary<string, string> chosen = new SortedDictionary<string, string>(System.StringComparer.Ordinal);
    Transform parent;

    CharacterGenerator(string character) { this.character = character.ToLower(); }

    public static bool ReadyToUse { get { return true; } }

    public static CharacterGenerator CreateWithConfig(string config)
    {
        string[] v = config.Split('|');
        var generator = new CharacterGenerator(v[0]);
        for (int i = 1; i + 1 < v.Length; i += 2) generator.chosen[v[i]] = v[i + 1];
        return generator;
    }

    public static CharacterGenerator CreateWithRandomConfig(string character)
    {
        var generator = new CharacterGenerator(character);
        generator.Randomize();
        return generator;
    }

    void Randomize()
    {
        chosen.Clear();
        foreach (string category in Elements(character, null).Select(CategoryOf).Distinct())
        {
            List<string> list = Elements(character, category);
            chosen[category] = list[Random.Range(0, list.Count)];
        }
    }

    public bool ConfigReady { get { return true; } }
    public float CurrentConfigProgress { get { return 1f; } }
    public string GetConfig() { return character + string.Concat(chosen.Select(c => "|" + c.Key + "|" + c.Value)); }
    public void assignParent(Transform parent) { this.parent = parent; }

    public GameObject Generate()
    {
        var go = new GameObject();
        go.AddComponent<Animation>();
        go.AddComponent<SkinnedMeshRenderer>();
        if (parent != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
        }
        return Generate(go);
    }

    /// <summary>Regenerates the character in place: its name, and a part a category with its element's material.</summary>
    public GameObject Generate(GameObject go)
    {
        go.name = character;
        foreach (KeyValuePair<string, string> c in chosen)
        {
            Transform part = go.transform.Find(c.Key);
            if (part == null)
            {
                part = new GameObject(c.Key).transform;
                part.gameObject.AddComponent<SkinnedMeshRenderer>();
                part.parent = go.transform;
                part.localPosition = Vector3.zero;
            }
            part.renderer.material = new Material((Material)null) { name = c.Value };
        }
        return go;
    }

    /// <summary>The next (or previous) character of the catalog, with a random config.</summary>
    public void ChangeCharacter(bool next)
    {
        List<string> characters = elements.Select(CharacterOf).Distinct().ToList();
        int i = characters.IndexOf(character) + (next ? 1 : -1);
        character = characters[(i + characters.Count) % characters.Count];
        Randomize();
    }

    /// <summary>The next (or previous) element of the category for this character.</summary>
    public void ChangeElement(string category, bool next)
    {
        List<string> list = Elements(character, category);
        if (list.Count == 0) return;
        string current;
        chosen.TryGetValue(category, out current);
        int i = list.IndexOf(current) + (next ? 1 : -1);
        chosen[category] = list[(i + list.Count) % list.Count];
    }
}

public class MaterialPack : MonoBehaviour
{
    public Material[] materials;
}
