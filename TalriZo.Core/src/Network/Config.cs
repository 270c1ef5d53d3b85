/*
 * Holds the protocol-buffer messages that describe a client and the network features it asks for.
 * ClientConfig carries identity, version and audio-format numbers plus an optional Features
 * message; Features groups five optional feature sub-messages; MultiPayLoadFeature is one of
 * those. Every class follows the same cycle: MergeFrom(CodedInputStream) reads tagged fields off
 * the wire, WriteTo writes back only the fields that differ from their default, and CalculateSize
 * must predict exactly the bytes WriteTo emits. Tags a class does not recognise are kept in its
 * _unknownFields and written after the known fields. Sub-messages count as present only when
 * non-null, and merges create them on demand and merge into them rather than replace them.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace TalriZo.Network {

  #region Messages
  /// <summary>
  /// Root message. Its scalar fields treat "" for strings, 0 for ints and false for bools as unset,
  /// so a default value is never written and never overwrites an existing value during a merge.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public sealed class ClientConfig : pb::IMessage<ClientConfig> {
    /// <summary>
    /// Shared parser whose factory makes an empty ClientConfig for each parse, which ParseFrom then
    /// fills through MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<ClientConfig> _parser = new pb::MessageParser<ClientConfig>(() => new ClientConfig());
    /// <summary>
    /// Holds fields read with tags this class does not handle. It stays null until the first such
    /// field arrives, which is why every use either checks for null or goes through the static
    /// UnknownFieldSet helpers.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<ClientConfig> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Looks this type up in the file descriptor built by ConfigReflection. The index must stay
      // in step with the order of message types in that descriptor, as the matching getters of
      // Features (2) and MultiPayLoadFeature (3) also do.
      get { return global::TalriZo.Network.ConfigReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ClientConfig() {
    }

    /// <summary>
    /// Copy constructor. Strings are immutable, so sharing them is enough, while the nested
    /// Features is cloned so later edits to the copy's features do not reach the original. A null
    /// Features stays null, so absence carries over.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ClientConfig(ClientConfig other) : this() {
      name_ = other.name_;
      isPremium_ = other.isPremium_;
      appVersion_ = other.appVersion_;
      appVersionCode_ = other.appVersionCode_;
      apiVersion_ = other.apiVersion_;
      sampleRate_ = other.sampleRate_;
      bits_ = other.bits_;
      channels_ = other.channels_;
      requestedFeatures_ = other.requestedFeatures_ != null ? other.requestedFeatures_.Clone() : null;
      // Unknown fields are cloned as well, so writing the copy reproduces any fields this class
      // could not interpret.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ClientConfig Clone() {
      return new ClientConfig(this);
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 1;
    /// <summary>
    /// Starts as "" rather than null, and the setter keeps it non-null, which lets GetHashCode,
    /// WriteTo and CalculateSize read Name.Length without a null check.
    /// </summary>
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Name {
      get { return name_; }
      set {
        // Assigning null throws an ArgumentNullException from CheckNotNull, so the field is
        // cleared by assigning "" instead.
        name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "appVersion" field.</summary>
    public const int AppVersionFieldNumber = 3;
    private string appVersion_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string AppVersion {
      get { return appVersion_; }
      set {
        appVersion_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "appVersionCode" field.</summary>
    public const int AppVersionCodeFieldNumber = 4;
    private int appVersionCode_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int AppVersionCode {
      get { return appVersionCode_; }
      set {
        appVersionCode_ = value;
      }
    }

    /// <summary>Field number for the "apiVersion" field.</summary>
    public const int ApiVersionFieldNumber = 5;
    private int apiVersion_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int ApiVersion {
      get { return apiVersion_; }
      set {
        apiVersion_ = value;
      }
    }

    /// <summary>Field number for the "sampleRate" field.</summary>
    public const int SampleRateFieldNumber = 6;
    private int sampleRate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int SampleRate {
      get { return sampleRate_; }
      set {
        sampleRate_ = value;
      }
    }

    /// <summary>Field number for the "bits" field.</summary>
    public const int BitsFieldNumber = 7;
    private int bits_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int Bits {
      get { return bits_; }
      set {
        bits_ = value;
      }
    }

    /// <summary>Field number for the "channels" field.</summary>
    public const int ChannelsFieldNumber = 8;
    private int channels_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int Channels {
      get { return channels_; }
      set {
        channels_ = value;
      }
    }

    /// <summary>Field number for the "requestedFeatures" field.</summary>
    public const int RequestedFeaturesFieldNumber = 9;
    /// <summary>
    /// The only message-typed field of ClientConfig. A null here means absent, which is distinct
    /// from an empty Features instance: an empty instance counts as present and is written.
    /// </summary>
    private global::TalriZo.Network.Features requestedFeatures_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::TalriZo.Network.Features RequestedFeatures {
      get { return requestedFeatures_; }
      set {
        requestedFeatures_ = value;
      }
    }

    /// <summary>Field number for the "isPremium" field.</summary>
    public const int IsPremiumFieldNumber = 10;
    private bool isPremium_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool IsPremium {
      get { return isPremium_; }
      set {
        isPremium_ = value;
      }
    }

    /// <summary>
    /// The as cast turns any object that is not a ClientConfig into null, which the typed overload
    /// answers with false.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as ClientConfig);
    }

    /// <summary>
    /// Compares field by field and stops at the first difference. Unknown fields count too, so two
    /// messages with the same known fields but different unrecognised data are not equal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(ClientConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Name != other.Name) return false;
      if (AppVersion != other.AppVersion) return false;
      if (AppVersionCode != other.AppVersionCode) return false;
      if (ApiVersion != other.ApiVersion) return false;
      if (SampleRate != other.SampleRate) return false;
      if (Bits != other.Bits) return false;
      if (Channels != other.Channels) return false;
      // object.Equals handles null on either side: two absent Features are equal, while an absent
      // one and an empty instance are not.
      if (!object.Equals(RequestedFeatures, other.RequestedFeatures)) return false;
      if (IsPremium != other.IsPremium) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts from 1 and XORs in the hash of each field that is not at its default. An unset scalar
    /// and one explicitly set to its default therefore hash alike, matching Equals, which cannot
    /// tell them apart either.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (AppVersion.Length != 0) hash ^= AppVersion.GetHashCode();
      if (AppVersionCode != 0) hash ^= AppVersionCode.GetHashCode();
      if (ApiVersion != 0) hash ^= ApiVersion.GetHashCode();
      if (SampleRate != 0) hash ^= SampleRate.GetHashCode();
      if (Bits != 0) hash ^= Bits.GetHashCode();
      if (Channels != 0) hash ^= Channels.GetHashCode();
      if (requestedFeatures_ != null) hash ^= RequestedFeatures.GetHashCode();
      if (IsPremium != false) hash ^= IsPremium.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      // Formats the message as JSON text for logs and debugging; this is not the wire format.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes fields in ascending field-number order, each preceded by a one-byte tag computed as
    /// (field number &lt;&lt; 3) | wire type. Name is field 1, length-delimited (wire type 2),
    /// giving tag 10; Channels is field 8 as a varint (wire type 0), giving tag 64. For Name "ab"
    /// and Channels 2 the output is 10, 2, 'a', 'b', 64, 2, six bytes in all.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      if (Name.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(Name);
      }
      if (AppVersion.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(AppVersion);
      }
      if (AppVersionCode != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(AppVersionCode);
      }
      if (ApiVersion != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(ApiVersion);
      }
      if (SampleRate != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(SampleRate);
      }
      if (Bits != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(Bits);
      }
      if (Channels != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(Channels);
      }
      // Tag 74 is field 9, length-delimited. WriteMessage writes the nested size followed by the
      // Features bytes, so an empty but non-null Features still costs two bytes: the tag and a
      // zero length.
      if (requestedFeatures_ != null) {
        output.WriteRawTag(74);
        output.WriteMessage(RequestedFeatures);
      }
      // Tag 80 is field 10 as a varint. false is never written, so only true reaches the wire.
      if (IsPremium != false) {
        output.WriteRawTag(80);
        output.WriteBool(IsPremium);
      }
      // Unknown fields go last, after all the known ones.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    /// <summary>
    /// Must agree byte for byte with WriteTo, because the library uses this count to size output
    /// and to write length prefixes for nested messages; changing a field in one method without the
    /// other corrupts the encoding. Each leading 1 is the tag byte, which fits in one byte because
    /// every tag here is below 128. For the Name "ab" and Channels 2 example the total is (1 + 3) +
    /// (1 + 1) = 6.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (AppVersion.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(AppVersion);
      }
      if (AppVersionCode != 0) {
        // ComputeInt32Size counts varint bytes: 1 for values 0 to 127, 2 for 300, and 10 for any
        // negative value, which is sign-extended to 64 bits.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(AppVersionCode);
      }
      if (ApiVersion != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ApiVersion);
      }
      if (SampleRate != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(SampleRate);
      }
      if (Bits != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Bits);
      }
      if (Channels != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Channels);
      }
      if (requestedFeatures_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RequestedFeatures);
      }
      if (IsPremium != false) {
        // A bool takes the tag byte plus a single varint byte.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Merges another in-memory message into this one. Scalar and string fields are copied only
    /// when non-default in other, so a merge can never reset a field to 0, "" or false. A null
    /// other is ignored.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(ClientConfig other) {
      if (other == null) {
        return;
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.AppVersion.Length != 0) {
        AppVersion = other.AppVersion;
      }
      if (other.AppVersionCode != 0) {
        AppVersionCode = other.AppVersionCode;
      }
      if (other.ApiVersion != 0) {
        ApiVersion = other.ApiVersion;
      }
      if (other.SampleRate != 0) {
        SampleRate = other.SampleRate;
      }
      if (other.Bits != 0) {
        Bits = other.Bits;
      }
      if (other.Channels != 0) {
        Channels = other.Channels;
      }
      // The nested Features is created on demand and merged into, not replaced, so sub-features
      // already set here survive unless other also sets them.
      if (other.requestedFeatures_ != null) {
        if (requestedFeatures_ == null) {
          requestedFeatures_ = new global::TalriZo.Network.Features();
        }
        RequestedFeatures.MergeFrom(other.RequestedFeatures);
      }
      if (other.IsPremium != false) {
        IsPremium = other.IsPremium;
      }
      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0, which marks the end of the input or of the current
    /// nested message's length. A scalar field seen more than once keeps the last value, while
    /// repeated occurrences of Features are merged together. Fields that do not appear keep their
    /// existing values, so calling this on a non-empty message overlays the input onto it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          // Any tag not listed below, including a known field number arriving with an unexpected
          // wire type, is stored in _unknownFields instead of failing, so messages carrying extra
          // fields still parse and keep them.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // Goes through the property setter, so the non-null rule still holds; ReadString
            // decodes the bytes as UTF-8.
            Name = input.ReadString();
            break;
          }
          case 26: {
            AppVersion = input.ReadString();
            break;
          }
          case 32: {
            AppVersionCode = input.ReadInt32();
            break;
          }
          case 40: {
            ApiVersion = input.ReadInt32();
            break;
          }
          case 48: {
            SampleRate = input.ReadInt32();
            break;
          }
          case 56: {
            Bits = input.ReadInt32();
            break;
          }
          case 64: {
            Channels = input.ReadInt32();
            break;
          }
          case 74: {
            // Reuses an existing Features, so a second occurrence of field 9 merges into the first
            // instead of discarding it.
            if (requestedFeatures_ == null) {
              requestedFeatures_ = new global::TalriZo.Network.Features();
            }
            input.ReadMessage(requestedFeatures_);
            break;
          }
          case 80: {
            IsPremium = input.ReadBool();
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Container for five optional feature messages, each tracked only by being null or non-null; it
  /// has no scalar fields of its own.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public sealed class Features : pb::IMessage<Features> {
    private static readonly pb::MessageParser<Features> _parser = new pb::MessageParser<Features>(() => new Features());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<Features> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::TalriZo.Network.ConfigReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Features() {
    }

    /// <summary>
    /// Clones each present sub-message through its own Clone and leaves absent ones null, so
    /// presence carries over to the copy.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Features(Features other) : this() {
      multiPayload_ = other.multiPayload_ != null ? other.multiPayload_.Clone() : null;
      streamData_ = other.streamData_ != null ? other.streamData_.Clone() : null;
      compression_ = other.compression_ != null ? other.compression_.Clone() : null;
      messages_ = other.messages_ != null ? other.messages_.Clone() : null;
      retransmission_ = other.retransmission_ != null ? other.retransmission_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Features Clone() {
      return new Features(this);
    }

    /// <summary>Field number for the "multiPayload" field.</summary>
    public const int MultiPayloadFieldNumber = 1;
    /// <summary>
    /// A null here means the feature was not sent. The setter does no check, so assigning null
    /// clears the feature.
    /// </summary>
    private global::TalriZo.Network.MultiPayLoadFeature multiPayload_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::TalriZo.Network.MultiPayLoadFeature MultiPayload {
      get { return multiPayload_; }
      set {
        multiPayload_ = value;
      }
    }

    /// <summary>Field number for the "streamData" field.</summary>
    public const int StreamDataFieldNumber = 2;
    private global::TalriZo.Network.StreamDataFeature streamData_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::TalriZo.Network.StreamDataFeature StreamData {
      get { return streamData_; }
      set {
        streamData_ = value;
      }
    }

    /// <summary>Field number for the "compression" field.</summary>
    public const int CompressionFieldNumber = 3;
    private global::TalriZo.Network.CompressionFeature compression_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::TalriZo.Network.CompressionFeature Compression {
      get { return compression_; }
      set {
        compression_ = value;
      }
    }

    /// <summary>Field number for the "messages" field.</summary>
    public const int MessagesFieldNumber = 4;
    private global::TalriZo.Network.MessagesFeature messages_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::TalriZo.Network.MessagesFeature Messages {
      get { return messages_; }
      set {
        messages_ = value;
      }
    }

    /// <summary>Field number for the "retransmission" field.</summary>
    public const int RetransmissionFieldNumber = 5;
    private global::TalriZo.Network.RetransmissionFeature retransmission_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::TalriZo.Network.RetransmissionFeature Retransmission {
      get { return retransmission_; }
      set {
        retransmission_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as Features);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(Features other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(MultiPayload, other.MultiPayload)) return false;
      if (!object.Equals(StreamData, other.StreamData)) return false;
      if (!object.Equals(Compression, other.Compression)) return false;
      if (!object.Equals(Messages, other.Messages)) return false;
      if (!object.Equals(Retransmission, other.Retransmission)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Absent sub-messages add nothing to the hash, while present ones, even empty ones, fold in
    /// their own hash.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      if (multiPayload_ != null) hash ^= MultiPayload.GetHashCode();
      if (streamData_ != null) hash ^= StreamData.GetHashCode();
      if (compression_ != null) hash ^= Compression.GetHashCode();
      if (messages_ != null) hash ^= Messages.GetHashCode();
      if (retransmission_ != null) hash ^= Retransmission.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Tags 10, 18, 26, 34 and 42 are fields 1 to 5, all length-delimited (wire type 2); for
    /// example, field 3 gives (3 &lt;&lt; 3) | 2 = 26.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      if (multiPayload_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(MultiPayload);
      }
      if (streamData_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(StreamData);
      }
      if (compression_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Compression);
      }
      if (messages_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(Messages);
      }
      if (retransmission_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(Retransmission);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    /// <summary>
    /// Mirrors WriteTo. Each present sub-message costs one tag byte plus its varint length prefix
    /// and body, so an empty present sub-message counts 1 + 1 = 2 bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (multiPayload_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MultiPayload);
      }
      if (streamData_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StreamData);
      }
      if (compression_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Compression);
      }
      if (messages_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Messages);
      }
      if (retransmission_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Retransmission);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Each sub-message present in other is merged into the matching one here, which is created
    /// first if absent. Sub-messages absent in other leave this side untouched.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(Features other) {
      if (other == null) {
        return;
      }
      if (other.multiPayload_ != null) {
        if (multiPayload_ == null) {
          multiPayload_ = new global::TalriZo.Network.MultiPayLoadFeature();
        }
        MultiPayload.MergeFrom(other.MultiPayload);
      }
      if (other.streamData_ != null) {
        if (streamData_ == null) {
          streamData_ = new global::TalriZo.Network.StreamDataFeature();
        }
        StreamData.MergeFrom(other.StreamData);
      }
      if (other.compression_ != null) {
        if (compression_ == null) {
          compression_ = new global::TalriZo.Network.CompressionFeature();
        }
        Compression.MergeFrom(other.Compression);
      }
      if (other.messages_ != null) {
        if (messages_ == null) {
          messages_ = new global::TalriZo.Network.MessagesFeature();
        }
        Messages.MergeFrom(other.Messages);
      }
      if (other.retransmission_ != null) {
        if (retransmission_ == null) {
          retransmission_ = new global::TalriZo.Network.RetransmissionFeature();
        }
        Retransmission.MergeFrom(other.Retransmission);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Same loop as in ClientConfig. Each known tag creates its sub-message if needed and merges
    /// the nested bytes into it, so a sub-message split across several occurrences ends up
    /// combined.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            if (multiPayload_ == null) {
              multiPayload_ = new global::TalriZo.Network.MultiPayLoadFeature();
            }
            input.ReadMessage(multiPayload_);
            break;
          }
          case 18: {
            if (streamData_ == null) {
              streamData_ = new global::TalriZo.Network.StreamDataFeature();
            }
            input.ReadMessage(streamData_);
            break;
          }
          case 26: {
            if (compression_ == null) {
              compression_ = new global::TalriZo.Network.CompressionFeature();
            }
            input.ReadMessage(compression_);
            break;
          }
          case 34: {
            if (messages_ == null) {
              messages_ = new global::TalriZo.Network.MessagesFeature();
            }
            input.ReadMessage(messages_);
            break;
          }
          case 42: {
            if (retransmission_ == null) {
              retransmission_ = new global::TalriZo.Network.RetransmissionFeature();
            }
            input.ReadMessage(retransmission_);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Feature holding an activation flag and two int limits. All three are scalars with default
  /// values that are never written, so the message is empty on the wire when none is set.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public sealed class MultiPayLoadFeature : pb::IMessage<MultiPayLoadFeature> {
    private static readonly pb::MessageParser<MultiPayLoadFeature> _parser = new pb::MessageParser<MultiPayLoadFeature>(() => new MultiPayLoadFeature());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<MultiPayLoadFeature> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::TalriZo.Network.ConfigReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public MultiPayLoadFeature() {
    }

    /// <summary>
    /// All fields are value types, so a field-wise copy plus the cloned unknown fields gives an
    /// independent message.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public MultiPayLoadFeature(MultiPayLoadFeature other) : this() {
      activated_ = other.activated_;
      maxPayloadSize_ = other.maxPayloadSize_;
      maxElapsedTimeBetweenPayloads_ = other.maxElapsedTimeBetweenPayloads_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public MultiPayLoadFeature Clone() {
      return new MultiPayLoadFeature(this);
    }

    /// <summary>Field number for the "activated" field.</summary>
    public const int ActivatedFieldNumber = 1;
    private bool activated_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Activated {
      get { return activated_; }
      set {
        activated_ = value;
      }
    }

    /// <summary>Field number for the "maxPayloadSize" field.</summary>
    public const int MaxPayloadSizeFieldNumber = 2;
    /// <summary>
    /// Only stored and serialized here, with no range check; a negative value is accepted and
    /// written as a 10-byte varint.
    /// </summary>
    private int maxPayloadSize_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int MaxPayloadSize {
      get { return maxPayloadSize_; }
      set {
        maxPayloadSize_ = value;
      }
    }

    /// <summary>Field number for the "maxElapsedTimeBetweenPayloads" field.</summary>
    public const int MaxElapsedTimeBetweenPayloadsFieldNumber = 3;
    /// <summary>
    /// Stored as given with no range check. 0 counts as unset, so it is neither written nor merged
    /// over an existing value.
    /// </summary>
    private int maxElapsedTimeBetweenPayloads_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int MaxElapsedTimeBetweenPayloads {
      get { return maxElapsedTimeBetweenPayloads_; }
      set {
        maxElapsedTimeBetweenPayloads_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as MultiPayLoadFeature);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(MultiPayLoadFeature other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Activated != other.Activated) return false;
      if (MaxPayloadSize != other.MaxPayloadSize) return false;
      if (MaxElapsedTimeBetweenPayloads != other.MaxElapsedTimeBetweenPayloads) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts at 1 and XORs in each non-default field, so a message with every field at its default
    /// and no unknown fields hashes to 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      if (Activated != false) hash ^= Activated.GetHashCode();
      if (MaxPayloadSize != 0) hash ^= MaxPayloadSize.GetHashCode();
      if (MaxElapsedTimeBetweenPayloads != 0) hash ^= MaxElapsedTimeBetweenPayloads.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Tags 8, 16 and 24 are fields 1 to 3 as varints. With Activated true and MaxPayloadSize 300
    /// the output is 8, 1, 16, 0xAC, 0x02: five bytes, since 300 needs two varint bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      if (Activated != false) {
        output.WriteRawTag(8);
        output.WriteBool(Activated);
      }
      if (MaxPayloadSize != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(MaxPayloadSize);
      }
      if (MaxElapsedTimeBetweenPayloads != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(MaxElapsedTimeBetweenPayloads);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    /// <summary>
    /// For the same example this returns (1 + 1) + (1 + 2) = 5, matching what WriteTo emits.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (Activated != false) {
        size += 1 + 1;
      }
      if (MaxPayloadSize != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxPayloadSize);
      }
      if (MaxElapsedTimeBetweenPayloads != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxElapsedTimeBetweenPayloads);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// false and 0 in other are treated as unset, so a merge can switch Activated on but never off,
    /// and can never clear either limit back to 0.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(MultiPayLoadFeature other) {
      if (other == null) {
        return;
      }
      if (other.Activated != false) {
        Activated = other.Activated;
      }
      if (other.MaxPayloadSize != 0) {
        MaxPayloadSize = other.MaxPayloadSize;
      }
      if (other.MaxElapsedTimeBetweenPayloads != 0) {
        MaxElapsedTimeBetweenPayloads = other.MaxElapsedTimeBetweenPayloads;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads until ReadTag returns 0. For repeated tags the last value wins, and unrecognised tags
    /// go to _unknownFields rather than raising an error.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            Activated = input.ReadBool();
            break;
          }
          case 16: {
            MaxPayloadSize = input.ReadInt32();
            break;
          }
          case 24: {
            MaxElapsedTimeBetweenPayloads = input.ReadInt32();
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
