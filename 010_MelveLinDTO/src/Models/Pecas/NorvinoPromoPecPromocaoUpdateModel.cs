namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Carries the new field values together with the original Id, so a row whose Id changed can
    /// still be found by its old Id.
    /// </summary>
    public class NorvinoPromoPecPromocaoUpdateModel : NorvinoPromoPecPromocaoModel
    {
        public long OriginalId { get; set; }

        public NorvinoPromoPecPromocaoUpdateModel(NorvinoPromoPecPromocaoModel registroBase, NorvinoPromoPecPromocaoBaseModel registroOriginal)
        {
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;
            IdNorvinoPromoPeca = registroBase.IdNorvinoPromoPeca;
            MapVersion = registroBase.MapVersion;
            Promocao = registroBase.Promocao;
            Beneficio = registroBase.Beneficio;
            TipoBeneficio = registroBase.TipoBeneficio;
            Mensagem = registroBase.Mensagem;
            PerDesconto = registroBase.PerDesconto;
            ValDesconto = registroBase.ValDesconto;
            OpcaoSelecionada = registroBase.OpcaoSelecionada;
        }
    }
}
