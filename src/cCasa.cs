/*
 * Holds one house sprite: its texture, its position and a live flag. The parameterless constructor
 * leaves the texture null and the position at Vector2.Zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace PerPixelCollision_DORROREN
{
    public class cCasa
    {
        Texture2D textura;
        Vector2 posicion;
        
        /// <summary>
        /// Starts true under either constructor, because this initializer runs before each
        /// constructor body.
        /// </summary>
        bool vivo = true;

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
        public bool Vivo
        {
            get { return vivo; }
            set { vivo = value; }
        }

        #endregion

        #region constructores
        public cCasa()
        {

        }
        public cCasa(Texture2D textura, Vector2 posicion)
        {
            Textura = textura;
            Posicion = posicion;

        }

        #endregion

    }
}
