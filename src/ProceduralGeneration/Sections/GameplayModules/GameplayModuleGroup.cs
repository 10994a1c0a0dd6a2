/*
 * Holds gameplay modules, each added with a probability, and on Init picks one of them with
 * ChooseRandom. Priority and Generate then forward to that pick, so Init must run before either is
 * used.
 */
using System.Collections.Generic;
using _WildCity.Map;
using UnityEngine;
using ProceduralToolkit;

namespace _WildCity.Procedual.Sections.Gameplay
{
	public class GameplayModuleGroup : GameplayModule<Parameters>
	{

		private List<ProbabilityItem<IGameplayModule>> _possibleModules = new List<ProbabilityItem<IGameplayModule>>();
		private IGameplayModule _chosenModule;

		public override int Priority
		{
			get { return _chosenModule.Priority; }
		}

		public void AddModule( IGameplayModule module, float probability )
		{
			_possibleModules.Add(new ProbabilityItem<IGameplayModule>(probability, module));
		}

		public override void Generate( ISectionPlacement sectionPlacement )
		{
			_chosenModule.Generate( sectionPlacement );
		}

		public override void Init( List<Point> streetTiles, int streetwidth = 0 )
		{
			// A fresh pick is made on each Init, replacing any earlier choice, and the same street
			// tiles and width go to the chosen module.
			_chosenModule = _possibleModules.ChooseRandom();

			_chosenModule.Init( streetTiles,streetwidth );
		}
	}
}
