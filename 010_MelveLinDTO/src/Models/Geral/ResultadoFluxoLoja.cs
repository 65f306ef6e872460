/*
 * Filter for a store flow query. It holds keys, a TipoFiltro selector, the logged-in user, an
 * optional IdGerente, optional month, year, week or date range, and three scope switches that
 * default to false. BuscaMergulhoContatosFluxoLojaRequest nests it as ProcurarInfo.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class ResultadoFluxoLoja
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int TipoFiltro { get; set; }
        public int UsuarioLogado { get; set; }
        public int? IdGerente { get; set; }
        public int? Mes { get; set; }
        public int? Ano { get; set; }
        public int? Semana { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        public bool NovoVarejo { get; set; }
        public bool Usados { get; set; }
        public bool VendasCorp { get; set; }
    }
}
