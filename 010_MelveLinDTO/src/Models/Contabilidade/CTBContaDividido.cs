namespace MelveLin.DTO.Models.Contabilidade
{
    /// <summary>
    /// Compact account row: code, description, nature, level and whether entries are divided.
    /// </summary>
    public class CTBContaDividido
    {
        public string? Conta { get; set; }
        public string? DesConta { get; set; }
        public string? Natureza { get; set; }
        public string? Nivel { get; set; }
        public string? LancamentoDividido { get; set; }
    }
}
