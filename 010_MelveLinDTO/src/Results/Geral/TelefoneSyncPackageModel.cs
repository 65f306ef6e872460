/*
 * Phone for a sync package: area code, number and type, as strings.
 */
namespace MelveLin.DTO.Results.Geral
{
    public class TelefoneSyncPackageModel
    {
        public string Ddd { get; set; }
        public string Telefone { get; set; }
        public string TipoTelefone { get; set; }
    }
}
