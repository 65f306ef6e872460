/*
 * Returns UFCliente as a string, an IndicadorPresenca that may be null, and three boolean flags
 * that stay false unless set.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SaidaCampoFornecedorResult
    {
        public string UFCliente { get; set; }
        public bool ConsumidorFinalInterno { get; set; }
        public int? IndicadorPresenca { get; set; }
        public bool ChkConsumidorFinal { get; set; }
        public bool LabelIndicadorPresença { get; set; }
    }
}
