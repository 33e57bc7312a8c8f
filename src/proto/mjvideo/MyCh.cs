/*
 * Declares protobuf-net contracts for one nested record. ZhjMessage is the root: it holds scalar
 * header values, several repeated value lists, one ActInfMessage, and lists of Namenich,
 * OptMessage and OptMoneyInfo entries, while ActInfMessage in turn holds PlayMessage and
 * PlayWinMessage lists. Serializing or deserializing a ZhjMessage walks this tree by field number,
 * so each class's numbers and DataFormat settings form the wire contract and must match the data
 * being exchanged. Every class also implements IExtensible, keeping undeclared fields in a lazily
 * created extension object so they survive a read-then-write round trip.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;

namespace proto.mjvideo
{
    /// <summary>
    /// Two required unsigned varints and one repeated signed list. Because opt_lose_coin uses int
    /// with TwosComplement rather than ZigZag, a value of -5 takes ten bytes on the wire while 5
    /// takes one.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"OptMoneyInfo")]
    public class OptMoneyInfo : global::ProtoBuf.IExtensible
    {
        private uint _opt_type;
        /// <summary>
        /// IsRequired makes protobuf-net write the field even when it holds 0, so a zero is sent
        /// explicitly. With field 1 and the varint wire type, the tag byte is (1 &lt;&lt; 3) | 0 =
        /// 0x08.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"opt_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint opt_type
        {
            get { return _opt_type; }
            set { _opt_type = value; }
        }
        private uint _opt_win_step;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"opt_win_step", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint opt_win_step
        {
            get { return _opt_win_step; }
            set { _opt_win_step = value; }
        }
        /// <summary>
        /// This list is created once and has no setter: deserialization appends into it, and
        /// callers fill it with Add. Without IsPacked, each element is written with its own tag, so
        /// three entries produce three field-3 records.
        /// </summary>
        private readonly System.Collections.Generic.List<int> _opt_lose_coin = new System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(3, Name = @"opt_lose_coin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<int> opt_lose_coin
        {
            get { return _opt_lose_coin; }
        }

        private ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// protobuf-net calls this explicit interface member to store or fetch unknown fields. With
        /// createIfMissing false it returns the existing object, which stays null until an unknown
        /// field has been read.
        /// </summary>
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Six required unsigned varint fields, numbered 1 to 6; ZhjMessage carries a list of these as
    /// field 14. Because all six are always written, even an all-zero OptMessage takes twelve
    /// bytes: one tag byte and one value byte for each field.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"OptMessage")]
    public class OptMessage : global::ProtoBuf.IExtensible
    {
        private uint _site;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"site", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint site
        {
            get { return _site; }
            set { _site = value; }
        }
        private uint _opt;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"opt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint opt
        {
            get { return _opt; }
            set { _opt = value; }
        }
        private uint _pai;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"pai", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint pai
        {
            get { return _pai; }
            set { _pai = value; }
        }
        private uint _level;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint level
        {
            get { return _level; }
            set { _level = value; }
        }
        private uint _is_cb;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"is_cb", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint is_cb
        {
            get { return _is_cb; }
            set { _is_cb = value; }
        }
        private uint _outsite;
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"outsite", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint outsite
        {
            get { return _outsite; }
            set { _outsite = value; }
        }

        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Mixes required scalars with two repeated lists. w_paiNum, w_zmCount and w_mCount are
    /// separate fields, and nothing in this contract ties them to w_pai.Count or w_ma.Count, so
    /// each must be set and read on its own.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PlayWinMessage")]
    public class PlayWinMessage : global::ProtoBuf.IExtensible
    {
        private uint _w_site;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"w_site", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint w_site
        {
            get { return _w_site; }
            set { _w_site = value; }
        }
        private uint _w_bHuang;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"w_bHuang", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint w_bHuang
        {
            get { return _w_bHuang; }
            set { _w_bHuang = value; }
        }
        private uint _w_paiNum;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"w_paiNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint w_paiNum
        {
            get { return _w_paiNum; }
            set { _w_paiNum = value; }
        }
        /// <summary>
        /// An empty list writes nothing for field 4, unlike the required scalars, which always
        /// write at least a zero.
        /// </summary>
        private readonly System.Collections.Generic.List<uint> _w_pai = new System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(4, Name = @"w_pai", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<uint> w_pai
        {
            get { return _w_pai; }
        }

        private uint _w_hupai;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"w_hupai", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint w_hupai
        {
            get { return _w_hupai; }
            set { _w_hupai = value; }
        }
        private uint _w_zmCount;
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"w_zmCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint w_zmCount
        {
            get { return _w_zmCount; }
            set { _w_zmCount = value; }
        }
        /// <summary>
        /// protobuf-net writes members in field-number order, so w_ma lands between w_zmCount (6)
        /// and w_mCount (8) on the wire.
        /// </summary>
        private readonly System.Collections.Generic.List<uint> _w_ma = new System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(7, Name = @"w_ma", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<uint> w_ma
        {
            get { return _w_ma; }
        }

        private uint _w_mCount;
        [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name = @"w_mCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint w_mCount
        {
            get { return _w_mCount; }
            set { _w_mCount = value; }
        }

        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Fifteen required fields: twelve signed ints numbered 1 to 12, then three unsigned ones
    /// numbered 13 to 15. ActInfMessage carries a list of these as field 8.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PlayMessage")]
    public class PlayMessage : global::ProtoBuf.IExtensible
    {
        private int _u_hutype;
        /// <summary>
        /// For a signed int with TwosComplement, non-negative values use the shortest varint (300
        /// becomes 0xAC 0x02). Any negative value is sign-extended to 64 bits and always takes ten
        /// bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"u_hutype", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_hutype
        {
            get { return _u_hutype; }
            set { _u_hutype = value; }
        }
        private int _u_fanshu;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"u_fanshu", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_fanshu
        {
            get { return _u_fanshu; }
            set { _u_fanshu = value; }
        }
        private int _u_fenshu;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"u_fenshu", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_fenshu
        {
            get { return _u_fenshu; }
            set { _u_fenshu = value; }
        }
        private int _u_fen_all;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"u_fen_all", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_fen_all
        {
            get { return _u_fen_all; }
            set { _u_fen_all = value; }
        }
        private int _u_fen_sj;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"u_fen_sj", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_fen_sj
        {
            get { return _u_fen_sj; }
            set { _u_fen_sj = value; }
        }
        private int _u_fen_hup;
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"u_fen_hup", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_fen_hup
        {
            get { return _u_fen_hup; }
            set { _u_fen_hup = value; }
        }
        private int _u_fen_bhup;
        [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name = @"u_fen_bhup", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_fen_bhup
        {
            get { return _u_fen_bhup; }
            set { _u_fen_bhup = value; }
        }
        private int _u_fen_bg;
        [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name = @"u_fen_bg", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_fen_bg
        {
            get { return _u_fen_bg; }
            set { _u_fen_bg = value; }
        }
        private int _u_mgang;
        [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name = @"u_mgang", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_mgang
        {
            get { return _u_mgang; }
            set { _u_mgang = value; }
        }
        private int _u_agang;
        [global::ProtoBuf.ProtoMember(10, IsRequired = true, Name = @"u_agang", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_agang
        {
            get { return _u_agang; }
            set { _u_agang = value; }
        }
        private int _u_dgang;
        [global::ProtoBuf.ProtoMember(11, IsRequired = true, Name = @"u_dgang", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_dgang
        {
            get { return _u_dgang; }
            set { _u_dgang = value; }
        }
        private int _u_tax;
        [global::ProtoBuf.ProtoMember(12, IsRequired = true, Name = @"u_tax", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int u_tax
        {
            get { return _u_tax; }
            set { _u_tax = value; }
        }
        private uint _u_ispc;
        /// <summary>
        /// From field 13 the type switches to uint. A value from 0 to int.MaxValue produces the
        /// same varint bytes under either type, so only negative or larger values would decode
        /// differently if a field's type were swapped.
        /// </summary>
        [global::ProtoBuf.ProtoMember(13, IsRequired = true, Name = @"u_ispc", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint u_ispc
        {
            get { return _u_ispc; }
            set { _u_ispc = value; }
        }
        private uint _u_dpao;
        [global::ProtoBuf.ProtoMember(14, IsRequired = true, Name = @"u_dpao", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint u_dpao
        {
            get { return _u_dpao; }
            set { _u_dpao = value; }
        }
        private uint _u_bhu;
        /// <summary>
        /// Field 15 is the highest number in this class, so every PlayMessage tag fits in one byte;
        /// this one is (15 &lt;&lt; 3) | 0 = 0x78.
        /// </summary>
        [global::ProtoBuf.ProtoMember(15, IsRequired = true, Name = @"u_bhu", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint u_bhu
        {
            get { return _u_bhu; }
            set { _u_bhu = value; }
        }

        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Seven required scalars followed by two lists of nested messages; ZhjMessage holds one of
    /// these as zj_acInfo. Each PlayMessage entry is written under tag (8 &lt;&lt; 3) | 2 = 0x42
    /// and each PlayWinMessage entry under 0x4A, each as a length-prefixed record.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ActInfMessage")]
    public class ActInfMessage : global::ProtoBuf.IExtensible
    {
        private uint _dijin;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"dijin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint dijin
        {
            get { return _dijin; }
            set { _dijin = value; }
        }
        /// <summary>
        /// This is the only signed scalar in the class, so a negative value takes ten bytes, as in
        /// PlayMessage.
        /// </summary>
        private int _caifu;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"caifu", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int caifu
        {
            get { return _caifu; }
            set { _caifu = value; }
        }
        private uint _deskGmSum;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"deskGmSum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint deskGmSum
        {
            get { return _deskGmSum; }
            set { _deskGmSum = value; }
        }
        private uint _tax;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"tax", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint tax
        {
            get { return _tax; }
            set { _tax = value; }
        }
        private uint _coniType;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"coniType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint coniType
        {
            get { return _coniType; }
            set { _coniType = value; }
        }
        private uint _desktype;
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"desktype", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint desktype
        {
            get { return _desktype; }
            set { _desktype = value; }
        }
        private uint _siteZhuang;
        [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name = @"siteZhuang", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint siteZhuang
        {
            get { return _siteZhuang; }
            set { _siteZhuang = value; }
        }
        /// <summary>
        /// DataFormat.Default on a message list writes each element as a sub-message: tag 0x42,
        /// then the byte length, then that PlayMessage's own fields.
        /// </summary>
        private readonly System.Collections.Generic.List<PlayMessage> _endUser = new System.Collections.Generic.List<PlayMessage>();
        [global::ProtoBuf.ProtoMember(8, Name = @"endUser", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<PlayMessage> endUser
        {
            get { return _endUser; }
        }

        private readonly System.Collections.Generic.List<PlayWinMessage> _winUser = new System.Collections.Generic.List<PlayWinMessage>();
        [global::ProtoBuf.ProtoMember(9, Name = @"winUser", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<PlayWinMessage> winUser
        {
            get { return _winUser; }
        }

        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Wraps one required string; ZhjMessage carries a list of these as field 5.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"Namenich")]
    public class Namenich : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The backing field starts null, so a new Namenich has no string until strNich is assigned
        /// or read from data. Strings go on the wire as length-prefixed UTF-8 bytes.
        /// </summary>
        private string _strNich;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"strNich", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string strNich
        {
            get { return _strNich; }
            set { _strNich = value; }
        }

        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Root record: header ids, repeated uint lists, a required nested ActInfMessage, and lists of
    /// OptMessage, Namenich and OptMoneyInfo entries. Each repeated list is encoded on its own, and
    /// the contract keeps no link between their lengths or orders. Code that reads them side by
    /// side has to check their counts itself.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ZhjMessage")]
    public class ZhjMessage : global::ProtoBuf.IExtensible
    {
        private uint _zj_roomid;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"zj_roomid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint zj_roomid
        {
            get { return _zj_roomid; }
            set { _zj_roomid = value; }
        }
        private uint _zj_deskid;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"zj_deskid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint zj_deskid
        {
            get { return _zj_deskid; }
            set { _zj_deskid = value; }
        }
        private uint _zj_defsite;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"zj_defsite", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint zj_defsite
        {
            get { return _zj_defsite; }
            set { _zj_defsite = value; }
        }
        /// <summary>
        /// Without IsPacked, each value is written as its own tag-plus-varint pair (tag 0x20), so
        /// five zeros take ten bytes.
        /// </summary>
        private readonly System.Collections.Generic.List<uint> _zj_site = new System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(4, Name = @"zj_site", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<uint> zj_site
        {
            get { return _zj_site; }
        }

        private readonly System.Collections.Generic.List<Namenich> _zj_nick = new System.Collections.Generic.List<Namenich>();
        [global::ProtoBuf.ProtoMember(5, Name = @"zj_nick", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<Namenich> zj_nick
        {
            get { return _zj_nick; }
        }

        private readonly System.Collections.Generic.List<uint> _zj_uid = new System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(6, Name = @"zj_uid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<uint> zj_uid
        {
            get { return _zj_uid; }
        }

        private readonly System.Collections.Generic.List<uint> _zj_head = new System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(7, Name = @"zj_head", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<uint> zj_head
        {
            get { return _zj_head; }
        }

        private readonly System.Collections.Generic.List<uint> _zj_sex = new System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(8, Name = @"zj_sex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<uint> zj_sex
        {
            get { return _zj_sex; }
        }

        private readonly System.Collections.Generic.List<uint> _zj_coin = new System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(9, Name = @"zj_coin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<uint> zj_coin
        {
            get { return _zj_coin; }
        }

        private readonly System.Collections.Generic.List<uint> _zj_fapai = new System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(10, Name = @"zj_fapai", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<uint> zj_fapai
        {
            get { return _zj_fapai; }
        }

        private readonly System.Collections.Generic.List<uint> _zj_saiz = new System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(11, Name = @"zj_saiz", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<uint> zj_saiz
        {
            get { return _zj_saiz; }
        }

        private uint _zj_steps;
        [global::ProtoBuf.ProtoMember(12, IsRequired = true, Name = @"zj_steps", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint zj_steps
        {
            get { return _zj_steps; }
            set { _zj_steps = value; }
        }
        /// <summary>
        /// Unlike the lists, this reference starts null: a new ZhjMessage has no ActInfMessage
        /// until one is assigned or deserialized. On the wire it is a length-prefixed record under
        /// tag (13 &lt;&lt; 3) | 2 = 0x6A.
        /// </summary>
        private ActInfMessage _zj_acInfo;
        [global::ProtoBuf.ProtoMember(13, IsRequired = true, Name = @"zj_acInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public ActInfMessage zj_acInfo
        {
            get { return _zj_acInfo; }
            set { _zj_acInfo = value; }
        }
        /// <summary>
        /// Each OptMessage is a separate length-prefixed record under tag (14 &lt;&lt; 3) | 2 =
        /// 0x72, and entries are appended in the order they appear in the stream.
        /// </summary>
        private readonly System.Collections.Generic.List<OptMessage> _zj_opt = new System.Collections.Generic.List<OptMessage>();
        [global::ProtoBuf.ProtoMember(14, Name = @"zj_opt", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<OptMessage> zj_opt
        {
            get { return _zj_opt; }
        }

        private readonly System.Collections.Generic.List<uint> _zj_last_pai = new System.Collections.Generic.List<uint>();
        [global::ProtoBuf.ProtoMember(15, Name = @"zj_last_pai", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<uint> zj_last_pai
        {
            get { return _zj_last_pai; }
        }

        /// <summary>
        /// Field 16 is the first number above 15, so its tag needs two bytes: (16 &lt;&lt; 3) | 0 =
        /// 128, written as the varint 0x80 0x01. The value is set independently of zj_opt_money and
        /// is not derived from its Count.
        /// </summary>
        private uint _zj_opt_money_num;
        [global::ProtoBuf.ProtoMember(16, IsRequired = true, Name = @"zj_opt_money_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint zj_opt_money_num
        {
            get { return _zj_opt_money_num; }
            set { _zj_opt_money_num = value; }
        }
        /// <summary>
        /// Each OptMoneyInfo record is preceded by tag (17 &lt;&lt; 3) | 2 = 138, written as the
        /// varint 0x8A 0x01.
        /// </summary>
        private readonly System.Collections.Generic.List<OptMoneyInfo> _zj_opt_money = new System.Collections.Generic.List<OptMoneyInfo>();
        [global::ProtoBuf.ProtoMember(17, Name = @"zj_opt_money", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<OptMoneyInfo> zj_opt_money
        {
            get { return _zj_opt_money; }
        }

        /// <summary>
        /// Field 18 is the highest number used here, so a new member must take 19 or above to avoid
        /// clashing with the existing numbers.
        /// </summary>
        private uint _zj_desk_report;
        [global::ProtoBuf.ProtoMember(18, IsRequired = true, Name = @"zj_desk_report", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint zj_desk_report
        {
            get { return _zj_desk_report; }
            set { _zj_desk_report = value; }
        }

        private ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Unknown fields read into a ZhjMessage are kept here and written back out when the
        /// message is serialized again, as in the other classes.
        /// </summary>
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
