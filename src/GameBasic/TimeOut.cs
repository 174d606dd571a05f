using System;

namespace GameBasic
{
    public static class TimeOut
    {
        /// <summary>Now at UTC+8, the shift UserData.CreateNewUser uses for m_FirstGameTime.</summary>
        public static DateTime GetNowChinaTime()
        {
            return DateTime.Now.ToUniversalTime().AddHours(8.0);
        }
    }
}
