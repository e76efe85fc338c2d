// Part of the replacement of the Photon client library: the wire format shared by PhotonPeer and the
// game-server stand-in. A frame is an int32 length and a body: kind byte, code byte, for responses
// the return code and debug message, then the parameters as key byte + type tag + value.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
    public static class Protocol
    {
        /// <summary>The handshake frame the client sends on EstablishEncryption and the server echoes.</summary>
        public static readonly object Handshake = new object();

        private const byte KindHandshake = 0, KindRequest = 1, KindResponse = 2, KindEvent = 3;

        /// <summary>Writes an OperationRequest, OperationResponse, EventData or Handshake as one frame.</summary>
        public static void Write(Stream stream, object message)
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body, Encoding.UTF8);
            Dictionary<byte, object> parameters = null;
            switch (message)
            {
                case OperationRequest r: w.Write(KindRequest); w.Write(r.OperationCode); parameters = r.Parameters; break;
                case OperationResponse r:
                    w.Write(KindResponse); w.Write(r.OperationCode); w.Write(r.ReturnCode);
                    WriteValue(w, r.DebugMessage); parameters = r.Parameters; break;
                case EventData e: w.Write(KindEvent); w.Write(e.Code); parameters = e.Parameters; break;
                default:
                    if (message != Handshake) throw new ArgumentException("Unknown message " + message);
                    w.Write(KindHandshake); w.Write((byte)0); break;
            }
            w.Write((byte)(parameters?.Count ?? 0));
            if (parameters != null)
                foreach (var p in parameters) { w.Write(p.Key); WriteValue(w, p.Value); }
            w.Flush();
            var frame = new byte[4 + body.Length];
            BitConverter.GetBytes((int)body.Length).CopyTo(frame, 0);
            Array.Copy(body.GetBuffer(), 0, frame, 4, body.Length);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>Reads one frame; null at the end of the stream.</summary>
        public static object Read(Stream stream)
        {
            byte[] head = ReadExactly(stream, 4);
            if (head == null) return null;
            byte[] body = ReadExactly(stream, BitConverter.ToInt32(head, 0));
            if (body == null) throw new EndOfStreamException();
            var r = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
            byte kind = r.ReadByte(), code = r.ReadByte();
            short returnCode = 0;
            string debugMessage = null;
            if (kind == KindResponse) { returnCode = r.ReadInt16(); debugMessage = (string)ReadValue(r); }
            var parameters = new Dictionary<byte, object>();
            for (int i = r.ReadByte(); i > 0; i--) { byte key = r.ReadByte(); parameters[key] = ReadValue(r); }
            switch (kind)
            {
                case KindRequest: return new OperationRequest { OperationCode = code, Parameters = parameters };
                case KindResponse: return new OperationResponse { OperationCode = code, ReturnCode = returnCode, DebugMessage = debugMessage, Parameters = parameters };
                case KindEvent: return new EventData { Code = code, Parameters = parameters };
                default: return Handshake;
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int done = 0, n; done < count; done += n)
                if ((n = stream.Read(buffer, done, count - done)) <= 0) return null;
            return buffer;
        }

        private static void WriteValue(BinaryWriter w, object value)
        {
            switch (value)
            {
                case null: w.Write((byte)0); break;
                case byte v: w.Write((byte)1); w.Write(v); break;
                case short v: w.Write((byte)2); w.Write(v); break;
                case int v: w.Write((byte)3); w.Write(v); break;
                case long v: w.Write((byte)4); w.Write(v); break;
                case bool v: w.Write((byte)5); w.Write(v); break;
                case string v: w.Write((byte)6); w.Write(v); break;
                case byte[] v: w.Write((byte)7); w.Write(v.Length); w.Write(v); break;
                // This stub carries only null, byte, short, int, long, bool, string and byte
                // arrays, and any other value type throws here, unlike Photon's own serialization,
                // which also carries types such as float, double, arrays and hashtables.
                default: throw new ArgumentException("Type not carried: " + value.GetType());
            }
        }

        private static object ReadValue(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case 1: return r.ReadByte();
                case 2: return r.ReadInt16();
                case 3: return r.ReadInt32();
                case 4: return r.ReadInt64();
                case 5: return r.ReadBoolean();
                case 6: return r.ReadString();
                case 7: return r.ReadBytes(r.ReadInt32());
                default: return null;
            }
        }
    }
}
