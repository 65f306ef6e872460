/*
 * Carries the filter and the result rows for a list of recovery and revalidation records. Dates
 * travel as strings in both types, so their format is whatever the producer writes, and no parsing
 * happens here. Ficha is optional in the filter but always present in a row.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class ObterResgateRevalidacaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Tipo { get; set; }
        public long? Ficha { get; set; }
        public string DtaInicio { get; set; }
        public string DtaFim { get; set; }
    }

    public class ResgateRevalidacaoModel
    {
        public long Ficha { get; set; }
        public long Contato { get; set; }
        public string Interesse { get; set; }
        public string Cliente { get; set; }
        public string DtaDesistencia { get; set; }
        public string DtaPrevisto { get; set; }
        public int Recuperacoes { get; set; }
        public int Tentativas { get; set; }
        public string DesModelo { get; set; }
        public string Vendedor { get; set; }
        public string Potencial { get; set; }
        public int Atividade { get; set; }
        public string UltimoResgate { get; set; }
    }
}
