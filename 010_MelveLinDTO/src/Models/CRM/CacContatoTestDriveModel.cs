/*
 * Keyed by Empresa, Revenda and Contato. Sequencia, DtaHora and MotivoNaoTestDrive are nullable,
 * while Verificador and IdDdt read 0 when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoTestDriveModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int? Sequencia { get; set; }
        public DateTime? DtaHora { get; set; }
        public string Modelo { get; set; }
        public string NovoUsado { get; set; }
        public int? MotivoNaoTestDrive { get; set; }
        public int Verificador { get; set; }
        public string ListaAtributos { get; set; }
        public string DescricaoContato { get; set; }
        public int IdDdt { get; set; }
    }
}
