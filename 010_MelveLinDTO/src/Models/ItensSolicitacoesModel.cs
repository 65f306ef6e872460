namespace MelveLin.DTO.Models
{
    /// <summary>
    /// A part ('PCA') or service ('SRV') line of a check-in request, as the check-in item query
    /// reads it from MOB_CHECKIN_PECA_SOLICITADA / MOB_CHECKIN_SERVICO_SOLICITADO.
    /// </summary>
    public class ItensSolicitacoesModel
    {
        public string CodigoItem { get; set; }
        public string DescricaoItem { get; set; }
        public string TipoItem { get; set; }
        public string CodigoPacote { get; set; }
        public int NroLancamento { get; set; }
    }
}
