/*
 * Carries one accessory row of a negotiation with its Valor; Somar accepts only "S" or "N",
 * because the pattern must match the whole text, and null passes.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AcessoriosAprovGerencialModel
    {
        public int Negociacao { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(22)]
        public string Acessorio { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(40)]
        public string Descricao { get; set; }
        public decimal Valor { get; set; }
        [System.ComponentModel.DataAnnotations.RegularExpression("[SN]", ErrorMessage = "S-> Sim   N-> Não")]
        public char? Somar { get; set; }
    }
}
