using System;
using System.Data;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
	/// <summary>
	/// Typed DataSet of the equalizer bands (its designer file is missing), read from
	/// Lanbevel.Communication.DSPEqualizer.config: Index is the band's slot in EqualizerSettings
	/// (1..8), Value the band in -12..12, ValueProgress the track bar position.
	/// </summary>
	public class DSFrequency : DataSet
	{
		public DSFrequency()
		{
			this.DataSetName = "DSFrequency";
			this.Frequencies = new FrequenciesDataTable();
			this.Tables.Add(this.Frequencies);
		}

		public FrequenciesDataTable Frequencies { get; }

		public class FrequenciesDataTable : DataTable
		{
			public FrequenciesDataTable() : base("Frequencies")
			{
				this.Columns.Add("Index", typeof(int));
				this.Columns.Add("Name", typeof(string));
				this.Columns.Add("NameLocalized", typeof(string));
				this.Columns.Add("Value", typeof(sbyte));
				this.Columns.Add("ValueProgress", typeof(int));
			}

			protected override Type GetRowType()
			{
				return typeof(FrequenciesRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new FrequenciesRow(builder);
			}

			public void Localize()
			{
				foreach (FrequenciesRow row in this.Rows)
				{
					row["NameLocalized"] = MultiLang.Text((string)row["Name"]);
				}
			}

			/// <summary>
			/// A band value keeps its size in the low 4 bits and the sign in bit 4 (the presets'
			/// 22 is -6 dB).
			/// </summary>
			public void SetValues(IEqualizerSettings settings, bool isMic, bool legacyMode)
			{
				EqualizerSettings values = new EqualizerSettings(settings);
				foreach (FrequenciesRow row in this.Rows)
				{
					ushort value = values.GetValue(row.Index, isMic);
					row.Value = (sbyte)((value & 0x10) != 0 ? -(value & 0x0F) : (value & 0x0F));
					row["ValueProgress"] = row.Value / (legacyMode ? 3 : 1);
				}
			}

			public void GetValues(EqualizerSettings settings, bool isMic, bool legacyMode)
			{
				foreach (FrequenciesRow row in this.Rows)
				{
					settings.SetValue((ushort)(row.Value < 0 ? 0x10 | -row.Value : row.Value), row.Index, isMic);
				}
			}
		}

		public class FrequenciesRow : DataRow
		{
			internal FrequenciesRow(DataRowBuilder builder) : base(builder)
			{
			}

			public int Index
			{
				get { return (int)this["Index"]; }
			}

			public sbyte Value
			{
				get { return (sbyte)this["Value"]; }
				set { this["Value"] = value; }
			}
		}
	}
}
