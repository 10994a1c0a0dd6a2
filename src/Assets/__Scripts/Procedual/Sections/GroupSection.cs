/*
 * Forwards every section operation to one section picked at random from a configured list of
 * candidates. IsCompatible filters the candidates against the given parameters and stores that
 * filtered list. The first read of Length, InitializeSection or either required-type property then
 * instantiates a weighted random pick from the filtered list. IsCompatible must therefore run
 * before any of those, because LogicalStartPosition, StartPosition, Fill, OnCreateSection and the
 * other forwarding members use the pick without selecting one themselves.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using ProceduralToolkit;
using UnityEngine;
using _WildCity.Procedual.GraphicsSections;
using _WildCity.Map;

namespace _WildCity.Procedual.Sections
{
    public class GroupSection : Section
    {
        [SerializeField]
        private List<Section> _possibleSections = new List<Section>();

        /// <summary>
        /// Instantiated copy of the picked candidate. It is null until the first lazy selection and
        /// is never reset, so a later IsCompatible call does not change which section the group
        /// forwards to.
        /// </summary>
        private Section _selectedSection;

        /// <summary>
        /// Result of the most recent IsCompatible call, which SelectSection draws from; it is
        /// serialized but hidden in the inspector.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<Section> _compatibleSections;

        #region Implements Section

        public override int Length
        {
            get
            {
                // Selects lazily so that the group's length is known before the section is
                // initialized.
                if (_selectedSection == null)
                {
                    SelectSection();
                }
                return _selectedSection.Length;
            }
        }
        public override int LogicalStartPosition
        {
            get
            {
                // Unlike Length, this does not select on demand, so a section must already have
                // been picked.
                return _selectedSection.LogicalStartPosition;
            }
        }
        public override void InitializeSection(Section prev)
        {
            if (_selectedSection == null)
            {
                SelectSection();
            }
            _selectedSection.InitializeSection(prev);
        }

        internal protected override void OnCreateSection()
        {
            _selectedSection.OnCreateSection();
        }

        public override Point StartPosition
        {
            get
            {
                return _selectedSection.StartPosition;
            }
        }

        public override bool IsCompatible(ContinuousParameters parameters)
        {
            // Replaces the stored compatible list on every call. The group counts as compatible
            // when at least one candidate is.
            _compatibleSections = _possibleSections.Where(s => s.IsCompatible(parameters)).ToList();
            if (_compatibleSections.Count == 0)
            {
                return false;
            }
            return true;
        }

        private void SelectSection()
        {
            // Each weight is that candidate's Probability, matched to the candidate by index in
            // _compatibleSections.
            List<float> weights = _compatibleSections.Select(o => o.Probability).ToList();
            // Instantiate clones the chosen prefab, so later initialization and curve changes act
            // on the copy and not on the shared asset.
            _selectedSection = UnityEngine.Object.Instantiate(RandomE.GetRandom(_compatibleSections, weights));
        }

        public override Point GetWorldPosition(Point position)
        {
            return _selectedSection.GetWorldPosition(position);
        }

        public override Curve CurrentCurve
        {
            get
            {
                return _selectedSection.CurrentCurve;
            }
            set
            {
                _selectedSection.CurrentCurve = value;
            }
        }

        public override List<Point> GetFreePlayerPath()
        {
            return _selectedSection.GetFreePlayerPath();
        }

        #endregion

        public List<Section> PossibleSections
        {
            get
            {
                return _possibleSections;
            }
        }

        public override Type RequiredSectionBeforeType
        {
            get
            {
                if (_selectedSection == null)
                {
                    SelectSection();
                }
                return _selectedSection.RequiredSectionBeforeType;
            }
        }

        public override Type RequiredSectionAfterType
        {
            get
            {
                if (_selectedSection == null)
                {
                    SelectSection();
                }
                return _selectedSection.RequiredSectionAfterType;
            }
        }

        public override void Fill(GameplayLayout gameplayLayout, GenericGraphicsLayout genericGraphicsLayout)
        {
            _selectedSection.Fill(gameplayLayout, genericGraphicsLayout);
        }

        public override string ToString()
        {
            // Removes the "(Clone)" suffix that Unity adds to instantiated objects' names, then
            // appends the selected section's own string.
            return name.Replace("(Clone)", string.Empty) + " -> " + _selectedSection;
        }
    }
}
