/*
 * Serializable pairing of a layer number with a list of state names, plus the constant name used
 * for the empty state.
 */
namespace Branevia.UI.Base.Config
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class StateEntry
    {
        public const string EmptyStateName = "NONE";
        public int Layer;
        public List<string> StateList;

        internal StateEntry(int pLayer, List<string> pState)
        {
            Layer = pLayer;
            StateList = pState;
        }
    }
}
