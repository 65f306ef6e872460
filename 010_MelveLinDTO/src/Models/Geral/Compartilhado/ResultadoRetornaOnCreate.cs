/*
 * Screen parameters: an error message and status, a default PaisCelular, an action code, and flags
 * for additional data, required CPF, SMS use and DataLake client lookup.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ResultadoRetornaOnCreate
    {
        public string MensagemErro { get; set; }
        public string Status { get; set; }
        public int? PaisCelular { get; set; }
        public bool DadosAdicionais { get; set; }
        public bool ObrigaCPF { get; set; }
        public int Acao { get; set; }
        public bool UsaSMS { get; set; }
        public bool UsaConsultaCliDataLake { get; set; }
    }
}
