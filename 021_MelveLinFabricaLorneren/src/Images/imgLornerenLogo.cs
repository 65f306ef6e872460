/*
 * Declares one part of a partial class with a parameterless constructor that does nothing.
 */
namespace MelveLin.Fabrica.Lorneren.Images
{
    public partial class imgLornerenLogo
    {
        /// <summary>
        /// Takes no arguments and sets no state.
        /// </summary>
        public imgLornerenLogo()
        {
        }
    }
}
