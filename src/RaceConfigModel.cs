/*
 * Defines JsonUtility data classes for race rules. A GameConfigVilocity root wraps GameRules,
 * which nests sections for speed, collision penalties and score bonuses, and a separate PetRule
 * lists a speed for each pet level. Each class has a static CreateFromJSON and an instance
 * SaveToString, so any section can be parsed or written on its own. JsonUtility matches JSON keys
 * to these public field names, so renaming a field changes the JSON the class expects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Marked [Serializable] so JsonUtility can create it and fill it when it is nested inside another
/// class.
/// </summary>
[Serializable]
public class ObstacleCollision
{
    public int dizzinessDuration;
    public int reducedSpeed;

    // 从 JSON 字符串加载和转换的方法
    public static ObstacleCollision CreateFromJSON(string jsonString)
    {
        // Returns a new instance. JSON keys with no matching field are ignored, and fields with no
        // key keep their default values.
        return JsonUtility.FromJson<ObstacleCollision>(jsonString);
    }

    // 将对象保存为 JSON 字符串的方法
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[Serializable]
public class PlayerCollision
{
    public int dizzinessDuration;
    public int reducedSpeed;

    // 从 JSON 字符串加载和转换的方法
    public static PlayerCollision CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<PlayerCollision>(jsonString);
    }

    // 将对象保存为 JSON 字符串的方法
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[Serializable]
public class CollisionPenalties
{
    public EdgeCollision edgeCollision;
    public PlayerCollision playerCollision;

    // 从 JSON 字符串加载和转换的方法
    public static CollisionPenalties CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<CollisionPenalties>(jsonString);
    }

    // 将对象保存为 JSON 字符串的方法
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[Serializable]
public class ScoreBonusRange
{
    public int id;
    public int minScore;
    /// <summary>
    /// id, minScore, maxScore and speed come straight from JSON. This class neither checks that
    /// minScore ≤ maxScore nor sorts the ranges.
    /// </summary>
    public int maxScore;
    public int speed;

    // 从 JSON 字符串加载和转换的方法
    public static ScoreBonusRange CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<ScoreBonusRange>(jsonString);
    }

    // 将对象保存为 JSON 字符串的方法
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[Serializable]
public class BoostDurationByScoreItem
{
    public int minScore;
    public int maxScore;
    public float duration;

    // 从 JSON 字符串加载和转换的方法
    public static BoostDurationByScoreItem CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<BoostDurationByScoreItem>(jsonString);
    }

    // 将对象保存为 JSON 字符串的方法
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[Serializable]
public class ScoreBonus
{
    /// <summary>
    /// Each list element is parsed as its own object. For example,
    /// [{"minScore":60,"maxScore":69,"speed":75}] gives one ScoreBonusRange.
    /// </summary>
    public List<ScoreBonusRange> scoreBonusRange;
    public List<BoostDurationByScoreItem> boostDurationByScore;

    // 从 JSON 字符串加载和转换的方法
    public static ScoreBonus CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<ScoreBonus>(jsonString);
    }

    // 将对象保存为 JSON 字符串的方法
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[Serializable]
public class GameRules
{
    public int baseSpeed;
    public ControlSpeeds controlSpeeds;
    public CollisionPenalties collisionPenalties;
    public ScoreBonus scoreBonus;

    // 从 JSON 字符串加载和转换的方法
    public static GameRules CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<GameRules>(jsonString);
    }

    // 将对象保存为 JSON 字符串的方法
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}


[Serializable]
public class GameConfigVilocity
{
    /// <summary>
    /// The top level of the JSON must contain a gameRules object for the nested rules to load.
    /// </summary>
    public GameRules gameRules;

    // 从 JSON 字符串加载和转换的方法
    public static GameConfigVilocity CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<GameConfigVilocity>(jsonString);
    }

    // 将对象保存为 JSON 字符串的方法
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}


[Serializable]
public class PetRuleItem
{
    /// <summary>
    /// PetLevel starts with a capital letter, so the JSON key must also be "PetLevel", because keys
    /// are matched case-sensitively.
    /// </summary>
    public int PetLevel;
    public int speed;

    // 从 JSON 字符串加载和转换的方法
    public static PetRuleItem CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<PetRuleItem>(jsonString);
    }

    // 将对象保存为 JSON 字符串的方法
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[Serializable]
public class PetRule
{
    /// <summary>
    /// The JSON must be an object such as {"petRule":[...]}, not a bare array, because JsonUtility
    /// cannot parse an array at the top level.
    /// </summary>
    public List<PetRuleItem> petRule;

    // 从 JSON 字符串加载和转换的方法
    public static PetRule CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<PetRule>(jsonString);
    }

    // 将对象保存为 JSON 字符串的方法
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}
