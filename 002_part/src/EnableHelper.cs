/*
 * Turns player input on or off to match an object tagged EnableHelper: while it exists and is
 * active, the controller, weapon manager, selected weapon and both mouse-look scripts are enabled,
 * otherwise they are disabled.
 */
using UnityEngine;

public class EnableHelper : MonoBehaviour {
	
	public FPScontroller fpsController;
	public WeaponManager weaponManager;
	public FPSMouseLook mouseLook1;
	public FPSMouseLook mouseLook2;
	GameObject enablerReferenceObject;

	void Start(){
		enablerReferenceObject = GameObject.FindWithTag("EnableHelper");
	}
	void FixedUpdate () {
		if(enablerReferenceObject&&enablerReferenceObject.activeSelf){
			if(fpsController.canControl==false){
				fpsController.canControl=true;
			}
			if((weaponManager.enabled==false)&&weaponManager.SelectedWeapon&&(weaponManager.SelectedWeapon.enabled==false)){
				weaponManager.enabled=true;
				weaponManager.SelectedWeapon.enabled=true;
			}
			
			// Mouse looks switch only when both are in the same state, so they change as a pair.
			if((mouseLook1.enabled==false)&&(mouseLook2.enabled==false)){
				mouseLook1.enabled=true;
				mouseLook2.enabled=true;
			}				}
		
		
		if((!enablerReferenceObject)|| (!enablerReferenceObject.activeSelf)){
			if(fpsController.canControl==true){
				fpsController.canControl=false;
			}
			if((weaponManager.enabled==true)&&weaponManager.SelectedWeapon&&(weaponManager.SelectedWeapon.enabled==true)){
				weaponManager.SelectedWeapon.enabled=false;
				weaponManager.enabled=false;
			}
			
			if(mouseLook1.enabled&&mouseLook2.enabled){
				mouseLook1.enabled=false;
				mouseLook2.enabled=false;
			}			
		}
		// If the tagged object was missing, it is searched for again each step until found.
		if(!enablerReferenceObject&& GameObject.FindWithTag("EnableHelper")!=null){
			enablerReferenceObject = GameObject.FindWithTag("EnableHelper");
		}
	}
}
