/*
 * Holds the Tipo, Subtipo and FormaContato values that describe an advance's origin.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{

    public class AdiantamentoConnectParametrosOrigemModel
    {
        public long Tipo { get; set; }
        public long Subtipo { get; set; }
        public int FormaContato { get; set; }
    }
}
