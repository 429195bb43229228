using UnityEngine;
using UnityEngine.UI;

public class DeactivateUGUI_Title : MonoBehaviour {

	[SerializeField] private Graphic newGameButtonG;
	[SerializeField] private Graphic continueButtonG;
	[SerializeField] private GameObject titleParticle;

	private bool end;
	private float secondCount;

	[SerializeField] private Button newGameButton;
	[SerializeField] private Button continueButton;
	
	void Start () {
		secondCount = 0;
		end = false;
		
		newGameButton.interactable = false;
		continueButton.interactable = false;
	}
	
	/// <summary>
	/// This is checked every frame until both graphics are fully opaque; then the buttons are
	/// enabled once and end stops further checks.
	/// </summary>
	void Update () {
		if(!end){
		
			secondCount += 1 * Time.deltaTime;

			if(newGameButtonG.color.a == 1){
				if(continueButtonG.color.a == 1){
					if(continueButtonG.color.a == 1){
						newGameButton.interactable = true;
						
						// Continue is enabled only when "Leave" is stored as 0. A missing key
						// reads as 1 and leaves it disabled.
						if(PlayerPrefs.GetInt("Leave", 1) == 0){
							continueButton.interactable = true;
						}

						end = true;
					}
				}
			}	
		}
	}
	
	public void Deactivate(){
		newGameButton.interactable = false;
		continueButton.interactable = false;
	}
}
