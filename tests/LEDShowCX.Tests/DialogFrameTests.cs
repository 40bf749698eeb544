/*
 * Checks the byte frames two dialogs build: a clock-setting frame and a timed on/off frame, each
 * led by a two-byte little-endian length and a command byte.
 */
using System;
using LEDShowCX.UserForms;
using Xunit;

namespace LEDShowCX.Tests
{
    public class DialogFrameTests
    {
        [Fact]
        public void TimeAndTimedSwitchFramesAreLaidOutAsTheHeaderWritesTimes()
        {
            // Each time field is one byte holding two decimal digits, so 59 seconds is written
            // 0x59 and 9 hours 0x09.
            Assert.Equal(new byte[] { 10, 0, 0x37, 0x26, 0x12, 0x13, 0x09, 0x05, 0x59, 7 },
                CorrTimeForm.TimeFrame(new DateTime(2026, 12, 13, 9, 5, 59)));

            var screen = ModelTests.NewScreen(64, 32);
            screen.Switchoff = true;
            screen.TimeON = new DateTime(2026, 1, 1, 7, 30, 0);
            screen.TimeOFF = new DateTime(2026, 1, 1, 22, 5, 0);
            screen.Timeweek = 0x001F;
            Assert.Equal(new byte[] { 9, 0, 0x39, 0x07, 0x30, 0x22, 0x05, 0x1F, 0x00 }, TurnTimingForm.SwitchFrame(screen));
            screen.Switchoff = false;
            // Without Switchoff both times become 0xFF, while the weekday mask is still sent.
            Assert.Equal(new byte[] { 9, 0, 0x39, 0xFF, 0xFF, 0xFF, 0xFF, 0x1F, 0x00 }, TurnTimingForm.SwitchFrame(screen));
        }
    }
}
