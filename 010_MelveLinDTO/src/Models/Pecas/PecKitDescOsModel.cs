/*
 * One kit order description line: sequence, text, kit as a string, and value.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecKitDescOsModel
    {
        public int Empresa { get; set; }
        public int SequencialDescOS { get; set; }
        public string DescricaoOs { get; set; }
        public string Kit { get; set; }
        public decimal Valor { get; set; }
    }
}
