/*
 * Read-only view of an input's details: its call number, driver, idle function and text, all given
 * through getters only.
 */
using System;
using ComDef = Lanbevel.Communication.Common.Defines;
using System.Diagnostics.Contracts;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of InputDetails that its callers use.
    /// </summary>
    public interface IInputDetails
    {
        ICallNr CallNr { get; }
        ComDef.Drivers Driver { get; }
        ComDef.Functions IdleFunction { get; }
        string Text { get; }
    }
}
