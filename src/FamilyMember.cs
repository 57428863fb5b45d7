/*
 * Holds one family member's record. Parse reads it from a JSON object, mapping the nick key to
 * name and lastSync to lastLoginTime.
 */
using SimpleJson;
using System;

public class FamilyMember
{ 
	public int uid;
	public FamilyRole role;
	public string name;
	public int cityLevel;
	public int headIcon;
	public long lastLoginTime; // UTC（Coordinated Universal Time）

    public static FamilyMember Parse(JsonObject data)
    {
        FamilyMember member = new FamilyMember();
        member.uid = Convert.ToInt32(data["uid"]);
        // The integer is cast straight to FamilyRole, and C# does not check it against the defined
        // members, so an unknown value passes through.
        member.role = (FamilyRole)Convert.ToInt32(data["role"]);
        member.name = data["nick"].ToString();
        member.cityLevel = Convert.ToInt32(data["cityLevel"]);
        member.headIcon = Convert.ToInt32(data["headIcon"]);
        member.lastLoginTime = Convert.ToInt64(data["lastSync"]); // UTC
        return member;
    }
}
