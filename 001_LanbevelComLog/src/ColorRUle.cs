/*
 * Describes one highlighting rule: a regular expression with the back and fore colours to apply,
 * an on/off flag, a numeric rank and a display name. The Color properties are skipped by
 * XmlSerializer, which instead writes and reads them as HTML colour strings through the paired
 * string properties.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Lanbevel.ComLog
{
	public class ColorRule
	{
		private bool isActive=true;
		[XmlIgnore]
		public Color BackColor { get; set; }
		[XmlElement("BackColor")]
		public string BackColorHtml
		{
			get { 
											return ColorTranslator.ToHtml(this.BackColor); 
											}
			set { this.BackColor = ColorTranslator.FromHtml(value); }
		}

		[XmlIgnore]
		public Color ForeColor { get; set; }

		[XmlElement("ForeColor")]
		public string ForeColorHtml
		{
			get {   return ColorTranslator.ToHtml(this.ForeColor);}
			set{ ForeColor = ColorTranslator.FromHtml(value);}
		}

		public bool IsActive
		{
			get {       return this.isActive; }
			set{this.isActive = value;			}
		}

		public int Merrit { get; set; }

		private string name="New Rule";
		public string Name
		{
			get {       return this.name; }
			set { this.name = value; }
		}

		[XmlIgnore]
		public Regex Regex { get; set; }

		private string regexString;
		public string RegexString
		{
			get { return this.regexString; }
			set
			{
				// Every space is removed before the pattern is compiled, so "a b" becomes "ab".
				// Setting this property also rebuilds Regex, which keeps the two in step.
				this.regexString = value.Replace(" ", string.Empty);
				this.Regex = new Regex(this.regexString,RegexOptions.IgnorePatternWhitespace);
			}
		}



	}
}
