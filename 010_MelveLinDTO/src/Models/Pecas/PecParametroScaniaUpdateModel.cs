namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Carries the new field values together with the original Empresa/Revenda, so a row whose key changed can still
    /// be found by its old key.
    /// </summary>
    public class PecParametroScaniaUpdateModel : PecParametroScaniaModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }

        public PecParametroScaniaUpdateModel(PecParametroScaniaModel registroBase, PecParametroScaniaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            ScaNumInicial = registroBase.ScaNumInicial;
            ScaNumFinal = registroBase.ScaNumFinal;
            ScaTipoTransacaoInventario = registroBase.ScaTipoTransacaoInventario;
            ScaTipoTransacaoRecompra = registroBase.ScaTipoTransacaoRecompra;
        }
    }
}
