/*
 * Supplies the guide ID the player is currently on and the tip text shown for each guide step.
 * guideList is read front-first, and tips come from a lazily filled map, with hard-coded texts for
 * the later egg steps.
 */
using System.Collections.Generic;
using static GameConfig;

public static class GuideDataManager
{

    /// <summary>
    /// Only index 0 is ever read, as the current guide ID.
    /// </summary>
    public static List<int> guideList = new List<int>();

    public static Dictionary<GameConfig.Guide, string> guidTipMesMap = new Dictionary<GameConfig.Guide, string>();


    // 获取最近的目标
    public static bool GetCurGuideID(out int id)
    {
        id = -1;
        if (guideList.Count > 0)
        {
            id = guideList[0];
        }
        return guideList.Count > 0;
    }

    public static string GetCurTipMes(Guide guidetype, GuideLocalStep localStep = GuideLocalStep.Local_FirstStep)
    {
        // Filled on the first call only, so the map stays empty until a tip is first requested.
        if (guidTipMesMap.Count == 0)
        {
            guidTipMesMap.Add(Guide.Feed, "点击给你的学伴精灵喂食~");
            guidTipMesMap.Add(Guide.DressUp, "在这里可以进行装扮～");
            guidTipMesMap.Add(Guide.StageUp, "点击这里进行进阶吧~");
            guidTipMesMap.Add(Guide.EggCompound, "有学伴精灵蛋碎片可以合成啦~");
            guidTipMesMap.Add(Guide.EggIncubate, "有新的学伴精灵蛋可以孵化啦~");
        }

        if (guidetype == Guide.EggCompound && localStep == GuideLocalStep.Local_SecondStep)
        {
            return "点击这里合成学伴精灵蛋~";
        }
        else if ((guidetype == Guide.EggIncubate && localStep == GuideLocalStep.Local_SecondStep) ||
            (guidetype == Guide.EggIncubate && localStep == GuideLocalStep.Local_ThirdStep))
        {
            return "点击这里开始孵化吧~";
        }
        // Only the five mapped guide types can reach here; any other value makes the dictionary
        // indexer throw KeyNotFoundException.
        return guidTipMesMap[guidetype];
    }
}
