/*
 * MonoBehaviour base that lets subclasses parse strings into enum values case-insensitively;
 * unknown names throw.
 */
namespace Branevia.UI.Base.Components
{
    using System;
    using UnityEngine;

    public class BaseViewProxy : MonoBehaviour
    {
        protected static T StringToEnum<T>(string str)
        {
            return (T)Enum.Parse(typeof(T), str, true);
        }
    }   
}
