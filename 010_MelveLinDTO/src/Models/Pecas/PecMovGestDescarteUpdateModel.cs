namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Carries the new field values together with the original Id, so a row whose Id changed can still be found by
    /// its old Id.
    /// </summary>
    public class PecMovGestDescarteUpdateModel : PecMovGestDescarteModel
    {
        public long OriginalId { get; set; }

        public PecMovGestDescarteUpdateModel(PecMovGestDescarteModel registroBase, PecMovGestDescarteBaseModel registroOriginal)
        {
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
            SerieNotaFiscal = registroBase.SerieNotaFiscal;
            TipoTransacao = registroBase.TipoTransacao;
            Contador = registroBase.Contador;
            Ordem = registroBase.Ordem;
            ItemEstoque = registroBase.ItemEstoque;
        }
    }
}
