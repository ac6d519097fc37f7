/*
 * Plain classes for binding icon metadata JSON with Newtonsoft: FaMetaDataV5 fits the older layout
 * and FaMetaDataV6 the newer one, with the remaining classes as their nested objects. No logic
 * runs here; each property only receives a value by JSON name.
 */
using System.Collections.Generic;

/*
    Class structure for converting fa json object
    version: font awesome v5
*/
namespace Pelvevan.Blazor.Editor.Models;

public class FaMetaDataV5
{

    /// <summary>
    /// Members marked JsonIgnore are skipped both when reading and writing, so a V5 instance
    /// carries only Search, Label and Free.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public List<string> Changes { get; set; }
    [Newtonsoft.Json.JsonIgnore]
    public List<object> Ligatures { get; set; }
    public Search Search { get; set; }
    [Newtonsoft.Json.JsonIgnore]
    public List<string> Styles { get; set; }
    [Newtonsoft.Json.JsonIgnore]
    public string Unicode { get; set; }
    public string Label { get; set; }
    [Newtonsoft.Json.JsonIgnore]
    public bool Voted { get; set; }
    [Newtonsoft.Json.JsonIgnore]
    public Svg Svg { get; set; }
    public List<string> Free { get; set; }
}

public class Brands
{
    public long Last_modified { get; set; }
    public string Raw { get; set; }
    public List<string> ViewBox { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public string Path { get; set; }
}

public class Svg
{
    public Brands Brands { get; set; }
}

public class Search
{
    public List<string> Terms { get; set; }
}


/// <summary>
/// Version v6 of the font awesome json model.
/// font awesome v6
/// </summary>
public class FaMetaDataV6
{
    public List<string> Changes { get; set; }
    public List<string> Ligatures { get; set; }
    public Search Search { get; set; }
    public string Unicode { get; set; }
    public string Label { get; set; }
    public bool Voted { get; set; }
    public Svgs Svgs { get; set; }
    public FamilyStylesByLicense FamilyStylesByLicense { get; set; }
}

public class Solid
{
    public int LastModified { get; set; }
    public string Raw { get; set; }
    /// <summary>
    /// ViewBox is List&lt;int&gt; here but List&lt;string&gt; in Brands, so the two SVG shapes are
    /// not interchangeable.
    /// </summary>
    public List<int> ViewBox { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public string Path { get; set; }
}

public class Classic
{
    public Solid Solid { get; set; }
}

public class Svgs
{
    public Classic Classic { get; set; }
}

public class Style
{
    public string Family { get; set; }
    /// <summary>
    /// Named _Style because C# forbids a member with the same name as its enclosing type Style.
    /// </summary>
    public string _Style { get; set; }
}

public class FamilyStylesByLicense
{
    public List<Style> Free { get; set; }
    public List<Style> Pro { get; set; }
}
