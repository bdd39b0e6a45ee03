using System;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Configuration.Communication.Thrift;
using WelreZa.Utilities;

namespace WelreZa.Configuration.Property
{
	public class ComicPropertyLinkActor_2100_2200 : IComicPropertyLinkActor
	{
		#region Implementation of IComicPropertyLinkActor

		public Version From
		{
			get { return new Version(2, 1, 0, 0); }
		}

		public Version To
		{
			get { return new Version(2, 2, 0, 0); }
		}

		public ComicPropertyLinkAction Action
		{
			get { return LinkAction; }
		}

		#endregion

		private void LinkAction(ref Dictionary<int, ComicProperty> properties, ref Dictionary<int, WelreZaloadProperty> downloadProperties)
		{
			if (NetworkHelper.IsAvailable)
			{
				var cps = properties.Where(cp => cp.Value.ReadProperty != null).ToList();
				int count = cps.Count();
				// The keys are list positions 0 to n-1 rather than property keys, so each result
				// can be matched back to its entry in cps.
				Dictionary<int, Tuple<int, string>> keys = new Dictionary<int, Tuple<int, string>>(count);
				for (int i = 0; i < count; i++)
				{
					var p = cps[i];
					keys[i] = Tuple.Create(p.Key, p.Value.ReadProperty.EpisodeName);
				}
				System.Threading.ThreadPool.QueueUserWorkItem(o =>
					{
						Dictionary<int, int> readProps = SINClient.Instance.FetchEpisodeCloudIds(keys);
						for (int i = 0; i < count; i++)
						{
							var p = cps[i];
							// An index missing from the reply leaves that property's CloudID as it
							// was.
							if (readProps.ContainsKey(i))
							{
								p.Value.ReadProperty.CloudID = readProps[i];							
							}							
						}
				});				 
			}
		}
	}
}
