/*
 * Protobuf contracts for archive records: a hash key on its own, and a data block whose first two
 * fields repeat that key and then add its compression and its bytes. protobuf-net writes and reads
 * each property by the number in its ProtoMember attribute.
 */
using ProtoBuf;
using com.dalleria.satmon.messages;

namespace com.dalleria.satmon.messages.archive
{
    [ProtoContract(Name = "HashKeyMessage")]
    public class HashKeyMessage
    {
        [ProtoMember(1, Name = "hash")]
        public byte[] hash { get; set; }

        [ProtoMember(2, Name = "hash_type")]
        public HashTypeEnum hash_type { get; set; }
    }

    /// <summary>
    /// A data block: the key of its stored bytes, their compression and the bytes.
    /// </summary>
    [ProtoContract(Name = "DataBlockMessage")]
    public class DataBlockMessage
    {
        /// <summary>
        /// Fields 1 and 2 use the same numbers as in HashKeyMessage.
        /// </summary>
        [ProtoMember(1, Name = "hash")]
        public byte[] hash { get; set; }

        [ProtoMember(2, Name = "hash_type")]
        public HashTypeEnum hash_type { get; set; }

        [ProtoMember(3, Name = "compression")]
        public CompressionEnum compression { get; set; }

        [ProtoMember(4, Name = "data")]
        public byte[] data { get; set; }
    }
}
