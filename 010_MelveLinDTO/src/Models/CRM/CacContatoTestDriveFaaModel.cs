/*
 * Verificador, MotivoNaoTestDrive and Modelo are strings here. CacContatoTestDriveModel holds
 * Verificador as int and MotivoNaoTestDrive as int?, so converting a row between the two needs
 * parsing. Sequencia and DtaHora are never null here, reading 0 and DateTime.MinValue when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoTestDriveFaaModel
    {
        public string DesModelo { get; set; }
        public DateTime DtaHora { get; set; }
        public int Empresa { get; set; }
        public string ListaAtributos { get; set; }
        public string Modelo { get; set; }
        public string MotivoNaoTestDrive { get; set; }
        public string MotivoNt { get; set; }
        public string NovoUsado { get; set; }
        public string Nu2 { get; set; }
        public int Revenda { get; set; }
        public int Sequencia { get; set; }
        public string Verificador { get; set; }
    }
}
