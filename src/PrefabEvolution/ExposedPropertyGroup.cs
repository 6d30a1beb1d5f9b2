/*
 * Serializable exposed-property group whose expanded or collapsed state is remembered per Id in a
 * static dictionary. That dictionary is shared by all instances and lasts as long as the static
 * field does.
 */
using System;
using System.Collections.Generic;

namespace PrefabEvolution
{

	[Serializable]
	public class ExposedPropertyGroup : BaseExposedData
	{
		private bool expandedLoaded = false;
		private bool expanded = true;		 
		/// <summary>
		/// This is keyed by the group's Id, so groups with the same Id share one remembered state.
		/// </summary>
		public static Dictionary<int, bool> expandedDict = new Dictionary<int, bool>();
 		public bool Expanded
		{
			get 
			{
				// The dictionary is read once per instance, on first access. Without a stored
				// entry the group stays expanded.
				if(!expandedLoaded)
				{
					bool stored;
					if(expandedDict.TryGetValue(Id, out stored))
						expanded = stored;
					expandedLoaded = true;
				}
				return expanded;
			}
 			set
			{
				// Reading Expanded here loads the stored state first, so setting a value equal to
				// the current state writes nothing.
				if(value==Expanded)
					return;
				if(!expandedDict.ContainsKey(Id))
					expandedDict.Add(Id, true);
				expandedDict[Id] = value;
				expanded = value;
			}
		}
	}
}
