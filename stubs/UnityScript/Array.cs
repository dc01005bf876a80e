// Stand-in for UnityScript's dynamic Array (UnityScript.Lang.Array): a list of objects with the
// UnityScript names (length, Pop) and made from any .NET array.
using System.Collections;

namespace UnityScript.Lang {
    public class Array : ArrayList {
        public Array(params object[] items) : base(items) { }

        public int length { get { return Count; } }

        /// <summary>Removes and returns the last element.</summary>
        public object Pop() {
            object last = this[Count - 1];
            RemoveAt(Count - 1);
            return last;
        }

        public static implicit operator Array(System.Array items) {
            Array array = new Array();
            array.AddRange(items);
            return array;
        }
    }
}
