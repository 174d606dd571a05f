using UnityEngine;
public static class ColorHSV {
    public static Color m_StartColor;
    public static Color m_EndColor;
	static float startColorH;
	static float startColorS;
	static float startColorV;
	static float endColorH;
	static float endColorS;
	static float endColorV;
	 
    public static void StartHSV(){
		Color.RGBToHSV(m_StartColor, out startColorH,out startColorS, out startColorV); //Gets the starting color to convert
		Color.RGBToHSV(m_EndColor, out endColorH,out endColorS, out endColorV); //Gets the ending color to convert
	}
	 
	 
	 
	public static Color ChangeColorHSV(float t){
	    float lerpedHue = Mathf.Lerp(startColorH,endColorH,t); //Hue is equal to the lerp of the starting hue and ending hue over t time
		Color outColor =  Color.HSVToRGB(lerpedHue, startColorS, startColorV); //Rgb is converted from a hsv scale
		return outColor;
	}
}
