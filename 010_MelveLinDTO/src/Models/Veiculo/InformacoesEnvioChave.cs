/*
 * Record of one key submission tied to Empresa and Revenda; IdEnvio and IdRenave are non-nullable
 * ints, so unset values read as 0.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesEnvioChave
    {
        public int IdEnvio { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Evento { get; set; }
        public string Placa { get; set; }
        public string Chave { get; set; }
        public string TipoOperacao { get; set; }
        public int IdRenave { get; set; }
    }
}
