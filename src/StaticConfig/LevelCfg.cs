/*
 * Turns level config JSON into PetLevelCfg rows. Trans deserialises the _PetLevels_ wrapper, and
 * Parse builds one PetLevelCfg per row in a Hashtable keyed by id, stored in the static _dst under
 * the config path. Static lookups then read _dst, so every instance shares the same data; the
 * instance that ConfigManger creates only drives Trans and Clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StaticConfig {
	// やくわり：かくせいきから　よみこんだ　きほんじょうほうを　ほぞんする
	public class PetLevelCfg : BaseConfig {
		/// <summary>
		/// Holds the last path passed to Trans; Parse uses it as the _dst key and GetConfigKey
		/// returns it.
		/// </summary>
		public static string configkey;

		#region
		// 定义与json数据中同名称的变量
		private int _id;
		private int _level;
		private int _exp;
		private int _totalexp;
		private int _hp;
		private int _kp;
		private float _skill1;
		private float _skill2;
		private float _skill3;
		private float _skill4;

		#endregion

		public override string GetConfigKey() {
			return configkey;
		}

		public int Id => _id;
		public int Level => _level;
		public int Exp => _exp;
		public int TotalExp => _totalexp;
        public int Hp => _hp;
        public int Kp => _kp;
        public float Skill1 => _skill1;
        public float Skill2 => _skill2;
        public float Skill3 => _skill3;
        public float Skill4 => _skill4;

        //key:path.

        private static Dictionary<string, Hashtable> _dst = new Dictionary<string, Hashtable>();

		public override void Trans(string json, string key) {
			_PetLevels_ PetLevels = JsonUtility.FromJson<_PetLevels_>(json);
			// Must be set before Parse, because Parse stores the table under configkey.
			configkey = key;
			PetLevelCfg.Parse(PetLevels, append);  
		}

		public static void Parse(_PetLevels_ PetLevels, bool append) {
			// Without append, tables from every earlier path are dropped.
			if(!append) {
				_dst.Clear();
			}

			Hashtable _tempTable = new Hashtable();

			foreach (var conf in PetLevels.data) {
				PetLevelCfg cfg = new PetLevelCfg();

				cfg._id = conf.id;
				cfg._level = conf.level;
				cfg._exp = conf.exp;
				cfg._totalexp = conf.totalexp;
				cfg._hp = conf.hp;
				cfg._kp = conf.kp;
				cfg._skill1 = conf.skill1;
				cfg._skill2 = conf.skill2;
				cfg._skill3 = conf.skill3;
				cfg._skill4 = conf.skill4;

				// Hashtable.Add throws on a duplicate id within one file.
				_tempTable.Add(cfg._id, cfg);
			}
			// Dictionary.Add throws if a table for this path is already present.
			_dst.Add(configkey, _tempTable);
		}

		// 获取数据表中所有数据
		public static ArrayList GetAllData() {
			ArrayList myArrayList = new ArrayList();
			foreach (var hashtable in _dst.Values) {
				foreach (PetLevelCfg cfg in hashtable.Values) {
					myArrayList.Add(cfg);
				}
			}
			return myArrayList;
		}

		public static Dictionary<string, Hashtable> GetDictionary() {
			return _dst;
		}

		// 根据Level获取数据表中数据
		// Level数据类型根据配置表中设定
		public static PetLevelCfg GetData(int level) {
			// Only the first table that the enumeration yields is consulted; the method returns
			// inside the loop.
			foreach (Hashtable t in _dst.Values) {
				PetLevelCfg cfg = null;
				// The lookup id is shifted by stage. For example, with secondStageLevel 10 and
				// thirdStageLevel 20, level 5 reads id 5, level 15 reads id 16 and level 25 reads
				// id 27.
				if(level <= GameConfig.secondStageLevel) {
					cfg = (PetLevelCfg)t[level];
				}else if(level <= GameConfig.thirdStageLevel) {
					cfg = (PetLevelCfg)t[level + 1];
				} else {
					cfg = (PetLevelCfg)t[level + 2];
				}
				
				// A missing id makes the Hashtable indexer return null, which is logged and then
				// returned.
				if (cfg == null)
				{
					Debug.LogErrorFormat("ERROR!!! {0} GetData {1} == null", typeof(PetLevelCfg), level);
				}
				return cfg;
			}
			Debug.LogErrorFormat("ERROR!!! {0} GetData {1} == null", typeof(PetLevelCfg), level);
			return null;

		}

		public static Hashtable GetDataByTag(string tag) {
			// An unknown tag throws KeyNotFoundException.
			return _dst[tag];
		}

		// 获取需要的内容
		public T GetEnumValue<T>(object type) {
			return default(T);
		}

		/// <summary>
		/// 清空当前表格缓存
		/// </summary>
		public override void Clear() {
			// Clears every table, not only the one for this instance's key.
			_dst.Clear();
		}

		public static string[] Path() {
			return new string[] {
				"Level"
			};
		}
	}

	#region 第二次封装
	[System.Serializable]
	public class _PetLevels_ : BaseConfigs{
		/// <summary>
		/// Hides the base list so that JsonUtility deserialises each row as a _PetLevel_vo_.
		/// </summary>
		public new List<_PetLevel_vo_> data;
	}

	[System.Serializable]
	public class _PetLevel_vo_ : BaseConfigVO {
		// 定义与json数据中同名称的变量
		public int id;
		public int level;
		public int exp;
		public int totalexp;
		public int hp;
		public int kp;
		public float skill1;
		public float skill2;
		public float skill3;
		public float skill4;
	}
	#endregion
}
