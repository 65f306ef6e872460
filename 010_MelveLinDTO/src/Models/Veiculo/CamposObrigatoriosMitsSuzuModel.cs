/*
 * Holds seller and manager CPF numbers and emails, the manager name and a DN string; every field
 * is optional.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class CamposObrigatoriosMitsSuzuModel
    {
        public long? CpfVendedor { get; set; }
        public string EmailVendedor { get; set; }
        public string NomeGerente { get; set; }
        public long? CpfGerente { get; set; }
        public string EmailGerente { get; set; }
        public string NumeroDn { get; set; }
    }
}
