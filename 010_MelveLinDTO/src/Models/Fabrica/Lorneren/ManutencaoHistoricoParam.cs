/*
 * Code and description string pair with no validation or behavior.
 */
namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ManutencaoHistoricoParam
{
        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
