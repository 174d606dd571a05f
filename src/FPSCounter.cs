/*
 * Measures frames per second with a GameBasic TimedAction whose callback divides the frames
 * rendered since its last run by the real time elapsed; Update only forwards to that timer.
 */
using UnityEngine;
using GameBasic;
public class FPSCounter
{
	public const float DEFAULT_REFRESH_TIME = 0.25f;
	private TimedAction updater;
	public int fps;

	public FPSCounter()
	{
		fps = 0;

		int frameRendered = 0;
		float time = Time.realtimeSinceStartup;

		updater = new TimedAction(() =>
		{
			float delay = Time.realtimeSinceStartup - time;
			// Falls back to the interval when no real time has passed, so the division never uses
			// zero; for example, 15 frames over 0.25 s gives 60.
			delay = delay > 0 ? delay : updater.interval;
		    fps = (int)((Time.renderedFrameCount - frameRendered) / delay);
		    time = Time.realtimeSinceStartup;
		    frameRendered = Time.renderedFrameCount;
		}, 0f, DEFAULT_REFRESH_TIME, null, null);
		updater.Start();
        Debug.LogError(fps);
    }

	public float UpdateInterval
	{
		get { return updater.interval; }
		set { updater.interval = value; }
	}

	public void Update()
	{
		updater.Update();
	}
}
