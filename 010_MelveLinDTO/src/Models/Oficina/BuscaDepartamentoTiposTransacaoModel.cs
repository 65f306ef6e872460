/*
 * Holds an optional Departamento, null when absent, and three transaction-type strings suffixed
 * Int, Ext and Gar.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class BuscaDepartamentoTiposTransacaoModel
    {
        public int? Departamento { get; set; }
        public string TipoTransacaoInt { get; set; }
        public string TipoTransacaoExt { get; set; }
        public string TipoTransacaoGar { get; set; }
    }
}
