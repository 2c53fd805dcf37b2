using StaticConfig;
using YooAsset;

internal class ConfigLoader : IConfigLoader
{
    string IConfigLoader.LoadTextAsset(string path)
    {
        // Reads the config text synchronously from the default package.
        return YooAssets.GetPackage(GameConfig.packageName).LoadRawFileSync(path).GetRawFileText();
    }
}
