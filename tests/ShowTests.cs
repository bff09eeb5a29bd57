using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TelvaTra;
using Xunit;

// The keyboard, the working folder and tmp.txt are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KLE.Tests
{
    /// <summary>Reaches KLE's protected steps. Run from the folder that holds Content/ and data/.</summary>
    class TestGame : TelvaTra.KLE
    {
        public int Frames;
        /// <summary>
        /// With -1 the counter never presses Escape, because Frames starts at 0 and only rises.
        /// </summary>
        public int EscapeAtFrame = -1;

        /// <summary>
        /// Lets tests step frames by hand without the window and loop of Run.
        /// </summary>
        public void Start() { Initialize(); }

        public void Tick(int milliseconds)
        {
            GameTime time = new GameTime(TimeSpan.FromMilliseconds(milliseconds));
            Update(time);
            Draw(time);
        }

        public void UpdateAt(int milliseconds) { Update(new GameTime(TimeSpan.FromMilliseconds(milliseconds))); }

        protected override void Update(GameTime gameTime)
        {
            // Escape is pressed before base.Update, so the assertion Frames == 10 holds only if
            // the show exits within that same Update.
            if (++Frames == EscapeAtFrame) Keyboard.SetKey(Keys.Escape, true);
            // Ends a run that Escape failed to end, so that the test fails rather than hangs.
            if (Frames == EscapeAtFrame + 300) Exit();
            base.Update(gameTime);
        }
    }

    public class ShowTests
    {
        [Fact]
        public void EscapeQuitsTheRunningShow()
        {
            Stopwatch clock = Stopwatch.StartNew();
            try
            {
                using (TestGame game = new TestGame { EscapeAtFrame = 10 })
                {
                    game.Run();
                    Assert.Equal(10, game.Frames);
                }
            }
            finally
            {
                // Keyboard's key set is static, so Escape is released even when the test fails, or
                // it would stay down for later tests.
                Keyboard.SetKey(Keys.Escape, false);
            }
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "Run took " + clock.Elapsed);
        }

        [Fact]
        public void AnEffectThatFailsToCompileStopsTheLoadWithItsErrors()
        {
            // ResourceLoader reads effects from its own assembly; this one reads Broken.fx from the tests'.
            Type loader = typeof(TelvaTra.KLE).Assembly.GetType("TelvaTra.ResourceLoader");
            // Points the private asm field at the test assembly, and the finally block puts the
            // shipped value back.
            FieldInfo assembly = loader.GetField("asm", BindingFlags.NonPublic | BindingFlags.Static);
            object shipped = assembly.GetValue(null);
            assembly.SetValue(null, typeof(ShowTests).Assembly);
            try
            {
                TargetInvocationException error = Assert.Throws<TargetInvocationException>(
                    () => loader.GetMethod("loadEffect").Invoke(null, new object[] { null, "Embedded.Broken.fx" }));
                Assert.Contains("technique", error.InnerException.Message);
            }
            finally
            {
                assembly.SetValue(null, shipped);
            }
        }

        [Fact]
        public void SpaceLogsOneSyncTimePerPress()
        {
            File.Delete("tmp.txt");
            TestGame game = new TestGame();
            game.Start();
            try
            {
                Keyboard.SetKey(Keys.Space, true);
                game.UpdateAt(12345);
                game.UpdateAt(12400);
                game.UpdateAt(12500);
                Keyboard.SetKey(Keys.Space, false);
                game.UpdateAt(12600);
                Keyboard.SetKey(Keys.Space, true);
                game.UpdateAt(83456);
            }
            finally
            {
                Keyboard.SetKey(Keys.Space, false);
            }
            // Each line is the press time plus 100: 12345 gives 12445 and 83456 gives 83556. The
            // updates at 12400 and 12500, with Space still held, add nothing.
            Assert.Equal(new[] { "12445", "83556" }, File.ReadAllLines("tmp.txt"));
        }

        [Fact]
        public void TheWholeShowPlaysToItsEnd()
        {
            TestGame game = new TestGame();
            game.Start();
            // Runs 8476 frames, from 0 ms to 169500 ms in steps of 20 ms, and passes if no frame
            // throws.
            for (int time = 0; time <= 169500; time += 20) game.Tick(time);
        }

        [Fact]
        public void BloomSettingsChangedInAFrameAreRestored()
        {
            TestGame game = new TestGame();
            game.Start();
            float threshold = game.Settings.BloomThreshold;
            game.Tick(10000);
            Assert.Equal(threshold, game.Settings.BloomThreshold);
        }
    }
}
