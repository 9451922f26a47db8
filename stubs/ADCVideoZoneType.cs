// Stand-in for the ad SDK's video zone type; ad services are not rebuilt and no member is used.
public enum ADCVideoZoneType
{
}
