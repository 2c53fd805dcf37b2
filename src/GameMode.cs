/// <summary>
/// Two enums naming the available game modes and game scenes.
/// </summary>
public enum GameMode
{
	Pet,
	Shop,
	Egg,
	Noth
}

public enum GameScene
{
	PetCultivate,//培育
	BeforeClassGame,//课前游戏
	EmptyScene,
}
