/*
 * Room-exit kinds as a protobuf enum, whose OriginalName attributes supply each member's proto
 * name to Google.Protobuf reflection and JSON formatting.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace Protocol
{ 
    	public enum ExitRoomType {
		/// <summary>
		///学习中心
		/// </summary>
		[pbr::OriginalName("CloseType_ExitRoom_LearnCenter")] CloseType_ExitRoom_LearnCenter = 1,
		/// <summary>
		///直播课
		/// </summary>
		[pbr::OriginalName("CloseType_ExitRoom_Live")] CloseType_ExitRoom_Live = 2,
	}
}
