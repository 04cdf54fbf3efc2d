/*
 * Each test starts a fresh Game1 through the Juego helper, edits its private state (texture data,
 * alive flags, the static marching fields of cMarciano), then drives it with Paso frames and
 * Reloj.Disparar ticks. It checks the rules through the fields Juego reads by reflection.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace PerPixelCollision_DORROREN.Tests
{
    /// <summary>Las reglas sobre las que descansan los trabajos.</summary>
    public class ReglasTests
    {
        [Fact]
        public void LosPixelesTransparentesNoChocan()
        {
            using (var juego = new Juego())
            {
                // Los marcianos chocan con los píxeles de marciano_1: su mitad izquierda, transparente
                Color[] marciano = juego.Campo<Color[]>("marcianoTextureData");
                // Taking 40 as the row width, this clears the left 20 columns of every row and
                // leaves only the right half of the alien image solid.
                for (int i = 0; i < marciano.Length; i++)
                    if (i % 40 < 20) marciano[i] = Color.Transparent;
                juego.Paso(Keys.A);
                cMisil misil = juego.Misiles[0];
                // At x 605 the missile overlaps only the cleared left half of column 7 (600 to
                // 639), so twelve frames of flight cross aliens without hitting any.
                misil.Posicion = new Vector2(605, 297);
                for (int paso = 0; paso < 12; paso++) juego.Paso();
                Assert.True(misil.Vivo);
                Assert.All(juego.Marcianos, m => Assert.True(m.Vivo));

                // Twenty pixels to the right it overlaps the solid half, and the next frame kills
                // alien 51, which is row 4, column 7.
                misil.Posicion = new Vector2(625, 297);
                juego.Paso();
                Assert.False(juego.Marcianos[51].Vivo);
            }
        }

        [Fact]
        public void UnMarcianoMuertoNiRecibeNiDispara()
        {
            using (var juego = new Juego())
            {
                // With alien 51 already dead, the missile from x 639 must fly through its spot and
                // hit alien 40 above it. A score of 10 shows the dead alien earned nothing.
                juego.Marcianos[51].Vivo = false;
                juego.Paso(Keys.A);
                for (int paso = 0; paso < 60 && juego.Misiles[0].Vivo; paso++) juego.Paso();
                Assert.False(juego.Marcianos[40].Vivo);
                Assert.Equal(10, juego.Puntuacion);

                // Only aliens 0 to 44 fire rays, so with all of them dead a ray tick must add
                // nothing, even though the bottom row is still alive.
                foreach (cMarciano marciano in juego.Marcianos.Take(45)) marciano.Vivo = false;
                juego.Relojes["tiempoMarcianoMisil"].Disparar();
                Assert.Empty(juego.Rayos);
            }
        }

        [Fact]
        public void UnRayoPasaPorDondeLaCasaYaNoTienePixeles()
        {
            using (var juego = new Juego())
            {
                Color[] casa = new Color[88 * 64];
                juego.Casas[0].Textura.GetData(casa);
                // Columns 30 to 40 inclusive are 11 columns, which gives 11 * 64 transparent
                // pixels. Column 34, where a ray at x 150 lands on house 0 at x 116, is inside the
                // band.
                for (int i = 0; i < casa.Length; i++)
                    if (i % 88 >= 30 && i % 88 <= 40) casa[i] = Color.Transparent;
                juego.Casas[0].Textura.SetData(casa);

                cMisil rayo = juego.Rayo(150, 580);
                for (int paso = 0; paso < 9; paso++) juego.Paso();
                Assert.True(rayo.Vivo);
                juego.Casas[0].Textura.GetData(casa);
                // The count is still exactly the cleared band, so the ray opened no new crater
                // while it passed.
                Assert.Equal(11 * 64, casa.Count(c => c.A == 0));
            }
        }

        [Fact]
        public void NadaSeMueveEnPausa()
        {
            using (var juego = new Juego())
            {
                juego.Paso(Keys.A);
                cMisil misil = juego.Misiles[0];
                cMisil rayo = juego.Rayo(300, 400);
                juego.Paso(Keys.P);
                Vector2[] antes = { juego.Jugador.Posicion, misil.Posicion, rayo.Posicion, juego.Marcianos[54].Posicion };

                // Re-arming the player's fire timer and pressing Left+A while paused must fire
                // nothing and move nothing. A march tick must not advance FilaAnimacion from the 5
                // that Juego sets.
                juego.Relojes["tiempoPlayerMisil"].Disparar();
                juego.Paso(Keys.Left, Keys.A);
                juego.Relojes["tiempoAnimacionMarcianos"].Disparar();
                Assert.Equal(antes, new[] { juego.Jugador.Posicion, misil.Posicion, rayo.Posicion, juego.Marcianos[54].Posicion });
                Assert.Single(juego.Misiles);
                Assert.Equal(5, cMarciano.FilaAnimacion);
            }
        }

        [Fact]
        public void LaMarchaGiraEnElBordeIzquierdoYNoAceleraPorDebajoDe20()
        {
            using (var juego = new Juego())
            {
                cMarciano.SentidoAnimacion = 'i';
                cMarciano.VelocidadMarciano = 19;
                // Five ticks move all five rows 10 pixels left. This takes alien 0 from 40 to 30,
                // the left edge, where it turns once; a speed of 19 stays unchanged.
                for (int fila = 0; fila < 5; fila++) juego.Relojes["tiempoAnimacionMarcianos"].Disparar();
                Assert.Equal(30, juego.Marcianos[0].Posicion.X);
                Assert.Equal('d', cMarciano.SentidoAnimacion);
                Assert.Equal(1, juego.Game.CambioSentidoCount);
                Assert.Equal(19, cMarciano.VelocidadMarciano);
            }
        }
    }
}
