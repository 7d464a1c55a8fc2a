using UnityEngine;

// represent a entry is the popup stack (the external message stack)
internal struct PopupStackEntry{
	public string name;
	public GUI3DPopup popup;

	public PopupStackEntry(string name, GUI3DPopup popup){
		this.name = name;
		this.popup = popup;
	}
}
