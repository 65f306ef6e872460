using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral
{
    /// <summary>
    /// The general database functions of a branch (the "global revenda" the modules create),
    /// over the request's context.
    /// </summary>
    public partial class FuncoesGeraisBDModulo : BaseModulo
    {
        public FuncoesGeraisBDModulo() : this(null)
        {
        }

        public FuncoesGeraisBDModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }
    }
}
