/*
 * Runs a branching conversation window in which each dialog entry supplies buttons, a text index,
 * an optional function number and an optional money amount. LoadDialog destroys the previous
 * buttons, creates one button per entry button and fills in the text from the language table.
 * Update polls the pressed flags and picks the next entry from the button's own dialog number or
 * from DialogFunction's result. DialogFunction reads and writes the talk state on
 * script_windows.script_man_talk and may add fame or move money. Activate opens the window at
 * entry 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class win_dialog : MonoBehaviour {
	[SerializeField] gui_button2 button_back;
	[SerializeField] Transform button_ob;
	[SerializeField] gui_box gui_text;
	[SerializeField] gui_label lab_money;
	/// <summary>
	/// Entries are addressed by the numbers stored in buttons and functions; entry 0 is the root
	/// that Back returns to.
	/// </summary>
	[SerializeField] ClassDialog[] dialog;
	[SerializeField] int index;
	[SerializeField] float button_step;
	[SerializeField] Vector2 button_pos;
	[SerializeField] Vector2 button_scale;
	[SerializeField] windows script_windows;
	[SerializeField] sc_language language;
	[SerializeField] sc_info script_info;
	[SerializeField] sc_game script_game;
	List<gui_button2> button = new List<gui_button2>();
	void Start(){
		
	}
	
	void Update(){
		// The label is set every frame, so a language change shows at once.
		button_back.text = language.menu_button.language[language.language].text[2];
		if(button_back.down_pressed){
			button_back.down_pressed = false;
			// Back closes the window from the root or from an entry flagged back; from any other
			// entry it returns to the root.
			if(index == 0 || dialog[index].back){
				script_windows.ActivateWindow(false, 0, 0, false, true);
			}else{
				LoadDialog(0);
			}
		}
		// Button cnt matches dialog[index].button[cnt] because LoadDialog adds the buttons in that
		// same order.
		for(int cnt=0; cnt < button.Count; cnt++){
			if(button[cnt].down_pressed){
				button[cnt].down_pressed = false;
				int dialog_gen = 0;
				int dialog_func = 0;
				if(dialog[index].button[cnt].dialog > 0){
					dialog_gen = dialog[index].button[cnt].dialog;
				}
				if(dialog[index].button[cnt].function > 0){
					// A positive function result overrides the button's dialog number, and 0 keeps
					// it; for example, a button with dialog 3 and function 2 that returns 4 loads
					// entry 4.
					dialog_func = DialogFunction(dialog[index].button[cnt].function);
					if(dialog_func > 0){
						dialog_gen = dialog_func;
					}
				}
				if(dialog_gen > 0){
					LoadDialog(dialog_gen);
				}
			}
		}
	}
	
	void LoadDialog(int _index){
		ResetDialog();
		index = _index;
		Transform tempo;
		gui_button2 tempo_button;
		for(int cnt=0; cnt < dialog[index].button.Length; cnt++){
			tempo = Instantiate(button_ob);
			tempo_button = tempo.GetComponent<gui_button2>();			
			tempo.parent = transform;
			// The buttons are stacked from button_pos; for example, y 0.5 and step -0.2 put the
			// third button (cnt 2) at 0.1.
			tempo.localPosition = new Vector3(button_pos.x, button_pos.y+button_step*cnt, 0);
			tempo.localScale = new Vector3(button_scale.x, button_scale.y, 1);
			tempo_button.text = language.gwn_dialog.language[language.language].text[dialog[index].button[cnt].name];
			button.Add(tempo_button);
		}
		// Text index 0 means the entry has no text.
		if(dialog[index].text == 0){
			gui_text.text = "";
		}else{
			gui_text.text = language.gwn_dialog.language[language.language].text[dialog[index].text];
		}
		// An entry's own function runs each time the entry is shown, and its return value is
		// dropped here.
		if(dialog[index].function > 0){
			DialogFunction(dialog[index].function);
		}
		// The money label is hidden unless the entry carries a positive amount.
		if(dialog[index].money > 0){
			lab_money.enabled = true;
			lab_money.text = dialog[index].money.ToString();
		}else{
			lab_money.enabled = false;
		}
	}
	
	void ResetDialog(){
		for(int cnt=0; cnt < button.Count; cnt++){
			Destroy(button[cnt].gameObject);
		}
		button.Clear();
		gui_text.text = "";
	}
	
	public void Activate(){
		LoadDialog(0);
	}
	
	int DialogFunction(int _function){
		int dialog_gen = 0;
		if(_function == 1){ //ask talk and talk can disable;
			if(script_windows.script_man_talk.dialog_want_talk == 0){
				// This loads entry 1 directly instead of returning a number.
				LoadDialog(1);
			}
		}else if(_function == 2){ //ask or give fame
			if(script_windows.script_man_talk.dialog_fame){
				dialog_gen = 4; //had fame;
			}else if(script_windows.script_man_talk.dialog_want_fame == 0){
				dialog_gen = 3; //cant fame;
			}else{
				script_game.AddFame(3);
				script_windows.script_man_talk.dialog_fame = true;
				dialog_gen = 2; //can fame;
			}
		}else if(_function == 3){ //dialog talk disable can getfame
			if(script_windows.script_man_talk.dialog_want_talk == 0){
				script_game.AddFame(3);
			}
		}else if(_function == 4){ //recruit | ask and recruit
			if(script_windows.script_man_talk.dialog_type_man == 0){
				dialog_gen = 10;			
			}else if(script_windows.script_man_talk.dialog_want_recruit == 0){ //cant
				dialog_gen = 3; 
			}else if(script_windows.script_man_talk.dialog_want_recruit == 1){
				dialog_gen = 6;				
				// The debt is written into entry 6, so its money label shows that amount once it
				// loads.
				dialog[dialog_gen].money = script_windows.script_man_talk.dialog_dept;			
			}else if(script_windows.script_man_talk.dialog_want_recruit == 10){ //recruit already
				dialog_gen = 7;
			}else if(script_info.money >= script_windows.script_man_talk.script_man.unit.price_index*script_windows.script_man_talk.script_man.level*5){
				if(script_game.AddSolder(script_windows.script_man_talk.script_man.clan, script_windows.script_man_talk.script_man.type)){
					script_windows.script_man_talk.dialog_want_recruit = 10;
					script_info.AddMoney(-script_windows.script_man_talk.script_man.unit.price_index*script_windows.script_man_talk.script_man.level*5);
					dialog_gen = 5;
				}else{
					// When AddSolder fails, entry 9 loads and no money is taken.
					dialog_gen = 9;
				}
			}else{ //not enough money
				dialog_gen = 8;
			}
		}else if(_function == 5){
			// The same price as function 4, plus dialog_dept.
			if(script_info.money >= script_windows.script_man_talk.script_man.unit.price_index*script_windows.script_man_talk.script_man.level*5+script_windows.script_man_talk.dialog_dept){
				if(script_game.AddSolder(script_windows.script_man_talk.script_man.clan, script_windows.script_man_talk.script_man.type)){
					script_windows.script_man_talk.dialog_want_recruit = 10;
					script_info.AddMoney(-(script_windows.script_man_talk.script_man.unit.price_index*script_windows.script_man_talk.script_man.level*5+script_windows.script_man_talk.dialog_dept));
					dialog_gen = 5;
				}else{
					dialog_gen = 9;
				}
			}else{ //not enough money
				dialog_gen = 8;
			}
		}
		return dialog_gen;
	}
	
}
