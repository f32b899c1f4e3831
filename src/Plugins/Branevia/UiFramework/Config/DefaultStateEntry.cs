/*
 * Serializable pairing of a layer number with one state name.
 */
namespace Branevia.UI.Base.Config
{
    using System;

    [Serializable]
    public class DefaultStateEntry
    {
        public int Layer;
        public string State;

        public DefaultStateEntry(int pLayer, string pState)
        {
            Layer = pLayer;
            State = pState;
        }
    }
}
