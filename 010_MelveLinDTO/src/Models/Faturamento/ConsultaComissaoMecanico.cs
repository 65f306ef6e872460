namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Filter of the mechanic commission rules: the ticked OS types and the optional keys (null means any).
    /// </summary>
    public class ConsultaComissaoMecanico
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool Externa { get; set; }
        public bool Interna { get; set; }
        public bool Garantia { get; set; }
        public bool Revisao { get; set; }
        public int? CategoriaOs { get; set; }
        public int? CategoriaServico { get; set; }
        public int? Mecanico { get; set; }
        public string Formula { get; set; }
        public int? CodComissao { get; set; }
    }
}
