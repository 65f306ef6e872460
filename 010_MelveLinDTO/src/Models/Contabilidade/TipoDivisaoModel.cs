/*
 * Pairs a one-character division type with its description.
 */
namespace MelveLin.DTO.Models.Contabilidade
{
    public class TipoDivisaoModel
    {
        public char tipoDivisao { get; set; }
        public string descricaoTipoDivisao { get; set; }
    }
}
