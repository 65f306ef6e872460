/*
 * Bundles everything one processing call carries: the logged-in Empresa, Revenda and Usuario, the
 * import Filtros, a list of ProcessarConfiguracao plus a separate ConfiguraPendente, and the
 * ObterGridModel grid.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class ProcessarRequest
    {
        public int EmpresaLogada { get; set; }
        public int RevendaLogada { get; set; }
        public int Usuario { get; set; }
        public InicialImportacaoBase Filtros { get; set; }
        public List<ProcessarConfiguracao> Configuracoes { get; set; }
        public ProcessarConfiguracao ConfiguraPendente { get; set; }
        public ObterGridModel ObterGridModel { get; set; }
    }
}
