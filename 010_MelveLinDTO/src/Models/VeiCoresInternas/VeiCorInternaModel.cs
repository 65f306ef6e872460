/*
 * Extends the Empresa and Cor key with the CorClara, CorDenatran, DesCor, TipoPintura and
 * OcultarRegistro strings plus the int codes CodigoEstoqueveicMmc and IdIcarros, which hold 0 when
 * not set.
 */
namespace MelveLin.DTO.Models.VeiCoresInternas
{
    public class VeiCorInternaModel : VeiCorInternaBaseModel
    {
        public int CodigoEstoqueveicMmc { get; set; }
        public string CorClara { get; set; }
        public string CorDenatran { get; set; }
        public string DesCor { get; set; }
        public int IdIcarros { get; set; }
        public string OcultarRegistro { get; set; }
        public string TipoPintura { get; set; }
    }
}
