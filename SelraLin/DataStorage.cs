/*
 * Holds the app's data store in memory as one JSObject, merges server responses into it and writes
 * it to a JSON file. Processor passes each parsed response to parseData. parseData walks the
 * top-level sections, copies or merges them into db under flattened names, updates the matching
 * entries in db["timestamps"], fires the update delegates and, when a known section was handled,
 * calls SaveDB. SaveDB hands serialized text to a thread-pool worker through the shared
 * pendingSave slot, so a burst of saves writes only the newest text.
 */
using System;
using System.IO;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace SelraLin {
    public static class DataStorage {

        public delegate void UpdateDatabase();
        public delegate void UpdateDatabaseWithData(JSObject obj);
        public delegate void DatabaseReady();

        private static UpdateDatabase onUpdateCurrency;
        private static UpdateDatabase onUpdatePinatas;
        private static UpdateDatabaseWithData onUpdateGoals;
        private static DatabaseReady onDatabaseReady; 

        public static JSObject db = null;
        // The store's file beside the library's other files (the name is a choice).
        private static string fileName = AyIO.FullPath("DataStorage.json");
        public static bool savingDB = false;
        private static bool isReady = false;

        private static Dictionary<string, int> _assetSize;

        private static string pendingSave = null;

        /// <summary>
        /// The store is serialized on the caller's thread; writing runs on a thread-pool thread, one
        /// save at a time, and writes the latest copy.
        /// </summary>
        public static void SaveDB() {
            // db must be set; serializing here, before the worker runs, means the worker never
            // reads the live tables that parseData keeps changing.
            pendingSave = db.ToJSON();
            ThreadPool.QueueUserWorkItem(new WaitCallback(SaveDBAsync));
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private static void SaveDBAsync(object state) {
            // Taking and clearing the slot in one step lets a worker write the newest text, and a
            // worker that finds the slot already empty returns without writing; after three quick
            // SaveDB calls, one worker may write the third text while the others do nothing.
            string json = Interlocked.Exchange(ref pendingSave, null);
            if (json == null) {
                return;
            }
            // CreateText truncates an existing file, so each save replaces the whole store on
            // disk.
            StreamWriter writer = File.CreateText(fileName);

            if (writer == null) {
                log("Could not open " + fileName);
            }
            writer.WriteLine(json);
            writer.Close();
        }

        private static void log (string msg) {
            AyLog.Log("[DataStorage] " + msg);
        }

        /// <summary>
        /// Turns a camel-case name into lower snake case: "HTTPRequest" becomes "HTTP_Request"
        /// after the first pattern and then "http_request", and "DailyGoal" becomes "daily_goal".
        /// </summary>
        private static string underscore(string camelCase) {
            var acronymThenWord = "([A-Z]+)([A-Z][a-z])";
            var lowerThenUpper = "([a-z\\d])([A-Z])";
            var result = Regex.Replace(camelCase, acronymThenWord, "$1_$2");
            result = Regex.Replace(result, lowerThenUpper, "$1_$2");
            result = result.ToLower();
            return result;
        }

        /// <summary>
        /// Expects db to be set, which Processor checks before calling; a result with no
        /// "timestamps" entry is ignored entirely, so a result holding only an error leaves the
        /// store untouched.
        /// </summary>
        public static void parseData(JSObject data) {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            
            bool dataChanged = false;

            if (!data.Has("timestamps")) {
                //we don't have timestamps, so this isn't the object we're looking for.
                log("no timestamps, skipping data parsing");
                return;
            }
            //First grab the first level of data
            foreach (string key in data.GetKeys()) {
                // Keys come from a Hashtable, so sections are handled in no fixed order.
                switch (key) {
                    //And then navigate accordingly
                    //This first set isn't really part of user game world.
                    //Since it can't be, it's under the game_world in api/me.
                    case "game_world":
                    dataChanged = true;
                    if (data[key] != null) {
                        foreach (string subkey in data["game_world"].GetKeys()) {
                            //Dig deeper. Since we have extensions, we need to get
                            //the data BELOW the extensions part.
                            if (subkey == "extensions") {
                                foreach (string extensionName in data["game_world"][subkey].GetKeys()) {
                                    // Extension tables are lifted out of the extensions wrapper,
                                    // so an extension named shop lands in db["game_world_shop"]
                                    // and replaces any earlier copy whole.
                                    db["game_world_" + extensionName] = data["game_world"][subkey][extensionName];
                                }
                            } else {
                                // Only "pinata" gets an extra s, so it is stored as
                                // game_world_pinatas; every other subkey keeps its own name.
                                db["game_world_" + subkey + (subkey=="pinata"?"s":"")] = data["game_world"][subkey];
                            }
                        }
                    }

                    // If the response has no timestamp for this section, Get yields null and Set
                    // removes the stored one.
                    db["timestamps"].Set(key, data["timestamps"].Get(key));
                    sw.Log("Parsed Game World");
                    break;
                    
                    //This is the user's game world (ie the user's Pinatas)
                    case "user_game_world":
                    dataChanged = true;
                    if (data[key] != null) {
                        foreach (string subkey in data["user_game_world"].GetKeys()) {
                            //Dig deeper. Since we have extensions, we need to get
                            //the data BELOW the extensions part.
                            if (subkey == "update_type") {
                                //nothing
                            }
                            else if (subkey == "extensions") {
                                foreach (string extensionName in data["user_game_world"][subkey].GetKeys()) {
                                    foreach (string entryId in data["user_game_world"][subkey][extensionName].GetKeys()) {
                                        // Extension entries go to a table named after the
                                        // extension, so DailyGoal entries land in
                                        // db["daily_goals"] keyed by entry id; an entry marked
                                        // __DELETED__ is removed, because setting null deletes the
                                        // key.
                                        if (data["user_game_world"][subkey][extensionName][entryId].Has("__DELETED__")) {
                                            db[underscore(extensionName) + "s"][entryId] = null;        
                                        } else {
                                            db[underscore(extensionName) + "s"][entryId] = data["user_game_world"][subkey][extensionName][entryId];
                                        }
                                    }
                                }
                            } else {
                                // Every other entry must carry a string type, which picks its
                                // table: an entry of type Pinata is stored under its key in
                                // db["user_game_world_pinatas"].
                                string type = underscore(data["user_game_world"][subkey].Get<string>("type"));
                                if (data["user_game_world"][subkey].Has("__DELETED__")) {
                                    db["user_game_world_" + type + "s"][subkey] = null;
                                } else {
                                    // When both the update and the stored entry have currencies,
                                    // the update's currencies are written into the stored ones,
                                    // and that merged set replaces the incoming one, so the field
                                    // copy below keeps currencies the update left out.
                                    if (data["user_game_world"][subkey].Has("currencies")
                                        && db["user_game_world_" + type + "s"][subkey].Has("currencies")) {
                                        JSObject curCurrencies = db["user_game_world_" + type + "s"][subkey].Get<JSObject>("currencies");
                                        foreach (string cur in data["user_game_world"][subkey]["currencies"].GetKeys()) {
                                            curCurrencies.Set(cur, data["user_game_world"][subkey]["currencies"].Get<JSObject>(cur));
                                        }

                                        data["user_game_world"][subkey].Set("currencies", curCurrencies);
                                    }   

                                    // Fields are copied one by one, so stored fields missing from
                                    // the update survive.
                                    foreach (string pinkey in data["user_game_world"][subkey].GetKeys()) {
                                        db["user_game_world_" + type + "s"][subkey].Set(pinkey, data["user_game_world"][subkey].Get(pinkey));
                                    }
                                    
                                }

                                // Goal listeners receive each changed goal entry, and only when
                                // the section carries no update_type.
                                if (!data["user_game_world"].Has("update_type")
                                        && data["user_game_world"][subkey].Get<string>("type") == "Goal"
                                        && onUpdateGoals != null) {
                                    onUpdateGoals(data["user_game_world"][subkey]);
                                    sw.Log("Updated Goals");
                                }

                                
                                // The pinata delegate takes no data and is called once for each
                                // Pinata entry in the response.
                                if (!data["user_game_world"].Has("update_type")
                                        && data["user_game_world"][subkey].Get<string>("type") == "Pinata"
                                        && onUpdatePinatas != null) {
                                    onUpdatePinatas();
                                    sw.Log("Updated Pinatas");
                                }
                            }
                        }
                    }
                    
                    db["timestamps"].Set(key, data["timestamps"].Get(key));
                    sw.Log("Parsed UserGame World");
                    break;

                    //This is your global currency list.
                    case "currencies":
                    dataChanged = true;
                    if (data[key] != null) {
                        foreach (string subkey in data["currencies"].GetKeys()) {
                            // Each currency is replaced whole rather than merged field by field.
                            db["currencies"][subkey] = data["currencies"][subkey];
                        }
                    }
                    // This section's timestamp is read from and stored under "user", not
                    // "currencies".
                    db["timestamps"].Set("user", data["timestamps"].Get("user"));
                    sw.Log("Parsed Currencies");

                    if (onUpdateCurrency != null) {
                        onUpdateCurrency();
                        sw.Log("Updated Currencies");
                    }

                    break;

                    //This edge case is for the user property, since EVERYTHING
                    //is under the v1/users/me path, and this fake "user" key is
                    //just where it's located in the LOGIC object...
                    case "user":
                    dataChanged = true;
                    if (data[key] != null){
                        foreach (string subkey in data["user"].GetKeys()) {
                            // User fields are merged one at a time, so fields absent from the
                            // update are kept.
                            db["user"].Set(subkey, data["user"].Get(subkey));
                        }

                    }

                    sw.Log("Parsed User");
                    db["timestamps"].Set(key, data["timestamps"].Get(key));
                    break;

                    // Expected and ignored
                    case "apiVersion":
                    // These keys change nothing and leave dataChanged false; timestamps are
                    // applied per section rather than copied whole.
                    case "timestamps":
                    case "data":
                    case "error":
                    case "previous_timestamps":
                    break;

                    // Globals aren't used on any games they're slated to,
                    // so it's ok to just keep a copy here.
                    case "globals":
                    dataChanged = true;
                    // Globals replace the stored copy whole.
                    if (data[key] != null)
                        db["globals"] = data["globals"];
                    db["timestamps"].Set(key, data["timestamps"].Get(key));
                    sw.Log("Parsed Globals");
                    break;
                    
                    default:
                    // Unknown sections are only logged and do not trigger a save.
                    log("got possibly unexpected update: " + key);
                    if (data[key] != null) {
                        log(data[key].ToJSON());
                    }
                    break;
                }
            }
            sw.Log("Finished DataStorage Parse");

            //fire off a save for the memory object into disk
            if (dataChanged) {
                // A save follows whenever any handled section was present, even if its content
                // matched the store.
                SaveDB();
            }
          
            sw.Stop("Wrote out DataStorage to disk");
        }
    }
}
