/*
 * Flat record of a requisition. Empresa, Revenda and NroRequisicaoServ are non-nullable keys, and
 * every other column is nullable. Compared with ResponseObterModel, it lacks the name,
 * description, nota fiscal, Contato and TipoServicoOs fields.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RequicaoServicoTerceirosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroRequisicaoServ { get; set; }
        public int? Fornecedor { get; set; }
        public int? NroOs { get; set; }
        public string? Chassi { get; set; }
        public string? Placa { get; set; }
        public int? NroLancamento { get; set; }
        public string? ServicoSolicitado { get; set; }
        public decimal? Valor { get; set; }
        public decimal? ValorCusto { get; set; }
        /// <summary>
        /// Situacao is a nullable char, so an unset value stays null, not '\0'.
        /// </summary>
        public char? Situacao { get; set; }
        public int? UsuarioSolicitante { get; set; }
        public DateTime? DataSolicitacao { get; set; }
        public string? ObsSolicitante { get; set; }
        public int? UsuarioAprovador { get; set; }
        /// <summary>
        /// DataRespotaAprovador is spelled as it stands. The response models use the same spelling,
        /// so the names match across them.
        /// </summary>
        public DateTime? DataRespotaAprovador { get; set; }
        public string? ObsAprovador { get; set; }
        /// <summary>
        /// ContatoNf is a long?, the same type as ContatoRefOs in the NfRemessaCampo models.
        /// </summary>
        public long? ContatoNf { get; set; }
        public DateTime? DataNotaServico { get; set; }
        public DateTime? DataReabriuReqapr { get; set; }
        public int? UsuarioReabriuReqapr { get; set; }
    }
}
