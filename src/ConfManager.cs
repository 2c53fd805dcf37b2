/*
 * On Awake, sets the config loader, loads all tables, then validates the resource table.
 */
using StaticConfig;

public class ConfManager : MonoSinglton<ConfManager>
{
    private void Awake()
    {
        ConfigManger.Init(string.Empty, new ConfigLoader());
        //加载静态资源配置表
        Config.LoadAll();
        //只做验证资源表是否正确，如果不正确就会抛出异常
        ResourcesConfCfg.GetAllData();
    }
}
