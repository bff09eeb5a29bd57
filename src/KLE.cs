/*
 * Plays a fixed, clock-driven audiovisual sequence as a single XNA game class. LoadContent reads
 * lists of cue times in milliseconds from text files, then loads textures, fonts, a sphere model,
 * shader effects and audio banks, and allocates render targets the size of the back buffer. Update
 * starts a sound cue once three seconds have passed, exits on Escape or the pad's Back button, and
 * appends a timestamp to a text file on each Space press. Each Draw rebuilds a millisecond timer
 * from real time and uses hard-coded time windows and the cue lists to choose which sprites,
 * texts, lit sphere meshes and fullscreen shader passes to draw. A bloom extract, blur and combine
 * chain, pixel and shader passes, and colour overlays from fader then finish the frame. The light
 * parameters, world matrix, overlay texture and bloom settings are shared fields that Draw changes
 * during a frame, and it restores the bloom values at the end.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MessageBox = System.Windows.Forms.MessageBox;

namespace TelvaTra
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class KLE : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Created in the constructor, because the device must exist before LoadContent. Its device
        /// and viewport size are read throughout drawing.
        /// </summary>
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// The order of these values matters. DrawFullscreenQuad applies a stage's effect only when
        /// showBuffer &gt;= that stage, so with FinalResult, the default, every stage runs its
        /// shader.
        /// </summary>
        public enum IntermediateBuffer
        {
            PreBloom,
            BlurredHorizontally,
            BlurredBothWays,
            FinalResult,
        }

        /// <summary>
        /// Fonts and the sphere model load through this resource-backed manager. Textures load
        /// through the base Content manager rooted at "Content".
        /// </summary>
        ResourceContentManager content;
        SpriteFont   genericFont;
        SpriteFont   evenFont;
        SpriteFont   scrollerFont;
        /// <summary>
        /// A scratch position that every text and letter draw overwrites just before it is used.
        /// </summary>
        Vector2      fontPos;
        /// <summary>
        /// All effects come from ResourceLoader in LoadContent. Draw sets their parameters by name
        /// each frame just before a fullscreen pass uses them.
        /// </summary>
        Effect       gaussianBlurEffect;
        Effect       bloomCombineEffect;
        Effect       bloomExtractEffect;
        Effect       vertexLightingEffect;
        Effect       noLightingEffect;
        Effect       pixelEffect;
        Effect       shaderEffect;
        Effect       noiseEffect;
        Effect       drawEffect;
        Effect       sineEffect;
        /// <summary>
        /// resolveTarget receives copies of the back buffer through ResolveBackBuffer.
        /// renderTarget1 and renderTarget2 take turns as source and destination in the bloom and
        /// post-processing passes.
        /// </summary>
        ResolveTexture2D resolveTarget;
        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;
        RenderTarget2D renderTarget3;

        BasicEffect  basicEffect;
        AudioEngine  audioEngine;
        WaveBank     waveBank;
        SoundBank    soundBank;
        /// <summary>
        /// Stays null until Update starts the cue. The null test in Update keeps the cue from being
        /// started twice.
        /// </summary>
        Cue          backgroundMusic;
        /// <summary>
        /// A latch set to 1 while Space is held and back to 0 on release, so that one press writes
        /// exactly one log line.
        /// </summary>
        int          debugPressed;

        /// <summary>
        /// Each array holds cue times in milliseconds, on the same scale as Draw's timer. A failed
        /// read leaves an empty array, so the loops in Draw over that array draw nothing.
        /// </summary>
        long[] basicBass;
        long[] basicMelody;
        long[] basicBleep;
        long[] basicVocals;
        long[] basicScenes;
        long[] basicLead;
        /// <summary>
        /// fader alone uses these. It replaces overlayTexture on every call that draws.
        /// </summary>
        SpriteBatch  overlaySpriteBatch;
        Texture2D    overlayTexture;
        Model        sphere;
        /// <summary>
        /// Draw fetches these handles from vertexLightingEffect every frame, before any call to
        /// drawMesh. drawMesh writes worldParameter whichever effect it is passed.
        /// </summary>
        EffectParameter worldParameter;
        EffectParameter viewParameter;
        EffectParameter projectionParameter;
        EffectParameter lightColorParameter;
        EffectParameter lightDirectionParameter;
        EffectParameter ambientColorParameter;
        /// <summary>
        /// Draw resets these to a grey default each frame, then each block overwrites them before
        /// it pushes them to the effect and draws a sphere or square.
        /// </summary>
        Vector3      diffuseLightDirection;
        Vector4      diffuseLightColor;
        Vector4      ambientLightColor;
        /// <summary>
        /// Supplies the view matrix, which Draw reads at the start of each frame.
        /// </summary>
        SampleArcBallCamera camera;

        /// <summary>
        /// drawMesh overwrites world for each sphere. projection is computed once in LoadContent.
        /// </summary>
        Matrix world;
        Matrix view;
        Matrix projection;
        /// <summary>
        /// Set to the current timer at the end of each Draw, and also while the timer is below
        /// 3000.
        /// </summary>
        long lastTimer = 0;

        // bloom
        private BloomSettings settings = BloomSettings.PresetSettings[0];
        private IntermediateBuffer showBuffer = IntermediateBuffer.FinalResult;
        /// <summary>
        /// settings refers to the first preset object itself. Draw changes its BloomThreshold and
        /// BloomIntensity within a frame and copies the saved values back at the end.
        /// </summary>
        public BloomSettings Settings { get { return settings; } set { settings = value; } }
        public IntermediateBuffer ShowBuffer { get { return showBuffer; } set { showBuffer = value; } }

        /// <summary>
        /// Loaded by asset name from the Content manager. A missing asset throws out of
        /// LoadContent, because these loads have no catch.
        /// </summary>
        Texture2D snurran;
        Texture2D circles;
        Texture2D rainbow;
        Texture2D heart;
        Texture2D lessthanthree;
        Texture2D cross;
        Texture2D square;
        Texture2D sun;
        Texture2D marker;
        Texture2D bild1;
        Texture2D bild2;
        Texture2D bild3;
        Texture2D demodress1;
        Texture2D demodress2;

        // ---

    public KLE()
    {
        // Window size and full-screen mode come from Config before the device is created.
        // Requiring shader model 2.0 makes device creation fail early on hardware that cannot run
        // the effects.
        graphics = new GraphicsDeviceManager(this);
        Content.RootDirectory = "Content";
        debugPressed = 0;
        // Uses the base Game's Services, so it shares the graphics device service with Content.
        content = new ResourceContentManager(Services, ResourceCompilation.ResourceManager);
            graphics.PreferredBackBufferWidth = Config.resolutionWidth;
            graphics.PreferredBackBufferHeight = Config.resolutionHeight;
            graphics.IsFullScreen    = Config.fullscreen;
            graphics.MinimumPixelShaderProfile = ShaderProfile.PS_2_0;
            graphics.MinimumVertexShaderProfile = ShaderProfile.VS_2_0;
    }

    protected override void Initialize()
    {
        // base.Initialize also calls LoadContent, so all resources exist before the first Update
        // and Draw.
        base.Initialize();
    }

    protected override void LoadContent()
    {

        // One counter is reused by all six readers. Each for loop resets it to 0 and increments it
        // inside the body.
        int a = 0;
        // Reads exactly 358 lines, one value per line. A missing file or a non-numeric line throws
        // and leaves an empty array. A file with fewer lines gives trailing zeros, because
        // ReadLine returns null at the end of the stream and Convert.ToInt64 turns null into 0.
        // This block alone shows the error text.
        try {
        basicBass = new long[358];
        // The path is relative to the working directory, not the Content root.
        using (FileStream file = new FileStream("data\\bass.txt", FileMode.Open, FileAccess.Read)) {
        StreamReader reader = new StreamReader(file);
        for (a = 0; a <= 357; ) {
        string line = reader.ReadLine();
        basicBass[a++] = Convert.ToInt64(line); }
        }
        } catch(Exception exc) { basicBass = new long[0]; MessageBox.Show(exc.Message); }

        // Same pattern as the bass list: 96 entries indexed 0 to 95. Any failure is swallowed
        // silently and leaves an empty array.
        try {
        basicMelody = new long[96];
        using (FileStream file = new FileStream("data\\melody.txt", FileMode.Open, FileAccess.Read)) {
        StreamReader reader = new StreamReader(file);
        for (a = 0; a <= 95; ) {
        string line = reader.ReadLine();
        basicMelody[a++] = Convert.ToInt64(line); }
        }
        } catch { basicMelody = new long[0]; }

        // 88 lead cue times. Draw uses them in the rainbow section to spawn the circle sprites.
        try {
        basicLead = new long[88];
        using (FileStream file = new FileStream("data\\lead.txt", FileMode.Open, FileAccess.Read)) {
        StreamReader reader = new StreamReader(file);
        for (a = 0; a <= 87; ) {
        string line = reader.ReadLine();
        basicLead[a++] = Convert.ToInt64(line); }
        }
        } catch { basicLead = new long[0]; }

        // 40 bleep times. The word list in Draw is indexed by these, and the heart flashes at the
        // end follow them.
        try {
        basicBleep = new long[40];
        using (FileStream file = new FileStream("data\\bleep.txt", FileMode.Open, FileAccess.Read)) {
        StreamReader reader = new StreamReader(file);
        for (a = 0; a <= 39; ) {
        string line = reader.ReadLine();
        basicBleep[a++] = Convert.ToInt64(line); }
        }
        } catch { basicBleep = new long[0]; }

        // 109 vocal times. Each one spawns a rotating, growing sprite in the melody section.
        try {
        basicVocals = new long[109];
        using (FileStream file = new FileStream("data\\vocals.txt", FileMode.Open, FileAccess.Read)) {
        StreamReader reader = new StreamReader(file);
        for (a = 0; a <= 108; ) {
        string line = reader.ReadLine();
        basicVocals[a++] = Convert.ToInt64(line); }
        }
        } catch { basicVocals = new long[0]; }

        // Eight values, read with the same fixed-count loop.
        try {
        basicScenes = new long[8];
        using (FileStream file = new FileStream("data\\scenes.txt", FileMode.Open, FileAccess.Read)) {
        StreamReader reader = new StreamReader(file);
        for (a = 0; a <= 7; ) {
        string line = reader.ReadLine();
        basicScenes[a++] = Convert.ToInt64(line); }
        }
        } catch { basicScenes = new long[0]; }

        snurran = Content.Load<Texture2D>("snurran");
        circles = Content.Load<Texture2D>("circles");
        rainbow = Content.Load<Texture2D>("rainbow");
        heart = Content.Load<Texture2D>("heart");
        lessthanthree = Content.Load<Texture2D>("lessthanthree");
        cross = Content.Load<Texture2D>("cross");
        square = Content.Load<Texture2D>("square");
        sun = Content.Load<Texture2D>("sun");
        marker = Content.Load<Texture2D>("marker");
        bild1 = Content.Load<Texture2D>("bild1");
        bild2 = Content.Load<Texture2D>("bild2");
        bild3 = Content.Load<Texture2D>("bild3");
        demodress1 = Content.Load<Texture2D>("demodress1");
        demodress2 = Content.Load<Texture2D>("demodress2");

        // Free arc-ball camera 3 units out, turned half a revolution (π radians) and tilted 0.2
        // radians upward. Its ViewMatrix is read every Draw.
        camera = new SampleArcBallCamera(SampleArcBallCameraMode.Free);
        camera.Distance = 3.0f;
        camera.OrbitRight((float)Math.PI);
        camera.OrbitUp(0.2f);
        float aspectRatio = (float)graphics.GraphicsDevice.Viewport.Width / (float)graphics.GraphicsDevice.Viewport.Height;
        // The vertical angle grows with the aspect ratio. At 4:3 (1.333) it is exactly π/4. At
        // 16:9 (1.778) it is π/4 × 1.333 ≈ 1.047 radians. Near and far planes are 0.1 and 1000.
        float fieldOfView = MathHelper.PiOver4 * aspectRatio * 3 / 4;
        // {{{ Laser Eye
        projection = Matrix.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, 0.1f, 1000.0f);

        // vertexLightingEffect is the effect Draw passes to drawMesh. Its lightColor,
        // lightDirection, ambientColor, world, view and projection parameters are looked up by
        // name every frame.
        noLightingEffect = ResourceLoader.loadEffect(graphics.GraphicsDevice, "Embedded.FlatShaded.fx");
        vertexLightingEffect = ResourceLoader.loadEffect(graphics.GraphicsDevice, "Embedded.VertexLighting.fx");
        world = Matrix.Identity;
        // }}}
        basicEffect = new BasicEffect(graphics.GraphicsDevice, null);
        // A BasicEffect with light grey diffuse colour (0.8 in each channel).
        basicEffect.DiffuseColor = new Vector3(0.8f, 0.8f, 0.8f);

        // spriteBatch serves all ordinary sprites and the fullscreen quads. overlaySpriteBatch
        // serves only fader's colour overlays.
        spriteBatch    = new SpriteBatch(GraphicsDevice);
        overlaySpriteBatch = new SpriteBatch(GraphicsDevice);
        genericFont    = content.Load<SpriteFont>("GenericFont");
        evenFont       = content.Load<SpriteFont>("evenText");
        scrollerFont   = content.Load<SpriteFont>("scroller");

            // Starts at the viewport centre. Every text draw in Draw overwrites it.
            fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2);

        // If the model fails, a message box shows and Exit asks the game to stop. Exit does not
        // return early, so the rest of LoadContent still runs.
        try { sphere = content.Load<Model>("Sphere"); }
        catch (Exception exc) { MessageBox.Show("failure: " + exc.Message + ":" + exc.StackTrace); Exit(); }

            // audio
        try { audioEngine   = new AudioEngine("data\\\\audioEngine.dat"); } catch (Exception exc) { MessageBox.Show("audioEngine fail\n" + exc.Message);}
        // Each audio object is tried separately and only reports failure. The wave and sound banks
        // need a working audioEngine. If soundBank ends up null, Update never starts the music.
        try { waveBank      = new WaveBank(audioEngine, "data\\\\Music.dat");} catch(Exception exc) { MessageBox.Show("waveBank fail\n" + exc.Message);}
        try { soundBank     = new SoundBank(audioEngine, "data\\\\soundBank.dat"); } catch(Exception exc) { MessageBox.Show("soundBank fail\n" + exc.Message); }


// {{{ Bloom
        bloomCombineEffect  = ResourceLoader.loadEffect(graphics.GraphicsDevice, "Embedded.BloomCombine.fx");
        // The bloom extract, blur and combine effects feed the three-stage chain near the end of
        // Draw. The pixel, shader, noise and sine effects are fullscreen distortion and colour
        // passes. drawEffect is loaded the same way.
        gaussianBlurEffect  = ResourceLoader.loadEffect(graphics.GraphicsDevice, "Embedded.GaussianBlur.fx");
        bloomExtractEffect  = ResourceLoader.loadEffect(graphics.GraphicsDevice, "Embedded.BloomExtract.fx");
        pixelEffect         = ResourceLoader.loadEffect(graphics.GraphicsDevice, "Embedded.Pixel.fx");
        shaderEffect         = ResourceLoader.loadEffect(graphics.GraphicsDevice, "Embedded.Shader.fx");
        noiseEffect         = ResourceLoader.loadEffect(graphics.GraphicsDevice, "Embedded.Noise.fx");
        drawEffect         = ResourceLoader.loadEffect(graphics.GraphicsDevice, "Embedded.Draw.fx");
        sineEffect         = ResourceLoader.loadEffect(graphics.GraphicsDevice, "Embedded.Sine.fx");
        // The targets copy the back buffer's size and format, so each resolve or pass maps pixel
        // for pixel onto the screen.
        var pp = GraphicsDevice.PresentationParameters;
        int width = pp.BackBufferWidth;
        int height = pp.BackBufferHeight;
        SurfaceFormat format = pp.BackBufferFormat;

        // All targets have a single mip level. The two plain targets are the ping-pong buffers for
        // the bloom and post-processing passes.
        resolveTarget = new ResolveTexture2D(GraphicsDevice, width, height, 1, format);
        renderTarget1 = new RenderTarget2D(GraphicsDevice, width, height, 1, format);
        renderTarget2 = new RenderTarget2D(GraphicsDevice, width, height, 1, format);
        renderTarget3 = new RenderTarget2D(GraphicsDevice, width, height, 1, format, RenderTargetUsage.PreserveContents);
// }}}
    }

    protected override void UnloadContent()
    {
    }

    protected override void Update(GameTime gameTime)
    {
        // Pad one's Back button exits, just as Escape does in processKeyboard.
        GamePadState gamepad = GamePad.GetState(PlayerIndex.One);
        GamePadButtons buttons = gamepad.Buttons;
        if(buttons.Back == ButtonState.Pressed) Exit();

        // TotalRealTime.Seconds is the seconds part of the time (0 to 59), not total seconds.
        // Together with the null test, the cue is requested on the first frame at 3 s or later. If
        // GetCue throws, backgroundMusic stays null and a later qualifying frame tries again.
        if(gameTime.TotalRealTime.Seconds >= 3)
        if(backgroundMusic == null && soundBank != null)
        {
          try { 
            backgroundMusic = soundBank.GetCue("Spheres");
            backgroundMusic.Play();
          } catch (Exception exc) { MessageBox.Show("Failed to init sound... :(\n" + exc.Message); }
        }

        // Keyboard handling runs after base.Update on every frame.
        base.Update(gameTime);
        processKeyboard(gameTime);
    }

    void processKeyboard( GameTime gt ){
        // Escape calls Exit, which ends the game after the current frame.
        KeyboardState key = Keyboard.GetState();
        if(key.IsKeyDown(Keys.Escape))
        {
            Exit();
        }
        // Builds the timestamp the same way Draw builds its timer, including the +100 offset, so
        // logged values line up with the cue lists. At 1 min 4.250 s it writes 60000 + 4000 + 250
        // + 100 = 64350. Hours are dropped.
        if(key.IsKeyDown(Keys.Space) && debugPressed == 0) { 
            long syncTime = 0;
            // The file is opened in Append mode, and the Seek keeps the write position at the end.
            // Each press adds one line and then closes the file.
            StreamWriter syncLog = new StreamWriter(new FileStream("tmp.txt", FileMode.Append, FileAccess.Write));
            syncLog.BaseStream.Seek(0, SeekOrigin.End);
            syncTime += gt.TotalRealTime.Minutes * (60 * 1000);
            syncTime += gt.TotalRealTime.Seconds * 1000;
            syncTime += gt.TotalRealTime.Milliseconds;
            syncTime += 100;
            syncLog.WriteLine(syncTime.ToString());
            syncLog.Flush();
            syncLog.Close();
            debugPressed = 1;
        }
        // Releasing Space clears the latch, so the next press logs again.
        if(key.IsKeyUp(Keys.Space)) {
            debugPressed = 0;
        }
}

    protected override void Draw(GameTime gameTime)
    {

        // The current bloom values are saved here and written back at the end of Draw. Sections
        // below change the shared settings object for just this frame.
        float blurAmount = Settings.BlurAmount;
        float bloomThreshold = Settings.BloomThreshold;
        float bloomSaturation = Settings.BloomSaturation;
        float baseSaturation = Settings.BaseSaturation;
        float bloomIntensity = Settings.BloomIntensity;

        // Set to the start (hit − 100) of the latest bass window containing the timer, or left at
        // 0. It drives the short grey pulse from fadeBass.
        int fade = 0;

        // Set to 1 between 14941 and 19000, which stops the bass pulses during that stretch.
        int scene = 0;

        // Index of the last melody cue whose 200 ms window contains the timer. The melody section
        // uses it to pick colours and square positions.
        int sceneNo = 0;

        // Follows one full sine cycle over each 200 ms melody window, and stays 0 when no window
        // matches.
        double melodySine = 0;

    // The frame starts black. Everything after is drawn over this, and the post passes read it
    // back through resolves.
    graphics.GraphicsDevice.Clear(Color.Black);
    view = camera.ViewMatrix;

    String scrollerText;
    // The timer is in milliseconds, built from real time plus 100. At 1 min 30.500 s it is 60000 +
    // 30000 + 500 + 100 = 90600. r_timer stays 0 except during the rewind window.
    long timer=0;
    long r_timer=0;

 
    timer += gameTime.TotalRealTime.Minutes * (60 * 1000);
    timer += gameTime.TotalRealTime.Seconds * 1000;
    timer += gameTime.TotalRealTime.Milliseconds;
    timer += 100;


    if(timer < 3000) lastTimer = timer;
    // Between 89811 and 106135 the timer runs backward in a straight line from 89811 to 3001
    // (89811 − 86810). The middle, 97973, maps to 89811 − 43405 = 46406, so earlier sections
    // replay in reverse. r_timer keeps the real value for the noise pass and the white fade.
    if(timer >= 89811 && timer <= 106135) {
        r_timer = timer;
        timer = (int)((89811) - (86810) * ((timer - 89811) / (16324f)));
    }

    // set the number orientation to work with the shaders, and find the viewport width and height
    Viewport viewport = GraphicsDevice.Viewport;

    // Each bass hit opens a window from hit − 100 to hit + 200. For a hit at 5000, fade is 4900
    // from 4900 to 5200, and fadeBass later pulses over 4900 to 5200. When windows overlap, the
    // later hit wins.
    for(int i=0; i < basicBass.Length; i++) {
      if(timer >= basicBass[i] - 100 && timer <= basicBass[i] + 200) {
        fade = (int)(basicBass[i] - 100);
      }
    }
    // For cue c, x = (t − c − 100)/100 runs from −1 to 1, and sin(xπ + π) is 0 at c, 1 at c+50, 0
    // at c+100 and −1 at c+150.
    for(int i=0; i < basicMelody.Length; i++) {
      if(timer >= basicMelody[i] && timer <= basicMelody[i] + 200) {
        sceneNo = i;
        melodySine = ((timer - (basicMelody[i] + 100)) / 100d);
        melodySine = Math.Sin((melodySine * Math.PI) + Math.PI);
      }
    }
    // From 169500 ms the program exits.
    if(timer >= 169500) {
      Exit();
    }

    // Drawing is skipped during the first three real seconds, leaving only the black clear. The
    // test looks at the seconds and minutes parts, so it holds only during the first minute.
    if(gameTime.TotalRealTime.Seconds < 3 && gameTime.TotalRealTime.Minutes == 0) return;
    // From 21500 on, the screen copy is run through the noise effect into renderTarget1 and drawn
    // back full screen. Noise strength swings ±0.1 with a period of about 12.6 s (2π × 2000 ms).
    if(timer >= 21500) {
      // strengthX swings ±0.3 slowly (a period of about 25 s). strengthY swings ±0.025 with a
      // period of about 3.1 s.
      pixelEffect.Parameters["strengthX"].SetValue(((float)(-Math.Sin((double)((timer / 4000f) - 0.5f))) * 0.3f));
      pixelEffect.Parameters["strengthY"].SetValue(((float)Math.Sin((double)(timer / 500f)) * 0.025f));
      pixelEffect.Parameters["activateX"].SetValue(1);
      pixelEffect.Parameters["activateY"].SetValue(1);
      noiseEffect.Parameters["strength"].SetValue(((float)Math.Sin((double)(timer / 2000f)) * 0.1f));

      GraphicsDevice.ResolveBackBuffer(resolveTarget);
      DrawFullscreenQuad(resolveTarget, renderTarget1, noiseEffect, ShowBuffer);

  // nar vi nu har lierat hela screenen i bloom2
  // rita tillbaks sa att bloom filter funkar igen

      DrawFullscreenQuad(renderTarget1.GetTexture(),
                         viewport.Width, viewport.Height,
                         noiseEffect, ShowBuffer);
    }

    // scene 1 covers the white flash interval, so the bass pulse overlays cannot darken it.
    if(timer >= 14941 && timer <= 19000) scene = 1;
    if(fade > 0 && scene == 0) fadeBass(timer, fade, fade + 300);

    // Half the size of a fixed string in genericFont. Every DrawString below uses it as its
    // origin, whatever the font, so all text is shifted by the same amount.
    Vector2 textOrigin = genericFont.MeasureString("demo or die!") / 2f;
    scrollerFont.Spacing = 0f;

      // The frame's default light: direction (−1, −1, −1) normalised to about (−0.577, −0.577,
      // −0.577), diffuse grey at 100/255 ≈ 0.39, ambient at 5/255.
      diffuseLightDirection = new Vector3(-1f, -1f, -1f);
      diffuseLightDirection.Normalize();
      diffuseLightColor = new Color((byte)100, (byte)100, (byte)100, (byte)255).ToVector4();
      ambientLightColor = new Color((byte)5, (byte)5, (byte)5, (byte)255).ToVector4();

    // The handles are fetched again each frame. They must be fetched before any drawMesh call,
    // because drawMesh writes worldParameter.
    lightColorParameter = vertexLightingEffect.Parameters["lightColor"];
    lightDirectionParameter = vertexLightingEffect.Parameters["lightDirection"];
    ambientColorParameter = vertexLightingEffect.Parameters["ambientColor"];
    worldParameter = vertexLightingEffect.Parameters["world"];
    viewParameter = vertexLightingEffect.Parameters["view"];
    projectionParameter = vertexLightingEffect.Parameters["projection"];

    ambientColorParameter.SetValue(ambientLightColor);
    lightColorParameter.SetValue(diffuseLightColor);
    lightDirectionParameter.SetValue(diffuseLightDirection);

    // The camera and projection matrices are pushed once per frame. drawMesh only replaces world.
    projectionParameter.SetValue(projection);
    viewParameter.SetValue(view);
    worldParameter.SetValue(world);


    // The four-letter title is drawn before 16741. The offset grows by 70 per letter, but by 57
    // for the second: 70, 127, 197, 267. Each letter sits at width/2 − 100 + offset.
    if(timer < 16741) {
      scrollerText = "vorn"; int letterOffset = 0;
      spriteBatch.Begin();
      for (int i2=0; i2 < scrollerText.Length; i2++) {
      // Each window blanks some letters of the title, but the letter still advances letterOffset, so
      // the remaining letters keep their places.
      if((timer >= 3500 && timer <= 3600 && i2 % 2 > 0)
      || (timer >= 4900 && timer <= 5000 && i2 % 3 > 0)
      || (timer >= 5300 && timer <= 5400)
      || (timer >= 8800 && timer <= 8900)
      || (timer >= 3900 && timer <= 4000 && i2 > 0)
      || (timer >= 7700 && timer <= 7800 && i2 % 2 > 0)
      || (timer >= 10500 && timer <= 10600 && (i2 == 1 || i2 == 3))
      || (timer >= 13000 && timer <= 13100 && i2 > 0)
      || (timer >= 13900 && timer <= 14000)
      ) { letterOffset += (i2 == 1 ? 57 : 70); continue; }
      string letter = scrollerText.Substring(i2, 1);
      int jitter = 0;
      // Between 8000 and 8300, jitter turns on the sine shake in the x position below.
      if(timer >= 8000 && timer <= 8300) jitter = 1;
      letterOffset += (i2 == 1 ? 57 : 70);
      // jitter is only set between 8000 and 8300, when letters jitter by up to ±1 px on a sine
      // with a 20 ms period.
      fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 100 + letterOffset + (int)(jitter * Math.Sin((double)(MathHelper.TwoPi*timer/20))), graphics.GraphicsDevice.Viewport.Height/2 - 50);
      // Drawn at scale 1 in white, about 50 px above the viewport centre.
      spriteBatch.DrawString(evenFont, letter, fontPos, Color.White, 0, textOrigin, 1f, SpriteEffects.None, 0.5f);
      }
      spriteBatch.End();
    }
    // The subtitle uses a table of per-index steps. Indices 2 and 7 fall to the default of 20, so
    // the offsets start 0, 50, 70, 100, 110. It is drawn blue at half scale, 80 px above centre.
    if(timer < 16741) {
      scrollerText = "we love spheres"; int letterOffset = 0;
      spriteBatch.Begin();
      for (int i2=0; i2 < scrollerText.Length; i2++) {
      string letter = scrollerText.Substring(i2,1);
      switch(i2) {
        case 0: letterOffset += 0; break;
        case 1: letterOffset += 50; break;
        case 3: letterOffset += 30; break;
        case 4: letterOffset += 10; break;
        case 5: letterOffset += 30; break;
        case 6: letterOffset += 33; break;
        case 8: letterOffset += 30; break;
        case 9: letterOffset += 34; break;
        case 10: letterOffset += 35; break;
        case 11: letterOffset += 35; break;
        case 12: letterOffset += 32; break;
        case 13: letterOffset += 20; break;
        case 14: letterOffset += 33; break;
        case 15: letterOffset += 30; break;
        case 16: letterOffset += 5; break;
        default: letterOffset += 20; break;
      }
      fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 150 + letterOffset, graphics.GraphicsDevice.Viewport.Height/2 - 80);
      spriteBatch.DrawString(evenFont, letter, fontPos, new Color(50,50,255), 0, textOrigin, 0.5f, SpriteEffects.None, 0.5f);
      }
    spriteBatch.End();
    }
    // The intro fades go in this order. The black overlay clears from 3000 to 9000, white rises
    // from 14941 to 16741, white is solid until 19000, and a black overlay clears from 19000 to
    // 20000.
    fadeOutBlack(timer, 3000, 9000);

    fadeInWhite(timer, 14941, 16741);

    justWhite(timer, 16741, 19000);

    fadeOutBlack(timer, 19000, 20000);

    // From 152897 the threshold drops to 0 and the intensity rises to 1 for this frame's bloom
    // pass. The values at the end of Draw undo this.
    if(timer >= 152897) {
      Settings.BloomThreshold = 0f;
      Settings.BloomIntensity = 1f;
    }
    // The ending fades: white rises and then holds from 157897, black rises from 158897, and solid
    // black covers 159926 to 168126. Content drawn after these calls in the frame lands on top of
    // them.
    fadeInWhite(timer, 152897, 157897);

    justWhite(timer, 157897, 165126);
    fadeInBlack(timer, 158897, 159926);

    justBlack(timer, 159926, 168126);


    // The ending brightness is sin((t − 160000)/5000) × 255, clamped to 0–255. Before 160000 it is
    // negative and clamps to 0. At 165000, sin(1) ≈ 0.841 gives 214, and it peaks at about 167854.
    if(timer >= 158897) {
      long fadeTo;
      fadeTo = (long)(Math.Sin((double)((timer-160000) / 10d) / 500d) * 255d);
      fadeTo = (fadeTo > 255 ? 255 : fadeTo);
      fadeTo = (fadeTo < 0 ? 0 : fadeTo);
      // Red is five times the level, capped at 255, so red saturates at level 51 and the colour
      // warms as it brightens. At 214 the colour is (255, 214, 214).
      Color fadeColor = new Color((byte)(fadeTo * 5 < 255 ? fadeTo*5 : 255), (byte)(fadeTo), (byte)(fadeTo));
      // The sphere is drawn only while the level is nonzero. The diffuse light is the colour
      // doubled and capped at 255, with alpha 10.
      if(fadeTo != 0)
      {
        diffuseLightColor = new Color((byte)(fadeColor.R * 2 > 255 ? 255 : fadeColor.R * 2), (byte)(fadeColor.G * 2 > 255 ? 255 : fadeColor.G * 2), (byte)(fadeColor.B * 2 > 255 ? 255 : fadeColor.B * 2), (byte)10).ToVector4();
        ambientLightColor = new Color(fadeColor.R, fadeColor.G, fadeColor.B, (byte)5).ToVector4();
        ambientColorParameter.SetValue(ambientLightColor);
        lightColorParameter.SetValue(diffuseLightColor);
        Vector3 modelPosition;
        // drawMesh scales the position by (2, 2.4, 3), so this becomes (0, −0.432, −2.1) in world
        // space.
        modelPosition = new Vector3(0f, 0f - 0.18f, 0f + -0.7f);
        // The sine constants are fixed phase offsets, about 78.3, 90.9 and 0 ms. The angles in
        // radians grow at t/1200, t/800 and t/500.
        Vector3 modelRotation = new Vector3((float)(timer + 100 * Math.Sin(0.9d))/1200f, (float)(timer + 100 * Math.Sin(2d))/800, (float)(timer + 50 * Math.Sin(0d))/500);
        drawMesh(sphere, modelRotation, vertexLightingEffect, modelPosition, graphics.GraphicsDevice);
      }

      // One spriteBatch stays open from here to the End below, covering the title, the year, the
      // subtitle and the last line. The title is white, 140 px above centre.
      scrollerText = "vorn"; int letterOffset = 0;
      spriteBatch.Begin();
      for (int i2=0; i2 < scrollerText.Length; i2++) {
      string letter = scrollerText.Substring(i2, 1);
      letterOffset += (i2 == 1 ? 57 : 70);
      fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 100 + letterOffset, graphics.GraphicsDevice.Viewport.Height/2 - 140);
      spriteBatch.DrawString(evenFont, letter, fontPos, Color.White, 0, textOrigin, 1f, SpriteEffects.None, 0.5f);
      }
    
      // From 160000 the year is drawn with the same letter spacing as the title, tinted by the
      // fading colour.
      if(timer >= 160000) {
        letterOffset = 0;
        scrollerText = "2009";
        for (int i2=0; i2 < scrollerText.Length; i2++) {
        string letter = scrollerText.Substring(i2, 1);
        letterOffset += (i2 == 1 ? 57 : 70);
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 100 + letterOffset, graphics.GraphicsDevice.Viewport.Height/2 - 32);
        spriteBatch.DrawString(evenFont, letter, fontPos, fadeColor, 0, textOrigin, 1f, SpriteEffects.None, 0.5f);
        }
      }

      // Same spacing table as the intro subtitle, 83 px below centre.
      if(timer >= 160000) {
        scrollerText = "we love spheres"; letterOffset = 0;
        for (int i2=0; i2 < scrollerText.Length; i2++) {
        string letter = scrollerText.Substring(i2,1);
        switch(i2) {
          case 0: letterOffset += 0; break;
          case 1: letterOffset += 50; break;
          case 3: letterOffset += 30; break;
          case 4: letterOffset += 10; break;
          case 5: letterOffset += 30; break;
          case 6: letterOffset += 33; break;
          case 8: letterOffset += 30; break;
          case 9: letterOffset += 34; break;
          case 10: letterOffset += 35; break;
          case 11: letterOffset += 35; break;
          case 12: letterOffset += 32; break;
          case 13: letterOffset += 20; break;
          case 14: letterOffset += 33; break;
          case 15: letterOffset += 30; break;
          case 16: letterOffset += 5; break;
          default: letterOffset += 20; break;
        }
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 150 + letterOffset, graphics.GraphicsDevice.Viewport.Height/2 + 83);
        // R and B are swapped from fadeColor to tint this line differently.
        spriteBatch.DrawString(evenFont, letter, fontPos, new Color(fadeColor.B, fadeColor.G, fadeColor.R, fadeColor.A), 0, textOrigin, 0.5f, SpriteEffects.None, 0.5f);
        }
      }
      // From 163200 a last line is added. Its own spacing table starts 0, 15, 30, 50, 50, and it
      // sits right of centre, 130 px down.
      if(timer >= 163200) {
        letterOffset = 0;
        scrollerText = "... and you";
        for (int i2=0; i2 < scrollerText.Length; i2++) {
        string letter = scrollerText.Substring(i2,1);
        switch(i2) {
          case 0: letterOffset += 0; break;
          case 1: letterOffset += 15; break;
          case 2: letterOffset += 15; break;
          case 4: letterOffset += 0; break;
          case 5: letterOffset += 36; break;
          case 6: letterOffset += 30; break;
          case 7: letterOffset += 20; break;
          case 8: letterOffset += 30; break;
          case 9: letterOffset += 30; break;
          case 10: letterOffset += 30; break;
          default: letterOffset += 20; break;
        }
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 + 36 + letterOffset, graphics.GraphicsDevice.Viewport.Height/2 + 130);
        spriteBatch.DrawString(evenFont, letter, fontPos, new Color(fadeColor.B, fadeColor.G, fadeColor.R, fadeColor.A), 0, textOrigin, 0.5f, SpriteEffects.None, 0.5f);
        }
      }

      spriteBatch.End();
    }
    // Black words appear one after another over the white flash: one from 15248, a second from
    // 15655, and a third that blinks in the listed sub-windows from 16105.
    if(timer >= 15248 && timer <= 17041) {
      scrollerText = "are";
      spriteBatch.Begin();
      fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 430, graphics.GraphicsDevice.Viewport.Height/2 - 280);
      spriteBatch.DrawString(evenFont, scrollerText, fontPos, Color.Black, 0, textOrigin, 1f, SpriteEffects.None, 0.5f);
      spriteBatch.End();
    }
    if(timer >= 15655 && timer <= 18041) {
      scrollerText = "you";
      spriteBatch.Begin();
      fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 120, graphics.GraphicsDevice.Viewport.Height/2 - 280);
      spriteBatch.DrawString(evenFont, scrollerText, fontPos, Color.Black, 0, textOrigin, 1f, SpriteEffects.None, 0.5f);
      spriteBatch.End();
    }
    if(timer >= 16105 && timer <= 19850) {
      // The outer test ends at 19850, so the last sub-window, 18030 to 20000, stops drawing at
      // 19850.
      if((timer >= 16105 && timer <= 16398)
      || (timer >= 16563 && timer <= 16700)
      || (timer >= 16863 && timer <= 17000)
      || (timer >= 17197 && timer <= 17300)
      || (timer >= 17447 && timer <= 17600)
      || (timer >= 17730 && timer <= 17850)
      || (timer >= 18030 && timer <= 20000)) {
      scrollerText = "ready";
      spriteBatch.Begin();
      fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 + 220, graphics.GraphicsDevice.Viewport.Height/2 - 280);
      spriteBatch.DrawString(evenFont, scrollerText, fontPos, Color.Black, 0, textOrigin, 1f, SpriteEffects.None, 0.5f);
      spriteBatch.End();
  
      long fadeTo;
      // The level is 255 − sin((t − 18030)/500) × 255, clamped. It is 255 before 18030 (the sine
      // is negative), 133 at 18280 and near 0 around 18815, so a sphere darkens into view.
      fadeTo = (long)(255d - Math.Sin((double)((timer - 18030) / 10d) / 50d) * 255d);
      fadeTo = (fadeTo > 255 ? 255 : fadeTo);
      fadeTo = (fadeTo < 0 ? 0 : fadeTo);
      Color fadeColor = new Color((byte)fadeTo, (byte)fadeTo, (byte)fadeTo);
      // The sphere is skipped while the level is 255. The diffuse light is the level doubled and
      // capped, with alpha 200. The ambient light is the level itself, with alpha 105.
      if(fadeTo != 255)
      {
        diffuseLightColor = new Color((byte)(fadeColor.R * 2 > 255 ? 255 : fadeColor.R * 2), (byte)(fadeColor.G * 2 > 255 ? 255 : fadeColor.G * 2), (byte)(fadeColor.B * 2 > 255 ? 255 : fadeColor.B * 2), (byte)200).ToVector4();
        ambientLightColor = new Color(fadeColor.R, fadeColor.G, fadeColor.B, (byte)105).ToVector4();
        ambientColorParameter.SetValue(ambientLightColor);
        lightColorParameter.SetValue(diffuseLightColor);
        Vector3 modelPosition;
        // After drawMesh's (2, 2.4, 3) scaling the sphere sits at (0, −0.432, −3).
        modelPosition = new Vector3(0f, 0f - 0.18f, 0f + -1f); 
        Vector3 modelRotation = new Vector3((float)(timer + 100 * Math.Sin(0.9d))/1200f, (float)(timer + 100 * Math.Sin(2d))/800, (float)(timer + 50 * Math.Sin(0d))/500);
        drawMesh(sphere, modelRotation, vertexLightingEffect, modelPosition, graphics.GraphicsDevice);
      }
      }
    }

    // The melody section runs from 20737 to 43429. spherePush maps melodySine from [−1, 1] to [0,
    // 1].
    if(timer >= 20737 && timer <= 43429) { 
      float spherePush = (float)(melodySine + 1)/2f;
      if(timer >= 22000 && timer <= 31796) {
        // The fade rises and falls as one sine hump over 9796 ms, peaking at 26898. A dim purple
        // copy at alpha 100 is drawn 5 px right and down of the main grey text.
        float textFade = (float)Math.Sin((double)((timer - 22000f) / 9796f * Math.PI));
        spriteBatch.Begin();
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 545, graphics.GraphicsDevice.Viewport.Height/2 - 25);
        spriteBatch.DrawString(evenFont, "the one who gapes for mad birds, can't see the forest because of all the trees", fontPos, new Color(100, 20, 100, (byte)(textFade * 100f)), 0, textOrigin, 0.22f, SpriteEffects.None, 0.5f);
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 550, graphics.GraphicsDevice.Viewport.Height/2 - 30);
        spriteBatch.DrawString(evenFont, "the one who gapes for mad birds, can't see the forest because of all the trees", fontPos, new Color(200, 200, 200, (byte)(textFade * 255f)), 0, textOrigin, 0.22f, SpriteEffects.None, 0.5f);
        spriteBatch.End();
      }
      // The second line uses the same layout with its own hump over 5796 ms, peaking at 28898.
      if(timer >= 26000 && timer <= 31796) {
        float textFade = (float)Math.Sin((double)((timer - 26000f) / 5796f * Math.PI));
        spriteBatch.Begin();
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 475, graphics.GraphicsDevice.Viewport.Height/2 + 15);
        spriteBatch.DrawString(evenFont, "-- den som gapar efter galen fågel, ser inte skogen för alla träd --", fontPos, new Color(100, 20, 100, (byte)(textFade * 100f)), 0, textOrigin, 0.22f, SpriteEffects.None, 0.5f);
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 480, graphics.GraphicsDevice.Viewport.Height/2 + 10);
        spriteBatch.DrawString(evenFont, "-- den som gapar efter galen fågel, ser inte skogen för alla träd --", fontPos, new Color(200, 200, 200, (byte)(textFade * 255f)), 0, textOrigin, 0.22f, SpriteEffects.None, 0.5f);
        spriteBatch.End();
      }
      // sceneNo 0 means no melody window matched, or it is the first cue. In that case no colour
      // is chosen and no squares are drawn.
      if(sceneNo > 0)
      {

      // 32.63742/2.157263 ≈ 15.129, so sceneNo 1 → 15 → colour 7, sceneNo 2 → 30 → 6 and sceneNo 3
      // → 45 → 5. Consecutive cues jump through the eight colours.
      switch((int)(sceneNo * 32.63742f / 2.157263f) % 8) {
        case 0:
          diffuseLightColor = new Color((byte)255, (byte)100, (byte)100, (byte)200).ToVector4();
          ambientLightColor = new Color((byte)200, (byte)20, (byte)20, (byte)30).ToVector4();
          break;
        case 1:
           diffuseLightColor = new Color((byte)200, (byte)200, (byte)200, (byte)100).ToVector4();
          ambientLightColor = new Color((byte)100, (byte)100, (byte)100, (byte)30).ToVector4();
          break;
        case 2:
          diffuseLightColor = new Color((byte)100, (byte)255, (byte)100, (byte)200).ToVector4();
          ambientLightColor = new Color((byte)20, (byte)50, (byte)20, (byte)30).ToVector4();
          break;
        case 3:
          diffuseLightColor = new Color((byte)100, (byte)100, (byte)255, (byte)200).ToVector4();
          ambientLightColor = new Color((byte)20, (byte)20, (byte)50, (byte)30).ToVector4();
          break;
        case 4:
          diffuseLightColor = new Color((byte)255, (byte)100, (byte)255, (byte)200).ToVector4();
          ambientLightColor = new Color((byte)50, (byte)20, (byte)50, (byte)30).ToVector4();
          break;
        case 5:
          diffuseLightColor = new Color((byte)255, (byte)255, (byte)100, (byte)200).ToVector4();
          ambientLightColor = new Color((byte)50, (byte)50, (byte)20, (byte)30).ToVector4();
          break;
        case 6:
          diffuseLightColor = new Color((byte)100, (byte)255, (byte)255, (byte)200).ToVector4();
          ambientLightColor = new Color((byte)20, (byte)50, (byte)50, (byte)30).ToVector4();
          break;
        case 7:
          diffuseLightColor = new Color((byte)255, (byte)200, (byte)200, (byte)200).ToVector4();
          ambientLightColor = new Color((byte)20, (byte)100, (byte)100, (byte)30).ToVector4();
          break;
      }

      Vector3 modelPosition;

      // 13.237419/3.157263 ≈ 4.193, so sceneNo 1 → 4 → (7.2, 2.13) and sceneNo 2 → 8 → (0, −2.5).
      // Index 27 takes the default centre position. spherePush moves z by up to −0.2.
      switch((int)(sceneNo * 13.237419f / 3.157263f) % 28) {
        case 0: modelPosition = new Vector3(-7.2f, -0.18f, 0f + -0.2f*spherePush + -5f); break;
        case 1: modelPosition = new Vector3(-7.2f, 2.13f, 0f + -0.2f*spherePush + -5f); break;
        case 2: modelPosition = new Vector3(-5.2f, 2.13f, 0f + -0.2f*spherePush + -5f); break;
        case 3: modelPosition = new Vector3(-2.5f, 2.13f, 0f + -0.2f*spherePush + -5f); break;
        case 4: modelPosition = new Vector3(7.2f, 2.13f, 0f + -0.2f*spherePush + -5f); break;
        case 5: modelPosition = new Vector3(5.2f, 2.13f, 0f + -0.2f*spherePush + -5f); break;
        case 6: modelPosition = new Vector3(2.5f, 2.13f, 0f + -0.2f*spherePush + -5f); break;
        case 7: modelPosition = new Vector3(0, 2.13f, 0f + -0.2f*spherePush + -5f); break;
        case 8: modelPosition = new Vector3(0, -2.5f, 0f + -0.2f*spherePush + -5f); break;
        case 9: modelPosition = new Vector3(0f, -4.8f, 0f + -0.2f*spherePush + -5f); break;
        case 10: modelPosition = new Vector3(-5.2f, -0.18f, 0f + -0.2f*spherePush + -5f); break;
        case 11: modelPosition = new Vector3(-2.5f, -0.18f, 0f + -0.2f*spherePush + -5f); break;
        case 12: modelPosition = new Vector3(2.5f, -0.18f, 0f + -0.2f*spherePush + -5f); break;
        case 13: modelPosition = new Vector3(5.2f, -0.18f, 0f + -0.2f*spherePush + -5f); break;
        case 14: modelPosition = new Vector3(7.2f, -0.18f, 0f + -0.2f*spherePush + -5f); break;
        case 15: modelPosition = new Vector3(2.5f, -2.5f, 0f + -0.2f*spherePush + -5f); break;
        case 16: modelPosition = new Vector3(-2.5f, -2.5f, 0f + -0.2f*spherePush + -5f); break;
        case 17: modelPosition = new Vector3(-5.2f, -2.5f, 0f + -0.2f*spherePush + -5f); break;
        case 18: modelPosition = new Vector3(5.2f, -2.5f, 0f + -0.2f*spherePush + -5f); break;
        case 19: modelPosition = new Vector3(7.2f, -2.5f, 0f + -0.2f*spherePush + -5f); break;
        case 20: modelPosition = new Vector3(-7.2f, -2.5f, 0f + -0.2f*spherePush + -5f); break;
        case 21: modelPosition = new Vector3(2.5f, -4.8f, 0f + -0.2f*spherePush + -5f); break;
        case 22: modelPosition = new Vector3(-2.5f, -4.8f, 0f + -0.2f*spherePush + -5f); break;
        case 23: modelPosition = new Vector3(-5.2f, -4.8f, 0f + -0.2f*spherePush + -5f); break;
        case 24: modelPosition = new Vector3(5.2f, -4.8f, 0f + -0.2f*spherePush + -5f); break;
        case 25: modelPosition = new Vector3(7.2f, -4.8f, 0f + -0.2f*spherePush + -5f); break;
        case 26: modelPosition = new Vector3(-7.2f, -4.8f, 0f + -0.2f*spherePush + -5f); break;
        default: modelPosition = new Vector3(0f, 0f - 0.18f, 0f + -0.2f*spherePush + -5f); break;
      }

      // These rotation rates are ten times slower than the other sphere blocks.
      Vector3 modelRotation = new Vector3((float)(timer + 100 * Math.Sin(0.9d))/12000f, (float)(timer + 100 * Math.Sin(2d))/8000, (float)(timer + 50 * Math.Sin(0d))/5000);
      // The chosen melody colours go to the lighting effect here.
      ambientColorParameter.SetValue(ambientLightColor);
      lightColorParameter.SetValue(diffuseLightColor);

// Two squares each frame. 22/sq is 22 for sq = 1 and 11 for sq = 2, giving indices (sceneNo + 20)
// % 22 and (sceneNo + 9) % 22, which are 11 steps apart. For sceneNo 1 they are 21 → (0, 0) and 10
// → (6, 5).
for (int sq = 1; sq <= 2; ++sq) {
      int column = 0, row = 0;
      // The 22 cases walk the border of a 7 × 6 grid: along the top, down the right side, back
      // along the bottom and up the left side.
      switch((sceneNo + 20 + 22 / sq) % 22) {
        case 0: column = 1; row = 0; break;
        case 1: column = 2; row = 0; break;
        case 2: column = 3; row = 0; break;
        case 3: column = 4; row = 0; break;
        case 4: column = 5; row = 0; break;
        case 5: column = 6; row = 0; break;

        case 6: column = 6; row = 1; break;
        case 7: column = 6; row = 2; break;
        case 8: column = 6; row = 3; break;
        case 9: column = 6; row = 4; break;
        case 10: column = 6; row = 5; break;

        case 11: column = 5; row = 5; break;
        case 12: column = 4; row = 5; break;
        case 13: column = 3; row = 5; break;
        case 14: column = 2; row = 5; break;
        case 15: column = 1; row = 5; break;
        case 16: column = 0; row = 5; break;

        case 17: column = 0; row = 4; break;
        case 18: column = 0; row = 3; break;
        case 19: column = 0; row = 2; break;
        case 20: column = 0; row = 1; break;
        case 21: column = 0; row = 0; break;
      }
      int bitmapy;
      int bitmapx;
        if(column == 0 || column == 6) bitmapy = 0;
        else {
          if(row == 0) bitmapy = 1; else bitmapy = -1;
        }
        if(row == 0 || row == 5) bitmapx = 0;
        else {
          if(column == 0) bitmapx = 1; else bitmapx = -1;
        }
      // Each square is centred at (88 + 185·column, 88 + 109·row), so (6, 5) → (1198, 633). It is
      // half size and tinted by the diffuse colour scaled back to 0–255.
      spriteBatch.Begin();
       // bitmapx and bitmapy are computed but not used here.
       spriteBatch.Draw(square, new Vector2(88 + column*185, 88 + row*109), null, new Color((byte)(diffuseLightColor.X * 255f), (byte)(diffuseLightColor.Y * 255f), (byte)(diffuseLightColor.Z * 255f), (byte)(diffuseLightColor.W * 255f)), 0f, new Vector2(square.Width/2, square.Height/2), 0.5f, SpriteEffects.None, 0);
       spriteBatch.End();
}

      }


      // snurran vocals
      for(int i=0; i < basicVocals.Length; i++) {
        // Each vocal cue opens a 1400 ms window from v − 100. The opacity is half a sine hump,
        // peaking at 0.5 in the middle, so alpha peaks at 100 (200 × 0.5).
        if(timer >= basicVocals[i] - 100 && timer <= basicVocals[i] + 1300) {
          float opacity = (float)Math.Sin((double)((timer - (basicVocals[i] - 100)) / (1400f) * Math.PI)) / 2;
          Color color;
          // The colour uses the same index formula and table as the melody squares, but indexed by
          // vocal number.
          switch((int)(i * 32.63742f / 2.157263f) % 8) {
            case 0: color = new Color((byte)255, (byte)100, (byte)100, (byte)(200f * opacity)); break;
            case 1:
              color = new Color((byte)200, (byte)200, (byte)200, (byte)(100f * opacity)); break;
            case 2: 
              color = new Color((byte)100, (byte)255, (byte)100, (byte)(200f * opacity)); break;
            case 3: 
              color = new Color((byte)100, (byte)100, (byte)255, (byte)(200f * opacity)); break;
            case 4: 
              color = new Color((byte)255, (byte)100, (byte)255, (byte)(200f * opacity)); break;
            case 5: 
              color = new Color((byte)255, (byte)255, (byte)100, (byte)(200f * opacity)); break;
            case 6: 
              color = new Color((byte)100, (byte)255, (byte)255, (byte)(200f * opacity)); break;
            case 7: 
              color = new Color((byte)255, (byte)200, (byte)200, (byte)(200f * opacity)); break;
            default:
              color = new Color((byte)255, (byte)200, (byte)200, (byte)(200f * opacity)); break;
          }
            spriteBatch.Begin();
            // Positions come from the index: x = ((int)(i·6.328) % 8)·100 + 200 and y =
            // ((int)(i·5.957) % 5)·200 + 100. i = 1 gives (800, 100) and i = 2 gives (600, 300).
            // Scale grows from 0 to 2 over the window while the sprite spins slowly.
            spriteBatch.Draw(snurran, new Vector2((int)(i * 32.63742f / 5.157263f) % 8 * 100 + 200, (int)(i * 42.63742f / 7.157263f) % 5 * 200 + 100), null, color, ((timer + i * 2.7f) * 3.14f / 4000f), new Vector2(snurran.Width/2, snurran.Height/2), (timer - (basicVocals[i] - 100)) / 700f, SpriteEffects.None, 0);
            spriteBatch.End();
        }
      }
    }
    if(timer >= 33796 && timer <= 49048) {
      // words is indexed by bleep number. It has 27 entries, so more than 27 bleep times in the
      // window would throw.
      string[] words = new String[] { "hi", "there", "all", "the", "people", "at", "birdie 19", "and", "welcome", "to", "another", "demo", "from", "vorn", "it's", "all", "bad", "party", "coding", "so", "please", "be", "gentle", "", "", "", ":)" };
      // i is the line slot: the bleep index for the first fourteen words, then index − 14, so the
      // second group reuses the same rows.
      int i = 0;
      for(int i2=0; i2 < basicBleep.Length; i2++) {
      // A word appears 100 ms before its bleep and stays for the rest of the section.
      if(timer >= basicBleep[i2] - 100) {
        scrollerText = words[i2];
        Color textColor;
        // Alpha falls linearly over 7576 ms. The first group fades to 0 at 41472 and the second at
        // 49048. At 37000 the first group's alpha is (4472/7576) × 255 ≈ 150.
        if(i2 >= 14) { i = i2 - 14; textColor = new Color((byte)((float)(49048 - timer)/7576f * 255f), (byte)((float)(49048 - timer)/7576f * 255f), (byte)((float)(49048 - timer)/7576f * 255f), (byte)((float)(49048 - timer)/7576f * 255f)); }
        else { i = i2; textColor = new Color((byte)((float)(41472 - timer)/7576f * 255f), (byte)((float)(41472 - timer)/7576f * 255f), (byte)((float)(41472 - timer)/7576f * 255f), (byte)((float)(41472 - timer)/7576f * 255f)); }
        // Once the fifteenth bleep has passed, the first fourteen words stop drawing. This needs
        // basicBleep to hold at least fifteen entries whenever the loop gets past the first word.
        if(timer >= basicBleep[14] && i2 < 14) continue;
        spriteBatch.Begin();
        // The x drift is sin(i2) times a whole number of 100 ms steps since the bleep at the row
        // index, so each word slides sideways in steps. Rows sit 37 px apart from 280 px above
        // centre.
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 + (int)(Math.Sin((double)(i2)) * ((timer - basicBleep[i] - 100) / 100)), graphics.GraphicsDevice.Viewport.Height/2 - 280 + i * 37);
        spriteBatch.DrawString(scrollerFont, scrollerText, fontPos, textColor, 0, textOrigin, 1f, SpriteEffects.None, 0.5f);
        spriteBatch.End();
      }
      }
    // Over this section the screen copy gets full-swing noise (±1) with realStrength 0.2 and is
    // drawn back over the screen.
    noiseEffect.Parameters["strength"].SetValue(((float)Math.Sin((double)(timer / 2000f))));
    noiseEffect.Parameters["realStrength"].SetValue((0.2f));
    GraphicsDevice.ResolveBackBuffer(resolveTarget);

    DrawFullscreenQuad(resolveTarget,
                       viewport.Width, viewport.Height,
                       noiseEffect, ShowBuffer);
    }
    // A white flash: the overlay rises from 44017 to 48000, holds to 48100 and clears by 49000.
    fadeInWhite(timer, 44017, 48000);
    justWhite(timer, 48000, 48100);
    fadeOutWhite(timer, 48100, 49000);
   
    if(timer >= 43400 && timer <= 73779){
      // The rainbow fades in along a quarter sine over 10 s, is held at 1 from 53400, and is
      // halved, so alpha peaks at 127. It turns about π radians every 30 s at scale 3.
      float rainbowFade = (float)Math.Sin((double)((timer - 43400f) / 10000f * (Math.PI / 2.0d)));
      if(timer >= 53400) rainbowFade = 1.0f;
      rainbowFade /= 2.0f;
      spriteBatch.Begin();
      spriteBatch.Draw(rainbow, new Vector2(rainbow.Width, rainbow.Height), null, new Color(255, 255, 255, (byte)(rainbowFade * 255f)), ((timer - 43400) * 3.14f / 30000f), new Vector2(rainbow.Width/2, rainbow.Height/2), 3f, SpriteEffects.None, 0);
      spriteBatch.End();
      // A text hump over 9796 ms, with a grey shadow 5 px right and down of the black text.
      if(timer >= 49000 && timer <= 58796) {
        float textFade = (float)Math.Sin((double)((timer - 49000f) / 9796f * Math.PI));
        spriteBatch.Begin();
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 415, graphics.GraphicsDevice.Viewport.Height/2 - 5);
        spriteBatch.DrawString(evenFont, "whenever i'm sad, i think of jorvo and get happy again", fontPos, new Color(100, 100, 100, (byte)(textFade * 100f)), 0, textOrigin, 0.22f, SpriteEffects.None, 0.5f);
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 420, graphics.GraphicsDevice.Viewport.Height/2 - 10);
        spriteBatch.DrawString(evenFont, "whenever i'm sad, i think of jorvo and get happy again", fontPos, new Color(0, 0, 0, (byte)(textFade * 255f)), 0, textOrigin, 0.22f, SpriteEffects.None, 0.5f);
        spriteBatch.End();
      }

      for(int i=0; i < basicLead.Length; i++) {
        // Lead cues work like the vocal cues, but the window runs from l − 200 to l + 1200.
        if(timer >= basicLead[i] - 200 && timer <= basicLead[i] + 1200) {
          float opacity = (float)Math.Sin((double)((timer - (basicLead[i] - 200)) / (1400f) * Math.PI)) / 2;
          Color color;
          switch((int)(i * 32.63742f / 2.157263f) % 8) {
            case 0: color = new Color((byte)255, (byte)100, (byte)100, (byte)(200f * opacity)); break;
            case 1:
              color = new Color((byte)200, (byte)200, (byte)200, (byte)(100f * opacity)); break;
            case 2: 
              color = new Color((byte)100, (byte)255, (byte)100, (byte)(200f * opacity)); break;
            case 3: 
              color = new Color((byte)100, (byte)100, (byte)255, (byte)(200f * opacity)); break;
            case 4: 
              color = new Color((byte)255, (byte)100, (byte)255, (byte)(200f * opacity)); break;
            case 5: 
              color = new Color((byte)255, (byte)255, (byte)100, (byte)(200f * opacity)); break;
            case 6: 
              color = new Color((byte)100, (byte)255, (byte)255, (byte)(200f * opacity)); break;
            case 7: 
              color = new Color((byte)255, (byte)200, (byte)200, (byte)(200f * opacity)); break;
            default:
              color = new Color((byte)255, (byte)200, (byte)200, (byte)(200f * opacity)); break;
          }
          // Every RGB value in the table is at least 100, so subtracting 100 darkens without
          // wrapping: 255 → 155, 200 → 100, 100 → 0.
          color.R -= 100;
          color.G -= 100;
          color.B -= 100;
            spriteBatch.Begin();
            spriteBatch.Draw(circles, new Vector2((int)(i * 32.63742f / 5.157263f) % 8 * 100 + 200, (int)(i * 42.63742f / 7.157263f) % 5 * 200 + 100), null, color, ((timer - 43597 + i * 1.2f) * 3.14f / 4000f), new Vector2(circles.Width/2, circles.Height/2), (timer - (basicLead[i] - 200)) / 700f, SpriteEffects.None, 0);
            spriteBatch.End();
        }
      }
    // A brief black blink: it rises from 56562 to 58662, holds for 100 ms and clears by 59000.
    fadeInBlack(timer, 56562, 58662);
    justBlack(timer, 58662, 58762);
    fadeOutBlack(timer, 58762, 59000);

    // Four red hearts start at fixed times, each growing from scale 0. The first three grow by 1
    // every 2500 ms at ±300 px from centre. The last grows by 1 per second at the centre. They
    // stop when this section ends at 73779.
    int heartStart;
    Color col;
    col = new Color((byte)255, (byte)0, (byte)0, (byte)255);

    heartStart = 63342;
    if(timer >= heartStart) {
      spriteBatch.Begin();
      spriteBatch.Draw(heart, new Vector2(-300 + viewport.Width / 2, viewport.Height / 2 - 300), null, col, ((timer - heartStart + 120.00001f) * 3.14f + 0) / 10000, new Vector2(heart.Width/2, heart.Height/2), (timer - heartStart)/2500f, SpriteEffects.None, 0);
      spriteBatch.End();
    }
    heartStart = 63598;
    if(timer >= heartStart) {
      spriteBatch.Begin();
      spriteBatch.Draw(heart, new Vector2(-300 + viewport.Width / 2, viewport.Height / 2 + 300), null, col, ((timer - heartStart + 240.00002f) * 3.14f + 1f) / 10000, new Vector2(heart.Width/2, heart.Height/2), (timer - heartStart)/2500f, SpriteEffects.None, 0);
      spriteBatch.End();
    }
    heartStart = 63872;
    if(timer >= heartStart) {
      spriteBatch.Begin();
      spriteBatch.Draw(heart, new Vector2(300 + viewport.Width / 2, viewport.Height / 2 - 300), null, col, ((timer - heartStart + 360.0f) * 3.14f + 2f) / 10000, new Vector2(heart.Width/2, heart.Height/2), (timer - heartStart)/2500f, SpriteEffects.None, 0);
      spriteBatch.End();
    }
    heartStart = 64418;
    if(timer >= heartStart) {
      spriteBatch.Begin();
      spriteBatch.Draw(heart, new Vector2(viewport.Width / 2, viewport.Height / 2), null, col, ((timer - heartStart + 480.00003f) * 3.14f + 3f) / 6000, new Vector2(heart.Width/2, heart.Height/2), (float)(timer - heartStart)/1000, SpriteEffects.None, 0);
      spriteBatch.End();
    }

    if(timer >= 58762 && timer <= 62000) {
      spriteBatch.Begin();
      scrollerText = "qorvix - will CODE for KEBAP!";
      // scrolled grows 20 px per second from a 700 px head start. The loop starts at the first letter
      // that could be on screen, and lettersLeft limits drawing to about one screen's width plus 21
      // letters.
      int scrolled = (int)((timer-58762)/50) + 700;
      // Worked case for a 1280 px viewport: lettersLeft = 60 + 21 = 81. The first index is 700/21
      // − 60 = −27, which the loop clamps to 0.
      int lettersLeft = viewport.Width / 21 + 21;
      for(int i = scrolled / 21 - viewport.Width / 21; i < scrollerText.Length && lettersLeft > 0; i++) {
        if(i < 0) i = 0;
        lettersLeft--;
        string letter = scrollerText.Substring(i, 1);
        // The wave phase comes from the seconds part mod 3 and the milliseconds, giving a 3 s
        // period. Each letter adds 0.1 radians of phase. The amplitude is an eighth of the
        // viewport height.
        double sine = Math.Sin(((double)(gameTime.TotalRealTime.Seconds % 3) * 1000 + (double)gameTime.TotalRealTime.Milliseconds) / 3000d * Math.PI * 2d + i/10d);
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width - scrolled + i * 21, graphics.GraphicsDevice.Viewport.Height / 2 + 200 + (int)((graphics.GraphicsDevice.Viewport.Height/8) * sine));
        // Alpha is one sine hump over the 3238 ms span, peaking at 255 midway.
        spriteBatch.DrawString(scrollerFont, letter, fontPos, new Color(0, 0, 0, (byte)(Math.Sin((double)((timer - 58762f) / 3238f * Math.PI)) * 255d)), 0, textOrigin, 0.7f, SpriteEffects.None, 0.5f);
      }
      spriteBatch.End();
    }
    // Second scroller: a 1000 px head start and a 4100 ms alpha hump, with the same 21 px letter
    // pitch and wave.
    if(timer >= 61900 && timer <= 66000) {
      spriteBatch.Begin();
      scrollerText = "tundrel and fizzlo - will make MUSIC for KEBAP!";
      int scrolled = (int)((timer-61900)/50) + 1000;
      int lettersLeft = viewport.Width / 21 + 21;
      for(int i = scrolled / 21 - viewport.Width / 21; i < scrollerText.Length && lettersLeft > 0; i++) {
        if(i < 0) i = 0;
        lettersLeft--;
        string letter = scrollerText.Substring(i, 1);
        double sine = Math.Sin(((double)(gameTime.TotalRealTime.Seconds % 3) * 1000 + (double)gameTime.TotalRealTime.Milliseconds) / 3000d * Math.PI * 2d + i/10d);
        fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width - scrolled + i * 21, graphics.GraphicsDevice.Viewport.Height / 2 + 200 + (int)((graphics.GraphicsDevice.Viewport.Height/8) * sine));
        spriteBatch.DrawString(scrollerFont, letter, fontPos, new Color(0, 0, 0, (byte)(Math.Sin((double)((timer - 61900f) / 4100f * Math.PI)) * 255d)), 0, textOrigin, 0.7f, SpriteEffects.None, 0.5f);
      }
      spriteBatch.End();
    }
    // A black caption hump over 6999 ms. The lighter copy at alpha 200 is offset 5 px right and
    // down.
    if(timer >= 65001 && timer <= 72000) {
      float textFade = (float)Math.Sin((double)((timer - 65001f) / 6999f * Math.PI));
      spriteBatch.Begin();
      fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 465, graphics.GraphicsDevice.Viewport.Height/2 - 5);
      spriteBatch.DrawString(evenFont, "fly higher my dear cat, fly higher and see the stars. they were here first.", fontPos, new Color(0, 0, 0, (byte)(textFade * 200f)), 0, textOrigin, 0.22f, SpriteEffects.None, 0.5f);
      fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 470, graphics.GraphicsDevice.Viewport.Height/2 - 10);
      spriteBatch.DrawString(evenFont, "fly higher my dear cat, fly higher and see the stars. they were here first.", fontPos, new Color(0, 0, 0, (byte)(textFade * 255f)), 0, textOrigin, 0.22f, SpriteEffects.None, 0.5f);
      spriteBatch.End();
    }
    // Black rises over the last 4 s of the section and is fully opaque at 73779.
    fadeInBlack(timer, 69779, 73779);
  }

    // The sine distortion runs over the screen copy from 28164 to 49000. Height ramps from 0 to
    // 0.5 over 15 s.
    if(timer >= 28164 && timer < 49000) {
      GraphicsDevice.ResolveBackBuffer(resolveTarget);
      sineEffect.Parameters["height"].SetValue(0.5f*((timer-28164)/15000f));
      sineEffect.Parameters["sinus"].SetValue((timer/3000f));
      sineEffect.Parameters["weight"].SetValue((0.2f));
      sineEffect.Parameters["power"].SetValue((1.0f));
      // From 43164, height, weight and power keep growing past their first ramp. At 48050, height
      // is 0.5 + 0.4886 ≈ 0.989.
      if(timer >= 43164) {
        sineEffect.Parameters["height"].SetValue((0.5f+(float)(timer-43164)/10000f));
        sineEffect.Parameters["sinus"].SetValue((timer/3000f));
        sineEffect.Parameters["weight"].SetValue((0.2f+(float)(timer-43164)/20000f));
        sineEffect.Parameters["power"].SetValue((1.0f+(float)(timer-43164)/5000f));
      }
        // The tint and desaturation fade in over the first 2000 ms, then hold at 0.4, 0.1, 0.1 and
        // 0.7.
        if(timer <= 30164)
        {
          sineEffect.Parameters["colorred"].SetValue(0.4f*(timer-28164)/2000);
          sineEffect.Parameters["colorgreen"].SetValue(0.1f*(timer-28164)/2000);
          sineEffect.Parameters["colorblue"].SetValue(0.1f*(timer-28164)/2000);
          sineEffect.Parameters["desaturate"].SetValue(0.7f*(timer-28164)/2000);
        } else {
          sineEffect.Parameters["colorred"].SetValue(0.4f);
          sineEffect.Parameters["colorgreen"].SetValue(0.1f);
          sineEffect.Parameters["colorblue"].SetValue(0.1f);
          sineEffect.Parameters["desaturate"].SetValue(0.7f);
        }
      if(timer >= 48050) {
        // Over the last 950 ms the effect unwinds. At 49000, height is 0.5 + 0.584 − 1 ≈ 0.08,
        // power and desaturate are 0, and green and blue reach 3.1.
        sineEffect.Parameters["height"].SetValue(0.5f+(float)(timer-43164)/10000f-1.0f*(float)(timer-48050)/950f);
        sineEffect.Parameters["sinus"].SetValue((timer/3000f));
        sineEffect.Parameters["weight"].SetValue((0.2f+(float)(timer-43164)/20000f-0.3f*(float)(timer-48050)/950f));
        sineEffect.Parameters["power"].SetValue((1.0f-1.0f*(timer-48050)/950));
        sineEffect.Parameters["colorred"].SetValue(0.4f+1.0f*(timer-48050)/950);
        sineEffect.Parameters["colorgreen"].SetValue(0.1f+3.0f*(timer-48050)/950);
        sineEffect.Parameters["colorblue"].SetValue(0.1f+3.0f*(timer-48050)/950);
        sineEffect.Parameters["desaturate"].SetValue(0.7f-0.7f*(timer-48050)/950);
      }
      DrawFullscreenQuad(resolveTarget, viewport.Width, viewport.Height, sineEffect, ShowBuffer);
    }
    // Three full-screen pictures follow one another at scale 2 from the top-left corner. Each
    // fades in and out along one sine hump over its own span: 383, 400 and 1438 ms.
    if(timer >= 73779 && timer <= 76000) {
      if(timer >= 73779 && timer < 74162) {
        spriteBatch.Begin();
        spriteBatch.Draw(bild1, new Vector2(0, 0), null, new Color(255, 255, 255, (byte)(Math.Sin((double)((timer - 73779f) / 383f * Math.PI)) * 255d)), 0f, new Vector2(0,0), 2f, SpriteEffects.None, 0f);
        spriteBatch.End();
      }
      if(timer >= 74162 && timer < 74562) {
        spriteBatch.Begin();
        spriteBatch.Draw(bild2, new Vector2(0, 0), null, new Color(255, 255, 255, (byte)(Math.Sin((double)((timer - 74162f) / 400f * Math.PI)) * 255d)), 0f, new Vector2(0,0), 2f, SpriteEffects.None, 0f);
        spriteBatch.End();
      }
      if(timer >= 74562) {
        spriteBatch.Begin();
        spriteBatch.Draw(bild3, new Vector2(0, 0), null, new Color(255, 255, 255, (byte)(Math.Sin((double)((timer - 74562f) / 1438f * Math.PI)) * 255d)), 0f, new Vector2(0,0), 2f, SpriteEffects.None, 0f);
        spriteBatch.End();
      }
    }
    if(timer >= 76117 && timer <= 79000) {
        spriteBatch.Begin();
        // Integer math. y = −860 + 560·(t − 76117)/5383, and 5383 = 81500 − 76117. It reaches −561
        // at 79000 and exactly −300 at 81500, where the next branch holds it. Alpha rises along a
        // quarter sine and reaches 255 at 79000.
        spriteBatch.Draw(demodress1, new Vector2(0, -860 + 560 * (int)(timer - 76117) / 5383), null, new Color(255, 255, 255, (byte)(Math.Sin((double)((timer - 76117f) / 2883f * Math.PI / 2.0d)) * 255d)), 0f, new Vector2(0,0), 1f, SpriteEffects.None, 0f);
        spriteBatch.End(); } else
    if(timer > 79000 && timer <= 81500){
        spriteBatch.Begin();
        spriteBatch.Draw(demodress1, new Vector2(0, -860 + 560 * (int)(timer - 76117) / 5383), null, new Color(255, 255, 255, 255), 0f, new Vector2(0,0), 1f, SpriteEffects.None, 0f);
        spriteBatch.End();
    } else
    if(timer > 81500 && timer <= 85298){
        spriteBatch.Begin();
        spriteBatch.Draw(demodress1, new Vector2(0, -300), null, new Color(255, 255, 255, 255), 0f, new Vector2(0,0), 1f, SpriteEffects.None, 0f);
        spriteBatch.End();
// A rotating cross whose red fades from 100 to 0 over 1100 ms. It turns t/2000 radians.
if(timer >= 81500 && timer < 82600) {
      spriteBatch.Begin();
      spriteBatch.Draw(cross, new Vector2(720, 200), null, new Color((byte)(100f-(timer-81500f)/1100f*100f), (byte)0, (byte)0, (byte)255), timer/2000f, new Vector2(cross.Width/2, cross.Height/2), 0.5f, SpriteEffects.None, 0);
      spriteBatch.End();
}
 // From 82600 the cross is black and grows by 10 per second. At 85298 the scale is 0.5 + 26.98 =
 // 27.48, which is where the next branch starts.
 if(timer >= 82600) {
      spriteBatch.Begin();
      spriteBatch.Draw(cross, new Vector2(720, 200), null, new Color((byte)(0), (byte)0, (byte)0, (byte)255), timer/2000f, new Vector2(cross.Width/2, cross.Height/2), 0.5f+(timer-82600f)/1000f*10f, SpriteEffects.None, 0);
      spriteBatch.End();
}
 } else
    if(timer > 85298 && timer <= 89811){
    // The scale shrinks from 27.48 by 21 per second and reaches 0 at about 86607. The final else
    // also covers the few milliseconds before 86613 and every time after 88000.
    if((27.48f - (timer-85298f)/500f * 10.5f) > 0.0f) {
        spriteBatch.Begin();
        spriteBatch.Draw(demodress2, new Vector2(0, -300), null, new Color(255, 255, 255, 255), 0f, new Vector2(0,0), 1.6f, SpriteEffects.None, 0f);
        spriteBatch.End();
      spriteBatch.Begin();
      spriteBatch.Draw(cross, new Vector2(720, 200), null, new Color((byte)0, (byte)0, (byte)0, (byte)255), timer/2000f, new Vector2(cross.Width/2, cross.Height/2), (27.48f - (timer-85298f)/500f * 10.5f), SpriteEffects.None, 0);
      spriteBatch.End();
    } else if(timer >= 86613 && timer <= 88000) {
        spriteBatch.Begin();
        // Over 1387 ms the picture moves to (−3156, −501), turns −π/4 and scales from 1.6 to 5.6.
        // These end values are the ones the final else holds.
        spriteBatch.Draw(demodress2, new Vector2(-(timer-86613f)/1387f*3156f, (timer-86613f)/1387f*-201f - 300), null, new Color(255, 255, 255, 255), -(timer-86613f)/1387f*MathHelper.PiOver4, new Vector2(0,0), 1.6f+(float)(timer-86613f)/1387f*4f, SpriteEffects.None, 0f);
        spriteBatch.End();
  } else {
        spriteBatch.Begin();
        spriteBatch.Draw(demodress2, new Vector2(-3156, -501f), null, new Color(255, 255, 255, 255), -MathHelper.PiOver4, new Vector2(0,0), 5.6f, SpriteEffects.None, 0f);
        spriteBatch.End();
      spriteBatch.Begin();
      // The marker's red pulses as 100 + 155·sin(t/100), a period of about 628 ms, at alpha 120.
      spriteBatch.Draw(marker, new Vector2(540, -50), null, new Color((byte)(100d+Math.Sin((double)(timer/100f))*155d), (byte)0, (byte)0, 120), 0.16f, new Vector2(0, 0), 1.5f, SpriteEffects.None, 0);
      spriteBatch.End();
  }

}

    // Everything from here on belongs to the final part, after the rewind.
    if(timer >= 106135) {

    if(timer >= 121746 && timer <= 158897){
    // The sun's alpha ramps over 1254 ms and is capped at 0.7. From 155897 it is replaced by a
    // ramp from 1 down to 0 at 158897. The sun is skipped once the value is no longer positive.
    float sunFade = (timer-121746f)/1254f;
      if((timer-121746f)/1254f > 0.7f) sunFade = 0.7f;
      if(timer >= 155897) sunFade = 1f - ((timer-155897f)/3000f);
      if(sunFade > 0.0f) {
      spriteBatch.Begin();
      spriteBatch.Draw(sun, new Vector2(sun.Width, sun.Height), null, new Color(200, 100, 100, (byte)(sunFade * 255f)), timer/5000f, new Vector2(sun.Width/2, sun.Height/2), 3f, SpriteEffects.None, 0);
       spriteBatch.End(); }
    }

    spriteBatch.Begin();
      // A faint red sprite flashes at the centre within 100 ms either side of each bleep time.
      for(int i=0; i < basicBleep.Length; i++) {
      if(timer >= basicBleep[i] - 100 && timer <= basicBleep[i] + 100) {
        Color color;
        color = new Color((byte)(255), (byte)0, (byte)0, (byte)(100));
        spriteBatch.Draw(lessthanthree, new Vector2(viewport.Width / 2, viewport.Height / 2), null, color, 0, new Vector2(lessthanthree.Width/2, lessthanthree.Height/2), 1.5f, SpriteEffects.None, 0);
      }
      }
      spriteBatch.End();

    spriteBatch.Begin();
      // 250 hearts rise 200 px/s. Heart i starts 180·i ms later, from 1.5 viewport heights down.
      // Each sways sideways by up to 300 + i px with its own 240·i ms phase lag.
      for(int i=0; i < 250; i++) {
        Color color;
        color = new Color((byte)(255), (byte)0, (byte)0, (byte)(100));
        spriteBatch.Draw(heart, new Vector2(viewport.Width / 2 + (float)Math.Sin((double)((timer - (106135 + i * 240)) / 1000f)) * (300+i), viewport.Height / 2 + viewport.Height - ((timer - (106135 + i * 180)) / 5f)), null, color, (float)(((timer+Math.Sin((double)i) * 1.2f) * 3.14f + 0) / 10000), new Vector2(heart.Width/2, heart.Height/2), 0.5f, SpriteEffects.None, 0);
      }

      // 200 faint, small hearts. Their speed, sway, spin and scale all come from sines of the
      // index. Some divisors are negative or near zero, so those hearts move downward or very
      // fast.
      for(int i=0; i < 200; i++) {
        Color color;
        color = new Color((byte)(255), (byte)0, (byte)0, (byte)30);
        spriteBatch.Draw(heart, new Vector2(viewport.Width / 2 + 700 * (float)Math.Sin((i % 41 * (12.123759f + i) + timer / 10000f) * 12.225719f * Math.Sin((double)(i * 31.748192f))), viewport.Height / 2 + viewport.Height - ((timer - (106135 + i * 400)) / (10 * (float)Math.Sin((double)(i * 5.1423817f))))), null, color, (float)(((timer * Math.Sin((double)i) * 1.2f) * 3.14f + 0) / (5000 + 2500 * (float)Math.Sin((double)(i * 2.22f)))), new Vector2(heart.Width/2, heart.Height/2), 0.07f + (float)Math.Sin((double)(i * 72.48128f)) * 0.25f, SpriteEffects.None, 0);
      }

      string[] greetings = new String[] { "outbreak", "#vorn", "katts rallylax", "konventseliten", "monokey", "fork()-ing fork()-ers", "zubbel", "trunkvax", "#uppcon", "birdie crew", "mivo", "quarn", "dysgenics", "candela", "stålverk 80", "hypercube", "retro", "yappari", "aelva", "magmatech sweden", "fairlight", "xyb", "fennox", "#hack.se", "tomtebloss", "bitsec", "drolm and #scenesat", "remix", "v3ssla and kroppo", "agigen", "the german teacher from kenny starfighter", "grr-untz", "retarded lankids", "g1immer", "pepo", "chorus", "vrilk", "frigolit", "ombra", "krel", "druv", "orbiter", "#cyberpunk", "snask and trollan", "tomas vrell/brackan", "wibbix", "#mod_shrine", "#modulez", "ALL YOU PEOPLE AT BIRDIE!!!", "...and all the fuckers who went to Outline 2009 instead :(" };
      for(int i=0; i < basicBass.Length; i++) {
        // Each even bass hit shows one greeting for 5000 ms from hit − 100.
        if(timer >= basicBass[i] - 100 && timer <= basicBass[i] + 4900 && i % 2 == 0) {
          // Only even bass hits count. Hit i maps to greeting (i+229)/2 - 229, so hit 458 maps to
          // 0 and hit 556 maps to 49. Anything else is skipped, which keeps the index inside the
          // 50-entry greetings array.
          int i2 = (i + 229) / 2 - 229;
          // Hit 230 gives 459/2 = 229, minus 229, so 0. Hit 328 gives 557/2 = 278, so 49. Even
          // hits 230 to 328 cover the 50 entries. A file with too few lines shows fewer greetings.
          if(i2 >= 50 || i2 < 0) continue;
          // The opacity is one sine hump over 5000 ms. Alpha peaks at 200.
          float opacity = (float)Math.Sin((double)((timer - (basicBass[i] - 100)) / (5000f) * Math.PI));
          // Greetings take ten rows 50 px apart, chosen by i2 % 10. The last one is shifted 15 px
          // left and drawn at 0.5 scale instead of 0.7.
          fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 465 - ((i2 == 49) ? 15 : 0), graphics.GraphicsDevice.Viewport.Height/2 - 250 + (i2 % 10) * 50);
          spriteBatch.DrawString(scrollerFont, "=> " + greetings[i2], fontPos, new Color(255, 255, 255, (byte)(opacity * 200f)), 0, textOrigin, (i2 == 49) ? 0.5f : 0.7f, SpriteEffects.None, 0.5f);
        }
      }
      spriteBatch.End();

    // The closing black fade ends in solid black until 170126. Exit happens earlier, at 169500.
    fadeInBlack(timer, 165897, 167926);
    justBlack(timer, 167926, 170126);

      // A gentler sine distortion from 136662: height ramps by 0.5 every 10 s, power is 0.4, and
      // only a small red tint of 0.03 fades in over 2000 ms.
      if(timer >= 136662 && timer < 158897) {
      GraphicsDevice.ResolveBackBuffer(resolveTarget);
      sineEffect.Parameters["height"].SetValue(0.5f*((timer-136662)/10000f));
      sineEffect.Parameters["sinus"].SetValue((timer/5000f));
      sineEffect.Parameters["weight"].SetValue((0.2f));
      sineEffect.Parameters["power"].SetValue((0.4f));
        if(timer <= 138662)
        {
          sineEffect.Parameters["colorred"].SetValue(0.03f*(timer-136662)/2000);
          sineEffect.Parameters["colorgreen"].SetValue(0.00f*(timer-136662)/2000);
          sineEffect.Parameters["colorblue"].SetValue(0.00f*(timer-136662)/2000);
          sineEffect.Parameters["desaturate"].SetValue(0.00f*(timer-136662)/2000);
        } else {
          sineEffect.Parameters["colorred"].SetValue(0.03f);
          sineEffect.Parameters["colorgreen"].SetValue(0.00f);
          sineEffect.Parameters["colorblue"].SetValue(0.00f);
          sineEffect.Parameters["desaturate"].SetValue(0.00f);
        }
      DrawFullscreenQuad(resolveTarget, viewport.Width, viewport.Height, sineEffect, ShowBuffer);
    }
    }

    // resolveTarget shows background and all
    GraphicsDevice.ResolveBackBuffer(resolveTarget);

    // Before 16441 the bloom extract uses threshold 0, so the whole image passes into the blur.
    if(timer <= 16441) {
      Settings.BloomThreshold = 0f;
      SetBlurEffectParameters(0.1f, 0f);
      }
      // The extract pass reads the full screen copy and writes renderTarget1.
      bloomExtractEffect.Parameters["BloomThreshold"].SetValue(Settings.BloomThreshold);
      DrawFullscreenQuad(resolveTarget, renderTarget1, bloomExtractEffect, IntermediateBuffer.PreBloom);

    // Early on, the horizontal step is 0.07 of the texture width, so the first tap sits 1.5 × 0.07
    // = 0.105 away, a very wide smear. Later it is one texel (1/width), so the first tap is 1.5
    // texels out.
    if(timer <= 16441) {
      Settings.BloomThreshold = 0f;
      SetBlurEffectParameters(0.07f, 0f);
    } else
      SetBlurEffectParameters(1.0f / renderTarget1.Width, 0f);

      // The passes alternate targets: horizontal blur from 1 into 2, vertical from 2 back into 1,
      // then the combine into 2. A target is never read and written in the same pass.
      DrawFullscreenQuad(renderTarget1.GetTexture(), renderTarget2, gaussianBlurEffect, IntermediateBuffer.BlurredHorizontally);

      SetBlurEffectParameters(0f, 1f / renderTarget1.Height);
      DrawFullscreenQuad(renderTarget2.GetTexture(), renderTarget1, gaussianBlurEffect, IntermediateBuffer.BlurredBothWays);

        EffectParameterCollection combineParameters;
        combineParameters = bloomCombineEffect.Parameters;
      // The combine uses this frame's settings, including the threshold and intensity changes made
      // earlier in the frame.
      combineParameters["BloomIntensity"].SetValue(Settings.BloomIntensity);
      combineParameters["BaseIntensity"].SetValue(Settings.BaseIntensity);
      combineParameters["BloomSaturation"].SetValue(Settings.BloomSaturation);
      combineParameters["BaseSaturation"].SetValue(Settings.BaseSaturation);
      // combine original display with bloom filter into renderTarget2
      DrawFullscreenQuad(renderTarget1.GetTexture(), renderTarget2, bloomCombineEffect, IntermediateBuffer.FinalResult);
    // apply pixel shader

      pixelEffect.Parameters["activateX"].SetValue(0);
      // The pixel pass is off by default. Only its X distortion is turned on, in 28152–48000 and
      // 58662–73779.
      pixelEffect.Parameters["activateY"].SetValue(0);
      if((timer >= 28152 && timer <= 48000) || (timer >= 58662 && timer <= 73779)) {
      pixelEffect.Parameters["activateX"].SetValue(1);
      pixelEffect.Parameters["activateY"].SetValue(0);
      pixelEffect.Parameters["strengthX"].SetValue((float)(-Math.Sin((double)((timer / 4000f) - 0.5f))) * 0.3f);
      pixelEffect.Parameters["strengthY"].SetValue(((float)Math.Sin((double)(timer / 500f)) * 0.025f));
      }
      // Back to the back buffer before drawing the bloom result through the pixel effect.
      GraphicsDevice.SetRenderTarget(0, null);
      DrawFullscreenQuad(renderTarget2.GetTexture(), viewport.Width, viewport.Height, pixelEffect, ShowBuffer);
      // In 58662–73779 the shader effect redraws the same bloom result over the screen. Fullscreen
      // quads use no blending, so this replaces the pixel pass output.
      if((timer >= 58662 && timer <= 73779)) {
      shaderEffect.Parameters["strengthX"].SetValue((float)(-Math.Sin((double)(timer / 4000f))) + 1.5f);
      shaderEffect.Parameters["strengthY"].SetValue(((float)Math.Sin((double)(timer / 50000f))) + 1.025f);
      shaderEffect.Parameters["activateX"].SetValue(1);
      shaderEffect.Parameters["activateY"].SetValue(1);
      GraphicsDevice.SetRenderTarget(0, null);
      DrawFullscreenQuad(renderTarget2.GetTexture(), viewport.Width, viewport.Height, shaderEffect, ShowBuffer);
      }
    // Three spheres slide in from 5000 to 16741. blx runs from −20 to 0, so the first sphere's x
    // moves from −14 to 6 (×2 in world space), with the others 2 units apart.
    if(timer >= 5000 && timer <= 16741) {
      float blx = 0;
      blx = (float)(-20 * ((16741 - timer)/11741d));
    // Each sphere gets its own colours, pushed to the effect before it is drawn: bright, then
    // light blue, then deep blue.
    for(int i=0; i <= 2; ++i) {
      if(i == 0) {
      diffuseLightColor = new Color((byte)230, (byte)230, (byte)250, (byte)255).ToVector4();
      ambientLightColor = new Color((byte)55, (byte)55, (byte)55, (byte)255).ToVector4();
      ambientColorParameter.SetValue(ambientLightColor);
      lightColorParameter.SetValue(diffuseLightColor); }
      else if(i == 1) {
      diffuseLightColor = new Color((byte)150, (byte)150, (byte)250, (byte)255).ToVector4();
      ambientLightColor = new Color((byte)5, (byte)5, (byte)55, (byte)255).ToVector4();
      ambientColorParameter.SetValue(ambientLightColor);
      lightColorParameter.SetValue(diffuseLightColor); }
      else if(i == 2) {
      diffuseLightColor = new Color((byte)0, (byte)0, (byte)155, (byte)255).ToVector4();
      ambientLightColor = new Color((byte)5, (byte)5, (byte)105, (byte)55).ToVector4();
      ambientColorParameter.SetValue(ambientLightColor);
      lightColorParameter.SetValue(diffuseLightColor); }
          Vector3 spherePosition;
          spherePosition = new Vector3(blx+6 + -(float)(2 * Convert.ToDouble(i)), (-4.0f), (-5.0f));
          // The phase offsets 400·sin(0.9i), 400·sin(2i) and 400·sin(i) keep the three spheres
          // from spinning in step.
          Vector3 sphereRotation = new Vector3((float)(timer + 400 * Math.Sin(i*0.9d))/1200f, (float)(timer + 400 * Math.Sin(i*2d))/800, (float)(timer + 400 * Math.Sin(i))/500);
          drawMesh(sphere, sphereRotation, vertexLightingEffect, spherePosition, graphics.GraphicsDevice);
    }
    }

    // no more bloom, we destroyed it earlier on

      GraphicsDevice.ResolveBackBuffer(resolveTarget);
      // From 17105 to 20000 the screen copy runs through three passes: noise at realStrength 1
      // into renderTarget2, pixel distortion into renderTarget1, then the shader effect onto the
      // screen.
      if(timer >= 17105 && timer <= 20000) {
      pixelEffect.Parameters["strengthX"].SetValue((float)(-Math.Sin((double)(timer / 4000f - 0.5f))) * 0.3f);
      pixelEffect.Parameters["strengthY"].SetValue(((float)Math.Sin((double)(timer / 500f)) * 0.025f));
      pixelEffect.Parameters["activateX"].SetValue(1);
      pixelEffect.Parameters["activateY"].SetValue(1);
      // apply noise shader
      noiseEffect.Parameters["strength"].SetValue(((float)Math.Sin((double)(timer / 2000f))));
      noiseEffect.Parameters["realStrength"].SetValue((1f));
      DrawFullscreenQuad(resolveTarget, renderTarget2, noiseEffect, ShowBuffer);
      // apply pixel shader
      DrawFullscreenQuad(renderTarget2.GetTexture(), renderTarget1, pixelEffect, ShowBuffer);

      GraphicsDevice.SetRenderTarget(0, null);
      shaderEffect.Parameters["strengthX"].SetValue((float)(-Math.Sin((double)(timer / 4000f))) + 1.5f);
      shaderEffect.Parameters["strengthY"].SetValue(((float)Math.Sin((double)(timer / 50000f))) + 1.025f);
      shaderEffect.Parameters["activateX"].SetValue(1);
      shaderEffect.Parameters["activateY"].SetValue(1);
      DrawFullscreenQuad(renderTarget1.GetTexture(), viewport.Width, viewport.Height, shaderEffect, ShowBuffer);
      } else {
      // Above 20500 the screen copy goes through the pixel pass only, with whatever flags were set
      // for it above.
      if(timer > 20500) {
      GraphicsDevice.SetRenderTarget(0, null);
      DrawFullscreenQuad(resolveTarget, viewport.Width, viewport.Height, pixelEffect, ShowBuffer);
      } else {
      // In the remaining times the pixel pass writes renderTarget1 and the shader effect draws
      // that to the screen.
      DrawFullscreenQuad(resolveTarget, renderTarget1, pixelEffect, ShowBuffer);
      GraphicsDevice.SetRenderTarget(0, null);
      shaderEffect.Parameters["strengthX"].SetValue((float)(-Math.Sin((double)(timer / 4000f))) + 1.5f);
      shaderEffect.Parameters["strengthY"].SetValue(((float)Math.Sin((double)(timer / 50000f))) + 1.025f);
      shaderEffect.Parameters["activateX"].SetValue(1);
      shaderEffect.Parameters["activateY"].SetValue(1);
      DrawFullscreenQuad(renderTarget1.GetTexture(), viewport.Width, viewport.Height, shaderEffect, ShowBuffer);
      }
    }

      // During the rewind, r_timer > 0 adds a noise pass at realStrength 0.3. Its strength follows
      // real time, not the reversed timer.
      if(r_timer > 0)
      {
      noiseEffect.Parameters["strength"].SetValue(((float)Math.Sin((double)(r_timer / 2000f) )));
      noiseEffect.Parameters["realStrength"].SetValue((0.3f));
      GraphicsDevice.ResolveBackBuffer(resolveTarget);
      DrawFullscreenQuad(resolveTarget,
                         viewport.Width, viewport.Height,
                         noiseEffect, ShowBuffer);
      }
    // The white fade uses the real time r_timer, so it rises over the last 3 s of the rewind. It
    // then clears by 107000 on the normal timer.
    fadeInWhite(r_timer, 103135, 106135);
    fadeOutWhite(timer, 106135, 107000);

    // The pixel flags are cleared here. The next frame sets them again where needed.
    pixelEffect.Parameters["activateX"].SetValue(0);
    pixelEffect.Parameters["activateY"].SetValue(0);
    // From 16447 to 20000, ten strings swirl around a sphere. Nothing is drawn before 17800.
    if(timer >= 16447 && timer <= 20000)
    {
    int i;
    spriteBatch.Begin();
      for(i=0; i < 10; ++i) {
      scrollerText = "ready";
      Color textColor = new Color((byte)0, (byte)0, (byte)0, (byte)100);
      if(i == 0) { scrollerText = "fuck this shit"; textColor = new Color((byte)255, (byte)0, (byte)0, (byte)255); }
      if(i == 4) { scrollerText = "scheisse!"; textColor = new Color((byte)0, (byte)0, (byte)0, (byte)255); }
      if(i == 6) { scrollerText = "vorn"; textColor = new Color((byte)0, (byte)255, (byte)0, (byte)255); }
      if(i == 7) { scrollerText = "vorn"; textColor = new Color((byte)0, (byte)255, (byte)0, (byte)255); }
      // Each string moves on sines of its index times (t − 16000). String 0 also drifts left by a
      // third of a pixel per ms after 18000. The others drift right by 1 px per 100 ms.
      fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 250 + (float)Math.Sin((double)(i * (timer - 16000f)/400f)) * 400f + ((i == 0) ? (timer - 18000f)/3f*-1f : (timer - 16000f)/100f), graphics.GraphicsDevice.Viewport.Height/2 - 140 + (float)Math.Sin((double)(-i * (timer - 16000f)/600f)) * 200f);
      // Strings other than 0 blink: one shows when (t·i) % 200 < 150, for example i = 3 at 18001
      // gives 54003 % 200 = 3. String 0 shows every frame from 17800.
      if((timer * i % 200 < 150 || i == 0) && timer >= 17800)
      spriteBatch.DrawString(evenFont, scrollerText, fontPos, textColor, 0, textOrigin, (i == 0) ? 2.0f : 1.0f, SpriteEffects.None, 0.5f);
      }
      spriteBatch.End();

      // The level is fixed at 0, so this sphere is lit only by black light and draws as a dark
      // shape with alpha 50 and 10.
      long fadeTo;
      fadeTo = 0;
      Color fadeColor = new Color((byte)fadeTo, (byte)fadeTo, (byte)fadeTo);
      if(fadeTo != 255)
      {
        diffuseLightColor = new Color((byte)(fadeColor.R * 2 > 255 ? 255 : fadeColor.R * 2), (byte)(fadeColor.G * 2 > 255 ? 255 : fadeColor.G * 2), (byte)(fadeColor.B * 2 > 255 ? 255 : fadeColor.B * 2), (byte)50).ToVector4();
        ambientLightColor = new Color(fadeColor.R, (byte)(fadeColor.G/4), fadeColor.B, (byte)10).ToVector4();
        ambientColorParameter.SetValue(ambientLightColor);
        lightColorParameter.SetValue(diffuseLightColor);
        Vector3 modelPosition;
        modelPosition = new Vector3(0f, 0f - 0.18f, 0f + -1f); 
        Vector3 modelRotation = new Vector3((float)(timer + 100 * Math.Sin(0.9d))/1200f, (float)(timer + 100 * Math.Sin(2d))/800, (float)(timer + 50 * Math.Sin(0d))/500);
        drawMesh(sphere, modelRotation, vertexLightingEffect, modelPosition, graphics.GraphicsDevice);
      }
    }

      // Slot 1 of the device textures gets the final screen copy.
      GraphicsDevice.Textures[1] = resolveTarget; // for moving sines

    // These overlays are drawn after every pass, so they cover the post-processed image. They
    // include white rising before 16641, a black dip from 19200, and three 50 ms white blips from
    // 20300.
    fadeInWhite(timer, 16341, 16641);

    justWhite(timer, 16641, 16741);
    fadeInWhite(timer, 19000, 20500);
    fadeInBlack(timer, 18200, 18300);
    fadeInBlack(timer, 19200, 19500);
    fadeInBlack(timer, 19500, 20200);
    fadeOutBlack(timer, 20200, 21500);
    fadeInWhite(timer, 20300, 20350);
    fadeInWhite(timer, 20400, 20450);
    fadeInWhite(timer, 20500, 20550);
    // The values saved at the top of Draw are put back, so this frame's changes do not carry into
    // the next frame.
    Settings.BlurAmount = blurAmount;
    Settings.BloomThreshold = bloomThreshold;
    Settings.BloomSaturation = bloomSaturation;
    Settings.BaseSaturation = baseSaturation;
    Settings.BloomIntensity = bloomIntensity;

    // Records the timer of the frame just drawn.
    lastTimer = timer;
    base.Draw(gameTime);

  }

  /// <summary>
  /// Draws only the first mesh part of the first mesh, with the given effect and the frame's light
  /// and camera parameters. It also sets the shared world field and worldParameter.
  /// </summary>
  void drawMesh(Model model, Vector3 rotation, Effect effect, Vector3 modelPosition, GraphicsDevice g)
  {
        ModelMesh mesh = model.Meshes[0];
        ModelMeshPart part = mesh.MeshParts[0];
        // The vertex stream, declaration and index buffer are bound directly, because the model's
        // own mesh Draw is not used.
        g.Vertices[0].SetSource(mesh.VertexBuffer, part.StreamOffset, part.VertexStride);
        g.VertexDeclaration = part.VertexDeclaration;
        g.Indices = mesh.IndexBuffer;
        // Absolute bone transforms put the mesh's parent bone into model space before the
        // rotation.
        Matrix[] transforms = new Matrix[model.Bones.Count];
        model.CopyAbsoluteBoneTransformsTo(transforms);
        // XNA matrices apply left to right: bone, then Z, Y and X rotations, then a translation
        // with the position scaled by (2, 2.4, 3). For example, (0, −0.18, −0.7) becomes (0,
        // −0.432, −2.1).
        world =
          transforms[mesh.ParentBone.Index] * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationX(rotation.X) *
          Matrix.CreateTranslation(modelPosition * new Vector3(2f, 2.4f,3f));
        worldParameter.SetValue(world);
          // Each pass of the current technique draws every triangle of the part.
          effect.Begin(SaveStateMode.None);
          foreach (EffectPass pass in effect.CurrentTechnique.Passes)
          {

            pass.Begin();
        g.DrawIndexedPrimitives(PrimitiveType.TriangleList, part.BaseVertex, 0,
          part.NumVertices, part.StartIndex, part.PrimitiveCount);


            pass.End();
          }
          effect.End();
  }

  /// <summary>
  /// fade 1 ramps alpha from 0 to 255 over [start, end], and anything else ramps it from 255 to 0.
  /// A new 1×1 texture is made on every call that draws, and the one before it is disposed.
  /// </summary>
  void fader(long timer, int start, int end, int r, int g, int b, int fade) {
      int color;
      // Draws only inside [start, end], inclusive. With start 3000, end 9000, fade 0, at 6000 the
      // alpha is (6000 − 3000)/6000 × 255 = 127.
      if(timer >= start && timer <= end) {
        if(fade == 1)
        color = (int)(((double)(timer - start) / (double)(end - start)) * 255);
        else
        color = (int)(((double)(end - start - (timer - start)) / (double)(end - start)) * 255);
        if (overlayTexture != null) overlayTexture.Dispose();
        overlayTexture = new Texture2D(GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
        // A single-pixel texture in the requested colour with the computed alpha. Convert.ToByte
        // throws outside 0–255, so r, g, b and the ratio must stay in range.
        overlayTexture.SetData<Color>(new Color[] { new Color(Convert.ToByte(r), Convert.ToByte(g), Convert.ToByte(b), Convert.ToByte(color)), });
        overlaySpriteBatch.Begin();
        // The pixel is stretched over the whole viewport with SpriteBatch's default alpha
        // blending, so the alpha sets the overlay's strength.
        overlaySpriteBatch.Draw(overlayTexture, new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height), Color.White);
        overlaySpriteBatch.End();
      }
  }

  void fadeBass(long timer, int start, int end) {
    // mid sits 70 ms before the halfway point. For 4900 to 5200, mid = 4900 + 150 − 70 = 4980, so
    // the dark grey rises over 80 ms and falls over 220 ms.
    int mid = start + (end - start) / 2 - 70;
    fader(timer, start, mid, 10, 10, 10, 1);
    fader(timer, mid, end, 10, 10, 10, 0);
  }

  void justBlack(long timer, int start, int end) {
    if(!(timer < start || timer > end)) {
      // Calling fader with timer 0 over [0, 1] and fade 0 gives alpha (1 − 0)/1 × 255 = 255, a
      // fully opaque overlay while the real timer is in range.
      fader(0, 0, 1, 0, 0, 0, 0);
    }
  }

  void justWhite(long timer, int start, int end) {
    if(!(timer < start || timer > end)) {
      fader(0, 0, 1, 255, 255, 255, 0);
    }
  }

  void fadeInBlack(long timer, int start, int end) {
    fader(timer, start, end, 0, 0, 0, 1);
  }
  void fadeOutBlack(long timer, int start, int end) {
    fader(timer, start, end, 0, 0, 0, 0);
  }
  void fadeInWhite(long timer, int start, int end) {
    fader(timer, start, end, 255, 255, 255, 1);
  }
  void fadeOutWhite(long timer, int start, int end) {
    fader(timer, start, end, 255, 255, 255, 0);
  }

 void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget,
                                           Effect effect, IntermediateBuffer currentBuffer)
    {
        // Draws at the target's own size, then switches back to the back buffer. The next pass can
        // then read this target through GetTexture.
        GraphicsDevice.SetRenderTarget(0, renderTarget);

        DrawFullscreenQuad(texture,
                           renderTarget.Width, renderTarget.Height,
                           effect, currentBuffer);

        GraphicsDevice.SetRenderTarget(0, null);
    }


    /// <summary>
    /// Helper for drawing a texture into the current rendertarget,
    /// using the specified pixel shader to control the image content.
    /// </summary>
    void DrawFullscreenQuad(Texture2D texture, int width, int height,
                                               Effect effect, IntermediateBuffer currentBuffer)
    {
        // SpriteBlendMode.None makes the quad replace every destination pixel instead of blending.
        // Deferred mode sends the sprite at End, while the effect pass below is active.
        spriteBatch.Begin(SpriteBlendMode.None,
                          SpriteSortMode.Deferred,
                          SaveStateMode.None);

        // Begin the effect, if one is currently selected.
        if (showBuffer >= currentBuffer)
        {
            // Only the first pass of the current technique is used. Its pixel shader replaces
            // SpriteBatch's default one for this quad.
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
        }

        // Draw the quad.
        spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
        // The effect pass is ended after the batch has flushed the quad at End.
        spriteBatch.End();

        // End the effect.
        if (showBuffer >= currentBuffer)
        {
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
        }
    }


    /// <summary>
    /// Computes sample weightings and texture coordinate offsets
    /// for one pass of a separable gaussian blur filter.
    /// </summary>
    void SetBlurEffectParameters(float dx, float dy)
    {
        // Look up the sample weight and offset effect parameters.
        EffectParameter weightsParameter, offsetsParameter;

        // The sample count comes from the effect's own array size. With 15 samples there is one
        // centre tap and seven pairs.
        weightsParameter = gaussianBlurEffect.Parameters["SampleWeights"];
        offsetsParameter = gaussianBlurEffect.Parameters["SampleOffsets"];

        // Look up how many samples our gaussian blur effect supports.
        int sampleCount = weightsParameter.Elements.Count;

        // Create temporary arrays for computing our filter settings.
        float[] sampleWeights = new float[sampleCount];
        Vector2[] sampleOffsets = new Vector2[sampleCount];

        // The first sample always has a zero offset.
        sampleWeights[0] = ComputeGaussian(0);
        sampleOffsets[0] = new Vector2(0);

        // Maintain a sum of all the weighting values.
        float totalWeights = sampleWeights[0];

        // Add pairs of additional sample taps, positioned
        // along a line in both directions from the center.
        for (int i = 0; i < sampleCount / 2; i++)
        {
            // Store weights for the positive and negative taps.
            float weight = ComputeGaussian(i + 1);

            // Taps are stored in pairs: odd slots step in the positive direction and even slots
            // mirror them, so both sides get the same weight.
            sampleWeights[i * 2 + 1] = weight;
            sampleWeights[i * 2 + 2] = weight;

            totalWeights += weight * 2;

            // To get the maximum amount of blurring from a limited number of
            // pixel shader samples, we take advantage of the bilinear filtering
            // hardware inside the texture fetch unit. If we position our texture
            // coordinates exactly halfway between two texels, the filtering unit
            // will average them for us, giving two samples for the price of one.
            // This allows us to step in units of two texels per sample, rather
            // than just one at a time. The 1.5 offset kicks things off by
            // positioning us nicely in between two texels.
            float sampleOffset = i * 2 + 1.5f;

            // With 15 samples the pair offsets are 1.5, 3.5, … 13.5 times (dx, dy). For the later
            // one-texel horizontal pass that reaches 13.5 texels each way.
            Vector2 delta = new Vector2(dx, dy) * sampleOffset;

            // Store texture coordinate offsets for the positive and negative taps.
            sampleOffsets[i * 2 + 1] = delta;
            sampleOffsets[i * 2 + 2] = -delta;
        }

        // Normalize the list of sample weightings, so they will always sum to one.
        for (int i = 0; i < sampleWeights.Length; i++)
        {
            // Dividing by the sum makes the weights total 1, so the blur keeps brightness
            // unchanged.
            sampleWeights[i] /= totalWeights;
        }

        // Tell the effect about our new filter settings.
        weightsParameter.SetValue(sampleWeights);
        offsetsParameter.SetValue(sampleOffsets);
    }


    /// <summary>
    /// Evaluates a single point on the gaussian falloff curve.
    /// Used for setting up the blur filter weightings.
    /// </summary>
    float ComputeGaussian(float n)
    {
    // The leading factor is the same for every tap, so the normalisation in
    // SetBlurEffectParameters cancels it and only the exponent shapes the weights. With BlurAmount
    // 2, n = 1 gets e^(−1/8) ≈ 0.88 of the centre weight.
    float blurAmount = Settings.BlurAmount;
        return (float)(1.0 / Math.Sqrt(2 * Math.PI * blurAmount) *
                             Math.Exp(-(n * n) / (2 * blurAmount * blurAmount)));
    }
}
}
