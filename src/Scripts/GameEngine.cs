/*
 * Wraps one TasEngine, set up with OkeyBelirle on construction, and deals tiles through repeated
 * RasgeleTas calls.
 */
using UnityEngine;

public class GameEngine  {
	TasEngine TasEng;
	public GameEngine(){
		TasEng = new TasEngine();
		TasEng.OkeyBelirle ();

	}

	/// <summary>
	/// Durum goes unchanged to each RasgeleTas call; a Durum of 1 makes 15 calls, and any other
	/// value makes 14.
	/// </summary>
	public void OyuncuTasDagit(int Durum){

		if(Durum == 1){
			TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);
			TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);
			TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);
			TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);
			TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);

		}else{
			TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);
			TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);
			TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);
			TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);
			TasEng.RasgeleTas(Durum);TasEng.RasgeleTas(Durum);
		}

	}

	/// <summary>
	/// Returns the same TasEngine instance this class deals through.
	/// </summary>
	public TasEngine getTasEng(){
		return TasEng;
	}
}
