// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework), which is Windows-only and not served
// for net48. It lets the show's code run: a real window and clock, but nothing is drawn.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One }

    public enum TargetPlatform { Windows }

    public class GameTime
    {
        /// <summary>
        /// Carries only TotalRealTime, while XNA's GameTime also gives elapsed and game times.
        /// </summary>
        public GameTime(TimeSpan totalRealTime)
        {
            TotalRealTime = totalRealTime;
        }

        public TimeSpan TotalRealTime { get; private set; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            // Replaces an earlier service of the same type, while XNA throws ArgumentException
            // when the type is already added.
            services[type] = provider;
        }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.Services.AddService(typeof(GraphicsDeviceManager), this);
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }
        public ShaderProfile MinimumPixelShaderProfile { get; set; }
        public ShaderProfile MinimumVertexShaderProfile { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    public class Game : IDisposable
    {
        private const double FrameMilliseconds = 1000.0 / 60.0;
        private bool exiting;

        public Game()
        {
            Services = new GameServiceContainer();
            Content = new ContentManager(Services);
        }

        public GameServiceContainer Services { get; private set; }
        public ContentManager Content { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return Graphics.GraphicsDevice; }
        }

        private GraphicsDeviceManager Graphics
        {
            get { return (GraphicsDeviceManager)Services.GetService(typeof(GraphicsDeviceManager)); }
        }

        /// <summary>
        /// Makes the device and loads the content, shows the window, then updates and draws about
        /// 60 times a second until Exit is called or the window closes.
        /// </summary>
        public void Run()
        {
            Initialize();
            using (Form window = new Form())
            {
                window.Text = GetType().Name;
                window.ClientSize = new Size(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
                if (Graphics.IsFullScreen)
                {
                    window.FormBorderStyle = FormBorderStyle.None;
                    window.WindowState = FormWindowState.Maximized;
                }
                window.KeyPreview = true;
                window.KeyDown += (sender, e) => Keyboard.SetKey((Input.Keys)e.KeyCode, true);
                window.KeyUp += (sender, e) => Keyboard.SetKey((Input.Keys)e.KeyCode, false);
                window.FormClosed += (sender, e) => Exit();
                window.Show();

                Stopwatch clock = Stopwatch.StartNew();
                for (long frame = 1; !exiting; frame++)
                {
                    Application.DoEvents();
                    GameTime time = new GameTime(clock.Elapsed);
                    Update(time);
                    Draw(time);
                    // Sleeps until the frame's 1/60-second slot. A late frame makes the next one
                    // run at once, while XNA's fixed time step would call Update more than once to
                    // catch up.
                    int wait = (int)(frame * FrameMilliseconds - clock.ElapsedMilliseconds);
                    if (wait > 0) Thread.Sleep(wait);
                }
            }
            UnloadContent();
        }

        public void Exit()
        {
            exiting = true;
        }

        protected virtual void Initialize()
        {
            Graphics.CreateDevice();
            LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Does nothing, while XNA's Game.Dispose releases the graphics device and content.
        /// </summary>
        public void Dispose() { }
    }
}
