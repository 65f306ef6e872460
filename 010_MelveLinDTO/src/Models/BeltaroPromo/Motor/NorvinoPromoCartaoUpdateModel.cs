/*
 * Builds an update row from two records. Every column, including Id, comes from registroBase, and
 * only OriginalId comes from registroOriginal.Id, so the object carries both keys.
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class NorvinoPromoCartaoUpdateModel : NorvinoPromoCartaoModel
    {
        public long OriginalId { get; set; }

        /// <summary>
        /// No parameterless constructor exists, so both arguments are needed. A null argument
        /// throws NullReferenceException at its first use.
        /// </summary>
        public NorvinoPromoCartaoUpdateModel(NorvinoPromoCartaoModel registroBase, NorvinoPromoCartaoBaseModel registroOriginal)
        {
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Contato = registroBase.Contato;
            Sequencia = registroBase.Sequencia;
            Cartao = registroBase.Cartao;
            Tipo = registroBase.Tipo;
            ValUtilizado = registroBase.ValUtilizado;
            DtaAplicacao = registroBase.DtaAplicacao;
            DtaAtualizacao = registroBase.DtaAtualizacao;
            DtaEnvio = registroBase.DtaEnvio;
            Status = registroBase.Status;
            IdLogInclusao = registroBase.IdLogInclusao;
            IdLogEnvio = registroBase.IdLogEnvio;
            Transacao = registroBase.Transacao;
        }
    }
}
