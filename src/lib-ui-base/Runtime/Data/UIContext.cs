/*
 * A serializable string-to-string dictionary that adds no members of its own.
 */
using System;
using Branevia.DataStructures;
using UnityEngine;

namespace Branevia.UI.Base.Data {
   [Serializable]
   public class UIContext : StringStringDictionary {
   }
}
