namespace MelveLin.DTO.Models.Fabrica
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class ScaLocalOperacaoCwsUpdateModel : ScaLocalOperacaoCwsModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalIdLocalOperacao { get; set; }
        public int OriginalRevenda { get; set; }

        public ScaLocalOperacaoCwsUpdateModel(ScaLocalOperacaoCwsModel registroBase, ScaLocalOperacaoCwsBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalIdLocalOperacao = registroOriginal.IdLocalOperacao;
            OriginalRevenda = registroOriginal.Revenda;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            IdLocalOperacao = registroBase.IdLocalOperacao;
            TipoTransacaoEnvio = registroBase.TipoTransacaoEnvio;
            TipoTransacaoRetorno = registroBase.TipoTransacaoRetorno;
        }
    }
}
