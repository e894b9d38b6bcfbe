/*
 * Cycles through settingtxts whenever the brick is smashed or tapped, saving the index in
 * PlayerPrefs under the key Option and showing its text; past the last entry it wraps to 0.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Hardness : MonoBehaviour
{

	public TextMesh txt;
	public string Option;
	public String[]  settingtxts ;

	private int settingint;
			
	
	
	void  Awake()
	{
		settingint = PlayerPrefs.GetInt(Option,0);
		txt.text = settingtxts[settingint];
	}
	void   BrickSmash()
	{
		
		settingint++;
		if(settingint>(settingtxts.Length-1))
			settingint = 0;
		
		PlayerPrefs.SetInt(Option,settingint);
	
		txt.text = settingtxts[settingint];
	}

	void   BrickTap()
	{
		BrickSmash();
	}
	
}
