/*
 * Holds one missile's texture, position, speed and live flag, with speed defaulting to 10.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PerPixelCollision_DORROREN
{
    public class cMisil
    {
        Texture2D textura;
        Vector2 posicion;
        int velocidad = 10;
        bool vivo;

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
        public int Velocidad
        {
            get { return velocidad; }
            set { velocidad = value; }
        }
        public bool Vivo
            
        {
            get { return vivo; }
            set { vivo = value; }
        }
        #endregion

        #region constructores
        public cMisil()
        {
            // Only this constructor marks the missile as live.
            Vivo = true;
        }
        /// <summary>
        /// Vivo keeps the bool default of false here, so a missile built this way is not live until
        /// Vivo is set.
        /// </summary>
        public cMisil(Texture2D textura, Vector2 posicion)
        {
            Textura = textura;
            Posicion = posicion;
        }
        #endregion
    }
}
