// Stand-in for the ad SDK's SDK_Manager: each call prints one line; it shows no ad and grants
// nothing.
using System;
using UnityEngine;

public class SDK_Manager : MonoBehaviour {
	public static SDK_Manager instance;
	void Awake() { instance = this; }
	static void Say(string call) => Console.WriteLine("ad SDK: " + call);
	public void ShowBanner() => Say("ShowBanner");
	public void CloseBanner() => Say("CloseBanner");
	public void ShowInsert() => Say("ShowInsert");
	public void ShowNative() => Say("ShowNative");
	public void ShowNativeHall() => Say("ShowNativeHall");
	public void OnPressBack() => Say("OnPressBack");
}
