using UnityEngine;

public class QualityManager : MonoBehaviour {
	#region member variables
	
	private int mobileMaxQuality = 2;
	
	#endregion
	
	/// <summary>
	/// Devices with 512 MB or less are forced to the lowest level. Levels 0 and 1 also get 4
	/// physics solver iterations.
	/// </summary>
	void Awake() {
		if(SystemInfo.systemMemorySize <= 512) {
			QualitySettings.SetQualityLevel(0);
		}
		RenderSettings.fog = false;
		if(QualitySettings.GetQualityLevel() == 0 || QualitySettings.GetQualityLevel() == 1) {
			Physics.solverIterationCount = 4;
		}
		Debug.Log("Using quality level: "+QualitySettings.GetQualityLevel());
	}
	
	/// <summary>
	/// Returns a level from 0 to 5. A negative fillrate means none was reported, so one is
	/// estimated from shader level, then scaled by cores and video memory. For example, level 25
	/// gives 2000, 4 cores make it 4000, and 512 MB make it 8000.
	/// </summary>
	int SuggestedQualityLevel() {
        int graphicsLevel = SystemInfo.graphicsShaderLevel;
        int graphicsFillrate = SystemInfo.graphicsPixelFillrate;
        int graphicsMemory = SystemInfo.graphicsMemorySize;
        int processorCount = SystemInfo.processorCount;

        // Fillrate for Intel graphics is not reported; so we just assume
        // it's some modest value that matches old MacBookPro models;
        // and then take into account number of CPU cores and memory size.
        if (graphicsFillrate < 0) {
            if( graphicsLevel < 10 )
                graphicsFillrate = 1000; // Intel GMA and whatnot
            else if( graphicsLevel < 20 )
                graphicsFillrate = 1300; // SM2.0
            else if( graphicsLevel < 30 )
                graphicsFillrate = 2000; // SM3.0, VTF
            else
                graphicsFillrate = 3000; // SM3.0+, VTF
            // Assume more cores=faster GPU, faster memory=faster GPU
            if (processorCount >= 6)
                graphicsFillrate *= 3;
            else if (processorCount >= 3)
                graphicsFillrate *= 2;
            if (graphicsMemory >= 512)
                graphicsFillrate *= 2;
            else if (graphicsMemory <= 128)
                graphicsFillrate /= 2;
        }
        
        // For example, 1280x720 gives 921600 pixels, and (921600 + 120000) * 30 * 1e-6 = 31.25.
        int pixelCount = Screen.width * Screen.height;
        // Do not take MSAA into account: according to tests,
        // it doesn't reallyslow things down on modern GPUs.

        float pixelsPerFrame = (pixelCount + 120000.0f) * 30.0f * 0.000001F;
        // Plenty of assumptions in that formula, but it matches old Macbook Pro
        // perfomance well, and is *very* conservative (i.e. gives low values)
        // on recent GPUs
        float[] qualityLimits = new float[] { 5, 30, 80, 130, 200, 320 };
        
        int q = 0;
        // Each step needs more fillrate than the next limit times pixelsPerFrame. With 8000 and
        // 31.25, the limits 30, 80, 130 and 200 pass (up to 6250), but 320 needs 10000, so q stops
        // at 4.
        while( q < 5 && graphicsFillrate > pixelsPerFrame * qualityLimits[q+1] ) {
            q++;
        }

        return q;
    }
}
