/*
 * Eleven boolean flags for interest-tab state, such as contact form, vehicle of interest,
 * financing, department and test drive; an instance left unset has every flag false.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoAbasInteresse
    {
        public bool FormaContato { get; set; }
        public bool VeiculoInteresse { get; set; }
        public bool InfoAdicional { get; set; }
        public bool Financiamento { get; set; }
        public bool Departamento { get; set; }
        public bool VeiculoApresentado { get; set; }
        public bool TestDrive { get; set; }
        public bool InformacoesVeiculoInteresse { get; set; }
        public bool CampoObrigatorio { get; set; }
        public bool Teltara { get; set; }
        public bool ExibeOrigemTrafego { get; set; }
    }
}
