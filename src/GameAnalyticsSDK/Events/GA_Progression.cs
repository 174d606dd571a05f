/*
 * Gives the game one static entry point for GameAnalytics progression events. Each NewEvent
 * overload fills in null for the progression levels it lacks and for a missing score, as an empty
 * int?. All overloads then go through CreateEvent, which calls the wrapper's score or no-score
 * method depending on whether a score was given.
 */
using System.Collections.Generic;
using GameAnalyticsSDK;

namespace GameAnalyticsSDK.Events
{
    /**
     * Use ProgressionEvents to anchor specific player progression points that is especially relevant to your game.
     * Create ProgressionEvents for events like “Level 1 start”, “Level 1 complete”.

     * ProgressionEvents need Progression01, Progression02 which specifies the progression point. Score is optional and could be used to represent difficulty or number of tries etc.

     * Progression Status has the 2 states “Start” and “Complete”. “Fail” state exists but it is views as an aborting of progression.
     */
  
	public static class GA_Progression
	{
		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		/// <param name="fields">Fields.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, IDictionary<string, object> fields)
		{
			// Only the first level is given. Levels two and three and the score are passed on as
			// null.
			CreateEvent(progressionStatus, progression01, null, null, null, fields);
		}

		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		/// <param name="progression02">Progression02.</param>
		/// <param name="fields">Fields.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, IDictionary<string, object> fields)
		{
			// Two levels and no score, so progression03 is null.
			CreateEvent(progressionStatus, progression01, progression02, null, null, fields);
		}

		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		/// <param name="progression02">Progression02.</param>
		/// <param name="progression03">Progression03.</param>
		/// <param name="fields">Fields.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
		{
			// All three levels and no score.
			CreateEvent(progressionStatus, progression01, progression02, progression03, null, fields);
		}

		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		/// <param name="score">Score.</param>
		/// <param name="fields">Fields.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score, IDictionary<string, object> fields)
		{
			// The int score becomes an int? here, which is what makes CreateEvent choose the score
			// call.
			CreateEvent(progressionStatus, progression01, null, null, score, fields);
		}

		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		/// <param name="progression02">Progression02.</param>
		/// <param name="score">Score.</param>
		/// <param name="fields">Fields.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score, IDictionary<string, object> fields)
		{
			// Two levels with a score, so progression03 is null.
			CreateEvent(progressionStatus, progression01, progression02, null, score, fields);
		}

		/// <summary>
		/// Creates a new progression event.
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		/// <param name="progression02">Progression02.</param>
		/// <param name="progression03">Progression03.</param>
		/// <param name="score">Score.</param>
		/// <param name="fields">Fields.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
		{
			// Full form, with every value passed straight through.
			CreateEvent(progressionStatus, progression01, progression02, progression03, score, fields);
		}

		/// <summary>
		/// Sends the progression event
		/// </summary>
		/// <param name='progressionStatus'>
		/// Progression status.
		/// </param>
		/// <param name='progression01'>
		/// Progression01.
		/// </param>
		/// <param name='progression02'>
		/// Progression02.
		/// </param>
		/// <param name='progression03'>
		/// Progression03.
		/// </param>
		/// <param name='score'>
		/// Score.
		/// </param>
		/// <param name='fields'>
		/// Fields.
		/// </param>
		private static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score, IDictionary<string, object> fields)
		{
			// HasValue picks the call, not the score's value, so a score of 0 is still sent as a
			// score.
			if (score.HasValue)
			{
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value, fields);
			} 
			else 
			{
                // With no score, the wrapper gets only the levels and fields.
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03, fields);
			}
		}
	}
}
