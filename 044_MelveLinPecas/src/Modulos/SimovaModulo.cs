/*
 * Gives a concrete module whose constructor only calls the base class and adds nothing of its own.
 */
using MelveLin.Geral.Compartilhado;

namespace MelveLin.Pecas.Modulos
{
    public class SimovaModulo : SimovaBaseModulo
    {
        public SimovaModulo() : base()
        {
        }
    }
}
