using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace PerPixelCollision_DORROREN.Tests
{
    public class TrabajosTests
    {
        [Fact]
        public void MoverElTanque()
        {
            using (var juego = new Juego())
            {
                float x = juego.Jugador.Posicion.X;
                juego.Paso(Keys.Left);
                Assert.Equal(x - 5, juego.Jugador.Posicion.X);
                Thread.Sleep(300);
                juego.Paso(Keys.Right);
                Assert.Equal(x, juego.Jugador.Posicion.X);
            }
        }
    }
}
