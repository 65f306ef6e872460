/*
 * Builds a parameter update payload that carries the row's previous key next to its new contents.
 * The constructor takes the new record and the base record holding the key as stored. It keeps
 * that old key in OriginalEmpresa and OriginalRevenda, then copies the new Empresa, Revenda and
 * each listed setting from the new record. Values are assigned straight across with no checks, so
 * any validation attributes apply only if a validator is run on the result afterwards.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// Only a constructor with parameters is declared, so an instance can only be made from the two
    /// source records; its implicit base call needs an accessible parameterless ScaParametroModel
    /// constructor.
    /// </summary>
    public class ScaParametroUpdateModel : ScaParametroModel
    {
        /// <summary>
        /// Empresa of the row as identified before the change; Empresa itself holds the value after
        /// it.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// A null registroOriginal throws NullReferenceException at the first assignment. A null
        /// registroBase throws at the next one, after OriginalEmpresa is already set.
        /// </summary>
        public ScaParametroUpdateModel(ScaParametroModel registroBase, ScaParametroBaseModel registroOriginal)
        {
            // Example: a row stored under Empresa 5, Revenda 1 and moved to Revenda 2 gives
            // OriginalEmpresa 5, Empresa 5, OriginalRevenda 1 and Revenda 2, so the old and new
            // keys travel in one object.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;

            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;

            // From here on only registroBase is read; registroOriginal supplies nothing beyond the
            // two key fields above.
            this.NumeroDn = registroBase.NumeroDn;
            // The Dd settings are copied unchanged, from the integration flag and token
            // credentials to the Kafka and API addresses.
            this.UtilizaIntegracaoDd = registroBase.UtilizaIntegracaoDd;
            this.OrganizacaoIdDd = registroBase.OrganizacaoIdDd;
            this.UrlTokenDd = registroBase.UrlTokenDd;
            this.UsuarioTokenDd = registroBase.UsuarioTokenDd;
            this.SenhaTokenDd = registroBase.SenhaTokenDd;
            this.CertificadoDd = registroBase.CertificadoDd;
            this.LinkKafkaDd = registroBase.LinkKafkaDd;
            this.UrlApiDd = registroBase.UrlApiDd;
            // Retry counts and intervals are copied as given with no range or sign check, so a
            // zero or negative value from registroBase passes straight through.
            this.NvezesReprocessoEntradaDd = registroBase.NvezesReprocessoEntradaDd;
            this.NvezesReprocessoSaidaDd = registroBase.NvezesReprocessoSaidaDd;
            this.FrequenciaLeituraKafkaDd = registroBase.FrequenciaLeituraKafkaDd;
            this.FrequenciaEnvioDd = registroBase.FrequenciaEnvioDd;
            this.IntervaloReprocessoEntradDd = registroBase.IntervaloReprocessoEntradDd;
            this.IntervaloReprocessoSaidaDd = registroBase.IntervaloReprocessoSaidaDd;
            // Service type codes and the default seller, department and order category are taken
            // verbatim from the new record.
            this.TipoServicoManutencao = registroBase.TipoServicoManutencao;
            this.TipoServicoManutencaoCorre = registroBase.TipoServicoManutencaoCorre;
            this.TipoServicoReparo = registroBase.TipoServicoReparo;
            this.TipoServicoVhc = registroBase.TipoServicoVhc;
            this.TipoServicoOutros = registroBase.TipoServicoOutros;
            this.VendedorPadraoDd = registroBase.VendedorPadraoDd;
            this.DepartamentoPadraoDd = registroBase.DepartamentoPadraoDd;
            this.CategoriaOsPadraoDd = registroBase.CategoriaOsPadraoDd;
            this.MotivoCancelamento = registroBase.MotivoCancelamento;
            // These Whi fields share names with ScaParametroWhiModel, whose attributes cap lengths
            // and limit the flag to S or N; none of those limits apply during this copy.
            this.WebserviceLeituraWhi = registroBase.WebserviceLeituraWhi;
            this.WebserviceGravacaoWhi  = registroBase.WebserviceGravacaoWhi;
            this.UtilizaIntegracaoWhi = registroBase.UtilizaIntegracaoWhi;
            this.UtilizaIntegracaoCores = registroBase.UtilizaIntegracaoCores;
            this.CaminhoSftp = registroBase.CaminhoSftp;
            this.PortaComunicacaoSftp = registroBase.PortaComunicacaoSftp;
            this.UsuarioSftp = registroBase.UsuarioSftp;
            this.SenhaSftp = registroBase.SenhaSftp;
            this.DiretorioSaidaSftp = registroBase.DiretorioSaidaSftp;
            this.DiretorioSaidaSftpEnviados = registroBase.DiretorioSaidaSftpEnviados;
            this.DiretorioEntradaSftp = registroBase.DiretorioEntradaSftp;
            this.DiretorioEntradaSftpLidos = registroBase.DiretorioEntradaSftpLidos;
            this.InterServicosEntradaArquivos = registroBase.InterServicosEntradaArquivos;
            this.Protocolo = registroBase.Protocolo;
            this.DiretorioCoresEntrada = registroBase.DiretorioCoresEntrada;
            this.DiretorioCoresSaida = registroBase.DiretorioCoresSaida;
            // Pms keeps separate production and homologation addresses for both the query and the
            // write web service, each paired with its own method name.
            this.UtilizaIntegracaoPms = registroBase.UtilizaIntegracaoPms;
            this.AmbienteAtivoPms = registroBase.AmbienteAtivoPms;
            this.LinkWsConsultaProdPms = registroBase.LinkWsConsultaProdPms;
            this.LinkWsConsultaHomoPms = registroBase.LinkWsConsultaHomoPms;
            this.MetodoConsultaPms = registroBase.MetodoConsultaPms;
            this.LinkWsGravaProdPms = registroBase.LinkWsGravaProdPms;
            this.LinkWsGravaHomoPms = registroBase.LinkWsGravaHomoPms;
            this.MetodoGravaPms = registroBase.MetodoGravaPms;
            this.UsuarioWhi = registroBase.UsuarioWhi;
            this.SenhaWhi = registroBase.SenhaWhi;
            this.ProtocoloWhi = registroBase.ProtocoloWhi;
            this.PortaComunicacaoSftpWhi = registroBase.PortaComunicacaoSftpWhi;
            this.CaminhoSftpWhi = registroBase.CaminhoSftpWhi;
            this.UsuarioSftpWhi = registroBase.UsuarioSftpWhi;
            this.SenhaSftpWhi = registroBase.SenhaSftpWhi;
            this.DirSaidaSftpWhi = registroBase.DirSaidaSftpWhi;
            this.DirFalhaSftpWhi = registroBase.DirFalhaSftpWhi;
            this.DirSaidaSftpEnviadosWhi = registroBase.DirSaidaSftpEnviadosWhi;
            // The service order type is carried both as an id and as a code, and the two are
            // copied independently, so nothing here keeps them consistent.
            this.IdTipoOrdemServico = registroBase.IdTipoOrdemServico;
            this.CodTipoOrdemServico = registroBase.CodTipoOrdemServico;
            this.SequencialRr = registroBase.SequencialRr;
            // The Saint value and its update date are copied together, so the date still matches
            // the value it came with.
            this.UtilizaIntegracaoSaint = registroBase.UtilizaIntegracaoSaint;
            this.AmbienteAtivoSaint = registroBase.AmbienteAtivoSaint;
            this.LinkWsProdSaint = registroBase.LinkWsProdSaint;
            this.LinkWsHomoSaint = registroBase.LinkWsHomoSaint;
            this.UsuarioSaint = registroBase.UsuarioSaint;
            this.SenhaSaint = registroBase.SenhaSaint;
            this.ValorSaint = registroBase.ValorSaint;
            this.DtaAtualizacaoValor = registroBase.DtaAtualizacaoValor;
            // These Apivec fields have the same names as ScaApiVeiculosModel, where the 'S' flag
            // enables the integration and the 'P' flag selects the production token and service
            // links over the homologation ones.
            this.UtilizaIntegracaoApivec = registroBase.UtilizaIntegracaoApivec;
            this.AmbienteAtivoApivec = registroBase.AmbienteAtivoApivec;
            this.LinkTokenProdApivec = registroBase.LinkTokenProdApivec;
            this.LinkTokenHomoApivec = registroBase.LinkTokenHomoApivec;
            this.LinkWsProdApivec = registroBase.LinkWsProdApivec;
            this.LinkWsHomoApivec = registroBase.LinkWsHomoApivec;
            this.MetodoApivec = registroBase.MetodoApivec;
            this.UsuarioApivec = registroBase.UsuarioApivec;
            this.SenhaApivec = registroBase.SenhaApivec;
            // Crm holds separate client and vehicle web service addresses per environment, plus
            // directories for files to send and files already sent.
            this.CrmUtilizaIntegracao = registroBase.CrmUtilizaIntegracao;
            this.CrmAmbienteAtivo = registroBase.CrmAmbienteAtivo;
            this.CrmLinkWsClienteProd = registroBase.CrmLinkWsClienteProd;
            this.CrmLinkWsClienteHomo = registroBase.CrmLinkWsClienteHomo;
            this.CrmLinkWsVeiculoProd = registroBase.CrmLinkWsVeiculoProd;
            this.CrmLinkWsVeiculoHomo = registroBase.CrmLinkWsVeiculoHomo;
            this.CrmUsuario = registroBase.CrmUsuario;
            this.CrmSenha = registroBase.CrmSenha;
            this.CrmDirArquivosEnviar = registroBase.CrmDirArquivosEnviar;
            this.CrmDirArquivosEnviados = registroBase.CrmDirArquivosEnviados;
            // Dsm combines web service access with file directories and business codes; its entry
            // directories for received and read files are copied further down, after the Bi FTP
            // block.
            this.DsmUtilizaIntegracao = registroBase.DsmUtilizaIntegracao;
            this.DsmAmbienteAtivo = registroBase.DsmAmbienteAtivo;
            this.DsmLinkWsProd = registroBase.DsmLinkWsProd;
            this.DsmLinkWsHomo = registroBase.DsmLinkWsHomo;
            this.DsmUsuario = registroBase.DsmUsuario;
            this.DsmSenha = registroBase.DsmSenha;
            this.DsmDiretorioEnviar = registroBase.DsmDiretorioEnviar;
            this.DsmDiretorioEnviado = registroBase.DsmDiretorioEnviado;
            this.DsmAop = registroBase.DsmAop;
            this.DsmWarehouse = registroBase.DsmWarehouse;
            this.DsmDeliverCustomer = registroBase.DsmDeliverCustomer;
            this.DsmCategoriaPeca = registroBase.DsmCategoriaPeca;
            // The order of these assignments has no effect, since each one writes a different
            // member.
            this.PmsDiretorioArquivos = registroBase.PmsDiretorioArquivos;
            this.BiFtpHost = registroBase.BiFtpHost;
            this.BiFtpPorta = registroBase.BiFtpPorta;
            this.BiFtpUsuario = registroBase.BiFtpUsuario;
            this.BiFtpSenha = registroBase.BiFtpSenha;
            this.BiFtpDiretorioArquivos = registroBase.BiFtpDiretorioArquivos;
            this.BiFtpDiretorioEnvio = registroBase.BiFtpDiretorioEnvio;
            this.DsmDiretorioEntradaRecebidos = registroBase.DsmDiretorioEntradaRecebidos;
            this.DsmDiretorioEntradaLidos = registroBase.DsmDiretorioEntradaLidos;
            // Claw follows the same pattern: a flag, the active environment, per-environment web
            // service links, and directories for generated, sent and received files.
            this.ClawUsuario = registroBase.ClawUsuario;
            this.ClawSenha = registroBase.ClawSenha;
            this.ClawAmbienteAtivo = registroBase.ClawAmbienteAtivo;
            this.ClawLinkWsHomo = registroBase.ClawLinkWsHomo;
            this.ClawLinkWsProd = registroBase.ClawLinkWsProd;
            this.ClawDirGerados = registroBase.ClawDirGerados;
            this.ClawDirEnviados = registroBase.ClawDirEnviados;
            this.ClawDirRecebidos = registroBase.ClawDirRecebidos;
            this.ClawUtilizaIntegracao = registroBase.ClawUtilizaIntegracao;
            // Ct describes two APIs, contract and maintenance, each with its own client id,
            // secret, grant type, and homologation and production token and service addresses. The
            // contract API also has a scope, while the maintenance API has a user and password
            // instead.
            this.CtUtilizaIntegracao = registroBase.CtUtilizaIntegracao;
            this.CtAmbienteAtivo = registroBase.CtAmbienteAtivo;
            this.CtApiContratoClientId = registroBase.CtApiContratoClientId;
            this.CtApiContratoClientSec = registroBase.CtApiContratoClientSec;
            this.CtApiContratoClientScope = registroBase.CtApiContratoClientScope;
            this.CtApiContratoGrantType = registroBase.CtApiContratoGrantType;
            this.CtApiContratoTokenHomo = registroBase.CtApiContratoTokenHomo;
            this.CtApiContratoTokenProd = registroBase.CtApiContratoTokenProd;
            this.CtApiContratoWsHomo = registroBase.CtApiContratoWsHomo;
            this.CtApiContratoWsProd = registroBase.CtApiContratoWsProd;
            this.CtApiManutClientId = registroBase.CtApiManutClientId;
            this.CtApiManutClientSec = registroBase.CtApiManutClientSec;
            this.CtApiManutUsuario = registroBase.CtApiManutUsuario;
            this.CtApiManutSenha = registroBase.CtApiManutSenha;
            this.CtApiManutGrantType = registroBase.CtApiManutGrantType;
            this.CtApiManutTokenHomo = registroBase.CtApiManutTokenHomo;
            this.CtApiManutTokenProd = registroBase.CtApiManutTokenProd;
            this.CtApiManutWsHomo = registroBase.CtApiManutWsHomo;
            this.CtApiManutWsProd = registroBase.CtApiManutWsProd;
            // Cws cash, bank and payment condition codes and its output directory are copied as
            // plain values.
            this.CwsCaixa = registroBase.CwsCaixa;
            this.CwsBanco = registroBase.CwsBanco;
            this.CwsCondPagtoRemessa = registroBase.CwsCondPagtoRemessa;
            this.CwsCondPagtoNfEntrada = registroBase.CwsCondPagtoNfEntrada;
            this.CwsDirGerados = registroBase.CwsDirGerados;
            // Three Nps targets, for sales, services and Df, each repeat host, port, user and
            // password, plus a directory and a separate SFTP directory.
            this.NpsOfVendasHost = registroBase.NpsOfVendasHost;
            this.NpsOfVendasPorta = registroBase.NpsOfVendasPorta;
            this.NpsOfVendasUsuario = registroBase.NpsOfVendasUsuario;
            this.NpsOfVendasSenha = registroBase.NpsOfVendasSenha;
            this.NpsOfVendasDiretorio = registroBase.NpsOfVendasDiretorio;
            this.NpsOfVendasDiretorioSftp = registroBase.NpsOfVendasDiretorioSftp;
            this.NpsOfServicosHost = registroBase.NpsOfServicosHost;
            this.NpsOfServicosPorta = registroBase.NpsOfServicosPorta;
            this.NpsOfServicosUsuario = registroBase.NpsOfServicosUsuario;
            this.NpsOfServicosSenha = registroBase.NpsOfServicosSenha;
            this.NpsOfServicosDiretorio = registroBase.NpsOfServicosDiretorio;
            this.NpsOfServicosDiretorioSftp = registroBase.NpsOfServicosDiretorioSftp;
            this.NpsDfHost = registroBase.NpsDfHost;
            this.NpsDfPorta = registroBase.NpsDfPorta;
            this.NpsDfUsuario = registroBase.NpsDfUsuario;
            this.NpsDfSenha = registroBase.NpsDfSenha;
            this.NpsDfDiretorio = registroBase.NpsDfDiretorio;
            this.NpsDfDiretorioSftp = registroBase.NpsDfDiretorioSftp;
            // Cores codes for surcharge or discount, service category, municipal code and taxation
            // code are copied as given.
            this.CoresAcrescimoDesconto = registroBase.CoresAcrescimoDesconto;
            this.CoresCategoriaServico = registroBase.CoresCategoriaServico;
            this.CoresCodMunicipal = registroBase.CoresCodMunicipal;
            this.CoresCodigoTributacao = registroBase.CoresCodigoTributacao;
            // The remaining fields set up part reservation and credit analysis; their day counts
            // for analysis and tolerance are copied without bounds checks.
            this.ReservaAutomaticaPeca = registroBase.ReservaAutomaticaPeca;
            this.DesfazReservaPeca = registroBase.DesfazReservaPeca;
            this.PermiteFecharOs = registroBase.PermiteFecharOs;
            this.DiasAnaliseSolicitacaoPeca = registroBase.DiasAnaliseSolicitacaoPeca;
            this.DiasToleranciaPostergacao = registroBase.DiasToleranciaPostergacao;
            this.AnaliseCreditoAutomatico = registroBase.AnaliseCreditoAutomatico;
            this.DesfazReservaCredito = registroBase.DesfazReservaCredito;
            this.DiasAnaliseCreditoPrevia = registroBase.DiasAnaliseCreditoPrevia;
            this.DiasToleranciaCredito = registroBase.DiasToleranciaCredito;
        }
    }
}
