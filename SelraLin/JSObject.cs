/*
 * Wraps a Hashtable so that JSON decoded by MiniJSON can be read and written by key, converting
 * between nested Hashtables, ArrayLists and JSObject wrappers. Nested wrappers share their
 * parent's Hashtable, so a chain like db["a"]["b"].Set(...) changes the parent in place. Set
 * unwraps JSObjects back into Hashtables, so the stored tree holds only Hashtables, ArrayLists and
 * plain values. Arrays can also be held as tables keyed "0", "1" and so on, marked by isArrayList,
 * which ToJSON turns back into a JSON array.
 */
using System.Collections;
using System.Text;

namespace SelraLin {
    public class JSObject {
        public Hashtable data;
        private int _id = -1;

        /// <summary>
        /// Set by ArrayListToJSObject and read only by ToJSON.
        /// </summary>
        public bool isArrayList = false;

        public JSObject() {
            data = new Hashtable();
        }

        private static int ID_COUNT = 0;

        public JSObject this[int index] {
            get {
                // Array elements live under string keys, so index 2 reads key "2".
                return this[index.ToString()];
            }
        }

        public JSObject this[string key] {
            get {
                // Reading a missing key creates an empty table there, so a read can add keys, and
                // writes to the returned wrapper land in this object. A key holding a plain value
                // yields a fresh empty wrapper whose writes are not stored, and a key holding null
                // yields null.
                if (!data.ContainsKey(key)) {
                    data[key] = new Hashtable();
                }
                return Get<JSObject>(key);
            }
            set {
                Set(key, value);
            }
        }

        public object Get(string key) {
            if (key != null && data.ContainsKey(key)) {
                return data[key];
            }

            return null;
        }

        /// <summary>
        /// Missing keys, null values and types that can't be converted give default(T); a type
        /// mismatch also logs a warning.
        /// </summary>
        public T Get<T>(string key) {
            if (string.IsNullOrEmpty(key)) {
                AyLog.LogWarning("key is null or empty!");
                return default(T);
            }
            if (data.ContainsKey(key) && data[key] != null) {
                if (data[key] is T) {
                    // Asking for an ArrayList returns a new list in which each Hashtable element
                    // is wrapped in a JSObject sharing it; other elements pass through unchanged.
                    if (typeof(T) == typeof(System.Collections.ArrayList)) {
                        System.Collections.ArrayList list = data[key] as System.Collections.ArrayList;
                        System.Collections.ArrayList final = new System.Collections.ArrayList();
                        for (int i = 0; i < list.Count; i++) {
                            JSObject element = new JSObject();
                            //check if it is another hashtable. If it is, wrap it
                            if (list[i] is Hashtable) {
                                element.data=list[i] as Hashtable;
                                final.Add(element);
                            } else {
                                final.Add(list[i]);
                            }
                        }
                        return (T) (object) final;
                    } else {
                        return (T)data[key];
                    }
                } else if (typeof(T) == typeof(JSObject)) {
                    // A Hashtable is shared with the wrapper, while an ArrayList becomes a new
                    // index-keyed array object whose writes don't reach the stored list.
                    JSObject wrapper = new JSObject();

                    if (data[key] is Hashtable) {
                        wrapper.data = (Hashtable)data[key];
                    } else if (data[key] is System.Collections.ArrayList) {
                        wrapper = ArrayListToJSObject((System.Collections.ArrayList) data[key]);
                    }

                    return (T) (object) wrapper;
                } else if (typeof(T)== typeof(int) && data[key] is double) {
                    // Convert.ToInt32 rounds to the nearest integer with ties going to even, so
                    // 2.5 gives 2 and 3.7 gives 4.
                    return (T)(object) System.Convert.ToInt32(data[key]);
                }
                AyLog.LogWarning("Wrong Type! Type is " + data[key].GetType() + ". Expected " + typeof(T));
            }

            return default(T);
        }
        
        public void Set(string key, object value) {
            if (string.IsNullOrEmpty(key)) {
                AyLog.LogError("[JSObject] key cannot be null or empty!");
                return;
            }
            // A null value removes the key, so Set never stores null.
            if (value == null) {
                if (data.ContainsKey(key)) {
                    data.Remove(key);
                }
                return;
            }
            // The wrapper's table is stored, not copied, so later changes through either side show
            // in both; an array object loses its isArrayList flag here and reads back as a plain
            // table.
            if (value is JSObject) {
                data[key] = ((JSObject)value).data;
            } else if (value is System.Collections.ArrayList) {
                // Lists are copied into a new ArrayList with JSObject elements replaced by their
                // tables; nested lists inside are not copied.
                System.Collections.ArrayList list= new System.Collections.ArrayList();
                for (int i = 0; i < (value as System.Collections.ArrayList).Count; i++) {
                    object obj = (value as System.Collections.ArrayList)[i];
                    if (obj is JSObject) {
                        obj = ((JSObject) obj).data;
                    }
                    list.Add(obj);
                }
                data[key] = list;
            } else {
                data[key] = value;
            }
        }

        public bool Has(string key) {
            return string.IsNullOrEmpty(key)? false : data.ContainsKey(key);
        }

        /// <summary>
        /// This is the live key collection, so changing the table while looping over it makes the
        /// loop throw.
        /// </summary>
        public ICollection GetKeys() {
            return data.Keys;
        }

        /* STATIC FUNCTIONS */
        public static JSObject FromJSON(string json) {
            // A top-level array becomes an index-keyed array object; any other result that isn't a
            // table leaves data null and logs the input.
            object parsed = MiniJSON.jsonDecode(json);
            JSObject result = new JSObject();
            if (parsed is System.Collections.ArrayList) {
                result = ArrayListToJSObject((System.Collections.ArrayList) parsed);
            } else {
                result.data = parsed as Hashtable;
            }

            //null check
            if (result.data == null) {
                AyLog.Log("invalid json for parsing: " + json);
            }
            return result;
        }

        public string ToJSON() {

            if (!isArrayList) {
                return MiniJsonExtensions.toJson(data);
            } else {
                //MiniJSON serializes ArrayList differently than Hashtable because
                //it can't tell it as an arraylist.
                StringBuilder builtString = new StringBuilder();
                // The elements are written in index order, plain values as they are.
                for (int i = 0; i < data.Count; i++) {
                    // Keys run from "0" to Count-1, so a table with missing or non-numeric keys
                    // reads those slots as null.
                    string key = i.ToString();
                    //some arraylists are formed like "0" : {stuff}, "1": {stuff2}
                    //we want to convert that into [{stuff}. {stuff2}]
                    JSObject element = new JSObject();
                    if (data[key] is ArrayList) {
                        element = ArrayListToJSObject((ArrayList) data[key]);
                    } else {
                        element.data = data[key] as Hashtable;
                    }
                    // Tables and lists are serialized through ToJSON, while plain values go
                    // straight to MiniJSON, so {"0":{…},"1":5} becomes [{…},5].
                    builtString.Append(element.data != null ? element.ToJSON() : MiniJSON.jsonEncode(data[key]));
                    builtString.Append(',');
                }
                // The trailing comma is overwritten by the closing bracket; with no elements the
                // result is [].
                if (builtString.Length > 0) {
                    builtString.Insert(0, '[');
                    builtString[builtString.Length - 1] = ']';
                } else {
                    builtString.Append("[]");
                }
                return builtString.ToString();
            }
        }


        public override string ToString() {
            return ToJSON();
        }

        public static JSObject ArrayListToJSObject(System.Collections.ArrayList list) {
            JSObject final = new JSObject();
            Hashtable table = new Hashtable();
            for (int i = 0; i < list.Count; i++) {
                // JSObject elements are unwrapped to their tables, matching what Set stores.
                table[i.ToString()] = list [i] is JSObject ? ((JSObject)list[i]).data : list[i];
            }
            final.data = table;
            final.isArrayList = true;
            return final;
        }

    }
}
