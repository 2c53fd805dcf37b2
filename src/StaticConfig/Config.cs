/*
 * Builds the config paths under ConfigManger.RootPath once, on first use, so Init(rootPath,
 * loader) must run before that; LoadAll then loads both tables.
 */
namespace StaticConfig {
    using UnityEngine;

    public class Config {

        public static string Level_Cfg = $"{ConfigManger.RootPath}Level";
        public static string ResourcesConf_Cfg = $"{ConfigManger.RootPath}ResourcesConf";

        public static void LoadAll() {
            ConfigManger.Load<PetLevelCfg>(PetLevelCfg.Path(), true);
            ConfigManger.Load<ResourcesConfCfg>(ResourcesConfCfg.Path(), true);
        }
    }
}
