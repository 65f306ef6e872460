namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaTipoEntradaModel : ScaTipoEntradaBaseModel
    {
        public string TipoEntrada { get; set; }
        public string DescTipoEntrada { get; set; }
    }
}
