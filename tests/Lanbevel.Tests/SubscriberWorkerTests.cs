using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using IntercomServerStandIn;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The workers on the subscriber messages (audio config 053, station test 058) as the
    /// configuration tool runs them, against the stations of the intercom-server stand-in.
    /// </summary>
    public abstract class SubscriberWorkerTestBase : WorkerTestBase
    {
        /// <summary>Volume indices of the desk records: duplex, simplex (squelch), full duplex.</summary>
        protected const int Duplex = 5, Squelch = 6, FullDuplex = 7;

        /// <summary>
        /// Both collections are cleared so that stations and records from an earlier test cannot
        /// answer here. The tests rely on AddSubscriber creating a desk record keyed "60" plus its
        /// second argument in hex, e.g. 0x21 gives "6021".
        /// </summary>
        protected SubscriberWorkerTestBase(CommunicationCCTFixture fixture) : base(fixture)
        {
            device.Subscribers.Clear();
            device.NVRecords.Clear();
        }

        /// <summary>
        /// GetMethod is given no parameter types, so it finds the private method by name alone and
        /// throws AmbiguousMatchException if that name is overloaded; here it reaches the dialog's
        /// SaveSettings and LoadSettings.
        /// </summary>
        protected static void Invoke(object form, string method, params object[] args) =>
            form.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
    }

    [Collection("communicationcct")]
    public class AudioConfigWorkerTests : SubscriberWorkerTestBase
    {
        public AudioConfigWorkerTests(CommunicationCCTFixture fixture) : base(fixture) { }

        /// <summary>
        /// Finds the dialog's volume row by its volume index; Single throws if the index is missing
        /// or present twice, which fails the test at once.
        /// </summary>
        private static DSVolume.VolumesRow Row(Form form, int index) =>
            Field<DSVolume>(form, "dsVolume").Volumes.Rows.Cast<DSVolume.VolumesRow>().Single(r => r.VolumeIndex == index);

        /// <summary>The dialog shows the desk's levels; OK writes a changed one into the station's desk record, the DSP values and the identity gain, and hands the data to the tool.</summary>
        [Fact]
        public void ReadsAStationsVolumes_AndWritesAChangedOneIntoItsDeskRecord()
        {
            // a CM7420 on a DSPIP8 card: DSP station with extended volumes
            device.AddSubscriber(0xFF11, 0x21, 0xB0, 0x28, true);
            ushort shown = 0;
            bool ok = false;

            Drive(() => ok = cct.AudioConfig.Execute(0xFF11), form =>
            {
                // The level is read before it is changed, so the later check on 5 shows the dialog
                // loaded the level from the station's desk record.
                shown = Row(form, Duplex).Volume;
                Row(form, Duplex).Volume = 8;
                Field<SpinEdit>(form, "spinMicGainInt").Value = 0x0A;
                // The text is set on the inner NumericUpDown so that the value goes in as a user's
                // typing does; setting the SpinEdit's Value would skip that path.
                Field<SpinEdit>(form, "spinIdentityGain").Controls.OfType<NumericUpDown>().Single().Text = "7"; // typed over the 0 shown
                // OK is clicked last, after every change, because the writes to the station and
                // the tool's client data are checked after Drive returns.
                Field<SimpleButton>(form, "bttnOk").PerformClick();
                return true;
            }, typeof(XtraFormAudioConfig));

            Assert.True(ok);
            Assert.Equal(5, shown);
            Assert.Equal(8, device.DeskVolumes(0xFF11)[Duplex]);
            // The squelch level is still the 5 it was seeded with, so only the changed index was
            // written into the desk record.
            Assert.Equal(5, device.DeskVolumes(0xFF11)[Squelch]);
            // The internal mic gain 0x0A lands in byte 2 of both the DSP device data and the
            // station's "64" record, here "6421" for the station added as 0x21.
            Assert.Equal(0x0A, device.Subscribers[0xFF11].DspDevice[2]);
            Assert.Equal(0x0A, device.NVRecords["6421"][2]);
            Assert.Equal(0x07, device.Subscribers[0xFF11].Identity[0]);
            ICCTClientData data = cct.AudioConfig.ClientData;
            Assert.Equal(8, data.Volumes.GetAt(Duplex));
            // The worker hands its data to the tool only on OK: the client data carries the new
            // duplex level 8 and the station class of the card.
            Assert.Equal(CCTStationClass.Blackfin, data.StationClass);
        }

        /// <summary>An .acs file keeps the volumes and DSP values shown; loaded after changes it brings them back, and OK writes them.</summary>
        [Fact]
        public void AnAudioConfigFileBringsBackTheSavedVolumesAndDspValues()
        {
            device.AddSubscriber(0xFF11, 0x21, 0xB0, 0x28, true);
            string file = Path.Combine(dir, "station.acs");
            ushort afterLoad = 0;
            decimal gainAfterLoad = 0;

            Drive(() => cct.AudioConfig.Execute(0xFF11), form =>
            {
                Row(form, Squelch).Volume = 3;
                Field<SpinEdit>(form, "spinMicGainExt").Value = 0x0C;
                // Saving comes before the second set of changes, so the load must bring back 3 and
                // 0x0C rather than keep 9 and 0x01.
                Invoke(form, "SaveSettings", file);
                Row(form, Squelch).Volume = 9;
                Field<SpinEdit>(form, "spinMicGainExt").Value = 0x01;
                Invoke(form, "LoadSettings", file);
                afterLoad = Row(form, Squelch).Volume;
                gainAfterLoad = Field<SpinEdit>(form, "spinMicGainExt").Value;
                Field<SimpleButton>(form, "bttnOk").PerformClick();
                return true;
            }, typeof(XtraFormAudioConfig));

            string text = File.ReadAllText(file);
            Assert.Contains("<group id=\"vol\">", text);
            // The saved mic gain item ends in 0C, the external gain set before saving.
            Assert.Contains("<item id=\"micgain\" value=\"080C\" />", text);
            Assert.DoesNotContain("<item id=\"0000\"", text); // the master volume stays out
            Assert.Equal(3, afterLoad);
            Assert.Equal(0x0C, gainAfterLoad);
            Assert.Equal(3, device.DeskVolumes(0xFF11)[Squelch]);
            // The external mic gain goes to byte 3 of the "6421" record, next to the internal gain
            // at byte 2.
            Assert.Equal(0x0C, device.NVRecords["6421"][3]);
        }

        /// <summary>A call number no station answers to leaves only Cancel: nothing is written, Execute is false.</summary>
        [Fact]
        public void AnUnknownCallNumberIsRefused()
        {
            device.AddSubscriber(0xFF11, 0x21, 0xB0, 0x28, true);
            // A copy is kept because comparing the record with its own array would pass even if
            // the dialog had written into it.
            byte[] desk = (byte[])device.NVRecords["6021"].Clone();
            bool okEnabled = true;
            string state = null;
            bool ok = true;

            // No station was added as 0xFF99, so the dialog finds none to configure.
            Drive(() => ok = cct.AudioConfig.Execute(0xFF99), form =>
            {
                okEnabled = Field<SimpleButton>(form, "bttnOk").Enabled;
                state = Field<LabelControl>(form, "lblState").Text;
                return true;
            }, typeof(XtraFormAudioConfig));

            Assert.False(ok);
            Assert.False(okEnabled);
            // The state label ends in the unanswered number's low byte, 99.
            Assert.EndsWith(" 99.", state);
            // Cancel alone leaves the worker with no client data for the tool.
            Assert.Null(cct.AudioConfig.ClientData);
            Assert.Equal(desk, device.NVRecords["6021"]);
        }
    }

    [Collection("communicationcct")]
    public class StationTestWorkerTests : SubscriberWorkerTestBase
    {
        public StationTestWorkerTests(CommunicationCCTFixture fixture) : base(fixture) { }

        /// <summary>
        /// Reads the dialog's private state so that each step can wait until the worker has
        /// answered the previous click.
        /// </summary>
        private static STStates State(Form form) => Field<STStates>(form, "dlgState");

        private static void Spin(Form form, bool up)
        {
            // UpButton and DownButton step the value through the control's own increment and
            // limits, as a click on the spin button does; setting Value directly would skip both.
            var spinner = (NumericUpDown)Field<SpinEdit>(form, "spinEditVolume").Controls.OfType<NumericUpDown>().Single();
            if (up) spinner.UpButton(); else spinner.DownButton();
        }

        /// <summary>
        /// Builds up a conversation from the own station to the test station, plays the test tone,
        /// steps its volume up and reads the level back; leaving the tone copies the squelch level
        /// into the duplex levels; the conversation ends.
        /// </summary>
        [Fact]
        public void BuildsAConversation_SwitchesTheTestTone_AndStepsTheVolume()
        {
            device.AddSubscriber(0xFF11, 0x21, 0xB0, 0x28, true);
            device.AddSubscriber(0xFF12, 0x22, 0xB0, 0x28, true);
            int step = 0;
            uint partner = 0;
            bool tone = false;
            decimal shownInTone = 0, shownAfterTone = 0;
            byte squelch = 0;

            Drive(() => cct.StationTest.Execute(), form =>
            {
                // Each tick does at most one step. Steps 1 to 3 wait, by leaving the switch with
                // false, until the state reaches what the previous click leads to, since the
                // worker answers on later ticks.
                switch (step)
                {
                    case 0:
                        // Call numbers are typed as the station's low byte in hex: 0xFF11 is "11".
                        Field<TextEdit>(form, "textEditSourceCallNr").Text = "11";
                        Field<TextEdit>(form, "textEditDestCallNr").Text = "12";
                        Field<SimpleButton>(form, "simpleButtonConversation").PerformClick();
                        step++;
                        break;
                    case 1:
                        if (State(form) != STStates.Enabled) break;
                        // The partner is read while the conversation stands; once it ends it is 0
                        // again.
                        partner = device.Subscribers[0xFF11].Partner;
                        Field<SimpleButton>(form, "simpleButtonTestTone").PerformClick();
                        step++;
                        break;
                    case 2:
                        if (State(form) != STStates.TestTone) break;
                        tone = device.Subscribers[0xFF12].TestTone;
                        Spin(form, true);
                        shownInTone = Field<SpinEdit>(form, "spinEditVolume").Value;
                        // In test tone mode the spinner shows the squelch level: 5 seeded, one
                        // step up gives 6, and the desk record already holds it.
                        squelch = device.DeskVolumes(0xFF12)[Squelch];
                        Field<SimpleButton>(form, "simpleButtonTestTone").PerformClick();
                        step++;
                        break;
                    case 3:
                        if (State(form) != STStates.Enabled) break;
                        shownAfterTone = Field<SpinEdit>(form, "spinEditVolume").Value;
                        Field<SimpleButton>(form, "simpleButtonConversation").PerformClick();
                        step++;
                        break;
                    case 4:
                        // The run ends only once the conversation is torn down, so the partner and
                        // tone checks below see the final state.
                        return State(form) == STStates.Disabled;
                }
                return false;
            }, typeof(XtraFormStationTest));

            Assert.Equal(0xFF12u, partner);
            Assert.True(tone);
            Assert.Equal(6, squelch);
            Assert.Equal(6, shownInTone);
            byte[] volumes = device.DeskVolumes(0xFF12);
            // Leaving the tone copied the squelch level 6 into the duplex and full duplex levels.
            Assert.Equal(new byte[] { 6, 6, 6 }, new[] { volumes[Duplex], volumes[Squelch], volumes[FullDuplex] });
            Assert.Equal(6, shownAfterTone);
            Assert.Equal(0u, device.Subscribers[0xFF11].Partner);
            Assert.False(device.Subscribers[0xFF12].TestTone);
        }

        /// <summary>The own station field starts blank; a test station no station answers to is refused: no conversation, the dialog stays ready for another number.</summary>
        [Fact]
        public void AnUnknownTestStationIsRefused()
        {
            device.AddSubscriber(0xFF11, 0x21, 0xB0, 0x28, true);
            // The state starts as a value other than Disabled, so the check below cannot pass
            // unless the click set it.
            STStates state = STStates.TransmisionProgressing;
            bool ready = false;
            string ownAtStart = null;

            Drive(() => cct.StationTest.Execute(), form =>
            {
                ownAtStart = Field<TextEdit>(form, "textEditSourceCallNr").Text;
                Field<TextEdit>(form, "textEditSourceCallNr").Text = "11";
                Field<TextEdit>(form, "textEditDestCallNr").Text = "99";
                Field<SimpleButton>(form, "simpleButtonConversation").PerformClick();
                // The state is read in the same tick as the click, so the refusal must have come
                // before the click returned.
                state = State(form);
                ready = Field<SimpleButton>(form, "simpleButtonConversation").Enabled && Field<TextEdit>(form, "textEditDestCallNr").Enabled;
                return true;
            }, typeof(XtraFormStationTest));

            // Trim lets a field of spaces count as blank.
            Assert.Equal("", ownAtStart.Trim());
            Assert.Equal(STStates.Disabled, state);
            Assert.True(ready);
            Assert.Equal(0u, device.Subscribers[0xFF11].Partner);
        }

        /// <summary>
        /// The volume goes up to 9 on a plain station, 11 on one with extended volumes and 12 on an
        /// ISWS station, though the stations themselves would take more.
        /// </summary>
        [Fact]
        public void TheVolumeStopsAtTheLimitOfTheStationsClass()
        {
            device.AddSubscriber(0xFF11, 0x21, 0xB0, 0x28, true);
            // A plain station (type 0x01), one with extended volumes (0xB0) and an ISWS station
            // (0x5C), each with the highest level the dialog allows.
            var limits = new[] { (callNr: 0xFF12u, type: (byte)0x01, max: 9), (callNr: 0xFF13u, type: (byte)0xB0, max: 11), (callNr: 0xFF14u, type: (byte)0x5C, max: 12) };
            foreach (var station in limits)
            {
                // The second argument is the call number's low six bits: 0xFF12 & 0x3F = 0x12.
                device.AddSubscriber(station.callNr, (byte)(station.callNr & 0x3F), station.type, 0x28, true);
                // Duplex starts one below the limit in the station's desk record, e.g. "6013"
                // holds 10; three steps up would reach 13, so the spinner must stop at 11.
                device.NVRecords["60" + (station.callNr & 0x3F).ToString("X2")][7 + Duplex] = (byte)(station.max - 1);
            }
            int next = 0, step = 0;
            var reached = new int[limits.Length];
            var kept = new int[limits.Length];

            Drive(() => cct.StationTest.Execute(), form =>
            {
                // After the last station the run waits until its conversation has ended before it
                // stops.
                if (next == limits.Length) return State(form) == STStates.Disabled;
                switch (step)
                {
                    case 0:
                        if (State(form) != STStates.Disabled) break;
                        Field<TextEdit>(form, "textEditSourceCallNr").Text = "11";
                        // The test station's number is its low byte in hex: 0xFF14 gives "14".
                        Field<TextEdit>(form, "textEditDestCallNr").Text = (limits[next].callNr & 0xFF).ToString("X");
                        Field<SimpleButton>(form, "simpleButtonConversation").PerformClick();
                        step++;
                        break;
                    case 1:
                        if (State(form) != STStates.Enabled) break;
                        Spin(form, true);
                        Spin(form, true);
                        Spin(form, true);
                        reached[next] = (int)Field<SpinEdit>(form, "spinEditVolume").Value;
                        // The desk record is read too, to show that no level above the limit was
                        // written to the station.
                        kept[next] = device.DeskVolumes(limits[next].callNr)[Duplex];
                        Field<SimpleButton>(form, "simpleButtonConversation").PerformClick();
                        next++;
                        step = 0;
                        break;
                }
                return false;
            }, typeof(XtraFormStationTest));

            Assert.Equal(limits.Select(l => l.max), reached);
            Assert.Equal(limits.Select(l => l.max), kept);
        }
    }

    [Collection("communicationcct")]
    public class DSPEqualizerWorkerTests : SubscriberWorkerTestBase
    {
        public DSPEqualizerWorkerTests(CommunicationCCTFixture fixture) : base(fixture) { }

        /// <summary>
        /// The dialog looks the station up through the subscriber messages: an AF station (type AB)
        /// has loudspeaker settings only. A changed band is sent to the station and, applied, comes
        /// back to the tool.
        /// </summary>
        [Fact]
        public void ReadsTheStation_AndWritesItsSettings()
        {
            // Type 0xAB is the AF station that has loudspeaker settings only.
            device.AddSubscriber(0xFF15, 0x25, 0xAB, 0x28, true);
            IDSPEqualizer equalizer = cct.DSPEqualizer;
            // The settings object comes from the worker itself and is passed into Execute; the
            // applied result is read back from the worker afterwards.
            IEqualizerSettings settings = equalizer.CreateEqualizerSettings();
            int targets = 0;
            bool ok = false;

            Drive(() => ok = equalizer.Execute(0xFF15, settings, true, false), form =>
            {
                // Only one entry in the settings target list, since the station has loudspeaker
                // settings only.
                targets = Field<ComboBoxEdit>(form, "cboSettingsFor").Properties.Items.Count;
                var band = Field<DSFrequency.FrequenciesDataTable>(form, "frequencyTable").Rows.Cast<DSFrequency.FrequenciesRow>().Single(r => r.Index == 5);
                band.Value = 6;
                // Send writes the band to the station; Apply then hands the settings back to the
                // tool, and Execute returns true.
                Field<SimpleButton>(form, "bttnSend").PerformClick();
                Field<SimpleButton>(form, "bttnApply").PerformClick();
                return true;
            }, typeof(XtraFormDSPEqualizer));

            Assert.Equal(1, targets);
            Assert.True(ok);
            IEqualizerSettings applied = equalizer.EqualizerSettings;
            // The false argument picks the same half of the settings that IsEquOn checks; band 5
            // holds the 6 set in the dialog.
            Assert.Equal(6, applied.GetValue(5, false));
            Assert.True(applied.IsEquOn(false));
            // the loudspeaker half of the settings, sent to the station's address at offset 10
            var loudspeaker = new[] { applied.LSEquStatus, applied.LS62Hz, applied.LS125Hz, applied.LS250Hz, applied.LS500Hz,
                applied.LS1KHz, applied.LS2KHz, applied.LS4KHz, applied.LS8KHz }.Select(v => (byte)v);
            Assert.Equal(loudspeaker, device.Subscribers[0xFF15].Equalizer.Skip(10));
        }
    }
}
