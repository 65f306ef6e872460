/*
 * Defines a bank lookup row, then a filter and result pair for each of three pickers:
 * administrator, group and transaction. Each filter's properties carry SQLPaginacaoFiltro column
 * expressions.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class ObterBancoModel
    {
        /// <summary>
        /// Layout is a string here, while InicialImportacaoBase.Layout is an int.
        /// </summary>
        public int Banco { get; set; }
        public string NomeBanco { get; set; }
        public string Estabelecimento { get; set; }
        public decimal TaxaAdministradora { get; set; }
        public int Administradora { get; set; }
        public string Layout { get; set; }
    }

    public class ObterAdministradoraFilterRequestModel
    {
        /// <summary>
        /// Filter properties are nullable, so an unused filter stays null. Each attribute string
        /// names the column expression that filter belongs to.
        /// </summary>
        [SQLPaginacaoFiltro("tmp.Banco")]
        public int? Banco { get; set; }

        [SQLPaginacaoFiltro("tmp.DesBanco")]
        public string DesBanco { get; set; }
    }

    public class ObterAdministradoraPaginadoResult
    {
        public int Banco { get; set; }
        public int NroBanco { get; set; }
        public string DesBanco { get; set; }
    }

    public class ObterGruposFilterRequestModel
    {
        [SQLPaginacaoFiltro("G.GRUPO")]
        public int? Grupo { get; set; }

        [SQLPaginacaoFiltro("G.DES_GRUPO")]
        public string DesGrupo { get; set; }
    }

    public class ObterGruposPaginadoResult
    {
        public int Grupo { get; set; }
        public string DesGrupo { get; set; }
    }

    public class ObterTransacaoFilterRequestModel
    {
        [SQLPaginacaoFiltro("T.TRANSACAO")]
        public int? Transacao { get; set; }

        [SQLPaginacaoFiltro("T.DES_TRANSACAO")]
        public string DesTransacao { get; set; }
    }

    public class ObterTransacaoPaginadoResult
    {
        public int Transacao { get; set; }
        public string DesTransacao { get; set; }
    }
}
