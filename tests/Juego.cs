// Ayudas de las pruebas: arrancan Game1 como lo hace Program y retienen sus temporizadores.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// Un solo juego (una ventana y un contexto de OpenGL) a la vez
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PerPixelCollision_DORROREN.Tests
{
    /// <summary>
    /// Se pone como SynchronizingObject de un System.Timers.Timer del juego: el temporizador
    /// sigue contando, pero su Elapsed solo se ejecuta cuando la prueba llama a Disparar, en el
    /// hilo de la prueba, así que las pruebas no dependen de los hilos del temporizador.
    /// </summary>
    public class Reloj : ISynchronizeInvoke
    {
        Delegate metodo;
        object[] argumentos;

        public bool InvokeRequired { get { return true; } }
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            lock (this) { metodo = method; argumentos = args; }
            return null;
        }
        public object EndInvoke(IAsyncResult result) { return null; }
        public object Invoke(Delegate method, object[] args) { throw new NotSupportedException(); }

        /// <summary>Espera a que el temporizador suene, ejecuta su Elapsed una vez y devuelve los ms esperados.</summary>
        public long Disparar()
        {
            var espera = System.Diagnostics.Stopwatch.StartNew();
            Delegate m = null;
            object[] a = null;
            while (m == null)
            {
                Assert.True(espera.ElapsedMilliseconds < 5000, "el temporizador no ha sonado");
                Thread.Sleep(1);
                lock (this) { m = metodo; a = argumentos; metodo = null; }
            }
            m.DynamicInvoke(a);
            return espera.ElapsedMilliseconds;
        }
    }

    /// <summary>
    /// Componente que hace que cada Draw de Game1 dibuje en una textura y la lee al final de ese
    /// Draw (base.Draw dibuja los componentes), antes de presentarla.
    /// </summary>
    public class Camara : DrawableGameComponent
    {
        RenderTarget2D destino;
        Color[] pixeles = new Color[1280 * 720];

        public Camara(Game game) : base(game) { }
        public override void Update(GameTime gameTime)
        {
            if (destino == null) destino = new RenderTarget2D(GraphicsDevice, 1280, 720);
            GraphicsDevice.SetRenderTarget(destino);
        }
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.SetRenderTarget(null);
            destino.GetData(pixeles);
        }
        public Color Pixel(float x, float y)
        {
            return pixeles[(int)x + (int)y * 1280];
        }
        /// <summary>Cuántos píxeles de la zona cumplen la condición.</summary>
        public int Contar(Func<Color, bool> condicion, int x, int y, int ancho, int alto)
        {
            int cuenta = 0;
            for (int fila = y; fila < y + alto; fila++)
                for (int columna = x; columna < x + ancho; columna++)
                    if (condicion(pixeles[columna + fila * 1280])) cuenta++;
            return cuenta;
        }
        /// <summary>Píxeles de los tanques pequeños que Draw pone por cada vida, arriba a la derecha.</summary>
        public int PixelesDeLasVidas()
        {
            return Contar(c => c == Juego.Tanque, 1000, 0, 280, 60);
        }
        /// <summary>Píxeles del texto rojo que Draw escribe en la zona.</summary>
        public int Rojos(int x, int y, int ancho, int alto)
        {
            return Contar(c => c.R > 200 && c.G < 50, x, y, ancho, alto);
        }
    }

    public class Juego : IDisposable
    {
        // Colores de las texturas de relleno de src/Content
        public static readonly Color Tanque = new Color(48, 192, 48);
        public static readonly Color Fondo = Color.DarkBlue;

        public Game1 Game;
        public Camara Camara;
        public Dictionary<string, Reloj> Relojes = new Dictionary<string, Reloj>();

        public Juego()
        {
            // Los campos estáticos de cMarciano sobreviven a la partida anterior
            cMarciano.FilaAnimacion = 5;
            cMarciano.SentidoAnimacion = 'd';
            cMarciano.VelocidadMarciano = 100;
            cMarciano.DisparoAleatorio = new Vector2(100, 200);
            Game = new Game1();
            // Con paso fijo, RunOneFrame daría varios Update para ponerse al día tras una espera
            Game.IsFixedTimeStep = false;
            foreach (string nombre in new[] { "tiempoAnimacionMarcianos", "tiempoFramesAnimacion", "tiempoPlayerMisil", "tiempoMarcianoMisil", "tiempoMuerto", "tiempoPausa" })
            {
                Relojes[nombre] = new Reloj();
                Campo<System.Timers.Timer>(nombre).SynchronizingObject = Relojes[nombre];
            }
            Camara = new Camara(Game);
            Game.Components.Add(Camara);
            Teclas();
            Game.RunOneFrame();
        }

        public T Campo<T>(string nombre)
        {
            return (T)Buscar(nombre).GetValue(Game);
        }
        static FieldInfo Buscar(string nombre)
        {
            return typeof(Game1).GetField(nombre, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public cPlayer Jugador { get { return Campo<cPlayer>("player_1"); } }
        public cMarciano[] Marcianos { get { return Campo<cMarciano[]>("marcianos"); } }
        public List<cCasa> Casas { get { return Campo<List<cCasa>>("listCasas"); } }
        public List<cMisil> Misiles { get { return Campo<List<cMisil>>("playerMisil"); } }
        public List<cMisil> Rayos { get { return Campo<List<cMisil>>("marcianoMisil"); } }
        public bool Pausa { get { return Campo<bool>("pausa"); } }
        public int Vidas { get { return Campo<int>("vidas"); } }
        public int Puntuacion { get { return Campo<int>("puntuacion"); } }

        /// <summary>Un rayo que suelta un marciano cuando suena su temporizador, puesto en (x, y).</summary>
        public cMisil Rayo(float x, float y)
        {
            Relojes["tiempoMarcianoMisil"].Disparar();
            cMisil rayo = Rayos[Rayos.Count - 1];
            rayo.Posicion = new Vector2(x, y);
            return rayo;
        }

        /// <summary>Un Update y un Draw con estas teclas pulsadas, como las deja el bucle de SDL.</summary>
        public void Paso(params Keys[] teclas)
        {
            Teclas(teclas);
            Game.RunOneFrame();
        }
        static void Teclas(params Keys[] teclas)
        {
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new List<Keys>(teclas) });
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
