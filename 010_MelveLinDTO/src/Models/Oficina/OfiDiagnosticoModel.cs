/*
 * A diagnosis text numbered within a contact's request. Contato is a string here rather than a
 * number.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDiagnosticoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroDiagnostico { get; set; }
        public string DescricaoDiagnostico { get; set; }
    }
}
