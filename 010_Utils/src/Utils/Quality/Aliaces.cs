/*
 * Looks up quality-dependent values: each group lists its quality names in settingParams, and each
 * setting's values array is read by the same index. GetAliace returns the value for a key at a
 * given quality, or an empty string with a warning when the group or key is missing.
 */
using System;
using System.Linq;
namespace Utils.Quality
{
    [Serializable ]
	public class Aliaces
	{
		[Serializable ]
		public class Setting
		{
            public string id;

            public string[] values = new string[0];
		}

		[Serializable ]
		public class Group
		{
            public string id;

            public string[] settingParams = new string[0];

			public Setting[] settings = new Setting[0];
		}
		
        public  Group[] groups;

		public Aliaces( )
		{
			groups = new Group[0];
		}

        /// <summary>
        /// True when currentStringParam sits at or after QualityStr in the group's settingParams.
        /// With Low, Medium, High and QualityStr Medium, High or Medium gives true and Low gives
        /// false. SingleOrDefault throws if two groups share the id.
        /// </summary>
        public bool CheckPrefereseVal(string AliaceGroup ,string QualityStr, string currentStringParam)
        {
            bool flagToReturn = false;
            Group ThisGroup = groups.SingleOrDefault(gr => gr.id == AliaceGroup); 
            if (ThisGroup != null)
            {
                bool pass = false; 
                foreach (string rednerQUality in ThisGroup.settingParams)
                {
                    if (rednerQUality == QualityStr)  pass = true;
                    if ((pass == true) && (currentStringParam == rednerQUality)) 
                        flagToReturn = true; 
                }
            }
            return flagToReturn; 
        }

		public string GetAliace(string AliaceGroup , string QualityStr, string Key)
		{
			string StringToReturn = string.Empty ; 

			Group ThisGroup = Array.FindLast(groups, gr => gr.id == AliaceGroup ); 
			if (ThisGroup != null)
			{
                Setting st = Array.FindLast(ThisGroup.settings, sttt => sttt.id == Key);
				if (st != null)
				{
                    // A QualityStr absent from settingParams gives index -1 and throws
                    // IndexOutOfRangeException.
                    StringToReturn =  st.values[Array.IndexOf(ThisGroup.settingParams , QualityStr)]; 
				}
				else
				{
					DebugExtension.LogWarning("WARNING : Aliace Not Found  : " + Key ); 
				}
			}
			else
			{
				DebugExtension.LogWarning("WARNING : Aliace Group Not Found : " + AliaceGroup );
			}

			return StringToReturn; 
		}
	}
}
