/*
 * Protobuf-serializable video frame; field numbers 1 to 4 fix its wire layout.
 */
using ProtoBuf;

[ProtoContract]
class VideoPacket
{
	[ProtoMember(1)] public int width;
	[ProtoMember(2)] public int height;
	[ProtoMember(3)] public byte[] data;
	[ProtoMember(4)] public double timestamp;

	/// <summary>
	/// protobuf-net needs a parameterless constructor when deserializing.
	/// </summary>
	public VideoPacket() { }

	public VideoPacket(int width, int height, byte[] videoData, double timestamp) {
		this.width = width;
		this.height = height;
		this.data = videoData;
		this.timestamp = timestamp;
	}
}
