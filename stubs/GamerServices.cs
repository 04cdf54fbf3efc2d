// Sustituto de Microsoft.Xna.Framework.GamerServices (el servicio de sesión de Xbox LIVE de XNA),
// que MonoGame no trae. El juego solo lo nombra en sus using y no usa nada de él, así que basta
// con declarar el espacio de nombres vacío.
namespace Microsoft.Xna.Framework.GamerServices
{
}
