/*
 * Carries one repair action, keyed by company, dealership, contact, request number, diagnosis
 * number and action number, with its description.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiAcaoReparoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroDiagnostico { get; set; }
        public int NroAcaoReparo { get; set; }
        public string DescricaoAcaoReparo { get; set; }
    }
}
