/*
 * A singleton component holding a time counter and a text mesh, with no behaviour of its own.
 */
using UnityEngine;

public class ClockUI : SingletonScript<ClockUI> {
	
	int timeLeft;
	public TextMesh textMesh;

}
