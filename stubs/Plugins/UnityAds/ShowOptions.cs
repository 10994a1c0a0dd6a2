// Stand-in for Unity Ads' ShowOptions: where the result of a shown ad goes.
using System;

namespace UnityEngine.Advertisements
{
	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}
}
