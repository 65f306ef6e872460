/*
 * Discount condition and percentage for a group, brand and department, with the old values kept
 * beside the new ones, all as strings.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecPagtoDescontoGrupoDepartamentoModel
    {
        public string Condicao { get; set; }
        public string CondicaoAntigo { get; set; }
        public string PctDesconto { get; set; }
        public string PctDescontoAntigo { get; set; }
        public int Departamento { get; set; }
        public int Empresa { get; set; }
        public string Grupo { get; set; }
        public string Marca { get; set; }
        public int Revenda { get; set; }
    }
}
