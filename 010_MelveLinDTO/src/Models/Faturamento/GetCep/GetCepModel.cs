/*
 * Wraps a single Linxcep value under the lowercase property linxcep, which is null until set.
 */
namespace MelveLin.DTO.Models.Faturamento.GetCep
{
    public class GetCepModel
    {
        public Linxcep linxcep { get; set; }
    }
}
