/// <summary>
/// Serializable preset for one input-table cell: the cell kind and its string value, which can also
/// be copied from another preset.
/// </summary>
[System.Serializable]
public class InputTablePresetValues 
{

	public enum Type
	{
		inputValue,
		toggleButton,
		passFailLabel,
		passFailStamp,
	};

	public Type type;
	public string value = "";
	

	public InputTablePresetValues(){}

	public InputTablePresetValues( Type type, string value ){
		this.type = type; this.value = value;
	}

	public InputTablePresetValues( InputTablePresetValues inputTablePresetValues ){
		// A null source is logged and leaves the defaults: type inputValue and an empty value.
		if( inputTablePresetValues == null ) { UnityEngine.Debug.LogError("null on load"); return; }
		this.type = inputTablePresetValues.type;
		this.value = inputTablePresetValues.value;
	}
	
}
