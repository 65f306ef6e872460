/*
 * Title conversion values: Desconto, Acrescimo and Pagamento as double, with DataEmissao.
 */
namespace MelveLin.DTO.Models.Comunicacao
{
    public class ConversaoRazaoTitulosModel
    {
        public double Desconto { get; set; }
        public double Acrescimo { get; set; }
        public DateTime DataEmissao { get; set; }
        public double Pagamento { get; set; }
    }
}
