namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 资源查阅
    /// 路由:api/resource/detail
    /// 消息ID:
    /// </summary>
    public class resource_cs
    {
		/// <summary>
		/// Type is a string here but resource_sc_Data.resource_type is an int.
		/// </summary>
		public string resource_type;
		
		
		/// <summary>
		/// Resource to look up.
		/// </summary>
		public int resource_id;

		/// <summary>// 弹窗资源跳转传值 空:未跳转 mall商城 egg背包蛋 battle对战界面 report战报界面</summary>
		public string from;

        public static resource_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<resource_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
