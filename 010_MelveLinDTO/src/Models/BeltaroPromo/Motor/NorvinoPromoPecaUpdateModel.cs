/*
 * The object is built only through its constructor, which copies each field of registroBase one by
 * one and takes just Id from registroOriginal. For example, an edit that changes Id from 10 to 12
 * yields OriginalId 10 and Id 12. When Id is unchanged, both hold the same value.
 */
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    /// <summary>
    /// Carries the new field values together with the original Id, so a row whose Id changed can
    /// still be found by its old Id.
    /// </summary>
    public class NorvinoPromoPecaUpdateModel : NorvinoPromoPecaModel
    {
        public long OriginalId { get; set; }

        /// <summary>
        /// A null argument throws NullReferenceException on its first read. A property added to
        /// NorvinoPromoPecaModel stays at its default here unless it is also added to this list of
        /// assignments.
        /// </summary>
        public NorvinoPromoPecaUpdateModel(NorvinoPromoPecaModel registroBase, NorvinoPromoPecaBaseModel registroOriginal)
        {
            // This is read first, but the order has no effect because OriginalId and Id are
            // distinct properties.
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            ItemEstoque = registroBase.ItemEstoque;
            Quantidade = registroBase.Quantidade;
            Contato = registroBase.Contato;
            Origem = registroBase.Origem;
            OrdemSel = registroBase.OrdemSel;
            NroSolicitacao = registroBase.NroSolicitacao;
            NroLancamentoSol = registroBase.NroLancamentoSol;
            NroOrcamento = registroBase.NroOrcamento;
            NroLancamentoOrc = registroBase.NroLancamentoOrc;
            NroOs = registroBase.NroOs;
            NroLancamentoOs = registroBase.NroLancamentoOs;
            Ordem = registroBase.Ordem;
            PerDesconto = registroBase.PerDesconto;
            ValDesconto = registroBase.ValDesconto;
            DtaAplicacao = registroBase.DtaAplicacao;
            DtaAtualizacao = registroBase.DtaAtualizacao;
            DtaEnvio = registroBase.DtaEnvio;
            Sequencia = registroBase.Sequencia;
            Status = registroBase.Status;
            IdLogInclusao = registroBase.IdLogInclusao;
            IdLogEnvio = registroBase.IdLogEnvio;
            Transacao = registroBase.Transacao;
            MapVersion = registroBase.MapVersion;
        }
    }
}
