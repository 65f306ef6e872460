/*
 * Builds an update record by copying the new values from a PecReciboGestDescarteModel and storing
 * the identifying record's Id in OriginalId, so the old Id and the new Id travel together.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecReciboGestDescarteUpdateModel : PecReciboGestDescarteModel
    {
        public long OriginalId { get; set; }
        /// <summary>
        /// Usuario, NroRecibo, DtaInicial and DtaFinal are not copied and keep their defaults (0 or
        /// null). A null argument throws NullReferenceException.
        /// </summary>
        public PecReciboGestDescarteUpdateModel(PecReciboGestDescarteModel registroBase, PecReciboGestDescarteBaseModel registroOriginal)
        {
            OriginalId = registroOriginal.Id;

            Id = registroBase.Id; ;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
            SerieNotaFiscal = registroBase.SerieNotaFiscal;
            TipoTransacao = registroBase.TipoTransacao;
            Contador = registroBase.Contador;
            Ordem = registroBase.Ordem;
            Cliente = registroBase.Cliente;
            Fornecedor = registroBase.Fornecedor;
            QuantidadeRecibo = registroBase.QuantidadeRecibo;
            DtaRecibo = registroBase.DtaRecibo;
        }
    }
}
