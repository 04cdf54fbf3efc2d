// Ayudas de las pruebas: arrancan Game1 como lo hace Program y retienen sus temporizadores.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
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

    public class Juego : IDisposable
    {
        public Game1 Game;
        public Dictionary<string, Reloj> Relojes = new Dictionary<string, Reloj>();

        public Juego()
        {
            // Los campos estáticos de cMarciano sobreviven a la partida anterior
            cMarciano.FilaAnimacion = 5;
            cMarciano.SentidoAnimacion = 'd';
            cMarciano.VelocidadMarciano = 100;
            cMarciano.DisparoAleatorio = new Vector2(100, 200);
            Game = new Game1();
            foreach (string nombre in new[] { "tiempoAnimacionMarcianos", "tiempoFramesAnimacion", "tiempoPlayerMisil", "tiempoMarcianoMisil", "tiempoMuerto", "tiempoPausa" })
            {
                Relojes[nombre] = new Reloj();
                Campo<System.Timers.Timer>(nombre).SynchronizingObject = Relojes[nombre];
            }
            Teclas();
            Game.RunOneFrame();
        }

        public T Campo<T>(string nombre)
        {
            return (T)Buscar(nombre).GetValue(Game);
        }
        public void Poner(string nombre, object valor)
        {
            Buscar(nombre).SetValue(Game, valor);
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

        /// <summary>Un Update y un Draw con estas teclas pulsadas, como las deja el bucle de SDL.</summary>
        public void Paso(params Keys[] teclas)
        {
            Teclas(teclas);
            // Sin el tiempo acumulado desde el paso anterior, el paso fijo da un solo Update
            Game.ResetElapsedTime();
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
