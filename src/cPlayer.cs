/*
 * Holds the player's texture, position, life, bomb count, movement speed and firing power as plain
 * properties with no logic of their own. Speed starts at 5 under both constructors. The
 * parameterless constructor leaves the texture null and Vida and Bombas at 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PerPixelCollision_DORROREN
{
    public class cPlayer
    {
        Texture2D textura;
        Vector2 posicion;
        int vida;
        int bombas;
        int velocidadPlayer = 5;
        const int poderDisparoCons = 1;
        /// <summary>
        /// Neither constructor sets this, so PoderDisparo reads 0 until it is assigned.
        /// </summary>
        int poderDisparo;

        #region propiedades
        public Texture2D Textura
        {
            get { return textura; }
            set { textura = value; }
        }
        public Vector2 Posicion
        {
            get { return posicion; }
            set { posicion = value; }
        }
        public int Vida
        {
            get { return vida; }
            set { vida = value; }
        }
        public int Bombas
        {
            get { return bombas; }
            set { bombas = value; }
        }

        public int VelocidadPlayer
        {
            get { return velocidadPlayer; }
            set { velocidadPlayer = value; }
        }

        public int PoderDisparo
        {
            get { return poderDisparo; }
            set { poderDisparo = value; }
        }
        #endregion
        #region constructores
        public cPlayer()
        {

        }
        /// <summary>
        /// Stores life and bombs as given with no range checks, so zero or negative values are
        /// kept.
        /// </summary>
        public cPlayer(Texture2D textura, Vector2 posicion, int vida, int bombas)
        {
            Textura = textura;
            Posicion = posicion;
            Vida = vida;
            Bombas = bombas;
        }
        #endregion
    }
}
