/*
 * Lets dealership records be selected through this module by delegating to an internal
 * GerRevendaModulo. The constructors only pass a database context to the base.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Custom;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Peca;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    public class ConPecasGarantiaRennotiaModulo : BaseModulo
    {
        public ConPecasGarantiaRennotiaModulo() : this(null)
        { }

        /// <summary>
        /// This is built with its own parameterless constructor, so it never receives the context
        /// given to this module.
        /// </summary>
        private readonly GerRevendaModulo revendaModulo =new();

        public ConPecasGarantiaRennotiaModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        { }

        public SelRegistro SelRegistroGerRevenda(GerRevendaModulo pFiltro, int Indice = 10)
        {
            // Indice defaults to 10 and is passed through unchanged.
            return revendaModulo.SelRegistroGerRevenda(pFiltro, Indice);
        }
    }
}
