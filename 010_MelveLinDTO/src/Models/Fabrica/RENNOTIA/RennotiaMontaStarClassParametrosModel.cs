/*
 * Parameters for StarClass assembly. They cover the type, service type, company and dealer, and an
 * optional note-issue period. They also carry several text filters and two switches for printing
 * and for including services done outside.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaMontaStarClassParametrosModel
    {
        public int Tipo { get; set; }
        public string TipoServico { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Both period bounds are nullable, so either end of the range may be unset.
        /// </summary>
        public DateTime? PeriodoEmissaoNotaFiscalInicial { get; set; }
        public DateTime? PeriodoEmissaoNotaFiscalFinal { get; set; }
        /// <summary>
        /// Dealers, department, part groups and transaction types each arrive as one string; their
        /// format is left to the reader.
        /// </summary>
        public string Revendas { get; set; }
        public string Departamento { get; set; }
        public string GrupoPecas { get; set; }
        public string TiposTransacao { get; set; }
        public bool ImprimeRelatorio { get; set; }
        public bool IncluirServicosFeitosFora { get; set; }
    }
}
