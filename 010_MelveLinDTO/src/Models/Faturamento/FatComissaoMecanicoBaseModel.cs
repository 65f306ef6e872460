namespace MelveLin.DTO.Models.Faturamento
{
    public class FatComissaoMecanicoBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoOs { get; set; }
        public string CategoriaOs { get; set; }
        public string CategoriaServico { get; set; }
        public string Mecanico { get; set; }
    }
}
