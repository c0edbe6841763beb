// Stand-in for the XNA 3.1 framework: the game loop in a Windows Forms window, written from the
// game's calls.
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Keyboard = Microsoft.Xna.Framework.Input.Keyboard;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public GameTime(TimeSpan totalGameTime)
        {
            TotalGameTime = totalGameTime;
        }

        public TimeSpan TotalGameTime { get; private set; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        public object GetService(Type serviceType)
        {
            // Every type gives null in this stub, since nothing can be added to it; XNA's
            // container returns the service that was added for that type.
            return null;
        }
    }

    /// <summary>The form the game draws into; its key events feed Keyboard.</summary>
    class GameForm : Form
    {
        internal GraphicsDevice Device;

        public GameForm()
        {
            Text = System.IO.Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
            Keyboard.Window = this;
        }

        protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
        {
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            Keyboard.Press(Map(e.KeyCode), true);
            e.Handled = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Keyboard.Press(Map(e.KeyCode), false);
            e.Handled = true;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            Keyboard.ReleaseAll();
            base.OnDeactivate(e);
        }

        static Keys Map(System.Windows.Forms.Keys key)
        {
            // Both Shift keys arrive as LeftShift here, while XNA reports LeftShift and RightShift
            // separately.
            if (key == System.Windows.Forms.Keys.ShiftKey) return Keys.LeftShift;
            return (Keys)(int)key;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Device != null) e.Graphics.DrawImageUnscaled(Device.BackBuffer, 0, 0);
        }
    }

    public class GameWindow
    {
        readonly GameForm form;

        internal GameWindow(GameForm form)
        {
            this.form = form;
        }

        /// <summary>The client area: its position on the screen and its size.</summary>
        public Rectangle ClientBounds
        {
            get { return new Rectangle(form.Left, form.Top, form.ClientSize.Width, form.ClientSize.Height); }
        }

        public IntPtr Handle { get { return form.Handle; } }
    }

    public class GraphicsDeviceManager
    {
        readonly Game game;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.GraphicsManager = this;
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
            game.Form.Device = GraphicsDevice;
            ApplyChanges();
        }

        internal GraphicsDevice GraphicsDevice { get; private set; }

        public bool IsFullScreen { get; set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }

        /// <summary>Full screen is a borderless window at the screen's corner, of the preferred size.</summary>
        public void ApplyChanges()
        {
            Form form = game.Form;
            form.FormBorderStyle = IsFullScreen ? FormBorderStyle.None : FormBorderStyle.FixedSingle;
            if (IsFullScreen) form.Location = new System.Drawing.Point(0, 0);
            form.TopMost = IsFullScreen;
            form.ClientSize = new System.Drawing.Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
            GraphicsDevice.Resize(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }

        public void ToggleFullScreen()
        {
            IsFullScreen = !IsFullScreen;
            ApplyChanges();
        }
    }

    public class Game : IDisposable
    {
        internal readonly GameForm Form = new GameForm();
        internal GraphicsDeviceManager GraphicsManager;
        bool exiting;

        public Game()
        {
            Window = new GameWindow(Form);
            Services = new GameServiceContainer();
            Content = new ContentManager(Services);
            IsFixedTimeStep = true;
            TargetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            Form.FormClosed += delegate { exiting = true; };
        }

        public GameWindow Window { get; private set; }
        public GameServiceContainer Services { get; private set; }
        public ContentManager Content { get; set; }
        public bool IsFixedTimeStep { get; set; }
        public TimeSpan TargetElapsedTime { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return GraphicsManager == null ? null : GraphicsManager.GraphicsDevice; }
        }

        /// <summary>Raised when Exit is called.</summary>
        public event EventHandler Exiting;

        /// <summary>
        /// Initializes, shows the window, then calls Update and Draw every TargetElapsedTime until Exit or
        /// the window is closed. The loop is not driven by window messages, so a modal dialog opened
        /// inside Update never lets Update or Draw run again before it returns.
        /// </summary>
        public void Run()
        {
            Initialize();
            Form.Show();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan next = TimeSpan.Zero;
            TimeSpan total = TimeSpan.Zero;
            while (!exiting)
            {
                Application.DoEvents();
                if (exiting) break;
                if (IsFixedTimeStep && clock.Elapsed < next)
                {
                    Thread.Sleep(1);
                    continue;
                }
                // A late frame here runs Update once and sets the next frame a full step from now;
                // XNA's fixed-step loop instead calls Update again to catch up.
                next = clock.Elapsed + TargetElapsedTime;
                total += IsFixedTimeStep ? TargetElapsedTime : clock.Elapsed - total;
                GameTime time = new GameTime(total);
                Update(time);
                if (exiting) break;
                Draw(time);
                Form.Refresh();
            }
            UnloadContent();
        }

        public void Exit()
        {
            exiting = true;
            if (Exiting != null) Exiting(this, EventArgs.Empty);
        }

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }
}
