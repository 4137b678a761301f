using System.Collections.Generic;
using QuabeRex.Utils;

/// <summary>
/// Addition config.
/// </summary>
public class AdditionConfig
{
	/// <summary>
	/// The type.
	/// </summary>
	public AdditionType type;
	public int hp;

	public int rowSpan = 1;
	public int colSpan = 1;

	/// <summary>
	/// Initializes a new instance of the <see cref="AdditionConfig"/> class.
	/// </summary>
	public AdditionConfig()
	{
		type = AdditionType.None;
		hp = 0;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AdditionConfig"/> class.
	/// </summary>
	/// <param name="json">Json.</param>
	public AdditionConfig(Dictionary<string, MTJSONObject> json)
	{
		// type is required, and indexing throws without it. A missing hp means 1 here, not the 0
		// of the parameterless constructor.
		type = (AdditionType)json ["type"].i;
		if (json.ContainsKey ("hp")) {
			hp = json ["hp"].i;
		} else {
			hp = 1;
		}

		if (json.ContainsKey ("rowSpan")) {
			rowSpan = json ["rowSpan"].i;
		}
		if (json.ContainsKey ("colSpan")) {
			colSpan = json ["colSpan"].i;
		}
	}

	/// <summary>
	/// Gets the json data.
	/// </summary>
	/// <returns>The json data.</returns>
	public MTJSONObject GetJsonData(){
		// rowSpan and colSpan are not written, so data that round-trips through here comes back
		// with spans of 1.
		MTJSONObject data = MTJSONObject.CreateDict ();
		data.Add ("type", (int)type);
		data.Add ("hp", hp);
		return data;
	}
}
