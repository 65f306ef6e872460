/*
 * Builds the update payload for a parameter record by copying a long list of values from a
 * RennotiaParametroModel while keeping the key the row had before the edit. The constructor takes
 * the new values and the old key, the same pair that RennotiaParametroEstruturaUpdateModel carries
 * as NovosDadosRegistro and IdentificadorRegistro. Empresa and Revenda come from the new values,
 * while OriginalEmpresa and OriginalRevenda come from the old key. Both the old and the new key
 * therefore travel together, even when the key itself changes. Apart from the key, the constructor
 * is a one-to-one property copy.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Subclasses the parameter model, so it carries every member of RennotiaParametroModel plus
    /// the two original-key fields below.
    /// </summary>
    public class RennotiaParametroUpdateModel : RennotiaParametroModel
    {
        /// <summary>
        /// Holds the Empresa taken from registroOriginal and sits beside the new Empresa; for
        /// example, OriginalEmpresa 1 with Empresa 2 describes a record whose key is moving from 1
        /// to 2.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// registroBase supplies every copied value, including the new key, while registroOriginal
        /// supplies only its Empresa and Revenda. A null for either argument raises
        /// NullReferenceException at its first read. The explicit base() runs
        /// RennotiaParametroModel's parameterless constructor first, so any default it sets for a
        /// copied property is replaced by the assignments that follow.
        /// </summary>
        public RennotiaParametroUpdateModel(RennotiaParametroModel registroBase, RennotiaParametroBaseModel registroOriginal) : base()
        {
            // This is the first statement, so a null registroOriginal fails before anything is
            // assigned.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;

            // Revenda follows the same old/new split: with registroOriginal.Revenda 2 and
            // registroBase.Revenda 3, OriginalRevenda becomes 2 and Revenda becomes 3.
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;

            // Every property is copied by hand. A property added to RennotiaParametroModel and left out
            // of this list keeps its default here and is sent as that default, silently
            // overwriting the stored value. Reference values such as strings are shared, not
            // cloned.
            this.CodigoEmpresa = registroBase.CodigoEmpresa;
            // Each line reads only registroBase and writes only this object, and no line reads a
            // value copied earlier, so the order of these assignments has no effect on the result.
            this.CodigoLocal = registroBase.CodigoLocal;
            this.ContaConcessao = registroBase.ContaConcessao;
            this.NumeroCig = registroBase.NumeroCig;
            // PrefixoArquivo, ContadorArquivo and, further down, DataUltimaGeracaoVega share names
            // with RennotiaParametroArquivoModel, so a change to those settings has to reach both
            // types.
            this.PrefixoArquivo = registroBase.PrefixoArquivo;
            this.ContadorArquivo = registroBase.ContadorArquivo;
            this.DirArqSaida = registroBase.DirArqSaida;
            this.DirArqSaidaGarantia = registroBase.DirArqSaidaGarantia;
            this.DirArqEntrada = registroBase.DirArqEntrada;
            this.TipoTransacaoRecItem = registroBase.TipoTransacaoRecItem;
            this.ViaTransporte = registroBase.ViaTransporte;
            this.Fornecedor = registroBase.Fornecedor;
            this.ConsiderarPrefixoItem = registroBase.ConsiderarPrefixoItem;
            this.CodigoTributacaoServico = registroBase.CodigoTributacaoServico;
            this.AcrescimoDesconto = registroBase.AcrescimoDesconto;
            this.CodigoMunicipal = registroBase.CodigoMunicipal;
            this.OpcHrsTrabalhadas = registroBase.OpcHrsTrabalhadas;
            this.IpConexaoV2500 = registroBase.IpConexaoV2500;
            this.AliasConexaoV2500 = registroBase.AliasConexaoV2500;
            this.Recurso1Padrao = registroBase.Recurso1Padrao;
            this.FornecedorJuizDeFora = registroBase.FornecedorJuizDeFora;
            this.FornecedorCampinas = registroBase.FornecedorCampinas;
            this.FornecedorSaoBernardo = registroBase.FornecedorSaoBernardo;
            this.TipoTransacaoEscGar = registroBase.TipoTransacaoEscGar;
            // CodigoConcessaoVega and ContadorArquivoVega share names with
            // RennotiaParametroArquivoVegaModel, where the code is limited to 5 characters and the
            // counter is nullable.
            this.CodigoConcessaoVega = registroBase.CodigoConcessaoVega;
            this.ContadorArquivoVega = registroBase.ContadorArquivoVega;
            this.ContaRevisor = registroBase.ContaRevisor;
            this.ClientePedido = registroBase.ClientePedido;
            this.ViaTransportePedido = registroBase.ViaTransportePedido;
            this.ObservacaoPadraoPedido = registroBase.ObservacaoPadraoPedido;
            this.CondicaoPedido = registroBase.CondicaoPedido;
            this.DataUltimaGeracaoVega = registroBase.DataUltimaGeracaoVega;
            this.UtilizaXentry = registroBase.UtilizaXentry;
            this.TempoVerificacao = registroBase.TempoVerificacao;
            this.TipoOsItens = registroBase.TipoOsItens;
            this.TipoOsSmeasure = registroBase.TipoOsSmeasure;
            this.EnviaPrecos = registroBase.EnviaPrecos;
            this.EnviaDadosCliente = registroBase.EnviaDadosCliente;
            this.UrlPortalXentry = registroBase.UrlPortalXentry;
            this.UtilizaPortalClientes = registroBase.UtilizaPortalClientes;
            this.UrlPortalClientes = registroBase.UrlPortalClientes;
            this.IntevaloEnvioPortalClientes = registroBase.IntevaloEnvioPortalClientes;
            this.TipoServicoPortalClientes = registroBase.TipoServicoPortalClientes;
            this.DtaInicioPortalClientes = registroBase.DtaInicioPortalClientes;
            this.GravarLogPortalClientes = registroBase.GravarLogPortalClientes;
            this.CategoriaCliPortalClientes = registroBase.CategoriaCliPortalClientes;
            this.TokenPortalClientes = registroBase.TokenPortalClientes;
            this.CategoriaOsPortalClientes = registroBase.CategoriaOsPortalClientes;
            // These seven values mirror RennotiaParametroGrauAtendimentoModel. That model's
            // 200-character limits and its P-or-D rule for CalculoMobilidadeGrauAt are attributes
            // on that type and are not consulted by these assignments.
            this.VpEstoqInexistenteGrauAt = registroBase.VpEstoqInexistenteGrauAt;
            this.VpEstoqInsuficienteGrauAt = registroBase.VpEstoqInsuficienteGrauAt;
            this.VpBoFabricaGrauAt = registroBase.VpBoFabricaGrauAt;
            this.VpPrecoSuperiorGrauAt = registroBase.VpPrecoSuperiorGrauAt;
            this.VpRestricaoCreditoGrauAt = registroBase.VpRestricaoCreditoGrauAt;
            this.VpCotacaoGrauAt = registroBase.VpCotacaoGrauAt;
            this.CalculoMobilidadeGrauAt = registroBase.CalculoMobilidadeGrauAt;
            this.MediaTipoServico = registroBase.MediaTipoServico;
            this.TipoServicoRetrabalho = registroBase.TipoServicoRetrabalho;
            this.FornecedorCampinasVans = registroBase.FornecedorCampinasVans;
            this.UsuarioPermissaoXentry = registroBase.UsuarioPermissaoXentry;
            this.MaodeobraNaoConsideradaSg = registroBase.MaodeobraNaoConsideradaSg;
            this.UrlApiIntegracaoos = registroBase.UrlApiIntegracaoos;
            this.IntervaloIntegracaoos = registroBase.IntervaloIntegracaoos;
            this.UtilizaIntegracaoos = registroBase.UtilizaIntegracaoos;
            this.UsuariosCorreioInterno = registroBase.UsuariosCorreioInterno;
            this.AtualizaPrecosPorEmpresas = registroBase.AtualizaPrecosPorEmpresas;
            this.DetOrigemPeloCst = registroBase.DetOrigemPeloCst;
            this.CstPecasImportadas = registroBase.CstPecasImportadas;
            this.UtilizaApontamentoAuto = registroBase.UtilizaApontamentoAuto;
            this.ApoautoAmbiente = registroBase.ApoautoAmbiente;
            this.ApoautoUrlProducao = registroBase.ApoautoUrlProducao;
            this.ApoautoUrlHomologacao = registroBase.ApoautoUrlHomologacao;
            this.ApoautoTokenBeltaro = registroBase.ApoautoTokenBeltaro;
            this.IntegraAgendaDsdBook = registroBase.IntegraAgendaDsdBook;
            this.TempoExecucaoAgendaMecanico = registroBase.TempoExecucaoAgendaMecanico;
            // TsMaintenanceDsd through TsOtherDsd are nine values copied in one run, next to
            // IntegraAgendaDsdBook and TempoExecucaoAgendaMecanico.
            this.TsMaintenanceDsd = registroBase.TsMaintenanceDsd;
            this.TsWheelsTiresDsd = registroBase.TsWheelsTiresDsd;
            this.TsMainInspectionDsd = registroBase.TsMainInspectionDsd;
            this.TsPaintBodyWorkDsd = registroBase.TsPaintBodyWorkDsd;
            this.TsCampaignDsd = registroBase.TsCampaignDsd;
            this.TsRecallDsd = registroBase.TsRecallDsd;
            this.TsRepairDsd = registroBase.TsRepairDsd;
            this.TsDiagnosisDsd = registroBase.TsDiagnosisDsd;
            this.TsOtherDsd = registroBase.TsOtherDsd;
            this.MotivoCancAgendaDds = registroBase.MotivoCancAgendaDds;
            // The Mbcv group, UrlApiAutenticacaoMbcv through DtaUltimoEnvioMbcv, is nine values
            // copied as one run; check all nine when one of them is added or renamed.
            this.UrlApiAutenticacaoMbcv = registroBase.UrlApiAutenticacaoMbcv;
            this.UrlApiMercedezMbcv = registroBase.UrlApiMercedezMbcv;
            this.UsuarioMbcv = registroBase.UsuarioMbcv;
            this.SenhaMbcv = registroBase.SenhaMbcv;
            this.IntervaloEnvioPesquisaMbcv = registroBase.IntervaloEnvioPesquisaMbcv;
            this.EnvioPesquisaMbcvAtiva = registroBase.EnvioPesquisaMbcvAtiva;
            this.CategoriaClienteMbcv = registroBase.CategoriaClienteMbcv;
            this.DtaInicioPesquisaMbcv = registroBase.DtaInicioPesquisaMbcv;
            this.DtaUltimoEnvioMbcv = registroBase.DtaUltimoEnvioMbcv;
            // InicioEnvioVisitas and UrlVisitas match RennotiaParametrosUrlVisitas, and the next
            // two match the leads and recovery-leads scheduling records.
            this.InicioEnvioVisitas = registroBase.InicioEnvioVisitas;
            this.UrlVisitas = registroBase.UrlVisitas;
            this.UrlLeads = registroBase.UrlLeads;
            this.UrlRecuperacaoLeads = registroBase.UrlRecuperacaoLeads;
            // These six match RennotiaParametrosUrlClientes property for property.
            this.UrlCadastroCliente = registroBase.UrlCadastroCliente;
            this.UrlContatosClientes = registroBase.UrlContatosClientes;
            this.UrlCadastroDadosReceita = registroBase.UrlCadastroDadosReceita;
            this.UrlCnaeSecundario = registroBase.UrlCnaeSecundario;
            this.UrlQuadroSocietario = registroBase.UrlQuadroSocietario;
            this.UrlCadastroGrupoEmpresarial = registroBase.UrlCadastroGrupoEmpresarial;
            // These four match RennotiaParametroValidarTokenModel, so the update carries the token
            // settings under the same names.
            this.CrmAccessTokenUrl = registroBase.CrmAccessTokenUrl;
            this.CrmRequestScope = registroBase.CrmRequestScope;
            this.CrmClientId = registroBase.CrmClientId;
            this.CrmClientSecret = registroBase.CrmClientSecret;
            this.GssnGc = registroBase.GssnGc;
            this.UrlStatusOportunidade = registroBase.UrlStatusOportunidade;
            // InicioEnvioOportunidades and UrlEnvioOportunidades match
            // RennotiaParametrosUrlEnvioOportunidades.
            this.InicioEnvioOportunidades = registroBase.InicioEnvioOportunidades;
            this.UrlEnvioOportunidades = registroBase.UrlEnvioOportunidades;
            // From UrlMotVendaPerdida down to UrlFuncaoContato, each address matches a property of
            // one RennotiaParametroAgendamento record. The four vehicle-item addresses all come
            // from the single RennotiaParametroAgendamentoItensVeiculoModel.
            this.UrlMotVendaPerdida = registroBase.UrlMotVendaPerdida;
            this.UrlSituacaoProposta = registroBase.UrlSituacaoProposta;
            this.UrlSegMercado = registroBase.UrlSegMercado;
            this.UrlSeveridade = registroBase.UrlSeveridade;
            this.UrlTipoUso = registroBase.UrlTipoUso;
            this.UrlImplemento = registroBase.UrlImplemento;
            this.UrlProdServicos = registroBase.UrlProdServicos;
            this.UrlVeiculoCliente = registroBase.UrlVeiculoCliente;
            this.UrlOperOnibus = registroBase.UrlOperOnibus;
            this.UrlAltVeicular = registroBase.UrlAltVeicular;
            this.UrlAplicacao = registroBase.UrlAplicacao;
            this.UrlFamiliaVeiculo = registroBase.UrlFamiliaVeiculo;
            this.UrlSerieVeiculo = registroBase.UrlSerieVeiculo;
            this.UrlModeloVeiculo = registroBase.UrlModeloVeiculo;
            this.UrlCorVeiculo = registroBase.UrlCorVeiculo;
            this.UrlFuncaoContato = registroBase.UrlFuncaoContato;
            // UrlVendaPerdida is a separate value from UrlMotVendaPerdida above, and both are
            // copied.
            this.UrlVendaPerdida = registroBase.UrlVendaPerdida;
            this.FormaContatoLead = registroBase.FormaContatoLead;
            this.TipoContatoLead = registroBase.TipoContatoLead;
            this.SubTipoContatoLead = registroBase.SubTipoContatoLead;
            this.OrigemTrafegoLead = registroBase.OrigemTrafegoLead;
            this.DepartamentoLead = registroBase.DepartamentoLead;
            this.UrlAplicacaoCig = registroBase.UrlAplicacaoCig;
            this.UrlAplicacaoCigPost = registroBase.UrlAplicacaoCigPost;
            this.PrazoAtendimentoLeads = registroBase.PrazoAtendimentoLeads;
            this.UrlProposta = registroBase.UrlProposta;
            this.UrlStatusProposta = registroBase.UrlStatusProposta;
            this.UrlPropostaVeiculo = registroBase.UrlPropostaVeiculo;
            // These nine values form a grid of Top, Ativo and Inativo across Veiculo, Peca and
            // Oficina; check all nine when adding or renaming one.
            this.ClienteTopVeiculo = registroBase.ClienteTopVeiculo;
            this.ClienteAtivoVeiculo = registroBase.ClienteAtivoVeiculo;
            this.ClienteInativoVeiculo = registroBase.ClienteInativoVeiculo;
            this.ClienteTopPeca = registroBase.ClienteTopPeca;
            this.ClienteAtivoPeca = registroBase.ClienteAtivoPeca;
            this.ClienteInativoPeca = registroBase.ClienteInativoPeca;
            this.ClienteTopOficina = registroBase.ClienteTopOficina;
            this.ClienteAtivoOficina = registroBase.ClienteAtivoOficina;
            this.ClienteInativoOficina = registroBase.ClienteInativoOficina;
            // The OSVans group repeats the shape of the earlier Integracaoos settings (use flag,
            // API URL, interval and mail users) and adds a token.
            this.UtilizaIntegracaoOSVans = registroBase.UtilizaIntegracaoOSVans;
            this.UrlApiIntegracaoOSVans = registroBase.UrlApiIntegracaoOSVans;
            this.IntervaloIntegracaoOSVans = registroBase.IntervaloIntegracaoOSVans;
            this.UsuariosCorreioInternoOSVans = registroBase.UsuariosCorreioInternoOSVans;
            this.TokenAPIIntegracaoOSVans = registroBase.TokenAPIIntegracaoOSVans;
            // The Clara settings pair a Prod and a Homo value for each of the token URL, API URL,
            // client and secret, with the use flag and ClaraAmbiente alongside: ten values in all.
            this.UtilizaIntegracaoClara = registroBase.UtilizaIntegracaoClara;
            this.ClaraAmbiente = registroBase.ClaraAmbiente;
            this.ClaraUrlTokenProd = registroBase.ClaraUrlTokenProd;
            this.ClaraUrlTokenHomo = registroBase.ClaraUrlTokenHomo;
            this.ClaraUrlApiProd = registroBase.ClaraUrlApiProd;
            this.ClaraUrlApiHomo = registroBase.ClaraUrlApiHomo;
            this.ClaraClientProd = registroBase.ClaraClientProd;
            this.ClaraSecretProd = registroBase.ClaraSecretProd;
            this.ClaraClientHomo = registroBase.ClaraClientHomo;
            this.ClaraSecretHomo = registroBase.ClaraSecretHomo;
        }
    }
}
