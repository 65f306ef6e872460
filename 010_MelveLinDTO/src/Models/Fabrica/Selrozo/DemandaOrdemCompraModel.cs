/*
 * Purchase order demand data: Origem and DemandaCriada as single characters, with Contato and
 * ToySugestao numbers.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class DemandaOrdemCompraModel
    {
        public char Origem { get; set; }
        public long Contato { get; set; }
        public char DemandaCriada { get; set; }
        public int ToySugestao { get; set; }
    }
}
