using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.IDDA.Data
{
    /// <summary>
    /// Connected elements at two ends of a channel.
    /// </summary>
    public class ChannelConnection
    {
        /// <summary>
        /// Both ends default to ObjectId.Null, which stays when the channel has no connection at
        /// that end; consumers compare against these ids directly.
        /// </summary>
        public ObjectId channelId { get; set; } = ObjectId.Null;
        public string channelName { get; set; } = string.Empty;
        /// <summary>
        /// startConnection is the upstream entity. could be a structure, a pipe, a channel, or a storm water control.
        /// </summary>
        public ObjectId startConnectionId { get; set; } = ObjectId.Null;
        /// <summary>
        /// endConnection is the downstream entity. could be a structure, a pipe, a channel, or a storm water control.
        /// </summary>
        public ObjectId endConnectionId { get; set; } = ObjectId.Null;
    }
}
