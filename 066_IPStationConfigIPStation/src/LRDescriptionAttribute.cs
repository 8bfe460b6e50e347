/*
 * A DescriptionAttribute whose Description getter copies base.Description into DescriptionValue on
 * its first read only, guarded by the replaced flag.
 */
using System;
using System.ComponentModel;

namespace IPStationConfig.IPStation
{
  [AttributeUsage(AttributeTargets.All)]
  public class LRDescriptionAttribute : DescriptionAttribute
  {
    /// <summary>
    /// Starts false in the constructor and flips to true on the first Description read, so the copy
    /// runs at most once per attribute instance.
    /// </summary>
    private bool replaced;
 
    public LRDescriptionAttribute(String description) : base(description)
    {
      replaced = false;
    }
 
    public override string Description
    {
      get
      {
        if (!replaced)
        {
          replaced = true;
          DescriptionValue = base.Description;
        }
 
        return base.Description;
      }
    }
  }
}
