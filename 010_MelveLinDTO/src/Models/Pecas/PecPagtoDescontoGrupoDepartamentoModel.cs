namespace MelveLin.DTO.Models.Pecas
{
    public class PecPagtoDescontoGrupoDepartamentoModel
    {
        public var Condicao { get; set; }
        public string CondicaoAntigo { get; set; }
        public string PctDesconto { get; set; }
        public string PctDescontoAntigo { get; set; }
    }
}
