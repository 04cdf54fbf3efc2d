/*
 * Describes one alien: its two textures, its current and previous position, and its life and
 * firing power. Alongside these are static settings that every alien shares: spacing, texture
 * size, random-fire range, speed, animation row, points and animation direction. Each static field
 * exists once for the class, so setting one through its static property changes it for all aliens
 * at once. The class only stores these values and has no movement or drawing logic.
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
    public class cMarciano
    {
        Texture2D textura;
        Texture2D textura2;
        Vector2 posicion;
        /// <summary>
        /// Starts at Vector2.Zero and neither constructor touches it, so it reads as zero until
        /// something assigns it.
        /// </summary>
        Vector2 posicionPrev = Vector2.Zero;
        int vida;
        bool vivo = true;
        const int poderDisparoCons = 1;
        /// <summary>
        /// Neither constructor assigns this, so PoderDisparo starts at 0.
        /// </summary>
        int poderDisparo;
        static Vector2 separacion = new Vector2(40, 20);
        /// <summary>
        /// Has no initializer, so it stays Vector2.Zero until DimensionesTextura is set.
        /// </summary>
        static Vector2 dimensionesTextura;
        static Vector2 disparoAleatorio = new Vector2(100, 200);
        static int velocidadMarciano = 100;
        static int filaAnimacion = 5;
        static int puntos = 10;
        static char sentidoAnimacion = 'd';

        #region propiedades
        public Texture2D Textura 
        { 
            get { return textura; }
            set { textura = value; }
        }
        public Texture2D Textura2
        {
            get { return textura2; }
            set { textura2 = value; }
        }
        public Vector2 Posicion
        {
            get { return posicion; }
            set { posicion = value; }
        }
        public Vector2 PosicionPrev
        {
            get { return posicionPrev; }
            set { posicionPrev = value; }
        }
        public int Vida
        {
            get { return vida; }
            set { vida = value; }
        }
        public int PoderDisparo
        {
            get { return poderDisparo; }
            set { poderDisparo = value; }
        }
        public bool Vivo
        {
            get { return vivo; }
            set { vivo = value; }
        }
        /// <summary>
        /// Get-only, so the 40 by 20 spacing can only be changed inside this class.
        /// </summary>
        public static Vector2 Separacion
        {
            get { return separacion; }
        }
        public static int VelocidadMarciano
        {
            get { return velocidadMarciano; }
            set { velocidadMarciano = value; }
        }
        
        public static int FilaAnimacion
        {
            get { return filaAnimacion; }
            set { filaAnimacion = value; }
        }
        public static char SentidoAnimacion
        {
            get { return sentidoAnimacion; }
            set { sentidoAnimacion = value; }
        }
        public static Vector2 DimensionesTextura
        {
            get { return dimensionesTextura; }
            set { dimensionesTextura = value; }
        }
        public static Vector2 DisparoAleatorio
        {
            get { return disparoAleatorio; }
            set { disparoAleatorio = value; }
        }
        public static int Puntos
        {
            get { return puntos; }
            set { puntos = value; }
        }
        

        #endregion

        #region constructores
        public cMarciano()
        {

        }
        /// <summary>
        /// PoderDisparo and PosicionPrev keep their defaults here, and Vivo is already true from
        /// its initializer.
        /// </summary>
        public cMarciano(Texture2D textura, Texture2D textura2, Vector2 posicion, int vida)
        {
            Textura = textura;
            Textura2 = textura2;
            Posicion = posicion;
            Vida = vida;
        }
           
        #endregion
        
    }
}
