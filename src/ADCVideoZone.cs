/*
 * Holds a video zone id and its zone type, both set by the constructor.
 */
using UnityEngine;

public class ADCVideoZone
{
	public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
	{
		this.zoneId = newZoneId;
		this.zoneType = newVideoZoneType;
	}

	public ADCVideoZoneType zoneType;

	public string zoneId = string.Empty;
}
