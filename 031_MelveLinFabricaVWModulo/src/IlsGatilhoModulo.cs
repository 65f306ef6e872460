/*
 * BaseModulo subclass whose ILSVWAtualizado returns true in every case. The parameterless
 * constructor passes a null context to the base.
 */
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class IlsGatilhoModulo : BaseModulo
    {
        public IlsGatilhoModulo() : this(
            null)
        {
        }

        public IlsGatilhoModulo(IMelveLinDbContext dbContext) : base(
            dbContext)
        {
        }
        
        public bool ILSVWAtualizado()
        {
            return true;
        }
    }
}
