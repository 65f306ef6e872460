/*
 * Pairs a one-char Tipo code with its description for a dropdown entry.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class CamposDropDownModel
    {
        public char Tipo { get; set; }
        public string Descricao { get; set; }
    }
}
