/*
 * Holds one attribute definition read from a JSON hashtable: name, description and icon strings,
 * plus an integer range and a default. The setters are protected, so values change only through
 * InitFromJson or a subclass.
 */
using UnityEngine;
using System.Collections;

public class AttributeEntry : MasterListEntry {

    public string Name { get; protected set; }
    public string Description { get; protected set; }
    public string Icon { get; protected set; }
    public int MinValue { get; protected set; }
    public int MaxValue { get; protected set; }
    public int DefaultValue { get; protected set; }

    public override void InitFromJson(System.Collections.Hashtable ht)
    {
        base.InitFromJson(ht);

        this.Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
        this.Description = MiniJSONUtils.GetString(ht, "Description", string.Empty);
        this.Icon = MiniJSONUtils.GetString(ht, "Icon", string.Empty);
        // Nothing here checks that MinValue <= DefaultValue <= MaxValue, and all three are passed
        // 0 as their default argument.
        this.MinValue = MiniJSONUtils.GetInt32(ht, "MinValue", 0);
        this.MaxValue = MiniJSONUtils.GetInt32(ht, "MaxValue", 0);
        this.DefaultValue = MiniJSONUtils.GetInt32(ht, "DefaultValue", 0);
    }
}
