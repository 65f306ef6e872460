/*
 * Carries Ficha as an int and DtaInicio and DtaFim as strings, not dates.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class ObterPesquisaISCModel
    {
        public int Ficha { get; set; }
        public string DtaInicio { get; set; }
        public string DtaFim { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
