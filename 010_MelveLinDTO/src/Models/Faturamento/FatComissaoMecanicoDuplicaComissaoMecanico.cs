namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Copy of one commission rule to every combination of the selected codes (comma-separated
    /// lists from the pick lists).
    /// </summary>
    public class FatComissaoMecanicoDuplicaComissaoMecanico
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string SelRegistroTipoOS { get; set; }
        public string SelRegistroCategoriaOS { get; set; }
        public string SelRegistroCategoriaServico { get; set; }
        public string SelRegistroMecanico { get; set; }
        public string Formula { get; set; }
        public string Padrao { get; set; }
        public int CodComissao { get; set; }
    }
}
