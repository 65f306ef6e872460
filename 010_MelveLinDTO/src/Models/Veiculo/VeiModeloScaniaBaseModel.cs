/*
 * Holds core model keys and numbers without validation; unlike VeiModeloCompletoModel, Formula and
 * PercentualLucro are int here, so fractional percentages cannot be held.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloScaniaBaseModel
    {
        #region Propriedades
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public string ModeloServico { get; set; }
        public int Familia { get; set; }
        public int Formula { get; set; }
        public int CotaAtribuicao { get; set; }
        public int PercentualLucro { get; set; }
        #endregion //Propriedades
    }
}
