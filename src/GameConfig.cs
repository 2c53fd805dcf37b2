/*
 * Holds global game settings: an accessor for the YooAsset package, guide enums, session values
 * assigned at runtime, and fixed numbers for pet stages, experience, costs and resource ids.
 */
using YooAsset;

public static class GameConfig
{
    /// <summary>
    /// Looks up DefaultPackage on every access, so it returns whatever YooAssets has registered
    /// under that name at that moment.
    /// </summary>
    public static ResourcePackage package
    {
        get { return YooAssets.GetPackage(packageName); }
    }

    /// <summary>
    /// Values are explicit, running 5 to 9 rather than starting at 0.
    /// </summary>
    public enum Guide
    {
        Feed = 5,
        DressUp = 6,
        StageUp = 7,
        EggCompound = 8,
        EggIncubate = 9,
    }

    public enum GuideLocalStep
    {
        /// <summary>
        /// The following members take 2 and 3.
        /// </summary>
        Local_FirstStep = 1,
        Local_SecondStep,
        Local_ThirdStep,
    }

    public enum GuideMesPosition
    {
        /// <summary>
        /// The following members take 2 and 3.
        /// </summary>
        GuideMesPosition_None = 1,
        GuideMesPosition_Up,
        GuideMesPosition_Left,
    }


    public const string packageName = "DefaultPackage";
    public static int stu_id { get; set; }
    public static int plan_id { get; set; }
    public static int class_id { get; set; }
    public static int biz_id { get; set; }
    public static int grade_id { get; set; }

    public static long patchTime { get; set; }
    public static int appVersion { get; set; }
    public static string cytelio { get; set; }
    public static string tal_token { get; set; }

    public static string scene_name { get; set; }
    //pet_states.json unLockLevel
    public const int secondStageLevel = 20;
    //pet_states.json initCost
    public const int secondStageCostDiamond = 2;
    //pet_states.json beginExp
    public const int beginSecondStageTotalExp = 10300;

    public const int maxPetLevel = 50;
    public const int thirdStageLevel = 40;
    public const int thirdStageCostDiamond = 3;
    /// <summary>
    /// Experience totals rise in step: 10300 for the second stage, 28325 for the third, and 40590
    /// at max level 50.
    /// </summary>
    public const int beginThirdStageTotalExp = 28325;
    public const int beginLevelMaxTotalExp = 40590;

    public const int energyResourcesID = 1000002;
    //energy.json eggCompoundNeed
    public const int eggCompoundNeed = 50;
    //energy.json accelerateNeed
    public const int accelerateNeed = 40;

    //food.json needs fruit
    public const int foodNeedFruit = 1;
    //food.json needs coin
    public const int foodNeedStudyCoin = 10;
    //food.json offerExp
    public const int foodExperience = 40;

    public const int fruitID = 1000001;
    public const int studyCoinID = 1000003;
    public const int fragmentsID = 1000004;

    //default.json StageId
    public const int defaultStageID = 4000005;
    //场景中使用的宝箱ID
    public const int blindBoxScrollID = 1000012;

    public static int course_id { get; set; }

    public static int online_time{get;set;}
    
    public static bool mainscene_active { get; set; }
}
