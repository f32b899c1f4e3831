/*
 * Holds a serialized pair of comma-separated state-name strings and exposes them as lists. Each
 * list is parsed lazily, on first read, and is parsed again whenever its serialized text differs
 * from the text last parsed.
 */
namespace Branevia.UI.Base.Config
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class StateFlow
    {
        [SerializeField] private string _fromState = "";
        [SerializeField] private string _toState = "";

        private List<string> _fromStateList;
        private string _fromStateUsed = "";
        private List<string> _toStateList;
        private string _toStateUsed = "";

        public List<string> FromStateList
        {
            get
            {
                if (_fromState != _fromStateUsed)
                {
                    _fromStateUsed = _fromState;
                    _fromStateList = TrimList(_fromState.Split(','));
                }

                // While the text still equals its initial empty string, the check above never
                // parses, so the list is built here once.
                return _fromStateList ?? (_fromStateList = TrimList(_fromState.Split(',')));
            }
        }

        public List<string> ToStateList
        {
            get
            {
                if (_toState != _toStateUsed)
                {
                    _toStateUsed = _toState;
                    _toStateList = TrimList(_toState.Split(','));
                }

                return _toStateList ?? (_toStateList = TrimList(_toState.Split(',')));
            }
        }

        /// <summary>
        /// Trims each piece and drops empty ones. For example, splitting 'A, B,,C ' gives A, B and
        /// C.
        /// </summary>
        private List<string> TrimList(string[] stringList)
        {
            var result = new List<string>();
            for (int i = 0; i < stringList.Length; i++)
            {
                string trimmedString = stringList[i].Trim();
                if (!string.IsNullOrEmpty(trimmedString))
                {
                    result.Add(trimmedString);
                }
            }
            return result;
        }
    }
}
