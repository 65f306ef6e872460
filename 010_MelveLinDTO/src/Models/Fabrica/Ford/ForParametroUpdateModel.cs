/*
 * Builds one flat update record for the parameter model. The constructor takes a ForParametroModel
 * holding the new values and a ForParametroBaseModel holding the old identifying values, and
 * writes both onto a single object. The old Empresa and Revenda go into OriginalEmpresa and
 * OriginalRevenda. Every other value, including the new Empresa and Revenda, comes from the
 * new-values argument. The two parameter types match the NovosDadosRegistro and
 * IdentificadorRegistro properties of ForParametroEstruturaUpdateModel, so that pair holds exactly
 * the two arguments needed to build one instance.
 */
namespace MelveLin.DTO.Models.Fabrica.Ford
{
    /// <summary>
    /// Inherits every property of ForParametroModel and adds only the two Original* fields, so an
    /// instance can be used wherever a ForParametroModel is expected.
    /// </summary>
    public class ForParametroUpdateModel : ForParametroModel
    {
        /// <summary>
        /// Empresa value read from registroOriginal, kept apart from the inherited Empresa so that
        /// both the previous and the new value travel in one object when Empresa itself changes.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        /// <summary>
        /// Same role as OriginalEmpresa, for Revenda; these two are the only values taken from
        /// registroOriginal.
        /// </summary>
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Declaring this constructor removes the implicit parameterless one, so an instance can
        /// only be built from both source records. Both arguments must be non-null, because a null
        /// in either throws NullReferenceException at its first use. Nothing is validated or
        /// converted; each value is assigned as is. Example: an original of Empresa 1, Revenda 2
        /// and new values of Empresa 1, Revenda 3 give OriginalEmpresa 1, Empresa 1,
        /// OriginalRevenda 2 and Revenda 3.
        /// </summary>
        public ForParametroUpdateModel(ForParametroModel registroBase, ForParametroBaseModel registroOriginal)
        {
            // Each line only reads an argument and writes to this new instance. The order of the
            // assignments therefore has no effect on the result, even though Original* and new
            // values are interleaved.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            // From here on every value comes from registroBase alone. Any ForParametroModel
            // property without a line here keeps its type's default in the result. A property
            // added to ForParametroModel therefore needs its own assignment here before it is
            // carried into the update record.
            this.NumeroDn = registroBase.NumeroDn;
            this.CodEstacao = registroBase.CodEstacao;
            this.SenhaEstacao = registroBase.SenhaEstacao;
            this.CodRegiao = registroBase.CodRegiao;
            this.TipoEquipamento = registroBase.TipoEquipamento;
            this.TipoComunicacao = registroBase.TipoComunicacao;
            this.DtaUltimaRecepcao = registroBase.DtaUltimaRecepcao;
            this.UltimoArqGerado = registroBase.UltimoArqGerado;
            this.UltimoPedidoGerado = registroBase.UltimoPedidoGerado;
            this.NumeroSias = registroBase.NumeroSias;
            this.GravarCupomOsExt = registroBase.GravarCupomOsExt;
            this.GravarCupomOsInt = registroBase.GravarCupomOsInt;
            this.GravarCupomOsGar = registroBase.GravarCupomOsGar;
            this.GravarCupomOsRev = registroBase.GravarCupomOsRev;
            this.ValMaoDeObra = registroBase.ValMaoDeObra;
            this.DirAutocomEntrada = registroBase.DirAutocomEntrada;
            this.DirAutocomSaida = registroBase.DirAutocomSaida;
            this.TipoTransacao = registroBase.TipoTransacao;
            this.Fornecedor = registroBase.Fornecedor;
            this.ViaTransporte = registroBase.ViaTransporte;
            this.EmailRespContabil = registroBase.EmailRespContabil;
            this.EmailRespTecnico = registroBase.EmailRespTecnico;
            this.EmailRespAdmin = registroBase.EmailRespAdmin;
            this.CondicaoDinheiroFordfacil = registroBase.CondicaoDinheiroFordfacil;
            this.CondicaoUsadoFordfacil = registroBase.CondicaoUsadoFordfacil;
            this.PercFidelidade = registroBase.PercFidelidade;
            this.DtaValidade = registroBase.DtaValidade;
            this.FatAjusteSp = registroBase.FatAjusteSp;
            this.FatAjusteBa = registroBase.FatAjusteBa;
            this.OpcCalcRepos = registroBase.OpcCalcRepos;
            this.ToleranciaFp9 = registroBase.ToleranciaFp9;
            this.UsuEmailFp9 = registroBase.UsuEmailFp9;
            this.NumeracaoGestok = registroBase.NumeracaoGestok;
            this.CondicaoAdiantamento = registroBase.CondicaoAdiantamento;
            this.ObservacaoPadraoGestok = registroBase.ObservacaoPadraoGestok;
            this.CondicaoGestok = registroBase.CondicaoGestok;
            this.ClienteGestok = registroBase.ClienteGestok;
            this.ViaTransporteGestok = registroBase.ViaTransporteGestok;
            this.Pgto48hsGestok = registroBase.Pgto48hsGestok;
            this.PrimeiroDigitoOs = registroBase.PrimeiroDigitoOs;
            this.UsuarioLeads = registroBase.UsuarioLeads;
            this.DepartamentoLeads = registroBase.DepartamentoLeads;
            this.FrequenciaLeads = registroBase.FrequenciaLeads;
            this.FormaContato = registroBase.FormaContato;
            this.TipoContato = registroBase.TipoContato;
            this.SubTipoContato = registroBase.SubTipoContato;
            this.OrigemTrafego = registroBase.OrigemTrafego;
            this.AcrescimoDesconto = registroBase.AcrescimoDesconto;
            this.AcrescimoDescontoF05 = registroBase.AcrescimoDescontoF05;
            this.PerDescontoSgCr = registroBase.PerDescontoSgCr;
            this.DirAgendaEntrada = registroBase.DirAgendaEntrada;
            this.DirAgendaSaida = registroBase.DirAgendaSaida;
            this.CodigoAgenda = registroBase.CodigoAgenda;
            this.CodigoSite = registroBase.CodigoSite;
            this.UrlAgenda = registroBase.UrlAgenda;
            this.TipoIntegracao = registroBase.TipoIntegracao;
            this.FrequenciaAgenda = registroBase.FrequenciaAgenda;
            this.MotivoServRecusadoCliente = registroBase.MotivoServRecusadoCliente;
            this.CatalogoEnvioEstoque = registroBase.CatalogoEnvioEstoque;
            this.CatalogoTipoPreco = registroBase.CatalogoTipoPreco;
            this.CatalogoRevendas = registroBase.CatalogoRevendas;
            this.CatalogoFtpEndereco = registroBase.CatalogoFtpEndereco;
            this.CatalogoFtpUsuario = registroBase.CatalogoFtpUsuario;
            this.CatalogoFtpSenha = registroBase.CatalogoFtpSenha;
            this.CatalogoFtpPorta = registroBase.CatalogoFtpPorta;
            this.IntegraAutoBusca = registroBase.IntegraAutoBusca;
            this.OrigemTrafegoAutoBusca = registroBase.OrigemTrafegoAutoBusca;
            this.UsuarioNotifAutoBusca = registroBase.UsuarioNotifAutoBusca;
            this.VendedorAutoBusca = registroBase.VendedorAutoBusca;
            this.DtaUltComunicacao = registroBase.DtaUltComunicacao;
            this.CondicaoCartaoAutobusca = registroBase.CondicaoCartaoAutobusca;
            this.CondicaoBoletoAutobusca = registroBase.CondicaoBoletoAutobusca;
            this.ValidaCreditoAutoBusca = registroBase.ValidaCreditoAutoBusca;
            this.CategoriaAutoBusca = registroBase.CategoriaAutoBusca;
            this.UsuarioAutoBusca = registroBase.UsuarioAutoBusca;
            this.SenhaAutoBusca = registroBase.SenhaAutoBusca;
            this.UtilizaNovaAgenda = registroBase.UtilizaNovaAgenda;
            this.ClientId = registroBase.ClientId;
            this.ClientSecret = registroBase.ClientSecret;
            this.UrlNovaAgenda = registroBase.UrlNovaAgenda;
            this.DtaUltComunicacaoRegular = registroBase.DtaUltComunicacaoRegular;
            this.DtaUltComunicacaoDelivery = registroBase.DtaUltComunicacaoDelivery;
            this.DtaUltComunicacaoCancel = registroBase.DtaUltComunicacaoCancel;
            this.DtaUltComunicacaoOs = registroBase.DtaUltComunicacaoOs;
            this.DtaIni = registroBase.DtaIni;
            this.DtaPie = registroBase.DtaPie;
            this.DtaRor = registroBase.DtaRor;
            this.DtaPio = registroBase.DtaPio;
            this.DtaSap = registroBase.DtaSap;
            this.DtaUve = registroBase.DtaUve;
            this.CondicaoCreditoAutobusca = registroBase.CondicaoCreditoAutobusca;
            this.StoreLocationOws = registroBase.StoreLocationOws;
            this.StoreNameOws = registroBase.StoreNameOws;
            this.ClientIdOws = registroBase.ClientIdOws;
            this.ClientSecretOws = registroBase.ClientSecretOws;
            this.UrlSgPadraoOws = registroBase.UrlSgPadraoOws;
            this.UtilizaOws = registroBase.UtilizaOws;
            this.UrlOws = registroBase.UrlOws;
            this.CertificadoClienteOws = registroBase.CertificadoClienteOws;
            this.CertificadoServidorOws = registroBase.CertificadoServidorOws;
            this.DirArquivosOws = registroBase.DirArquivosOws;
            this.DtaUltComunicacaoConfin = registroBase.DtaUltComunicacaoConfin;
            this.BloqQualidadeSales = registroBase.BloqQualidadeSales;
            this.BloqComercialSales = registroBase.BloqComercialSales;
            this.UtilizaSalesForce = registroBase.UtilizaSalesForce;
            this.UtilizaSalesFordfacil = registroBase.UtilizaSalesFordfacil;
            this.UsuarioSalesForce = registroBase.UsuarioSalesForce;
            this.SenhaSalesForce = registroBase.SenhaSalesForce;
            this.TokenSalesForce = registroBase.TokenSalesForce;
            this.UrlSalesForce = registroBase.UrlSalesForce;
            this.ClientSecretSalesForce = registroBase.ClientSecretSalesForce;
            this.ClientIdSalesForce = registroBase.ClientIdSalesForce;
            this.UtilizaFordseis = registroBase.UtilizaFordseis;
            this.FrequenciaSeis = registroBase.FrequenciaSeis;
            this.PrecoPromocaoAutoBusca = registroBase.PrecoPromocaoAutoBusca;
            this.ClientIdFs = registroBase.ClientIdFs;
            this.ClientSecretFs = registroBase.ClientSecretFs;
            // Last assignment of the constructor. No later step fills in or checks values, so the
            // instance is complete once the constructor returns.
            this.UtilizaOwsProd = registroBase.UtilizaOwsProd;
        }
    }
}
