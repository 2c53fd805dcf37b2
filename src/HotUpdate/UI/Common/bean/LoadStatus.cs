/*
 * Load states are numbered from 1, so the default value 0 names no member.
 */
namespace HotUpdate.UI.Common.bean
{
	public enum LoadStatus
	{
		Init = 1,
		Loading,
		LoadSuccess,
		LoadFail,
	}
}
