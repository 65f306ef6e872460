/*
 * Pairs a Descricao string with a decimal Quantidade.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class OferecimentoBestDriveModel
    {
        public string Descricao { get; set; }
        public decimal Quantidade { get; set; }
    }
}
