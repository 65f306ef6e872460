/*
 * Builds one object from two inputs by plain assignment, with no validation or defaulting, so it
 * carries exactly what the caller supplied.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Parameters of an UPDATE of JUN_PARAMETRO: the new values (registro) under their own names
    /// and the key of the row to change (identificadorRegistro) as OriginalEmpresa and
    /// OriginalRevenda.
    /// </summary>
    public class JunParametroUpdateModel : JunParametroModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Leaves every property at its default (0, null or DateTime.MinValue) so it can be filled
        /// through setters. OriginalEmpresa and OriginalRevenda stay 0 unless set.
        /// </summary>
        public JunParametroUpdateModel()
        {
        }

        /// <summary>
        /// Both arguments are dereferenced straight away, so a null for either throws
        /// NullReferenceException and no object is returned.
        /// </summary>
        public JunParametroUpdateModel(JunParametroModel registro, JunParametroBaseModel identificadorRegistro)
        {
            // The key comes from identificadorRegistro, not from registro. With
            // identificadorRegistro 1/3 and registro 1/4, OriginalRevenda is 3 and Revenda is 4,
            // so the record's key changes as well.
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalRevenda = identificadorRegistro.Revenda;

            // Each setting is copied one property at a time, so a property added to
            // JunParametroModel is not carried over until a matching line is added here.
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            UrlServico = registro.UrlServico;
            AbeOsIdMovimentoAlvodor = registro.AbeOsIdMovimentoAlvodor;
            RecCarIdMovimentoAlvodor = registro.RecCarIdMovimentoAlvodor;
            PedidoDetalhado = registro.PedidoDetalhado;
            CodigoEmpresaAlvodor = registro.CodigoEmpresaAlvodor;
            DevCarIdMovimentoAlvodor = registro.DevCarIdMovimentoAlvodor;
            AbeOsServicoPadrao = registro.AbeOsServicoPadrao;
            EntEstTipoTransacao = registro.EntEstTipoTransacao;
            EntEstSerieNf = registro.EntEstSerieNf;
            AbeOsChassiPadrao = registro.AbeOsChassiPadrao;
            AbeOsTipoServicoServicos = registro.AbeOsTipoServicoServicos;
            AbeOsTipoServicoPecas = registro.AbeOsTipoServicoPecas;
            IdMarcaItensAlvodor = registro.IdMarcaItensAlvodor;
            RecCarTipoTransacao = registro.RecCarTipoTransacao;
            DevCarTipoTransacao = registro.DevCarTipoTransacao;
            RecCarSerieNf = registro.RecCarSerieNf;
            RecCarViaTransporte = registro.RecCarViaTransporte;
            RecCarCodModeloNf = registro.RecCarCodModeloNf;
            RecCarCondicaoPagamento = registro.RecCarCondicaoPagamento;
            RecCarCodigoTributacao = registro.RecCarCodigoTributacao;
            DevCarSerieNf = registro.DevCarSerieNf;
            DevCarViaTransporte = registro.DevCarViaTransporte;
            DevCarCodModeloNf = registro.DevCarCodModeloNf;
            DevCarCondicaoPagamento = registro.DevCarCondicaoPagamento;
            DevCarCodigoTributacao = registro.DevCarCodigoTributacao;
            DtaUltimaNfEnviada = registro.DtaUltimaNfEnviada;
            EntEstViaTransporte = registro.EntEstViaTransporte;
            EntEstCodModeloNf = registro.EntEstCodModeloNf;
            EntEstCodigoTributacao = registro.EntEstCodigoTributacao;
            EntEstCondicaoPagamento = registro.EntEstCondicaoPagamento;
            AbeOsDepartamento = registro.AbeOsDepartamento;
            AbeOsCategoriaOs = registro.AbeOsCategoriaOs;
            AbeOsCondicaoPagamento = registro.AbeOsCondicaoPagamento;
            AbeOsTipoTransacaoPecas = registro.AbeOsTipoTransacaoPecas;
            AbeOsTipoTransacaoServicos = registro.AbeOsTipoTransacaoServicos;
            // Strings and nullable ints are copied as they are, so null values stay null rather
            // than being replaced.
            EstoqueInicialEnviado = registro.EstoqueInicialEnviado;
            IntervaloHorasLc = registro.IntervaloHorasLc;
            SenhaAlvodor = registro.SenhaAlvodor;
            UsuarioAlvodor = registro.UsuarioAlvodor;
        }
    }
}
