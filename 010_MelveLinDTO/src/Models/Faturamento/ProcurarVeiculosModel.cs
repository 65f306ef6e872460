/*
 * Three strings per row, NomeFamilia, Contato and NovoUsado, all null until set.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ProcurarVeiculosModel
    {
        public string NomeFamilia { get; set; }
        public string Contato { get; set; }
        public string NovoUsado { get; set; }
    }
}
