using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PerPixelCollision_DORROREN
{
    /// <summary>
    /// Sprite-strip animation: the texture holds framecount equal-width frames side by side, and
    /// the current frame advances once per timePerFrame seconds of accumulated time.
    /// </summary>
    public class TexturaAnimada
    {
        int framecount;//Número de frames
        Texture2D myTexture;
        float timePerFrame;
        int frame;
        float totalElapsed;
        public Vector2 position;

        //Áqui recibimos el número de frames de la imagen y la velocidad del personaje
        public TexturaAnimada(Vector2 pos, int frameCount, int framesPerSec)
        {
            position = pos;
            framecount = frameCount;
            // Seconds per frame, e.g. 10 frames per second gives 0.1. A framesPerSec of zero makes
            // this infinity, so the frame never advances.
            timePerFrame = (float)1 / framesPerSec;
            frame = 0;
            totalElapsed = 0;
        }
        //Cargamos el contenido del juego a traves del ContentMenager
        public void Load(ContentManager content, string textName)
        {
            myTexture = content.Load<Texture2D>(textName);
        }
        //Ocupamos el elapsedTime para recuperar el tiempo que paso desde la ultima vez que se actualizo el juego 
        //y sumarle el tiempo actual, obtenemos en cuanto tiempo se actualiza la imagen
        public void UpdateFrame(float elapsed)
        {
   
            totalElapsed += elapsed;
            // At most one frame advances per call, so a long elapsed time carries over in
            // totalElapsed and catches up over later calls instead of skipping frames.
            if (totalElapsed > timePerFrame)
            {
                frame++;
                //Mantenemos el valor de la imagen actual, para que automaticamente regrese a la imagen 1, es decir a saltar una n veces
                // y regrese a 0
                frame = frame % framecount;
                // Subtracting instead of resetting to zero keeps the leftover time, so the frame
                // rate stays steady across uneven updates.
                totalElapsed -= timePerFrame;
            }
        }

        //Dibujamos la animacion sin argumentos bajo el tipo den frames que recibimos
        public void DrawFrame(SpriteBatch batch)
        {

            DrawFrame(batch, frame);
        }

        //Se dibujará un frame en especifico
        public void DrawFrame(SpriteBatch batch, int frame)
        {
            //Tomamoos el tamaño de cada cuadro (ancho de la imagen sobre el numero de imagenes que contiene)
            int FrameWidth = myTexture.Width / framecount;
            // Frame 2 of a 240-pixel strip with 4 frames starts at x = 60 * 2 = 120. Integer
            // division drops any remainder width on the right.
            Rectangle sourcerectangle = new Rectangle(FrameWidth * frame, 0, FrameWidth, myTexture.Height);
            batch.Draw(myTexture, position, sourcerectangle, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 1.0f);

        }
    }
}
