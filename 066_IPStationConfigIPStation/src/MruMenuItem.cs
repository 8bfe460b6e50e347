/*
 * A MenuItem subclass that only passes its text and click handler to the base constructor.
 */
using System;
using System.Windows.Forms;

namespace IPStationConfig.IPStation
{
	public class MruMenuItem : MenuItem 
	{
    public MruMenuItem( string text, EventHandler onClick ) : base(text, onClick) 
    {
    }
	}
}
