/*
 * Read model for one requisition. It has the RequicaoServicoTerceirosModel columns plus display
 * names, DescricaoSituacao, the nota fiscal number and series, Contato and TipoServicoOs. Its
 * properties match ResponsePesquisaModel name for name and type for type, so a field added to one
 * is missing from the other until it is added there too.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class ResponseObterModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroRequisicaoServ { get; set; }
        public int? Fornecedor { get; set; }
        /// <summary>
        /// Each Nome* field sits next to its code: NomeFornecedor with Fornecedor, and the user
        /// names with UsuarioSolicitante and UsuarioAprovador.
        /// </summary>
        public string? NomeFornecedor { get; set; }
        public int? NroOs { get; set; }
        public string? Chassi { get; set; }
        public string? Placa { get; set; }
        public int? NroLancamento { get; set; }
        public string? ServicoSolicitado { get; set; }
        public decimal? Valor { get; set; }
        public decimal? ValorCusto { get; set; }
        /// <summary>
        /// Situacao holds the char code and DescricaoSituacao its text; both are nullable.
        /// </summary>
        public char? Situacao { get; set; }
        public string? DescricaoSituacao { get; set; }
        public int? UsuarioSolicitante { get; set; }
        public string? NomeUsuarioSolicitante { get; set; }
        public DateTime? DataSolicitacao { get; set; }
        public string? ObsSolicitante { get; set; }
        public int? UsuarioAprovador { get; set; }
        public string? NomeUsuarioAprovador { get; set; }
        public DateTime? DataRespotaAprovador { get; set; }
        public string? ObsAprovador { get; set; }
        /// <summary>
        /// ContatoNf and Contato are separate long? fields, so either may be set without the other.
        /// </summary>
        public long? ContatoNf { get; set; }
        public DateTime? DataNotaServico { get; set; }
        /// <summary>
        /// NumeroNotaFiscal is a long? and SerieNotaFiscal a string?, so either may be missing on
        /// its own.
        /// </summary>
        public long? NumeroNotaFiscal { get; set; }
        public string? SerieNotaFiscal { get; set; }
        public long? Contato { get; set; }
        public DateTime? DataReabriuReqapr { get; set; }
        public int? UsuarioReabriuReqapr { get; set; }
        public string? TipoServicoOs { get; set; }
    }
}
