namespace MelveLin.DTO.Models.Faturamento
{
    public class FatComissaoMecanicoModel : FatComissaoMecanicoBaseModel
    {
        public string Formula { get; set; }
        public string Padrao { get; set; }
        public int CodComissao { get; set; }
        public string CategoriaOS { get; set; }
        public string CategoriaServico { get; set; }
        public int Empresa { get; set; }
        public string Mecanico { get; set; }
        public int Revenda { get; set; }
        public string TipoOs { get; set; }
    }
}
