/*
 * Loads rows of the ResourcesConf table from JSON and serves them by id. Trans deserializes the
 * JSON into _ResourcesConfs_, stores the key in the static configkey and calls Parse. Parse copies
 * each row into a read-only ResourcesConfCfg and files a Hashtable of rows by id under that key in
 * the static _dst. GetData reads that store, but a LightPlate or Stage entry with the same id in
 * the player's resource_info list takes precedence. The remaining static methods expose the stored
 * tables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StaticConfig
{
    public class ResourcesConfCfg : BaseConfig
    {
        /// <summary>
        /// Static and shared by every instance: the most recent Trans call sets it, and Parse files
        /// its table under it.
        /// </summary>
        public static string configkey;
        private int _id;
        private string _name;
        private int _type;
        private int _dressType;
        private int _price;
        private string _image;
        private string _unity_egg_image;
        private string _unity_pet_prefabPath;
        private string _unity_pet_iconPath;
        private string _unity_pet_stageIconPath;
        private string _unity_equipment_iconPath;
        private string _unity_equipment_prefabPath;
        private int _unity_stageID;
        /// <summary>
        /// Holds the same list object as the deserialized row or server detail; it is not copied.
        /// </summary>
        private List<int> _unity_stageIDList;
        private string _unity_stageDiamond_iconPath;
        private int _unity_stageDiamond_ID;
        private Unity_ResourcesType _Unity_ResourcesType;
        private string _pet_pag_url;
        private int _egg_type;
        public override string GetConfigKey()
        {
            return configkey;
        }

        public int Id
        {
            get { return _id; }
        }
        public string Name
        {
            get { return _name; }
        }
        public int Type
        {
            get { return _type; }
        }
        public int DressType
        {
            get { return _dressType; }
        }
        public int Price
        {
            get { return _price; }
        }
        public string Image
        {
            get { return _image; }
        }
        public string Unity_egg_image
        {
            get { return _unity_egg_image; }
        }
        public string Unity_pet_prefabPath
        {
            get { return _unity_pet_prefabPath; }
        }
        public string Unity_pet_iconPath
        {
            get { return _unity_pet_iconPath; }
        }
        public string Unity_pet_stageIconPath
        {
            get { return _unity_pet_stageIconPath; }
        }
        public string Unity_equipment_iconPath
        {
            get { return _unity_equipment_iconPath; }
        }
        public string Unity_equipment_prefabPath
        {
            get { return _unity_equipment_prefabPath; }
        }
        public int Unity_stageID
        {
            get { return _unity_stageID; }
        }
        public List<int> Unity_stageIDList
        {
            get { return _unity_stageIDList; }
        }
        public string Unity_stageDiamond_iconPath
        {
            get { return _unity_stageDiamond_iconPath; }
        }
        public int Unity_stageDiamond_ID
        {
            get { return _unity_stageDiamond_ID; }
        }
        public Unity_ResourcesType Unity_ResourcesType
        {
            get { return _Unity_ResourcesType; }
        }
        public string Pet_pag_url
        {
            get { return _pet_pag_url; }
        }
        public int Egg_type
        {
            get { return _egg_type; }
        }
        /// <summary>
        /// Deserializes the JSON with JsonUtility and passes the inherited append setting on to
        /// Parse.
        /// </summary>
        public override void Trans(string json, string key)
        {
            _ResourcesConfs_ configs = JsonUtility.FromJson<_ResourcesConfs_>(json);
            // This must run before Parse, which stores the new table under configkey.
            configkey = key;
            Parse(configs, append);
        }
        public static void Parse(_ResourcesConfs_ ResourcesConfs, bool append)
        {
            // Without append, every stored table is cleared, not only the one under this key.
            if (!append) _dst.Clear();
            var data = new Hashtable();
            foreach (var conf in ResourcesConfs.data)
            {
                var cfg = new ResourcesConfCfg();
                // All fields are copied one to one from the deserialized row.
                cfg._id = conf.id;cfg._name = conf.name;cfg._type = conf.type;cfg._dressType = conf.dressType;cfg._price = conf.price;cfg._image = conf.image;cfg._unity_egg_image = conf.unity_egg_image;cfg._unity_pet_prefabPath = conf.unity_pet_prefabPath;cfg._unity_pet_iconPath = conf.unity_pet_iconPath;cfg._unity_pet_stageIconPath = conf.unity_pet_stageIconPath;cfg._unity_equipment_iconPath = conf.unity_equipment_iconPath;cfg._unity_equipment_prefabPath = conf.unity_equipment_prefabPath;cfg._unity_stageID = conf.unity_stageID;cfg._unity_stageIDList = conf.unity_stageIDList;cfg._unity_stageDiamond_iconPath = conf.unity_stageDiamond_iconPath;cfg._unity_stageDiamond_ID = conf.unity_stageDiamond_ID;cfg._Unity_ResourcesType = conf.Unity_ResourcesType;cfg._pet_pag_url = conf.pet_pag_url;cfg._egg_type = conf.egg_type;
                // Hashtable.Add throws on a duplicate key, so every id in one file must be unique.
                data.Add(cfg._id, cfg);
            }
            // Dictionary.Add throws if configkey is already present, for example when the same key
            // is loaded again with append set.
            _dst.Add(configkey, data);
        }
        /// <summary>
        /// Flattens the rows of all stored tables into one list. The order follows Hashtable
        /// enumeration and is unspecified.
        /// </summary>
        public static ArrayList GetAllData()
        {
            var list = new ArrayList();
            foreach(var data in _dst.Values)
            {
                
                // Each value is cast to ResourcesConfCfg as it is enumerated.
                foreach (ResourcesConfCfg cfg in data.Values)
                {
                    list.Add(cfg);
                }
            }
            return list;
        }
        /// <summary>
        /// Returns the live store itself, so changes made by callers affect every later lookup.
        /// </summary>
        public static Dictionary<string, Hashtable> GetDictionary()
        {
            return _dst;
        }
        public static ResourcesConfCfg GetData(int id)
        {
            // An id of 0 is only logged; the lookup still continues.
            if (id == 0)
            {
                HotUpdate.Tools.DebugLogger.LogError("更新数据");
            }
            foreach (var item in _dst.Values)
            {
                // The Hashtable indexer yields null when the id is absent, and the player-data
                // check below can still supply a row.
                ResourcesConfCfg cfg = (ResourcesConfCfg)item[id];
                if (PlayerData.Instance.resource_info_list != null)
                {
                    foreach (Protocol.resource_sc_Data data in PlayerData.Instance.resource_info_list.resource_info)
                    {
                        // Each entry's extra field is parsed as JSON on every call; entries that
                        // parse to null are skipped.
                        Protocol.resource_sc_Detail details = Protocol.resource_sc_Detail.CreateFromJSON(data.extra);
                        if (details == null)
                            continue;
                        if (details.id == id)
                        {
                            // Only LightPlate and Stage entries override the table. A matching
                            // entry of any other type falls through to the table row. A new object
                            // is built and returned on every call, and it is not stored.
                            if (details.Unity_ResourcesType == (int)Unity_ResourcesType.LightPlate || details.Unity_ResourcesType == (int)Unity_ResourcesType.Stage)
                            {
                                cfg = new ResourcesConfCfg();
                                cfg._id = details.id;
                                cfg._name = details.name;
                                cfg._type = details.type;
                                cfg._dressType = details.dressType;
                                cfg._price = details.price;
                                cfg._image = details.image;
                                cfg._unity_egg_image = details.unity_egg_image;
                                cfg._unity_pet_prefabPath = details.unity_pet_prefabPath;
                                cfg._unity_pet_iconPath = details.unity_pet_iconPath;
                                cfg._unity_pet_stageIconPath = details.unity_pet_stageIconPath;
                                cfg._unity_equipment_iconPath = details.unity_equipment_iconPath;
                                cfg._unity_equipment_prefabPath = details.unity_equipment_prefabPath;
                                cfg._unity_stageID = details.unity_stageID;
                                cfg._unity_stageIDList = details.unity_stageIDList;
                                cfg._unity_stageDiamond_iconPath = details.unity_stageDiamond_iconPath;
                                cfg._unity_stageDiamond_ID = details.unity_stageDiamond_ID;
                                cfg._Unity_ResourcesType = (Unity_ResourcesType)details.Unity_ResourcesType;
                                cfg._pet_pag_url = details.pet_pag_url;
                                cfg._egg_type = details.egg_type;
                                return cfg;
                            }

                        }
                    }
                }
                // This runs on the first pass of the outer loop, so only the first table in _dst
                // is consulted. A missing row is logged and returned as null.
                if (cfg == null)
                {
                    Debug.LogErrorFormat("ERROR!!! {0} GetData {1} == null", typeof(ResourcesConfCfg), id);
                }
                return cfg;
            }
            // Reached only when _dst holds no tables at all.
            Debug.LogErrorFormat("ERROR!!! {0} GetData {1} == null", typeof(ResourcesConfCfg), id);
            return null;

        }
        public static Hashtable GetDataByTag(string tag)
        {
            // The Dictionary indexer throws KeyNotFoundException for an unknown tag.
            return _dst[tag];
        }

        public T GetEnumValue<T>(object type)
        {
            return default(T);
        }

        /// <summary>
        /// Clears the static store, which affects every instance.
        /// </summary>
        public override void Clear()
        {
            _dst.Clear();
        }

        public static string[] Path()
        {
            return new string[] { "ResourcesConf" };
        }
        /// <summary>
        /// Maps each config key to a Hashtable of rows keyed by boxed int id.
        /// </summary>
        private static Dictionary<string, Hashtable> _dst = new Dictionary<string, Hashtable>();
    }


    /// <summary>
    /// JsonUtility fills this class, so the root JSON object must carry a data array.
    /// </summary>
    [System.Serializable]
    public class _ResourcesConfs_ : BaseConfigs
    {
        public List<_ResourcesConf_vo_> data;
    }



    /// <summary>
    /// JsonUtility matches these public field names to JSON keys exactly. The Unity_ResourcesType
    /// field reads its enum value from an integer.
    /// </summary>
    [System.Serializable]
    public class _ResourcesConf_vo_ : BaseConfigVO
    {
        public int id;
        public string name;
        public int type;
        public int dressType;
        public int price;
        public string image;
        public string unity_egg_image;
        public string unity_pet_prefabPath;
        public string unity_pet_iconPath;
        public string unity_pet_stageIconPath;
        public string unity_equipment_iconPath;
        public string unity_equipment_prefabPath;
        public int unity_stageID;
        public List<int> unity_stageIDList;
        public string unity_stageDiamond_iconPath;
        public int unity_stageDiamond_ID;
        public Unity_ResourcesType Unity_ResourcesType;
        public string pet_pag_url;
        public int egg_type;
    }



}
