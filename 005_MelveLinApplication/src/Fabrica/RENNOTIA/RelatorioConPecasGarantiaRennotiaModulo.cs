/*
 * Exposes a revenda record lookup for the parts-warranty report module by forwarding it to a
 * GerRevendaModulo instance created along with each module. The class is partial and builds on
 * BaseModulo.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    public partial class RelatorioConPecasGarantiaRennotiaModulo : BaseModulo
    {
        private readonly GerRevendaModulo revendaModulo = new GerRevendaModulo();

        /// <summary>
        /// Passes null as the database context to the BaseModulo constructor.
        /// </summary>
        public RelatorioConPecasGarantiaRennotiaModulo() : this(null)
        {
        }

        public RelatorioConPecasGarantiaRennotiaModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }

        public SelRegistro SelRegistroGerRevenda(GerRevendaModulo pFiltro, int Indice = 10)
        {
            // Forwards straight to the revendaModulo field. Indice is 10 when the caller omits it.
            return revendaModulo.SelRegistroGerRevenda(pFiltro, Indice);
        }
    }
}
