/*
 * Contract for objects that write themselves to a protobuf CodedOutputStream and supply a
 * MessageParser.
 */
using Google.Protobuf;

namespace Core.DataManagement
{
    public interface IProtobuffSerializer
    {
        void WriteTo(CodedOutputStream output);
        MessageParser GetParser();
    }
}
