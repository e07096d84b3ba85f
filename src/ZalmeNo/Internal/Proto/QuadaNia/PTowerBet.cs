using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace ZalmeNo.Internal.Proto.QuadaNia
{
    /// <summary>
    /// Tower bet message. Fields left at zero or empty are not written, and unknown fields are kept
    /// so a round trip does not lose them.
    /// </summary>
    public sealed class PTowerBet : IMessage<PTowerBet>, IMessage, IEquatable<PTowerBet>, IDeepCloneable<PTowerBet>, IBufferMessage
    {
        private static readonly MessageParser<PTowerBet> _parser = new MessageParser<PTowerBet>(() => new PTowerBet());

        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public static MessageParser<PTowerBet> Parser => _parser;

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => QuadaniaTowerReflection.Descriptor.MessageTypes[6];

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public PTowerBet()
        {
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public PTowerBet(PTowerBet other) : this()
        {
            id_ = other.id_;
            placeId_ = other.placeId_;
            currency_ = other.currency_;
            stateId_ = other.stateId_;
            bet_ = other.bet_;
            win_ = other.win_;
            status_ = other.status_;
            // Unknown fields are cloned too, so changing the copy does not touch the source.
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public PTowerBet Clone()
        {
            return new PTowerBet(this);
        }

        public const int IdFieldNumber = 1;
        private ulong id_;

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public ulong Id
        {
            get { return id_; }
            set { id_ = value; }
        }

        public const int PlaceIdFieldNumber = 2;
        private uint placeId_;

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public uint PlaceId
        {
            get { return placeId_; }
            set { placeId_ = value; }
        }

        public const int CurrencyFieldNumber = 3;
        private string currency_ = "";

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public string Currency
        {
            get { return currency_; }
            // A null assignment throws; use an empty string to clear the field.
            set { currency_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int StateIdFieldNumber = 4;
        private ulong stateId_;

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public ulong StateId
        {
            get { return stateId_; }
            set { stateId_ = value; }
        }

        public const int BetFieldNumber = 5;
        private ulong bet_;

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public ulong Bet
        {
            get { return bet_; }
            set { bet_ = value; }
        }

        public const int WinFieldNumber = 6;
        private ulong win_;

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public ulong Win
        {
            get { return win_; }
            set { win_ = value; }
        }

        public const int StatusFieldNumber = 7;
        private PTowerBetStatus status_;

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public PTowerBetStatus Status
        {
            get { return status_; }
            set { status_ = value; }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as PTowerBet);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public bool Equals(PTowerBet other)
        {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(other, this))
                return true;
            if (Id != other.Id) return false;
            if (PlaceId != other.PlaceId) return false;
            if (Currency != other.Currency) return false;
            if (StateId != other.StateId) return false;
            if (Bet != other.Bet) return false;
            if (Win != other.Win) return false;
            if (Status != other.Status) return false;
            // Unknown fields take part in equality, so two messages with the same known fields can
            // still differ.
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (Id != 0UL) hash ^= Id.GetHashCode();
            if (PlaceId != 0) hash ^= PlaceId.GetHashCode();
            if (Currency.Length != 0) hash ^= Currency.GetHashCode();
            if (StateId != 0UL) hash ^= StateId.GetHashCode();
            if (Bet != 0UL) hash ^= Bet.GetHashCode();
            if (Win != 0UL) hash ^= Win.GetHashCode();
            // Fields at their default are skipped, matching the wire rule that defaults are not
            // sent.
            if (Status != 0) hash ^= Status.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (Id != 0UL)
            {
                // Tag = field number × 8 + wire type, for example Currency 3 × 8 + 2 = 26, and Bet
                // 5 × 8 + 0 = 40.
                output.WriteRawTag(8);
                output.WriteUInt64(Id);
            }
            if (PlaceId != 0)
            {
                output.WriteRawTag(16);
                output.WriteUInt32(PlaceId);
            }
            if (Currency.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(Currency);
            }
            if (StateId != 0UL)
            {
                output.WriteRawTag(32);
                output.WriteUInt64(StateId);
            }
            if (Bet != 0UL)
            {
                output.WriteRawTag(40);
                output.WriteUInt64(Bet);
            }
            if (Win != 0UL)
            {
                output.WriteRawTag(48);
                output.WriteUInt64(Win);
            }
            if (Status != 0)
            {
                output.WriteRawTag(56);
                output.WriteEnum((int) Status);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            // Each field costs one tag byte, since numbers 1 to 7 fit in one varint byte, plus its
            // value size.
            if (Id != 0UL) size += 1 + CodedOutputStream.ComputeUInt64Size(Id);
            if (PlaceId != 0) size += 1 + CodedOutputStream.ComputeUInt32Size(PlaceId);
            if (Currency.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Currency);
            if (StateId != 0UL) size += 1 + CodedOutputStream.ComputeUInt64Size(StateId);
            if (Bet != 0UL) size += 1 + CodedOutputStream.ComputeUInt64Size(Bet);
            if (Win != 0UL) size += 1 + CodedOutputStream.ComputeUInt64Size(Win);
            if (Status != 0) size += 1 + CodedOutputStream.ComputeEnumSize((int) Status);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void MergeFrom(PTowerBet other)
        {
            if (other == null)
                return;
            // Zero or empty values in other never overwrite set values here, so merging cannot
            // reset a field to its default.
            if (other.Id != 0UL) Id = other.Id;
            if (other.PlaceId != 0) PlaceId = other.PlaceId;
            if (other.Currency.Length != 0) Currency = other.Currency;
            if (other.StateId != 0UL) StateId = other.StateId;
            if (other.Bet != 0UL) Bet = other.Bet;
            if (other.Win != 0UL) Win = other.Win;
            if (other.Status != 0) Status = other.Status;
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode, GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            // A zero tag marks the end of input.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 8:
                        Id = input.ReadUInt64();
                        break;
                    case 16:
                        PlaceId = input.ReadUInt32();
                        break;
                    case 26:
                        Currency = input.ReadString();
                        break;
                    case 32:
                        StateId = input.ReadUInt64();
                        break;
                    case 40:
                        Bet = input.ReadUInt64();
                        break;
                    case 48:
                        Win = input.ReadUInt64();
                        break;
                    case 56:
                        // An enum number not defined in PTowerBetStatus is still cast and kept.
                        Status = (PTowerBetStatus) input.ReadEnum();
                        break;
                    default:
                        // Unknown tags are stored rather than dropped, so re-sending the message
                        // keeps them.
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }
}
