/*
 * Profile name entry window. Each edit filters the field to a fixed set of allowed characters and
 * stores the result. PressOk passes that stored name to Profiles, and only if Profiles accepts it
 * does it update the shown player name and close the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class EnterName : MonoBehaviour {


	List<char> CorrectChar;
	MenuType type = MenuType.EnterName;
	public InputField mainInputField;


	private string newName = string.Empty;

	public void UpdateName() {
		InitCorrectChar();
		newName = CorrectName( mainInputField.text );
		mainInputField.text = newName;
	}
	
	/// <summary>
	/// Only characters found in CorrectChar are kept, so "Bob 7!" becomes "Bob7"; the result is
	/// then trimmed.
	/// </summary>
	private string CorrectName(string tempName){
		string newName1 = string.Empty;
		for( int i=0;i<tempName.Length;i++ ){
			if(CorrectChar.Contains(tempName[i])){
				newName1+=tempName[i];
			}
		}
		return newName1.Trim();
	}

	private void InitCorrectChar() {
		// The set is built once on first use and reused by later edits.
		if( CorrectChar == null ) {
			CorrectChar = new List<char>();
			string s = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyzÀÁÂÃÄĀÅĂĄÆĆČÇĎĐÈÉÊĚĖËĒĘĞĢÌÍÎİÏĪĮĲĶĹŁĽĻŃŇÑŅÒÓÔÕÖŌŐØŒŔŘŖŚŠŞŤŢÙÚÛÜŪŮŰŲÝŸŹŽŻÞàáâãäāåăąæćčçðďđèéêěėëēęğģìíîıïīįĳķĺłľļńňñņòóôõöōőøœŕřŗśšşßťţùúûüūůűųýÿźžżþАБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯҐЄІЇабвгдеёжзийклмнопрстуфхцчшщъыьэюяґєії";
			for( int i=0;i<s.Length;i++ ){
				CorrectChar.Add(s[i]);
			}
		}
	}
	void OnEnable() {
		// Focus is requested at the end of the frame, and the field text is cleared every time the
		// window opens.
		StartCoroutine(ActivateInput());
		mainInputField.text = string.Empty;
	}
	
	IEnumerator ActivateInput(){
		yield return new WaitForEndOfFrame();
		mainInputField.ActivateInputField();
		mainInputField.Select();
	}
	
	private void Hide() {
		if( MainMenu.Instance.isActiveWindow( type ) ) {
			this.newName = string.Empty;
			MainMenu.Instance.Show( MenuType.EnterName, false );
		}
	}

	public void PressOk() {
		if( MainMenu.Instance.isActiveWindow( type ) ) {
			if( Profiles.Instance.AddProfileifCorrect( newName ) ) {
				Main.Instance.UpdatePlayerName( newName );
				Hide();
			}
		}
	}
	
	public void PressCancel() {
		if( MainMenu.Instance.isActiveWindow( type ) ) {
			Hide();
		}
	}
	
}
