/*
 * Builds a request update through its only constructor, so each instance is filled from both
 * records at once. The key has four fields: Empresa, Lancamento, NroOs and Revenda. NroSolicitacao
 * has no Original* copy, so it travels only as a new value.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class HadSgSolicitacaoUpdateModel : HadSgSolicitacaoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalLancamento { get; set; }
        public int OriginalNroOs { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Copies a fixed, hand-written list: the four key fields from registroOriginal, then the
        /// key and all 28 values from registroBase. A null argument throws NullReferenceException
        /// on first use. For example, an original Lancamento of 5 and a base Lancamento of 6 give
        /// OriginalLancamento 5 and Lancamento 6, so the key moves. Passing the same record twice
        /// is allowed, because HadSgSolicitacaoModel derives from the base model, and then the key
        /// stays the same. Any property later added to HadSgSolicitacaoModel must be added here, or
        /// the update carries its default.
        /// </summary>
        public HadSgSolicitacaoUpdateModel(HadSgSolicitacaoModel registroBase, HadSgSolicitacaoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalLancamento = registroOriginal.Lancamento;
            OriginalNroOs = registroOriginal.NroOs;
            OriginalRevenda = registroOriginal.Revenda;
            Empresa = registroBase.Empresa;
            Lancamento = registroBase.Lancamento;
            NroOs = registroBase.NroOs;
            Revenda = registroBase.Revenda;
            ClaimAdjusterId = registroBase.ClaimAdjusterId;
            CodAutorizacao = registroBase.CodAutorizacao;
            Contato = registroBase.Contato;
            Defeito = registroBase.Defeito;
            DesItemEstoque = registroBase.DesItemEstoque;
            DesProblema = registroBase.DesProblema;
            DesResumida = registroBase.DesResumida;
            DtaProblema = registroBase.DtaProblema;
            DtaRetorno = registroBase.DtaRetorno;
            DtaSolicitacao = registroBase.DtaSolicitacao;
            DtaTransmissao = registroBase.DtaTransmissao;
            EstornoRejeicao = registroBase.EstornoRejeicao;
            InformacaoDealerHd = registroBase.InformacaoDealerHd;
            ItemEstoque = registroBase.ItemEstoque;
            Mais2Anos = registroBase.Mais2Anos;
            Notas = registroBase.Notas;
            NroSolicitacao = registroBase.NroSolicitacao;
            Processada = registroBase.Processada;
            QuantidadeDefeituosa = registroBase.QuantidadeDefeituosa;
            ReasonDescription = registroBase.ReasonDescription;
            ReclamacaoCliente = registroBase.ReclamacaoCliente;
            ReclamacaoDetalhada = registroBase.ReclamacaoDetalhada;
            RetornoValidacao = registroBase.RetornoValidacao;
            Servico = registroBase.Servico;
            Status = registroBase.Status;
            TipoGarantia = registroBase.TipoGarantia;
            TotalHoras = registroBase.TotalHoras;
            ValDefeituosas = registroBase.ValDefeituosas;
        }
    }
}
