/*
 * Car whose audio fades out over one second before the usual destruction; the original volume
 * comes back whenever it is initialized again.
 */
using System;
using UnityEngine;
using DG.Tweening;
using AdvancedInspector;
using _WildCity.Map;
using _WildCity.Procedual;
using Random = UnityEngine.Random;


namespace _WildCity.Enemies
{
	public class HordeAudio : Car
	{
		
		AudioSource _audioSource;
		
		float _volume;

		bool _fadingOut;
		
		
		void Awake()
		{
			
			_audioSource = GetComponentInChildren<AudioSource>();
			// Cached once so Init can undo the fade.
			_volume = _audioSource.volume;
			
		}
		
		
		protected override void Init(int distanceToMove)
		{
			
			base.Init(distanceToMove);
			
			_audioSource.volume = _volume;
			_fadingOut = false;
			
		}
		
		
		public override void DestroyObject()
		{
			
			// asked each frame past the travel distance: one fade, then one destruction
			if (_fadingOut)
				return;

			_fadingOut = true;
			// OnComplete runs the base destruction when the fade ends.
			_audioSource.DOFade(0, 1f).OnComplete(base.DestroyObject);
			
		}
			
	}

}
