namespace MelveLin.DTO.Models.Veiculos
{
    /// <summary>
    /// Key of a VEI_DESCRICAO_PADRAO row (company and description), as the update screen sends the
    /// stored row's key.
    /// </summary>
    public class VeiDescricaoPadraoBaseModel
    {
        public int Empresa { get; set; }
        public string DescricaoPadrao { get; set; }
    }
}
