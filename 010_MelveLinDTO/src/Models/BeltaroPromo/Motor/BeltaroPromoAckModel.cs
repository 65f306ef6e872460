/*
 * Holds an integer Valor with a Descricao and an AcaoRecomendada text, and no behaviour.
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class BeltaroPromoAckModel
    {
        public int Valor { get; set; }
        public string Descricao { get; set; }
        public string AcaoRecomendada { get; set; }
    }
}
