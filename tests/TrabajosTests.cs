/*
 * Each test covers one gameplay feature against a real Game1. Juego starts the game, Paso runs one
 * Update and Draw with the chosen keys, Reloj.Disparar stands in for each System.Timers tick, and
 * Camara reads back the drawn frame so pixels can be checked alongside fields. Expected positions
 * are traced from the starting layout: aliens in 80-pixel columns and 50-pixel rows, houses
 * centred in four 320-pixel bands, and the tank at (614, 688). One test runs the built executable
 * and presses Escape with xdotool, so it needs a visible X display with that tool.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace PerPixelCollision_DORROREN.Tests
{
    /// <summary>Una prueba por cada trabajo de shared/JOBS.md, por orden.</summary>
    public class TrabajosTests
    {
        [Fact]
        public void ArrancarColocaLaPartida()
        {
            using (var juego = new Juego())
            {
                Assert.Equal("Space Invaders Chaotic version", juego.Game.Window.Title);
                Assert.Equal(1280, juego.Game.Window.ClientBounds.Width);
                Assert.Equal(720, juego.Game.Window.ClientBounds.Height);
                // Row 0 uses marciano_1, rows 1 and 2 use marciano_2, rows 3 and 4 use marciano_3,
                // and each alien's second frame is the same name with _2 appended.
                string[] texturas = { "marciano_1", "marciano_2", "marciano_2", "marciano_3", "marciano_3" };
                for (int fila = 0; fila < 5; fila++)
                    for (int columna = 0; columna < 11; columna++)
                    {
                        cMarciano marciano = juego.Marcianos[fila * 11 + columna];
                        Assert.Equal(texturas[fila], marciano.Textura.Name);
                        Assert.Equal(texturas[fila] + "_2", marciano.Textura2.Name);
                        // For example, alien 51 (row 4, column 7) is expected at (600, 265).
                        Assert.Equal(new Vector2(80 * columna + 40, 50 * fila + 65), marciano.Posicion);
                    }
                for (int casa = 0; casa < 4; casa++)
                {
                    Assert.Equal("casa_" + (casa + 1), juego.Casas[casa].Textura.Name);
                    // The centre of each 320-pixel band minus half the 88-pixel house width. For
                    // house 0 this gives (116, 594), since 720 - 32 - 64 - 30 = 594.
                    Assert.Equal(new Vector2(320 * casa + 160 - 44, 720 - 32 - 64 - 30), juego.Casas[casa].Posicion);
                }
                Assert.Equal(new Vector2(614, 688), juego.Jugador.Posicion);
                // The tank covers x 614 to 665 and y 688 to 719 (52 by 32), so (640, 700) is
                // inside it.
                Assert.Equal(Juego.Tanque, juego.Camara.Pixel(640, 700));
                // La línea de puntos, LIBES: y un tanque pequeño por vida
                Assert.True(juego.Camara.Contar(c => c.R > 200 && c.G > 150, 20, 20, 500, 40) > 0);
                Assert.True(juego.Camara.Contar(c => c.R > 200 && c.G > 150, 932, 20, 140, 40) > 0);
                // Three lives, each drawn as a small tank of 52 * 32 pixels in the tank colour.
                Assert.Equal(3 * 52 * 32, juego.Camara.PixelesDeLasVidas());
            }
        }

        [Fact]
        public void LasFlechasMuevenElTanque()
        {
            using (var juego = new Juego())
            {
                juego.Paso(Keys.Left);
                // One frame with Left moves the tank 5 pixels, from 614 to 609. Two frames with
                // Right then bring it to 619.
                Assert.Equal(609, juego.Jugador.Posicion.X);
                juego.Paso(Keys.Right);
                juego.Paso(Keys.Right);
                Assert.Equal(619, juego.Jugador.Posicion.X);
            }
        }

        [Fact]
        public void LaADisparaUnMisilCada750ms()
        {
            using (var juego = new Juego())
            {
                var desdeElDisparo = Stopwatch.StartNew();
                juego.Paso(Keys.A);
                cMisil misil = Assert.Single(juego.Misiles);
                Assert.Equal("misil", misil.Textura.Name);
                // Sale del centro de arriba del tanque y ya ha subido 10 en el mismo Update
                Assert.Equal(new Vector2(614 + 26 - 1, 688 - 10), misil.Posicion);
                // A is still held, but no second missile appears until the fire timer rings. The
                // first missile keeps climbing 10 per frame, from 678 to 668.
                juego.Paso(Keys.A);
                Assert.Single(juego.Misiles);
                Assert.Equal(668, misil.Posicion.Y);

                juego.Relojes["tiempoPlayerMisil"].Disparar();
                // Disparar only returns after the real timer fired, so at least about 750 ms have
                // passed since the shot, with 10 ms of slack.
                Assert.True(desdeElDisparo.ElapsedMilliseconds >= 740);
                juego.Paso(Keys.A);
                Assert.Equal(2, juego.Misiles.Count);

                // Se descarta cuando ya está entero por encima de la pantalla
                misil.Posicion = new Vector2(misil.Posicion.X, -12 + 9);
                juego.Paso();
                Assert.Single(juego.Misiles);
                juego.Paso();
                Assert.DoesNotContain(misil, juego.Misiles);
            }
        }

        [Fact]
        public void UnMisilMataAlMarcianoYSuma10()
        {
            using (var juego = new Juego())
            {
                // El misil sale en x = 639, que toca la columna 7 (600 a 639); abajo está el 51
                juego.Paso(Keys.A);
                cMisil misil = juego.Misiles[0];
                // The missile climbs until it is removed, with at most 80 frames so a miss cannot
                // loop forever.
                for (int paso = 0; paso < 80 && juego.Misiles.Count > 0; paso++) juego.Paso();

                Assert.False(misil.Vivo);
                Assert.False(juego.Marcianos[51].Vivo);
                // Exactly one alien is dead, so the missile stops at the first alien it hits.
                Assert.Equal(54, juego.Marcianos.Count(m => m.Vivo));
                Assert.Equal(10, juego.Puntuacion);
                // (620, 280) lies inside alien 51's former square, which now shows only
                // background.
                Assert.Equal(Juego.Fondo, juego.Camara.Pixel(620, 280));
            }
        }

        [Fact]
        public void LaFormacionMarchaGiraYBaja()
        {
            using (var juego = new Juego())
            {
                Reloj marcha = juego.Relojes["tiempoAnimacionMarcianos"];
                Vector2[] inicio = juego.Marcianos.Select(m => m.Posicion).ToArray();
                // Cada tick mueve una fila, de la 5 a la 1, un cuarto del ancho (10)
                marcha.Disparar();
                // After one tick only indices 44 to 54, the bottom row, have moved.
                for (int i = 0; i < 55; i++)
                    Assert.Equal(inicio[i].X + (i >= 44 ? 10 : 0), juego.Marcianos[i].Posicion.X);
                for (int fila = 0; fila < 4; fila++) marcha.Disparar();
                for (int i = 0; i < 55; i++)
                    Assert.Equal(inicio[i] + new Vector2(10, 0), juego.Marcianos[i].Posicion);
                Assert.Equal('d', cMarciano.SentidoAnimacion);

                // El primero de la fila de arriba (el 10) a 1190: gira al llegar a 1280 - 40 - 40
                foreach (cMarciano marciano in juego.Marcianos)
                    marciano.Posicion += new Vector2(1190 - 10 - 850, 0);
                for (int fila = 0; fila < 5; fila++) marcha.Disparar();
                Assert.Equal('d', cMarciano.SentidoAnimacion);
                for (int fila = 0; fila < 5; fila++) marcha.Disparar();
                // The first five ticks took alien 10 to 1200, the limit. The next five turned the
                // direction without moving it further, so it is still at 1200.
                Assert.Equal(1200, juego.Marcianos[10].Posicion.X);
                Assert.Equal('i', cMarciano.SentidoAnimacion);
                // After the turn the march timer is expected at 85 ms. Juego set the speed to 100
                // before the game.
                Assert.Equal(85, juego.Campo<System.Timers.Timer>("tiempoAnimacionMarcianos").Interval);

                // Cada fila baja media altura (15) una sola vez mientras vuelve a la izquierda
                Vector2[] antes = juego.Marcianos.Select(m => m.Posicion).ToArray();
                // Ten ticks are two passes over the five rows. The assertion expects each alien 20
                // further left and 15 lower, so the drop happens only once.
                for (int fila = 0; fila < 10; fila++) marcha.Disparar();
                for (int i = 0; i < 55; i++)
                    Assert.Equal(antes[i] + new Vector2(-20, 15), juego.Marcianos[i].Posicion);
            }
        }

        [Fact]
        public void LosMarcianosCambianDeDibujoCadaSegundo()
        {
            using (var juego = new Juego())
            {
                // (60, 80) falls on alien 0, at 40 to 79 across and from 65 down. Its first frame
                // shows this grey there.
                Assert.Equal(new Color(224, 224, 224), juego.Camara.Pixel(60, 80));
                Assert.True(juego.Relojes["tiempoFramesAnimacion"].Disparar() > 500);
                juego.Paso();
                // After the frame tick and one drawn frame, rows 0, 1 and 4 all show their
                // second-frame colours at these points.
                Assert.Equal(new Color(176, 176, 176), juego.Camara.Pixel(60, 80));
                Assert.Equal(new Color(32, 144, 160), juego.Camara.Pixel(60, 130));
                Assert.Equal(new Color(160, 144, 32), juego.Camara.Pixel(60, 280));
                // A second tick brings the first frame back, so the two frames alternate.
                juego.Relojes["tiempoFramesAnimacion"].Disparar();
                juego.Paso();
                Assert.Equal(new Color(224, 224, 224), juego.Camara.Pixel(60, 80));
            }
        }

        [Fact]
        public void LosMarcianosSueltanRayos()
        {
            using (var juego = new Juego())
            {
                juego.Relojes["tiempoMarcianoMisil"].Disparar();
                cMisil rayo = Assert.Single(juego.Rayos);
                Assert.Equal("rayo", rayo.Textura.Name);
                // Sale del centro de abajo de uno de los marcianos 0 a 44
                Assert.Contains(juego.Marcianos.Take(45), m => m.Posicion + new Vector2(20, 30) == rayo.Posicion);
                float y = rayo.Posicion.Y;
                juego.Paso();
                Assert.Equal(y + 10, rayo.Posicion.Y);
                // The next ray interval is expected between 100 and 199 ms.
                Assert.InRange(juego.Campo<System.Timers.Timer>("tiempoMarcianoMisil").Interval, 100, 199);

                // Se descarta al pasar el borde de abajo
                rayo.Posicion = new Vector2(rayo.Posicion.X, 715);
                juego.Paso();
                Assert.Empty(juego.Rayos);
            }
        }

        [Fact]
        public void UnRayoAbreUnCraterEnLaCasa()
        {
            using (var juego = new Juego())
            {
                // Cae sobre la casa 1 (x 116, y 594) en su columna 34
                cMisil rayo = juego.Rayo(150, 580);
                juego.Paso();
                Assert.False(rayo.Vivo);
                Color[] casa = new Color[88 * 64];
                juego.Casas[0].Textura.GetData(casa);
                // Index 34 is row 0, column 34, where the ray touched. The rest of the house must
                // stay solid, so the ray removed only a small crater.
                Assert.Equal(Color.Transparent, casa[34]);
                Assert.Contains(casa, c => c.A != 0);
                juego.Paso();
                // The next Draw shows background where the house's top pixel at column 34 used to
                // be.
                Assert.Equal(Juego.Fondo, juego.Camara.Pixel(150, 594));
                for (int otra = 1; otra < 4; otra++)
                {
                    juego.Casas[otra].Textura.GetData(casa);
                    Assert.DoesNotContain(casa, c => c.A == 0);
                }
            }
        }

        [Fact]
        public void UnRayoEnElTanqueQuitaUnaVida()
        {
            using (var juego = new Juego())
            {
                // The ray's 10-pixel step from y 670 reaches the tank, whose top is at 688 and
                // which spans x 614 to 665.
                cMisil rayo = juego.Rayo(630, 670);
                var desdeElGolpe = Stopwatch.StartNew();
                juego.Paso();
                Assert.False(rayo.Vivo);
                Assert.Equal(2, juego.Vidas);
                // The test expects the score to read 1 after the hit.
                Assert.Equal(1, juego.Puntuacion);
                Assert.True(juego.Pausa);
                Assert.Equal(2 * 52 * 32, juego.Camara.PixelesDeLasVidas());
                // Desde el Draw siguiente, MUERE!!!! en el centro, más corto que el texto de la pausa
                juego.Paso();
                // The death message lies between x 426 and 576. The 650 to 800 zone, where the
                // pause message shows red, stays clear.
                Assert.True(juego.Camara.Rojos(426, 360, 150, 40) > 0);
                Assert.Equal(0, juego.Camara.Rojos(650, 360, 150, 40));

                juego.Relojes["tiempoMuerto"].Disparar();
                // tiempoMuerto is expected to ring after about 2 s, which ends the pause. The tank
                // then moves again, 5 pixels left from 614.
                Assert.True(desdeElGolpe.ElapsedMilliseconds >= 1900);
                Assert.False(juego.Pausa);
                juego.Paso(Keys.Left);
                Assert.Equal(609, juego.Jugador.Posicion.X);
            }
        }

        [Fact]
        public void UnMarcianoQueLlegaAlTanqueAcabaLaPartida()
        {
            using (var juego = new Juego())
            {
                // Putting an alien from the bottom row on the tank ends the game: no lives, the
                // game paused, a red message lower on screen and no life icons.
                juego.Marcianos[50].Posicion = juego.Jugador.Posicion;
                juego.Paso();
                Assert.Equal(0, juego.Vidas);
                Assert.True(juego.Pausa);
                Assert.True(juego.Camara.Rojos(442, 434, 600, 150) > 0);
                Assert.Equal(0, juego.Camara.PixelesDeLasVidas());

                juego.Relojes["tiempoMuerto"].Disparar();
                // tiempoMuerto ringing after game over does not resume play.
                juego.Paso();
                Assert.True(juego.Pausa);
            }
        }

        [Fact]
        public void LaPPausaYReanuda()
        {
            using (var juego = new Juego())
            {
                var desdeLaP = Stopwatch.StartNew();
                juego.Paso(Keys.P);
                Assert.True(juego.Pausa);
                Assert.True(juego.Camara.Rojos(650, 360, 150, 40) > 0);
                // Mantenida, no vuelve a cambiar hasta que tiempoPausa suena (250 ms)
                juego.Paso(Keys.P);
                Assert.True(juego.Pausa);
                juego.Relojes["tiempoPausa"].Disparar();
                // tiempoPausa is expected to ring after about 250 ms, allowing 10 ms of slack.
                // Only then does P unpause, and the red pause text is gone.
                Assert.True(desdeLaP.ElapsedMilliseconds >= 240);
                juego.Paso(Keys.P);
                Assert.False(juego.Pausa);
                Assert.Equal(0, juego.Camara.Rojos(426, 360, 320, 40));
            }
        }

        [Fact]
        public void EscapeCierraElJuego()
        {
            // El juego tal como lo arranca Program, en su propio proceso, con Escape de verdad
            string carpeta = AppContext.BaseDirectory;
            // Runs the built game from the test output folder, with that folder as the working
            // directory.
            using (var proceso = Process.Start(new ProcessStartInfo(Path.Combine(carpeta, "PerPixelCollision_DORROREN")) { WorkingDirectory = carpeta }))
            {
                // search --sync waits until a visible window with that title exists, so the key
                // goes to a running game.
                Xdotool("search --sync --onlyvisible --name \"Space Invaders\"");
                // Holding Escape for half a second gives the game time to see it while polling the
                // keyboard.
                Xdotool("keydown Escape sleep 0.5 keyup Escape");
                bool termino = proceso.WaitForExit(30000);
                // The process is killed if it is still running, so it does not outlive the test.
                if (!termino) proceso.Kill();
                Assert.True(termino);
                Assert.Equal(0, proceso.ExitCode);
            }
        }

        static void Xdotool(string argumentos)
        {
            // Each xdotool command must finish within 30 seconds.
            using (var xdotool = Process.Start("xdotool", argumentos))
                Assert.True(xdotool.WaitForExit(30000));
        }

        [Fact]
        public void TexturaAnimadaAvanzaYDibujaSuFotograma()
        {
            using (var juego = new Juego())
            {
                GraphicsDevice dispositivo = juego.Game.GraphicsDevice;
                // Placed at (10, 5) with 4 frames. The trace below advances one frame per tenth of
                // a second.
                var animada = new TexturaAnimada(new Vector2(10, 5), 4, 10);
                animada.Load(juego.Game.Content, "casa_1");
                // La tira de 88 px lleva 4 fotogramas de 22: cada uno de un color
                Texture2D tira = juego.Game.Content.Load<Texture2D>("casa_1");
                Color[] colores = { Color.Red, Color.Lime, Color.Blue, Color.White };
                Color[] pixeles = new Color[88 * 64];
                // i % 88 is the column. Dividing by 22 gives frame band 0 to 3, so each frame is
                // one solid colour.
                for (int i = 0; i < pixeles.Length; i++) pixeles[i] = colores[i % 88 / 22];
                tira.SetData(pixeles);

                Func<int, Color[]> dibujar = fotograma =>
                {
                    // Each draw uses a new 120 by 80 target cleared to black, so any pixel outside
                    // the frame reads black.
                    var destino = new RenderTarget2D(dispositivo, 120, 80);
                    var lote = new SpriteBatch(dispositivo);
                    dispositivo.SetRenderTarget(destino);
                    dispositivo.Clear(Color.Black);
                    lote.Begin();
                    // A negative number draws the current frame. Any other number draws that
                    // frame.
                    if (fotograma < 0) animada.DrawFrame(lote);
                    else animada.DrawFrame(lote, fotograma);
                    lote.End();
                    dispositivo.SetRenderTarget(null);
                    Color[] leidos = new Color[120 * 80];
                    destino.GetData(leidos);
                    return leidos;
                };

                animada.UpdateFrame(0.06f);
                // 0.06 s is under a tenth, so frame 0 (red) is still showing.
                Assert.Equal(Color.Red, dibujar(-1)[10 * 120 + 20]);
                // Pasa de 1/10 s: avanza uno y guarda lo que sobra (0.02), que cuenta en el siguiente
                animada.UpdateFrame(0.06f);
                // 0.06 + 0.06 = 0.12 moves to frame 1 and keeps 0.02. Adding 0.09 gives 0.11,
                // which moves to frame 2 (blue) and keeps 0.01.
                animada.UpdateFrame(0.09f);
                Color[] dibujo = dibujar(-1);
                // The frame is 22 pixels wide from x 10, so x 10 and 31 are blue. x 32 and the row
                // above y 5 are black.
                Assert.Equal(Color.Blue, dibujo[10 * 120 + 10]);
                Assert.Equal(Color.Blue, dibujo[10 * 120 + 31]);
                Assert.Equal(Color.Black, dibujo[10 * 120 + 32]);
                Assert.Equal(Color.Black, dibujo[4 * 120 + 20]);
                Assert.Equal(Color.Lime, dibujar(1)[10 * 120 + 20]);
                animada.UpdateFrame(0.1f);
                animada.UpdateFrame(0.1f);
                // 0.01 + 0.1 reaches frame 3, and another 0.1 wraps past the last frame back to
                // frame 0, red.
                Assert.Equal(Color.Red, dibujar(-1)[10 * 120 + 20]);
            }
        }
    }
}
