/*
 * Runs a fixed-screen shooter in which the player's tank moves and fires up at a 5-by-11 formation
 * of aliens. The formation sweeps sideways and steps down, while the aliens drop rays that erode
 * four shields pixel by pixel and cost the player lives. Update reads the keyboard, moves both
 * kinds of missile and runs four collision checks, each of which goes through IntersectPixels on
 * copied texture pixels. Draw renders the scene and also turns a change in lives into a timed
 * pause. Several System.Timers timers run on thread-pool threads and write shared fields (alien
 * positions, pause and fire flags, the animation frame, the alien ray list), which Update and Draw
 * read on the game thread; the ray list is guarded by a lock.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Timers;

#endregion

namespace PerPixelCollision_DORROREN
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        cPlayer player_1;
        /// <summary>
        /// Five rows of 11 aliens, stored row by row from the top: the alien in row r and column c
        /// is at index r * 11 + c, so index 0 is top-left and 54 is bottom-right. animarMarcianos
        /// moves one row per tick using this same layout.
        /// </summary>
        cMarciano[] marcianos = new cMarciano[55];

        /// <summary>
        /// Copies of texture pixels for per-pixel tests, read back once in LoadContent.
        /// marcianoTextureData comes from the first alien's texture and is passed for every alien.
        /// </summary>
        Color[] playerTextureData;
        Color[] marcianoTextureData;
        Color[] misilTextureData;
        Color[] misilMarcianoTextureData;
        /// <summary>
        /// Scratch buffer for shield pixels, sized from the first shield.
        /// colisionMarcianosMisil_Casas refills it from each shield before a test, and
        /// IntersectPixels edits it and uploads it back to the shield at indiceCasa.
        /// </summary>
        Color[] casaTextureData;

        Texture2D texturaMisil;
        Texture2D texturaMisilMarciano;
        Texture2D texturaCasa;
        Texture2D texturaExplosion;

        /// <summary>
        /// System.Timers timers raise Elapsed on thread-pool threads, not the game thread, so their
        /// handlers run alongside Update and Draw. The alien, frame and alien-fire timers repeat;
        /// the player-fire, pause and death timers are started on demand and stop themselves in
        /// their handlers.
        /// </summary>
        System.Timers.Timer tiempoAnimacionMarcianos = new System.Timers.Timer();
        System.Timers.Timer tiempoFramesAnimacion = new System.Timers.Timer();
        List<cCasa> listCasas = new List<cCasa>();
        /// <summary>
        /// Missiles hit in a collision are only marked not Vivo. They stay in these lists, still
        /// moving, until they leave the screen, and the collision checks and Draw skip them.
        /// </summary>
        List<cMisil> playerMisil = new List<cMisil>();
        List<cMisil> marcianoMisil = new List<cMisil>();
        System.Timers.Timer tiempoPlayerMisil = new System.Timers.Timer();
        System.Timers.Timer tiempoMarcianoMisil = new System.Timers.Timer();
        System.Timers.Timer tiempoMuerto = new System.Timers.Timer();
        System.Timers.Timer tiempoPausa = new System.Timers.Timer();

        //Defino mi clase de numero aleatorio
        Random random = new Random(DateTime.Now.Millisecond);

        /// <summary>
        /// Window client width, read after base.Initialize; animarMarcianos uses it for the
        /// right-hand turning point.
        /// </summary>
        int anchoPantalla;
        int puntuacion = 0;
        /// <summary>
        /// Lives left: an alien ray hit takes one, and an alien touching the tank sets it to 0.
        /// Draw compares it with vidasPrev to start the death pause and shows one tank icon per
        /// life.
        /// </summary>
        int vidas = 3;
        int totalMisiles = 0;
        /// <summary>
        /// Speed given to a new player missile; Update then sets every player missile's speed to 10
        /// on each update.
        /// </summary>
        int velocidad = 10;
        int puntuacionElapsed;
        SpriteFont fuenteLucida;

        /// <summary>
        /// Counts the row steps of a descent. At 0 the formation only moves sideways. The turn at
        /// an edge sets it to 1, each of the next five row ticks adds one and moves its row down,
        /// and at 6 it returns to 0, so each row drops exactly once per turn.
        /// </summary>
        public int CambioSentidoCount = 0;
        /// <summary>
        /// Animation frame, 0 or 1, flipped each second by cambiarFrame; Draw shows Textura for 0
        /// and Textura2 for 1.
        /// </summary>
        public int frame = 0;


        /// <summary>
        /// Cleared when the player fires and set again by activarMisil 750 ms later, so A fires at
        /// most one missile per 750 ms however long it is held.
        /// </summary>
        bool dispararMisilok = true;
        /// <summary>
        /// pausa freezes Update's game logic and the alien animation. pausaListo debounces the P
        /// key, and pausaMuerte makes Draw show the death message instead of the pause message.
        /// </summary>
        bool pausa = false;
        bool pausaListo = true;
        bool pausaMuerte = false;
        /// <summary>
        /// Set by the alien-fire timer on each tick; Update clears it and picks the timer's next
        /// random interval.
        /// </summary>
        public bool disparoEnemigo = true;
        /// <summary>
        /// Read by IntersectPixels, together with indiceCasa, to choose whether a hit also erodes a
        /// shield. Callers set it right before calling, and IntersectPixels clears it after an
        /// erosion.
        /// </summary>
        bool destruirOk = false;

        /// <summary>
        /// X of the leading alien of the row last moved: the rightmost when moving right, the
        /// leftmost when moving left. animarMarcianos tests it against the screen edges.
        /// </summary>
        public float PosicionDelantera;

        /// <summary>
        /// Index in listCasas of the shield being tested, so IntersectPixels knows which texture
        /// receives the eroded pixels.
        /// </summary>
        int indiceCasa;
        /// <summary>
        /// Lives as of the last life change seen by Draw; a difference from vidas marks a lost
        /// life.
        /// </summary>
        int vidasPrev;


        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // Vsync is off and a fixed 1/60 s step is on, so Update aims to run 60 times a second
            // whatever the display rate. Every speed in this class is in pixels per update.
            graphics.SynchronizeWithVerticalRetrace = false;
            IsFixedTimeStep = true;
            TargetElapsedTime = TimeSpan.FromSeconds(1 / 60.0);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferMultiSampling = true;
            graphics.IsFullScreen = true;
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            Window.Title = "Space Invaders Chaotic version";
            // Matching vidasPrev to vidas keeps the first Draw from reading a lost life.
            vidasPrev = vidas;

            base.Initialize();
            // The window only takes its preferred size inside base.Initialize(), so it is read after.
            anchoPantalla = Window.ClientBounds.Width;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            fuenteLucida = Content.Load<SpriteFont>("Lucida_Console");

            Texture2D texturaPlayer1 = Content.Load<Texture2D>("tanque");
            Vector2 lugar = new Vector2();
            // Centres the tank horizontally on the bottom edge. On a 1280-wide window with a
            // 60-pixel tank, X = (1280 - 60) / 2 = 610, and Y puts the tank's bottom on the
            // window's bottom.
            lugar.X = (Window.ClientBounds.Width - texturaPlayer1.Width) / 2;
            lugar.Y = Window.ClientBounds.Height - (texturaPlayer1.Height);
            player_1 = new cPlayer(texturaPlayer1, lugar, 3, 3);

            Texture2D texturaMarciano2 = Content.Load<Texture2D>("marciano_1_2");
            Texture2D texturaMarciano = Content.Load<Texture2D>("marciano_1");

            // The edge tests in animarMarcianos use this size of the first alien texture for every
            // row.
            cMarciano.DimensionesTextura = new Vector2(texturaMarciano.Width, texturaMarciano.Height);
            int indice = 0;
            for (int contador = 0; contador < 5; contador++)
            {
                // Row 0 keeps the marciano_1 pair, rows 1 and 2 use the marciano_2 pair, and rows
                // 3 and 4 use the marciano_3 pair. Each pair holds the two animation frames.
                if ((contador == 1) || (contador == 2))
                {
                    texturaMarciano = Content.Load<Texture2D>("marciano_2");
                    texturaMarciano2 = Content.Load<Texture2D>("marciano_2_2");
                }
                if ((contador == 3) || (contador == 4))
                {
                    texturaMarciano = Content.Load<Texture2D>("marciano_3");
                    texturaMarciano2 = Content.Load<Texture2D>("marciano_3_2");
                }
                for (int contador2 = 0; contador2 < 11; contador2++)
                {
                    marcianos[indice] = new cMarciano(texturaMarciano, texturaMarciano2, new Vector2(), 1);
                    // Each alien sits one gap (Separacion) plus one texture width right of the one
                    // before: column c is at X = Separacion.X * (c + 1) + width * c. With a gap of
                    // 10 and a width of 40, column 2 is at 30 + 80 = 110. Y works the same way by
                    // row, with a further 45 pixels of top margin.
                    lugar.X = cMarciano.Separacion.X * (contador2 + 1) + marcianos[indice].Textura.Width * contador2;
                    lugar.Y = cMarciano.Separacion.Y * (contador + 1) + marcianos[indice].Textura.Height * contador + 45;
                    // Vector2 is a struct, so Posicion takes a copy and lugar can be reused for
                    // the next alien.
                    marcianos[indice].Posicion = lugar;
                    indice++;
                }
            }

            texturaExplosion = Content.Load<Texture2D>("explosion");
            
            texturaCasa = Content.Load<Texture2D>("casa_1");
            for (int contador4 = 0; contador4 < 4; contador4++)
            {
                // The shields use casa_1 to casa_4 in turn, so texturaCasa ends on the casa_4
                // texture, which IntersectPixels later uses for its row length.
                if(contador4==1) texturaCasa = Content.Load<Texture2D>("casa_2");
                if(contador4==2) texturaCasa = Content.Load<Texture2D>("casa_3");
                if(contador4==3) texturaCasa = Content.Load<Texture2D>("casa_4");
                listCasas.Add(new cCasa());
                listCasas[contador4].Textura = texturaCasa;
                // Each shield is centred in its quarter of the screen: on a 1280-wide window the
                // centres fall at 160, 480, 800 and 1120. Its bottom sits 30 pixels above the
                // tank's top.
                listCasas[contador4].Posicion = new Vector2(Window.ClientBounds.Width/4*contador4+Window.ClientBounds.Width/4/2-texturaCasa.Width/2, Window.ClientBounds.Height - player_1.Textura.Height-texturaCasa.Height-30);
            }



            // The alien step interval starts at VelocidadMarciano and is shortened by
            // animarMarcianos at each turn.
            tiempoAnimacionMarcianos.Interval = cMarciano.VelocidadMarciano;
            tiempoAnimacionMarcianos.Elapsed += new ElapsedEventHandler(animarMarcianos);
            tiempoAnimacionMarcianos.Start();
            // The player-fire, pause and death timers get their handlers here but are started only
            // by Update or Draw, when needed.
            tiempoPlayerMisil.Interval = 750;
            tiempoPlayerMisil.Elapsed += new ElapsedEventHandler(activarMisil);
            tiempoPausa.Interval = 250;
            tiempoPausa.Elapsed += new ElapsedEventHandler(activarPausa);
            tiempoFramesAnimacion.Interval = 1000;
            tiempoFramesAnimacion.Elapsed += new ElapsedEventHandler(cambiarFrame);
            tiempoFramesAnimacion.Start();
            // The first alien shot comes after a random delay of at least DisparoAleatorio.X and
            // below DisparoAleatorio.Y milliseconds; Update picks a new delay after every shot.
            tiempoMarcianoMisil.Interval = random.Next((int)cMarciano.DisparoAleatorio.X, (int)cMarciano.DisparoAleatorio.Y);
            tiempoMarcianoMisil.Elapsed += new ElapsedEventHandler(disparosEnemigos);
            tiempoMarcianoMisil.Start();
            tiempoMuerto.Interval = 2000;
            tiempoMuerto.Elapsed += new ElapsedEventHandler(reanudarTrasMuerte);

            // GetData copies each texture's pixels, row by row, into arrays that IntersectPixels
            // indexes as x + y * width.
            playerTextureData = new Color[player_1.Textura.Width * player_1.Textura.Height];
            player_1.Textura.GetData(playerTextureData);

            texturaMisil = Content.Load<Texture2D>("misil");
            texturaMisilMarciano = Content.Load<Texture2D>("rayo");
            misilTextureData = new Color[texturaMisil.Width * texturaMisil.Height];
            misilMarcianoTextureData = new Color[texturaMisilMarciano.Width * texturaMisilMarciano.Height];
            texturaMisil.GetData(misilTextureData);
            texturaMisilMarciano.GetData(misilMarcianoTextureData);

            marcianoTextureData = new Color[marcianos[0].Textura.Width * marcianos[0].Textura.Height];
            marcianos[0].Textura.GetData(marcianoTextureData);

            // Only allocated here. The shield check fills it from the current shield texture
            // before each test, since shields change as they erode.
            casaTextureData = new Color[listCasas[0].Textura.Width * listCasas[0].Textura.Height];
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            KeyboardState newState = Keyboard.GetState();
            // Debounce: the press toggles pausa once, then pausaListo stays false until
            // tiempoPausa fires 250 ms later, so a held P does not flip the pause on every update.
            if ((newState.IsKeyDown(Keys.P)) && (pausaListo))
            {
                pausaListo = false;
                pausa = !pausa;
                tiempoPausa.Start();
            }
            // Escape is read before the pause test, so it exits even while paused.
            if (newState.IsKeyDown(Keys.Escape))
                this.Exit();

            if (!pausa)
            {
                // Both keys use the same VelocidadPlayer, so holding both arrows moves the tank by
                // zero.
                if (newState.IsKeyDown(Keys.Left))
                    player_1.Posicion = new Vector2(player_1.Posicion.X - player_1.VelocidadPlayer, player_1.Posicion.Y);
                if (newState.IsKeyDown(Keys.Right))
                    player_1.Posicion = new Vector2(player_1.Posicion.X + player_1.VelocidadPlayer, player_1.Posicion.Y);

                // Firing needs dispararMisilok. It is cleared here and tiempoPlayerMisil is
                // started, and activarMisil restores the flag.
                if ((newState.IsKeyDown(Keys.A)) && (dispararMisilok))
                {
                    dispararMisilok = false;
                    playerMisil.Add(new cMisil());
                    playerMisil[(playerMisil.Count) - 1].Textura = texturaMisil;
                    // The missile starts at the tank's top edge, one pixel left of its centre
                    // line.
                    playerMisil[(playerMisil.Count) - 1].Posicion = new Vector2((player_1.Posicion.X + player_1.Textura.Width / 2) - 1, player_1.Posicion.Y);
                    playerMisil[((playerMisil.Count) - 1)].Velocidad = velocidad;
                    tiempoPlayerMisil.Start();

                }

                for (int contador = 0; contador < (playerMisil.Count); contador++)
                {
                    // Each missile moves up 10 pixels per update, about 600 pixels a second at 60
                    // updates.
                    playerMisil[contador].Velocidad = 10;
                    playerMisil[contador].Posicion = new Vector2(playerMisil[contador].Posicion.X, playerMisil[contador].Posicion.Y - playerMisil[contador].Velocidad);
                    // A missile is dropped once it is fully above the screen, that is, its top is
                    // higher than its own height above 0. The index steps back so the next missile,
                    // now at this index, still moves this update.
                    if (playerMisil[contador].Posicion.Y < -playerMisil[contador].Textura.Height)
                        playerMisil.RemoveAt(contador--);
                 
                }
                totalMisiles = playerMisil.Count;

                // disparosEnemigos adds rays from a timer thread, so every use of marcianoMisil
                // holds its lock.
                lock (marcianoMisil)
                for (int contador2 = 0; contador2 < (marcianoMisil.Count); contador2++)
                {
                    // Rays move down by their own Velocidad, which disparosEnemigos does not set.
                    // A ray is dropped once its top passes the bottom of the window.
                    marcianoMisil[contador2].Posicion = new Vector2(marcianoMisil[contador2].Posicion.X, marcianoMisil[contador2].Posicion.Y + marcianoMisil[contador2].Velocidad);
                    if (marcianoMisil[contador2].Posicion.Y > (Window.ClientBounds.Height))
                        marcianoMisil.RemoveAt(contador2--);
                }

                // Order matters within one update. A ray stopped by a shield is marked dead first,
                // so the player test skips it and one ray cannot both hit a shield and cost a
                // life.
                colisionMarcianosMisil_Casas();
                colisionPlayerMisil_Marcianos();
                colisionMarcianosMisil_Player();
                colisionMarcianos_Player();

                // Runs once after each alien-fire tick.
                if (disparoEnemigo)
                {
                    disparoEnemigo = false;

                    // Each shot taken at an even score lowers both ends of the delay range by 100
                    // while the range start is at least 200, e.g. 500–1500 becomes 400–1400.
                    // Because X must be 200 or more first, this step never takes it below 100.
                    if ((puntuacion % 2 == 0) && (cMarciano.DisparoAleatorio.X >= 200)) cMarciano.DisparoAleatorio = new Vector2(cMarciano.DisparoAleatorio.X - 100, cMarciano.DisparoAleatorio.Y - 100);
                    if ((puntuacion % 6 == 0) && (puntuacion != puntuacionElapsed))
                    {
                        puntuacionElapsed = puntuacion;
                    }
                    // The next shot delay is drawn from the new range, with the upper end
                    // excluded.
                    tiempoMarcianoMisil.Interval = random.Next((int)cMarciano.DisparoAleatorio.X, (int)cMarciano.DisparoAleatorio.Y);
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Ends the 250 ms P debounce and clears pausaMuerte, so a later pause shows the pause
        /// message again.
        /// </summary>
        public void activarPausa(object source, ElapsedEventArgs e)
        {
            pausaListo = true;
            pausaMuerte = false;
            tiempoPausa.Stop();
        }

        /// <summary>
        /// Fires 2 s after Draw froze the game for a lost life and toggles pausa back, resuming
        /// play.
        /// </summary>
        public void reanudarTrasMuerte(object source, ElapsedEventArgs e)
        {
            pausa = !pausa;
            tiempoMuerto.Stop();
        }

        /// <summary>
        /// Moves one row of the formation per tick, cycling from row 5 (bottom) to row 1 (top).
        /// After row 1 moves, its leading alien is checked against the edges; reaching one reverses
        /// direction, starts a one-row-at-a-time descent and shortens the tick. Aliens that are not
        /// Vivo still move, so the formation keeps its full width.
        /// </summary>
        public void animarMarcianos(object source, ElapsedEventArgs e)
        {
            // At a short interval a tick can start before the last one ends; the lock makes them
            // take turns so FilaAnimacion steps once per tick.
            lock (marcianos)
            if (!pausa)
            {
                bool cambioSentidoFila = false;
                Vector2 lugar = new Vector2();
                // FilaAnimacion counts rows from 1, so row 5 gives indices 44 to 54, the bottom
                // row.
                int indice = (cMarciano.FilaAnimacion - 1) * 11;
                for (int contador = 0; contador < 11; contador++)
                {
                    // Each step is a quarter of the alien's texture width in integer pixels: a
                    // 40-wide alien moves 10 pixels.
                    if (cMarciano.SentidoAnimacion == 'd') lugar.X = marcianos[indice + contador].Posicion.X + (marcianos[indice + contador].Textura.Width) / 2 / 2;
                    else lugar.X = marcianos[indice + contador].Posicion.X - (marcianos[indice + contador].Textura.Width) / 2 / 2;

                    // During a descent, the first alien of the row advances CambioSentidoCount
                    // once, and every alien of the row moves down by half its texture height.
                    if (CambioSentidoCount != 0)
                    {
                        if (!cambioSentidoFila)
                        {
                            CambioSentidoCount++;
                            cambioSentidoFila = true;
                        }
                        lugar.Y = marcianos[indice + contador].Posicion.Y + (marcianos[indice + contador].Textura.Height) / 2;
                    }
                    else
                        lugar.Y = marcianos[indice + contador].Posicion.Y;

                    marcianos[indice + contador].Posicion = lugar;
                    // Records the leading alien's new X: column 10 when moving right ('d'), column
                    // 0 when moving left ('i').
                    if (((cMarciano.SentidoAnimacion == 'd') && (contador == 10)) || ((cMarciano.SentidoAnimacion == 'i') && (contador == 0))) PosicionDelantera = lugar.X;
                }

                // Edges are tested only after row 1 has moved, at the end of each full cycle. The
                // left turning point is Separacion.X. The right one leaves the same gap plus one
                // alien width before anchoPantalla: with a width of 1280, a gap of 10 and an alien
                // width of 40, the formation turns at X ≥ 1230.
                if (cMarciano.FilaAnimacion == 1)
                {
                    if (PosicionDelantera <= cMarciano.Separacion.X) cMarciano.SentidoAnimacion = 'd';
                    if (PosicionDelantera >= (anchoPantalla - cMarciano.Separacion.X - cMarciano.DimensionesTextura.X)) cMarciano.SentidoAnimacion = 'i';
                    if ((PosicionDelantera <= cMarciano.Separacion.X) || (PosicionDelantera >= (anchoPantalla - cMarciano.Separacion.X - cMarciano.DimensionesTextura.X)))
                    {
                        CambioSentidoCount = 1;
                        // Each turn shortens the tick by 15 ms while it is at least 20, so a value
                        // starting at 20 or more ends between 5 and 19 ms, with the formation
                        // speeding up at every turn until then.
                        if (cMarciano.VelocidadMarciano >= 20) cMarciano.VelocidadMarciano -= 15;
                        tiempoAnimacionMarcianos.Interval = cMarciano.VelocidadMarciano;
                    }
                }

                cambioSentidoFila = false;
                // Rows cycle 5, 4, 3, 2, 1, then back to 5.
                cMarciano.FilaAnimacion--;
                if (cMarciano.FilaAnimacion == 0) cMarciano.FilaAnimacion = 5;
                if (CambioSentidoCount == 6) CambioSentidoCount = 0;
            }
        }

        /// <summary>
        /// Flips every 1000 ms, giving a two-frame animation at one frame per second.
        /// </summary>
        public void cambiarFrame(object source, ElapsedEventArgs e)
        {
            frame = (frame == 0) ? 1 : 0;
        }

        /// <summary>
        /// Stops itself, so it acts as a one-shot 750 ms delay restarted by each shot.
        /// </summary>
        public void activarMisil(object source, ElapsedEventArgs e)
        {
            dispararMisilok = true;
            tiempoPlayerMisil.Stop();
        }

        /// <summary>
        /// Each tick marks disparoEnemigo for Update. Then, if a randomly picked alien is alive, it
        /// adds a ray at that alien's bottom centre; a dead pick spawns nothing that tick.
        /// </summary>
        public void disparosEnemigos(object source, ElapsedEventArgs e)
        {
            disparoEnemigo = true;
            // Random.Next excludes 45, so picks cover indices 0 to 44: the top four rows and only
            // the first alien of the bottom row.
            int seleccionado = random.Next(0, 45);
            // The ray is added and set up under the lock that Update and Draw take to read the list.
            lock (marcianoMisil)
            if (marcianos[seleccionado].Vivo)
            {
                marcianoMisil.Add(new cMisil());
                marcianoMisil[(marcianoMisil.Count) - 1].Textura = texturaMisilMarciano;
                marcianoMisil[(marcianoMisil.Count) - 1].Posicion = new Vector2(marcianos[seleccionado].Posicion.X + marcianos[seleccionado].Textura.Width / 2, marcianos[seleccionado].Posicion.Y + marcianos[seleccionado].Textura.Height);
            }
        }

        /// <summary>
        /// Tests each live player missile against every live alien. The first hit scores
        /// cMarciano.Puntos, kills both and stops the inner scan, so one missile downs at most one
        /// alien.
        /// </summary>
        public void colisionPlayerMisil_Marcianos()
        {
            Rectangle playerMisilRectangle, marcianosRectangle;
            for (int contador = 0; contador < playerMisil.Count; contador++)
            {
                if (playerMisil[contador].Vivo)
                {
                    for (int contador2 = 0; contador2 < marcianos.Length; contador2++)
                    {
                        if (marcianos[contador2].Vivo)
                        {
                            // Rectangles use positions truncated to whole pixels and the full
                            // texture sizes; IntersectPixels narrows the overlap to opaque pixels.
                            playerMisilRectangle = new Rectangle((int)playerMisil[contador].Posicion.X, (int)playerMisil[contador].Posicion.Y, playerMisil[contador].Textura.Width, playerMisil[contador].Textura.Height);
                            marcianosRectangle = new Rectangle((int)marcianos[contador2].Posicion.X, (int)marcianos[contador2].Posicion.Y, marcianos[contador2].Textura.Width, marcianos[contador2].Textura.Height);
                            // Cleared so this test cannot erode a shield.
                            destruirOk = false;
                            if (IntersectPixels(playerMisilRectangle, misilTextureData, marcianosRectangle, marcianoTextureData))
                            {
                                puntuacion += cMarciano.Puntos;

                                playerMisil[contador].Vivo = false;
                                marcianos[contador2].Vivo = false;
                                break;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests each live alien ray against each live shield, eroding the shield that is hit and
        /// stopping the ray. A ray stops at its first shield, so it erodes one shield at most.
        /// </summary>
        public void colisionMarcianosMisil_Casas()
        {
            Rectangle marcianoMisilRectangle, casasRectangle;
            lock (marcianoMisil)
            for (int contador = 0; contador < marcianoMisil.Count; contador++)
            {
                if (marcianoMisil[contador].Vivo)
                {
                    for (int contador2 = 0; contador2 < listCasas.Count; contador2++)
                    {
                        if (listCasas[contador2].Vivo)
                        {
                            // Copies the shield's present pixels, with any earlier craters, into
                            // the shared buffer, so the test and the erosion both work on the
                            // current shape.
                            listCasas[contador2].Textura.GetData(casaTextureData);
                            marcianoMisilRectangle = new Rectangle((int)marcianoMisil[contador].Posicion.X, (int)marcianoMisil[contador].Posicion.Y, marcianoMisil[contador].Textura.Width, marcianoMisil[contador].Textura.Height);
                            casasRectangle = new Rectangle((int)listCasas[contador2].Posicion.X, (int)listCasas[contador2].Posicion.Y, listCasas[contador2].Textura.Width, listCasas[contador2].Textura.Height);
                            // Arms erosion for this shield; IntersectPixels uses indiceCasa to
                            // know which texture receives the edited buffer.
                            destruirOk = true;
                            indiceCasa = contador2;
                            if (IntersectPixels(marcianoMisilRectangle, misilMarcianoTextureData, casasRectangle, casaTextureData))
                            {
                                marcianoMisil[contador].Vivo = false;
                                
                                break;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests each live ray against the tank. A hit costs a life, adds a point and kills the
        /// ray, and the loop then stops, so at most one life is lost per update.
        /// </summary>
        public void colisionMarcianosMisil_Player()
        {
            Rectangle marcianoMisilRectangle, playerRectangle;
            lock (marcianoMisil)
            for (int contador = 0; contador < marcianoMisil.Count; contador++)
            {
                if (marcianoMisil[contador].Vivo)
                {
                    marcianoMisilRectangle = new Rectangle((int)marcianoMisil[contador].Posicion.X, (int)marcianoMisil[contador].Posicion.Y, marcianoMisil[contador].Textura.Width, marcianoMisil[contador].Textura.Height);
                    playerRectangle = new Rectangle((int)player_1.Posicion.X, (int)player_1.Posicion.Y, player_1.Textura.Width, player_1.Textura.Height);
                    destruirOk = false;
                    if (IntersectPixels(marcianoMisilRectangle, misilMarcianoTextureData, playerRectangle, playerTextureData))
                    {
                        // Draw then sees vidas differ from vidasPrev and starts the death pause.
                        vidas--;
                        puntuacion++;

                        marcianoMisil[contador].Vivo = false;
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// Any live alien overlapping the tank's opaque pixels ends the game at once by setting
        /// vidas to 0 and adding a point.
        /// </summary>
        public void colisionMarcianos_Player()
        {
            Rectangle marcianosRectangle, playerRectangle;
            for (int contador = 0; contador < marcianos.Length; contador++)
            {
                if (marcianos[contador].Vivo)
                {
                    marcianosRectangle = new Rectangle((int)marcianos[contador].Posicion.X, (int)marcianos[contador].Posicion.Y, marcianos[contador].Textura.Width, marcianos[contador].Textura.Height);
                    playerRectangle = new Rectangle((int)player_1.Posicion.X, (int)player_1.Posicion.Y, player_1.Textura.Width, player_1.Textura.Height);
                    destruirOk = false;
                    if (IntersectPixels(marcianosRectangle, marcianoTextureData, playerRectangle, playerTextureData))
                    {
                        vidas = 0;
                        puntuacion++;
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// Returns true when any pixel inside both rectangles is non-transparent in both images.
        /// dataA and dataB must hold, row by row, the full pixels of textures the same size as
        /// rectangleA and rectangleB. When destruirOk is set, the first such pixel also carves a
        /// crater into dataB and uploads it.
        /// </summary>
        private bool IntersectPixels(Rectangle rectangleA, Color[] dataA, Rectangle rectangleB, Color[] dataB)
        {
            // Overlap of the two rectangles. If they do not overlap, top ≥ bottom or left ≥ right,
            // so the loops run zero times and the result is false.
            int top = Math.Max(rectangleA.Top, rectangleB.Top);
            int bottom = Math.Min(rectangleA.Bottom, rectangleB.Bottom);
            int left = Math.Max(rectangleA.Left, rectangleB.Left);
            int right = Math.Min(rectangleA.Right, rectangleB.Right);


            int desplazamiento = 0;

            int indice = 0;
            Color colorA;
            Color colorB;
            int indiceImpacto;
            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    // Maps the screen pixel into each texture: for A at (100, 50) with width 4,
                    // pixel (102, 53) is index (102 - 100) + (53 - 50) * 4 = 14.
                    colorA = dataA[(x - rectangleA.Left) + (y - rectangleA.Top) * rectangleA.Width];
                    colorB = dataB[(x - rectangleB.Left) + (y - rectangleB.Top) * rectangleB.Width];

                    if (colorA.A != 0 && colorB.A != 0)
                    {
                        // Only colisionMarcianosMisil_Casas sets this flag, so only shields are
                        // eroded. Every other collision check clears it before calling, so dataB
                        // is written back only for a shield's pixel data.
                        if (destruirOk)
                        {
                            // Index of the impact pixel within the shield's data, the centre of
                            // the crater.
                            indiceImpacto = (x - rectangleB.Left) + (y - rectangleB.Top) * rectangleB.Width;
                            // Each of the 17 patterns makes 10 passes. Patterns 0 to 7 clear
                            // pixels on the same row, left or right of the hit, some at a random
                            // offset of 0 to 9. Patterns 8 to 16 go one row further down or up on
                            // each pass, so the crater reaches about 10 rows around the impact.
                            for (int contador = 0; contador < 17; contador++)
                            {
                                for (int contador2 = 0; contador2 < 10; contador2++)
                                {
                                    // A fresh random offset from 0 to 9 is drawn on every pass and
                                    // used only by the patterns that need it.
                                    desplazamiento = random.Next(0, 10);
                                    switch (contador)
                                    {
                                        case 0:
                                            indice = indiceImpacto - desplazamiento;
                                            break;
                                        case 1:
                                            indice = indiceImpacto - 1;
                                            break;
                                        case 2:
                                            indice = indiceImpacto - 2;
                                            break;
                                        case 3:
                                            indice = indiceImpacto - 3;
                                            break;
                                        case 4:
                                            indice = indiceImpacto + desplazamiento;
                                            break;
                                        case 5:
                                            indice = indiceImpacto + 1;
                                            break;
                                        case 6:
                                            indice = indiceImpacto + 2;
                                            break;
                                        case 7:
                                            indice = indiceImpacto + 3;
                                            break;
                                        case 8:
                                            // Vertical steps use the width of texturaCasa, the
                                            // last shield texture loaded, as the row length. Pass
                                            // contador2 = k adds k of those widths, which moves k
                                            // rows down when that width matches this shield's
                                            // width.
                                            indice = indiceImpacto + texturaCasa.Width * contador2;
                                            break;
                                        case 9:
                                            indice = indiceImpacto + texturaCasa.Width * contador2 - 1;
                                            break;
                                        case 10:
                                            indice = indiceImpacto + texturaCasa.Width * contador2 - 2;
                                            break;
                                        case 11:
                                            indice = indiceImpacto + texturaCasa.Width * contador2 + 1;
                                            break;
                                        case 12:
                                            indice = indiceImpacto + texturaCasa.Width * contador2 + 2;
                                            break;
                                        case 13:
                                            indice = indiceImpacto + texturaCasa.Width * contador2 - desplazamiento;
                                            break;
                                        case 14:
                                            indice = indiceImpacto + texturaCasa.Width * contador2 + desplazamiento;
                                            break;
                                        case 15:
                                            indice = indiceImpacto - texturaCasa.Width * contador2 - desplazamiento;
                                            break;
                                        case 16:
                                            indice = indiceImpacto - texturaCasa.Width * contador2 + desplazamiento;
                                            break;


                                    }
                                    // Offsets that fall before the first pixel or past the last
                                    // one are skipped, so craters near the shield's top or bottom
                                    // are cut short.
                                    if ((indice >= 0) && (indice < dataB.Length))
                                    {
                                        // Clearing alpha makes the pixel transparent, so later
                                        // per-pixel tests pass through it. The colour is cleared
                                        // too: with premultiplied alpha a pixel with A = 0 but its
                                        // colour left is still added on screen, so only then does
                                        // Draw stop showing it once SetData uploads the array.
                                        dataB[indice] = Color.Transparent;
                                    }
                                }
                            }

                            // Uploads the edited pixels to the shield that was tested, so the
                            // crater is drawn and later tests copy it back.
                            listCasas[indiceCasa].Textura.SetData(dataB);
                            destruirOk = false;
                        }
                        // Returns at the first matching pixel, so each call carves at most one
                        // crater.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.DarkBlue);

            spriteBatch.Begin();

            // SpriteBatch draws in the order given, so the player, aliens and shields come first
            // and the missiles, rays and text lie on top.
            spriteBatch.Draw(player_1.Textura, player_1.Posicion, Color.White);
            for (int contador = 0; contador < (marcianos.Length); contador++)
            {
                if (marcianos[contador].Vivo)
                {
                    // frame picks which of the two alien textures is shown.
                    if(frame==0)spriteBatch.Draw(marcianos[contador].Textura, marcianos[contador].Posicion, Color.White);
                    else spriteBatch.Draw(marcianos[contador].Textura2, marcianos[contador].Posicion, Color.White);
                    // A gray copy of the first texture is drawn at PosicionPrev whenever that
                    // field is not the zero vector.
                    if (marcianos[contador].PosicionPrev != Vector2.Zero)
                        spriteBatch.Draw(marcianos[contador].Textura, marcianos[contador].PosicionPrev, Color.Gray);
                }
            }
            // Shields are drawn whatever their Vivo state; erosion shows through their edited
            // textures.
            for (int contador = 0; contador < (listCasas.Count); contador++)
            {
                spriteBatch.Draw(listCasas[contador].Textura, listCasas[contador].Posicion, Color.White);
            }
            // Missiles and rays that are not Vivo are skipped here, though they stay in their
            // lists.
            for (int contador = 0; contador < (playerMisil.Count); contador++)
            {
                if (playerMisil[contador].Vivo)
                    spriteBatch.Draw(playerMisil[contador].Textura, playerMisil[contador].Posicion, Color.White);
            }
            lock (marcianoMisil)
            for (int contador = 0; contador < (marcianoMisil.Count); contador++)
            {
                if (marcianoMisil[contador].Vivo)
                    spriteBatch.Draw(marcianoMisil[contador].Textura, marcianoMisil[contador].Posicion, Color.White);
            }

            // Each text is drawn twice at scale 3, black and then light pink 3 pixels lower right,
            // giving a drop shadow.
            spriteBatch.DrawString(fuenteLucida, "IG ESKORE: LO QUE??!!!  SCORE: " + puntuacion.ToString(), new Vector2(20, 20), Color.Black, 0, Vector2.Zero, 3, SpriteEffects.None, 0);
            spriteBatch.DrawString(fuenteLucida, "IG ESKORE: LO QUE??!!!  SCORE: " + puntuacion.ToString(), new Vector2(20 + 3, 20 + 3), Color.LightPink, 0, Vector2.Zero, 3, SpriteEffects.None, 0);

            spriteBatch.DrawString(fuenteLucida, "LIBES: ", new Vector2(Window.ClientBounds.Width - 348, 20), Color.Black, 0, Vector2.Zero, 3, SpriteEffects.None, 0);
            spriteBatch.DrawString(fuenteLucida, "LIBES: ", new Vector2(Window.ClientBounds.Width - 348 + 3, 20 + 3), Color.LightPink, 0, Vector2.Zero, 3, SpriteEffects.None, 0);
            
            // One tank icon per remaining life, each spaced by its width plus 10 pixels, starting
            // 200 pixels from the right edge.
            for(int contador=0;contador < vidas;contador++)
            spriteBatch.Draw(player_1.Textura, new Vector2(Window.ClientBounds.Width - 200 + (player_1.Textura.Width + 10) * contador, 20-player_1.Textura.Height/3+1), Color.White);
            
            if (pausa)
            {
                // pausaMuerte selects the death message instead of the pause message.
                if (!pausaMuerte)
                {
                    spriteBatch.DrawString(fuenteLucida, "QUIETECICooooOOOOO!!!", new Vector2(Window.ClientBounds.Width / 3, Window.ClientBounds.Height / 2), Color.Black, 0, Vector2.Zero, 3, SpriteEffects.None, 0);
                    spriteBatch.DrawString(fuenteLucida, "QUIETECICooooOOOOO!!!", new Vector2(Window.ClientBounds.Width / 3 + 2, Window.ClientBounds.Height / 2 + 2), Color.Red, 0, Vector2.Zero, 3, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.DrawString(fuenteLucida, "MUERE!!!!", new Vector2(Window.ClientBounds.Width / 3, Window.ClientBounds.Height / 2), Color.Black, 0, Vector2.Zero, 3, SpriteEffects.None, 0);
                    spriteBatch.DrawString(fuenteLucida, "MUERE!!!!", new Vector2(Window.ClientBounds.Width / 3+2, Window.ClientBounds.Height / 2+2), Color.Red, 0, Vector2.Zero, 3, SpriteEffects.None, 0);
                }
            }
            // Lost lives are detected here, on the draw after the hit: pausa is toggled on, the
            // death message is chosen and tiempoMuerto starts, which toggles pausa back after 2 s.
            // This runs after the pause text above, so that text first shows on the next frame.
            if (vidas != vidasPrev)
            {
                vidasPrev = vidas;
                pausa = !pausa;
                pausaMuerte = true;
                tiempoMuerto.Start();
            }
            // With no lives left, pausa is forced on at every draw, so the game stays frozen under
            // the end text even after tiempoMuerto toggles it.
            if (vidas == 0)
            {
                spriteBatch.DrawString(fuenteLucida, "FIN...y punto!!!\nJueguito en XNA por DORROREN\nGracias y animaros ;)\nA LA MIERDA EL PUTO PELUCHITO!!!!", new Vector2(Window.ClientBounds.Width / 2 - 200, Window.ClientBounds.Height / 3 * 2 - 50), Color.Black, 0, Vector2.Zero, 3, SpriteEffects.None, 0);
                spriteBatch.DrawString(fuenteLucida, "FIN...y punto!!!\nJueguito en XNA por DORROREN\nGracias y animaros ;)\nA LA MIERDA EL PUTO PELUCHITO!!!!", new Vector2(Window.ClientBounds.Width / 2+2 - 200, (Window.ClientBounds.Height / 3 + 2) * 2 - 50), Color.Red, 0, Vector2.Zero, 3, SpriteEffects.None, 0);
                pausa = true;
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
