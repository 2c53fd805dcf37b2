using StaticConfig;
using YooAsset;

internal class ConfigLoader : IConfigLoader
{
    string IConfigLoader.LoadTextAsset(string path)
    {
        // Reads the config text synchronously from the default package, then releases the handle.
        RawFileOperationHandle handle = YooAssets.GetPackage(GameConfig.packageName).LoadRawFileSync(path);
        string text = handle.GetRawFileText();
        handle.Release();
        return text;
    }
}
