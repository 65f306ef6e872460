/*
 * Filters a paged contact search. Through SQLPaginacaoFiltro, each property names the
 * table-aliased column it filters, with the aliases kept as written. Value-type properties such as
 * Empresa, Revenda, Situacao and UsuarioAbriu always hold a value, 0 when unset, while the
 * nullable ones can be absent.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class ProcurarAtendimentoPaginadoFiltroRequest
    {
        [SQLPaginacaoFiltro("OA.EMPRESA")]
        public int Empresa { get; set; }
        [SQLPaginacaoFiltro("OA.REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// Contato is an int here, while the other contact requests declare it as a long.
        /// </summary>
        [SQLPaginacaoFiltro("OA.CONTATO")]
        public int Contato { get; set; }
        [SQLPaginacaoFiltro("FC.CLIENTE")]
        public int Cliente { get; set; }
        [SQLPaginacaoFiltro("OA.PLACA")]
        public string Placa { get; set; }
        [SQLPaginacaoFiltro("FV.NOME")]
        public string Vendedor { get; set; }
        [SQLPaginacaoFiltro("OA.SITUACAO")]
        public int Situacao { get; set; }
        /// <summary>
        /// Data maps to CC.DTA_CONTATO, the same column that DtaOrcamento lists second.
        /// </summary>
        [SQLPaginacaoFiltro("CC.DTA_CONTATO")]
        public DateTime Data { get; set; }
        [SQLPaginacaoFiltro("OA.DTA_AGENDAMENTO")]
        public DateTime? DataAgendamento { get; set; }
        [SQLPaginacaoFiltro("OOS.NRO_OS")]
        public int? NroOs { get; set; } 
        [SQLPaginacaoFiltro("OO.NRO_ORCAMENTO")]
        public int? NroOrcamento { get; set; }
        [SQLPaginacaoFiltro("VM.DES_MODELO")]
        public string DesModelo { get; set; }
        [SQLPaginacaoFiltro("OOS.KILOMETRAGEM")]
        public long? Kilometragem { get; set; }
        [SQLPaginacaoFiltro("OA.SERVICO_INTERNO")]
        public char? TipoServicoOs { get; set; } = null;
        /// <summary>
        /// Origem is a non-nullable char initialized to the null character, so an unset origin is
        /// '\0' here rather than null as in ProcurarAtendimentoRequest.
        /// </summary>
        [SQLPaginacaoFiltro("OA.ORIGEM")]
        public char Origem { get; set; } = '\0';
        [SQLPaginacaoFiltro("FC.NOME")]
        public string? Nome { get; set; }
        [SQLPaginacaoFiltro("CC.USUARIO_ABRIU")]
        public int UsuarioAbriu { get; set; }
        [SQLPaginacaoFiltro("GU.NOME")]
        public string UsuarioAbriuNome { get; set; } = null;
        /// <summary>
        /// Applying the attribute twice compiles only if it allows multiple use; this property maps
        /// to both the budget date column and the contact date column.
        /// </summary>
        [SQLPaginacaoFiltro("OO.DTA_ORCAMENTO")]
        [SQLPaginacaoFiltro("CC.DTA_CONTATO")]
        public DateTime? DtaOrcamento { get; set; }
        /// <summary>
        /// As a plain bool, an unset value is false and cannot be told apart from an explicit
        /// false.
        /// </summary>
        [SQLPaginacaoFiltro("CFC.INDICADOR_PRESENCA")]
        public bool OperacaoPresencial { get; set; }  
        [SQLPaginacaoFiltro("OPS.VAL_DESCONTO")]
        public decimal? ValorDescontoPecas { get; set; }
        [SQLPaginacaoFiltro("OSS.VAL_DESCONTO")]
        public decimal? ValorDescontoServicos { get; set; }

    }
}
