/*
 * The inclusion answer: mileage text, the chosen revision type and the selected mileage as a long.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class InclusaoPeriodicoResult
    {
        public string Km { get; set; }
        public long TipoRevisaoServico { get; set; }
        public long KmSelecionada { get; set; }
    }
}
