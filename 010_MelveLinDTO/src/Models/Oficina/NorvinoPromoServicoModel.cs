/*
 * Builds the update payload for a promo service record. The constructor copies each listed field
 * from the new data into the inherited properties and keeps the stored record's Id apart as
 * OriginalId, so the old key and the new key travel together.
 * NorvinoPromoServicoEstruturaUpdateModel carries the same pair of objects the constructor takes.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class NorvinoPromoServicoUpdateModel : NorvinoPromoServicoModel
    {
        public long OriginalId { get; set; }

        /// <summary>
        /// Neither argument may be null: the first statement reads registroOriginal.Id and the rest
        /// read registroBase. OriginalId and Id may differ when the new data changes the key.
        /// </summary>
        public NorvinoPromoServicoUpdateModel(NorvinoPromoServicoModel registroBase, NorvinoPromoServicoBaseModel registroOriginal)
        {
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Contato = registroBase.Contato;
            Servico = registroBase.Servico;
            Quantidade = registroBase.Quantidade;
            NroSolicitacao = registroBase.NroSolicitacao;
            NroLancamentoSol = registroBase.NroLancamentoSol;
            NroOrcamento = registroBase.NroOrcamento;
            NroLancamentoOrc = registroBase.NroLancamentoOrc;
            NroOs = registroBase.NroOs;
            NroLancamentoOs = registroBase.NroLancamentoOs;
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
        }
    }

    public class NorvinoPromoServicoEstruturaUpdateModel
    {
        public NorvinoPromoServicoModel NovosDadosRegistro { get; set; }
        public NorvinoPromoServicoBaseModel IdentificadorRegistro { get; set; }


    }
}
