using System;
using System.Data;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Typed DataSet of a desk's volumes (its designer file is missing): one row per volume index
  /// (0 the master volume, then one per volume class), with the raw byte to keep (DefaultValue;
  /// master rows are not kept in an audio config file) and the levels shown.
  /// </summary>
  public class DSVolume : DataSet
  {
    public DSVolume()
    {
      this.DataSetName = "DSVolume";
      this.Volumes = new VolumesDataTable();
      this.Tables.Add(this.Volumes);
    }

    public VolumesDataTable Volumes { get; }

    /// <summary>
    /// Level of a volume byte: its low nibble (levels go up to 9, 11 with extended volumes, 12 on
    /// ISWS stations, and the devices report them in a nibble).
    /// </summary>
    public static ushort CalcVolume(byte value)
    {
      return (ushort)(value & 0x0F);
    }

    /// <summary>
    /// Level of an extended volume byte: the byte holds the level alone.
    /// </summary>
    public static ushort CalcVolumeEx(byte value)
    {
      return value;
    }

    public class VolumesDataTable : DataTable, System.Collections.IEnumerable
    {
      public VolumesDataTable() : base("Volumes")
      {
        this.Columns.Add("VolumeIndex", typeof(ushort));
        this.Columns.Add("Name", typeof(string));
        this.Columns.Add("IsMaster", typeof(bool));
        this.Columns.Add("DefaultValue", typeof(byte));
        this.Columns.Add("Volume", typeof(ushort));
        this.Columns.Add("VolumeEx", typeof(ushort));
      }

      public VolumesRow AddVolumesRow(ushort volumeIndex, string name, bool isMaster, byte defaultValue, ushort volume, ushort volumeEx)
      {
        VolumesRow row = (VolumesRow)this.NewRow();
        row.ItemArray = new object[] { volumeIndex, name, isMaster, defaultValue, volume, volumeEx };
        this.Rows.Add(row);
        return row;
      }

      public System.Collections.IEnumerator GetEnumerator()
      {
        return this.Rows.GetEnumerator();
      }

      protected override Type GetRowType()
      {
        return typeof(VolumesRow);
      }

      protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
      {
        return new VolumesRow(builder);
      }
    }

    public class VolumesRow : DataRow
    {
      internal VolumesRow(DataRowBuilder builder) : base(builder)
      {
      }

      public ushort VolumeIndex
      {
        get { return (ushort)this["VolumeIndex"]; }
      }

      public bool IsMaster
      {
        get { return (bool)this["IsMaster"]; }
      }

      public byte DefaultValue
      {
        get { return (byte)this["DefaultValue"]; }
        set { this["DefaultValue"] = value; }
      }

      public ushort Volume
      {
        get { return (ushort)this["Volume"]; }
        set { this["Volume"] = value; }
      }

      public ushort VolumeEx
      {
        get { return (ushort)this["VolumeEx"]; }
        set { this["VolumeEx"] = value; }
      }
    }
  }
}
