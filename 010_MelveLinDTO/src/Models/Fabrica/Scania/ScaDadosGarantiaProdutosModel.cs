/*
 * Product line of a warranty on top of the inherited base key: sequence, request number, optional
 * company and item, optional quantities and unit value, and a one-character type.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaProdutosModel : ScaDadosGarantiaProdutosBaseModel
    {
        public long IdGarantia { get; set; }
        public int Sequencia { get; set; }
        public int? Empresa { get; set; }
        public int? Item { get; set; }
        public double? QtdOs { get; set; }
        public double? QtdRr { get; set; }
        public int NroSolicitacao { get; set; }
        public double? VlrUnitario { get; set; }
        public char Tipo { get; set; }
    }
}
