/*
 * Builds the client update payload and the envelope that carries a client request.
 * FatClienteUpdateModel's constructor takes an edited record and the record as it was. It copies
 * each listed property from the edited record onto the new instance and keeps only the client key
 * from the old one, in OriginalCliente, so the result holds the new data plus the key it replaces.
 * FatClienteRequestModel inherits the Empresa, Revenda and Usuario keys from
 * FatClienteUsuarioModel and adds the client record with its natural-person and legal-entity data
 * as separate objects. A request's Registro has the type the update constructor expects for its
 * edited record; nothing in this file makes that call.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Inherits every FatClienteModel property and adds OriginalCliente. Declaring this one
    /// constructor removes the implicit parameterless one, so this constructor is the only way to
    /// build an instance. It implicitly runs FatClienteModel's parameterless constructor before its
    /// own body.
    /// </summary>
    public class FatClienteUpdateModel : FatClienteModel
    {
        /// <summary>
        /// Client key before the edit, read from registroOriginal. Compare it with Cliente to see
        /// whether the key itself changed: a record whose key moves from 1001 to 1002 yields
        /// OriginalCliente 1001 and Cliente 1002, while equal values mean the key stayed the same.
        /// </summary>
        public int OriginalCliente { get; set; }

        /// <summary>
        /// Neither argument is checked, so a null registroBase or registroOriginal throws
        /// NullReferenceException at its first member access, before any later assignment runs.
        /// registroOriginal contributes Cliente alone; none of its other values is read, however
        /// much they differ from registroBase.
        /// </summary>
        public FatClienteUpdateModel(FatClienteModel registroBase, FatClienteBaseModel registroOriginal)
        {
            // The only read from registroOriginal; every assignment after this one reads
            // registroBase.
            OriginalCliente = registroOriginal.Cliente;
            // From here on, each line copies one property by name from registroBase onto this
            // instance. A FatClienteModel property without a line of its own is not carried over
            // and keeps whatever value it had after the base construction.
            Cliente = registroBase.Cliente;
            Nome = registroBase.Nome;
            Fisjur = registroBase.Fisjur;
            Clifor = registroBase.Clifor;
            SituacaoCredito = registroBase.SituacaoCredito;
            Tipocli = registroBase.Tipocli;
            TipoviaEntrega = registroBase.TipoviaEntrega;
            TipoviaCobranca = registroBase.TipoviaCobranca;
            Usuario = registroBase.Usuario;
            Categoria = registroBase.Categoria;
            ProdutorRural = registroBase.ProdutorRural;
            // Delivery address block; the billing block follows at LogradouroCobranca. The two
            // CEPs are copied far below, at CepCobranca and CepEntrega, so an address field that
            // is added or moved has to be checked in both places.
            LogradouroEntrega = registroBase.LogradouroEntrega;
            ComplementoEntrega = registroBase.ComplementoEntrega;
            BairroEntrega = registroBase.BairroEntrega;
            MunicipioEntrega = registroBase.MunicipioEntrega;
            UfEntrega = registroBase.UfEntrega;
            LogradouroCobranca = registroBase.LogradouroCobranca;
            ComplementoCobranca = registroBase.ComplementoCobranca;
            BairroCobranca = registroBase.BairroCobranca;
            MunicipioCobranca = registroBase.MunicipioCobranca;
            UfCobranca = registroBase.UfCobranca;
            EnderecoMala = registroBase.EnderecoMala;
            EnderecoCobranca = registroBase.EnderecoCobranca;
            Ramal = registroBase.Ramal;
            // Balances, credit limits and purchase figures are copied exactly as registroBase
            // holds them. None is recomputed or merged with registroOriginal, so an outdated
            // figure in the edited record passes straight into the update.
            SaldoAnteriorPagar = registroBase.SaldoAnteriorPagar;
            SaldoAnteriorReceber = registroBase.SaldoAnteriorReceber;
            InfluenciaCompra1 = registroBase.InfluenciaCompra1;
            Telefone = registroBase.Telefone;
            // Tax and withholding flags, such as IsentarIss, ReterInss, ReterIr and
            // RetemPisCofins, and the Pct rates further down are copied one by one.
            // ClienteFechamentoOsModel and ObterIssqnRetidoResponseModel carry several of the same
            // names.
            BloqueioCredito = registroBase.BloqueioCredito;
            ClassificacaoAbc = registroBase.ClassificacaoAbc;
            ClassificacaoAbcRennotia = registroBase.ClassificacaoAbcRennotia;
            Conceito = registroBase.Conceito;
            CaixaPostal = registroBase.CaixaPostal;
            Celular = registroBase.Celular;
            // Dates also come from registroBase, DtaUltimaAlteracao included. Nothing in this
            // constructor stamps the current time, so a change time appears in the update only if
            // registroBase already holds it.
            DtaCadastro = registroBase.DtaCadastro;
            DtaMaiorFatura = registroBase.DtaMaiorFatura;
            // Phone parts are scattered: Telefone sits above, DDDTelefone here, and DDDCelular,
            // DDDFax and RamalFax further down. Any change to how phones are carried means finding
            // each of these lines separately.
            DDDTelefone = registroBase.DDDTelefone;
            DtaUltimoMovimento = registroBase.DtaUltimoMovimento;
            DtaUltimaFatura = registroBase.DtaUltimaFatura;
            EMailTrabalho = registroBase.EMailTrabalho;
            EMailCasa = registroBase.EMailCasa;
            Fax = registroBase.Fax;
            DDDCelular = registroBase.DDDCelular;
            Debitos = registroBase.Debitos;
            ValPrimeiraFatura = registroBase.ValPrimeiraFatura;
            DtaInicioAtividades = registroBase.DtaInicioAtividades;
            DtaAprovacaoCredito = registroBase.DtaAprovacaoCredito;
            DtaPrimeiraFatura = registroBase.DtaPrimeiraFatura;
            ValMaiorCompra = registroBase.ValMaiorCompra;
            ValUltimaCompra = registroBase.ValUltimaCompra;
            ValMaiorFatura = registroBase.ValMaiorFatura;
            Fantasia = registroBase.Fantasia;
            ValUltimaFatura = registroBase.ValUltimaFatura;
            InfluenciaCompra2 = registroBase.InfluenciaCompra2;
            IsentarIss = registroBase.IsentarIss;
            LimiteCredito = registroBase.LimiteCredito;
            Observacao = registroBase.Observacao;
            RecebeEmail = registroBase.RecebeEmail;
            RecebeMaladireta = registroBase.RecebeMaladireta;
            Origem = registroBase.Origem;
            CodigoClienteFilial = registroBase.CodigoClienteFilial;
            Regiao = registroBase.Regiao;
            PctDesconto = registroBase.PctDesconto;
            NumeroCobranca = registroBase.NumeroCobranca;
            NumeroEntrega = registroBase.NumeroEntrega;
            PrecoGarantiaPecas = registroBase.PrecoGarantiaPecas;
            CalculaIcmretVendaDe = registroBase.CalculaIcmretVendaDe;
            DDDFax = registroBase.DDDFax;
            RamalFax = registroBase.RamalFax;
            TipoCobranca = registroBase.TipoCobranca;
            Avalista = registroBase.Avalista;
            DtaUltimaAlteracao = registroBase.DtaUltimaAlteracao;
            TituloPrevisao = registroBase.TituloPrevisao;
            CodAtivServicoMunic = registroBase.CodAtivServicoMunic;
            CobraTaxa = registroBase.CobraTaxa;
            Segmento = registroBase.Segmento;
            ClienteEstrangeiro = registroBase.ClienteEstrangeiro;
            Transportadora = registroBase.Transportadora;
            HorarioColeta = registroBase.HorarioColeta;
            Mailing = registroBase.Mailing;
            CodigoOrgid = registroBase.CodigoOrgid;
            CodigoTpid = registroBase.CodigoTpid;
            CodigoUnidadeOperacional = registroBase.CodigoUnidadeOperacional;
            ClienteVip = registroBase.ClienteVip;
            UsuIndicouVip = registroBase.UsuIndicouVip;
            DtaIndicacaoVip = registroBase.DtaIndicacaoVip;
            DtaInclusaoEspecial = registroBase.DtaInclusaoEspecial;
            ClienteSincronizacao = registroBase.ClienteSincronizacao;
            EnquadradoNoSimples = registroBase.EnquadradoNoSimples;
            NumeroTransportadora = registroBase.NumeroTransportadora;
            TranspAereo = registroBase.TranspAereo;
            TranspRodoviario = registroBase.TranspRodoviario;
            TranspMaritimo = registroBase.TranspMaritimo;
            ReterInss = registroBase.ReterInss;
            IcmsComoDesconto = registroBase.IcmsComoDesconto;
            Sistematica = registroBase.Sistematica;
            DtaCadastroSistematica = registroBase.DtaCadastroSistematica;
            DisponibilidadeCredito = registroBase.DisponibilidadeCredito;
            DisponibilidadeCreditoOut = registroBase.DisponibilidadeCreditoOut;
            FpAvista = registroBase.FpAvista;
            FpLeasing = registroBase.FpLeasing;
            FpCdc = registroBase.FpCdc;
            FpFiname = registroBase.FpFiname;
            FpConsorcio = registroBase.FpConsorcio;
            GrauDifAprovCred = registroBase.GrauDifAprovCred;
            GarantiaEst = registroBase.GarantiaEst;
            ContratoManut = registroBase.ContratoManut;
            OficinaPropria = registroBase.OficinaPropria;
            EstoqueProprio = registroBase.EstoqueProprio;
            Revisao = registroBase.Revisao;
            SeguroRennotia = registroBase.SeguroRennotia;
            SeguroOut = registroBase.SeguroOut;
            QtdSegurados = registroBase.QtdSegurados;
            Bolsao = registroBase.Bolsao;
            CodigoPais = registroBase.CodigoPais;
            NomePais = registroBase.NomePais;
            HomePage = registroBase.HomePage;
            DescOperacoes = registroBase.DescOperacoes;
            DtaConfirmacao = registroBase.DtaConfirmacao;
            PecasGenuinasMb = registroBase.PecasGenuinasMb;
            Renov = registroBase.Renov;
            TreinamentoOperacao = registroBase.TreinamentoOperacao;
            AvaliacaoAtendOficina = registroBase.AvaliacaoAtendOficina;
            AceitaContatado = registroBase.AceitaContatado;
            ClienteFord = registroBase.ClienteFord;
            CodAri = registroBase.CodAri;
            CodAtivEcoAnp = registroBase.CodAtivEcoAnp;
            CodInstalacaoAnp = registroBase.CodInstalacaoAnp;
            // From here to VeiPreferidoSportourer come the media, style-attribute and
            // preferred-vehicle answers. They have the same names as the properties of
            // RetornaRegistrosStarclassModel.
            MidiaTvRennotia = registroBase.MidiaTvRennotia;
            MidiaInternetRennotia = registroBase.MidiaInternetRennotia;
            MidiaRevistasRennotia = registroBase.MidiaRevistasRennotia;
            MidiaJornaisRennotia = registroBase.MidiaJornaisRennotia;
            MidiaRadioRennotia = registroBase.MidiaRadioRennotia;
            MidiaOutrosRennotia = registroBase.MidiaOutrosRennotia;
            MidiaOutrosDescRennotia = registroBase.MidiaOutrosDescRennotia;
            ObsEntrevistaConsRennotia = registroBase.ObsEntrevistaConsRennotia;
            DtaEntrevistaConsRennotia = registroBase.DtaEntrevistaConsRennotia;
            EmpresaOrigem = registroBase.EmpresaOrigem;
            RevendaOrigem = registroBase.RevendaOrigem;
            // Sent markers, such as EnviadoH3s, EnviadoDbm and EnviadoDatalake, are copied
            // unchanged along with their dates, so building an update neither sets nor resets them
            // by itself.
            EnviadoH3s = registroBase.EnviadoH3s;
            GrupoCliente = registroBase.GrupoCliente;
            AceitaSms = registroBase.AceitaSms;
            PaisCelular = registroBase.PaisCelular;
            AtributoEstilo = registroBase.AtributoEstilo;
            AtributoConforto = registroBase.AtributoConforto;
            AtributoDesempenho = registroBase.AtributoDesempenho;
            AtributoPreco = registroBase.AtributoPreco;
            AtributoDesign = registroBase.AtributoDesign;
            AtributoSeguranca = registroBase.AtributoSeguranca;
            AtributoOutros = registroBase.AtributoOutros;
            AtributoOutrosDesc = registroBase.AtributoOutrosDesc;
            VeiPreferidoSedan = registroBase.VeiPreferidoSedan;
            VeiPreferidoAmg = registroBase.VeiPreferidoAmg;
            VeiPreferidoAllroad = registroBase.VeiPreferidoAllroad;
            VeiPreferidoRoadster = registroBase.VeiPreferidoRoadster;
            VeiPreferidoCoupe = registroBase.VeiPreferidoCoupe;
            VeiPreferidoSportourer = registroBase.VeiPreferidoSportourer;
            ParecerCredito = registroBase.ParecerCredito;
            DtaUltimaClassificacao = registroBase.DtaUltimaClassificacao;
            ReterIr = registroBase.ReterIr;
            PoliticaPreco = registroBase.PoliticaPreco;
            ClienteTitular = registroBase.ClienteTitular;
            TipoDependente = registroBase.TipoDependente;
            FonePrincipal = registroBase.FonePrincipal;
            ImprimirLiquidoNf = registroBase.ImprimirLiquidoNf;
            EnviadoSerasa = registroBase.EnviadoSerasa;
            ObsIssRetido = registroBase.ObsIssRetido;
            NotaSomenteXml = registroBase.NotaSomenteXml;
            PctIssqnRetido = registroBase.PctIssqnRetido;
            Procon = registroBase.Procon;
            Twitter = registroBase.Twitter;
            Facebook = registroBase.Facebook;
            Cadeirante = registroBase.Cadeirante;
            ContatoDomingo = registroBase.ContatoDomingo;
            ContatoSegunda = registroBase.ContatoSegunda;
            ContatoTerca = registroBase.ContatoTerca;
            ContatoQuarta = registroBase.ContatoQuarta;
            ContatoQuinta = registroBase.ContatoQuinta;
            ContatoSexta = registroBase.ContatoSexta;
            ContatoSabado = registroBase.ContatoSabado;
            ContatoHorarioIni = registroBase.ContatoHorarioIni;
            ContatoHorarioFim = registroBase.ContatoHorarioFim;
            InativoConsultas = registroBase.InativoConsultas;
            DtaTransmDbm = registroBase.DtaTransmDbm;
            EnviadoDbm = registroBase.EnviadoDbm;
            CodClienteSap = registroBase.CodClienteSap;
            CartaoFidelidadeBematech = registroBase.CartaoFidelidadeBematech;
            CodigoAntt = registroBase.CodigoAntt;
            EhZonaFrancaManaus = registroBase.EhZonaFrancaManaus;
            Hog = registroBase.Hog;
            EmiteCupom = registroBase.EmiteCupom;
            EmiteNotasFiscais = registroBase.EmiteNotasFiscais;
            ConsideraNfeB2b = registroBase.ConsideraNfeB2b;
            PctIrPeca = registroBase.PctIrPeca;
            PctIrServico = registroBase.PctIrServico;
            ClienteCitroen = registroBase.ClienteCitroen;
            ClienteSales = registroBase.ClienteSales;
            PctCargaTribMedia = registroBase.PctCargaTribMedia;
            SeparaTitulo = registroBase.SeparaTitulo;
            TipoTributacaoServicos = registroBase.TipoTributacaoServicos;
            NroPassaporte = registroBase.NroPassaporte;
            // The CEPs for the billing and delivery address blocks copied near the top.
            CepCobranca = registroBase.CepCobranca;
            CepEntrega = registroBase.CepEntrega;
            HogPerDesc = registroBase.HogPerDesc;
            DtaSerasaRelato = registroBase.DtaSerasaRelato;
            ComoAbaterTitulosDevolucao = registroBase.ComoAbaterTitulosDevolucao;
            DtaValidadeCartaoHog = registroBase.DtaValidadeCartaoHog;
            PessoaPoliticamenteExposta = registroBase.PessoaPoliticamenteExposta;
            ProdutorRuralSemContraNota = registroBase.ProdutorRuralSemContraNota;
            SituacaoIrregular = registroBase.SituacaoIrregular;
            Deficiencia = registroBase.Deficiencia;
            RelacionamentoDealer = registroBase.RelacionamentoDealer;
            MotivoNaoRelacao = registroBase.MotivoNaoRelacao;
            ContatoPreferencial = registroBase.ContatoPreferencial;
            ControlarGaragem = registroBase.ControlarGaragem;
            EnderecoPreferencial = registroBase.EnderecoPreferencial;
            PontoReferenciaEntrega = registroBase.PontoReferenciaEntrega;
            PontoReferenciaCobranca = registroBase.PontoReferenciaCobranca;
            EMailPreferencial = registroBase.EMailPreferencial;
            Linkedin = registroBase.Linkedin;
            Pinterest = registroBase.Pinterest;
            Instagram = registroBase.Instagram;
            DataLimiteCredito = registroBase.DataLimiteCredito;
            PctIrVeiculos = registroBase.PctIrVeiculos;
            EhMei = registroBase.EhMei;
            PctSomaMei = registroBase.PctSomaMei;
            PoliticaPecasBalcao = registroBase.PoliticaPecasBalcao;
            PoliticaPecasOficina = registroBase.PoliticaPecasOficina;
            ObjetivoVenda = registroBase.ObjetivoVenda;
            Fidelidade = registroBase.Fidelidade;
            PctIrLubrificantes = registroBase.PctIrLubrificantes;
            RetemPisCofins = registroBase.RetemPisCofins;
            FaixaSalarialFamiliar = registroBase.FaixaSalarialFamiliar;
            SegmentoPadrao = registroBase.SegmentoPadrao;
            CliforInativo = registroBase.CliforInativo;
            PctIrAcessorio = registroBase.PctIrAcessorio;
            PctIrCombustivel = registroBase.PctIrCombustivel;
            PctIrOutros = registroBase.PctIrOutros;
            IndicadorIe = registroBase.IndicadorIe;
            FormaContatoPreferida = registroBase.FormaContatoPreferida;
            AceitaAlteracaoXml = registroBase.AceitaAlteracaoXml;
            UsarCtrlExpedicaoFcx = registroBase.UsarCtrlExpedicaoFcx;
            IndicativoCprbReinf = registroBase.IndicativoCprbReinf;
            CodigosPagtoIrReinf = registroBase.CodigosPagtoIrReinf;
            CodigosPagtoPccReinf = registroBase.CodigosPagtoPccReinf;
            TipoServicoReinf = registroBase.TipoServicoReinf;
            EnviadoDatalake = registroBase.EnviadoDatalake;
            DtaEnviadoDatalake = registroBase.DtaEnviadoDatalake;
            InfSolicitacaoServico = registroBase.InfSolicitacaoServico;
            CodigoCfdf = registroBase.CodigoCfdf;
            RelacaoMotivoNaoRetencao = registroBase.RelacaoMotivoNaoRetencao;
            FormaContatoVenda = registroBase.FormaContatoVenda;
            FormaContatoPosVenda = registroBase.FormaContatoPosVenda;
            UrlRastreamento = registroBase.UrlRastreamento;
            ClienteSelrozo = registroBase.ClienteSelrozo;
            ClienteTransportadora = registroBase.ClienteTransportadora;
            DiasfatRecon = registroBase.DiasfatRecon;
            DiasavisoRecon = registroBase.DiasavisoRecon;
            DtaUltimoEnvioAlvodor = registroBase.DtaUltimoEnvioAlvodor;
            CodigoClienteAlvodor = registroBase.CodigoClienteAlvodor;
            ClienteRecapagemAlvodor = registroBase.ClienteRecapagemAlvodor;
            StatusEnvioAlvodor = registroBase.StatusEnvioAlvodor;
            DtaUltimoEnvioLcAlvodor = registroBase.DtaUltimoEnvioLcAlvodor;
            // Copied like any other flag, so the update carries whatever anonymisation state
            // registroBase has.
            Anonimizado = registroBase.Anonimizado;
            TipoTransacaoOficina = registroBase.TipoTransacaoOficina;
            UtilizaGalraren = registroBase.UtilizaGalraren;
            IdReshop = registroBase.IdReshop;
            CustomerIdReshop = registroBase.CustomerIdReshop;
            FornecServicoTerceiro = registroBase.FornecServicoTerceiro;
            NisOptInAdNews = registroBase.NisOptInAdNews;
            NisOptInDisclaimerAdNews = registroBase.NisOptInDisclaimerAdNews;
            NisOptInFinance = registroBase.NisOptInFinance;
            NisOptInDisclaimerFinance = registroBase.NisOptInDisclaimerFinance;
            AceitaContatoFlychat = registroBase.AceitaContatoFlychat;
            EmailAutomatico = registroBase.EmailAutomatico;
            EhPessoaObrigada = registroBase.EhPessoaObrigada;
            ServidorPublico = registroBase.ServidorPublico;
            EhMe = registroBase.EhMe;
            EhEireli = registroBase.EhEireli;
            TituloUnicoOsGarantia = registroBase.TituloUnicoOsGarantia;
            ClienteConcorrente = registroBase.ClienteConcorrente;
            AceitaWhatsapp = registroBase.AceitaWhatsapp;
            AceitaMidiasSociais = registroBase.AceitaMidiasSociais;
            AceitaSistemas = registroBase.AceitaSistemas;
            AceitaVideo = registroBase.AceitaVideo;
            DtaEnvioScania = registroBase.DtaEnvioScania;
            PossuiWhatsapp = registroBase.PossuiWhatsapp;
            AprovaAutoServter = registroBase.AprovaAutoServter;
            // Consent pairs, one for contact and one for surveys, for each of home e-mail, work
            // e-mail, phone and mobile. Each of the eight lines stands alone, so dropping one
            // loses that channel's choice without affecting the others.
            EMailCasaAceitaContato = registroBase.EMailCasaAceitaContato;
            EMailCasaAceitaPesquisa = registroBase.EMailCasaAceitaPesquisa;
            EMailTrabAceitaContato = registroBase.EMailTrabAceitaContato;
            EMailTrabAceitaPesquisa = registroBase.EMailTrabAceitaPesquisa;
            TelefoneAceitaContato = registroBase.TelefoneAceitaContato;
            TelefoneAceitaPesquisa = registroBase.TelefoneAceitaPesquisa;
            CelularAceitaContato = registroBase.CelularAceitaContato;
            CelularAceitaPesquisa = registroBase.CelularAceitaPesquisa;
            ProdutorRuralOptFolhapag = registroBase.ProdutorRuralOptFolhapag;
            TurfviewCodSegmento = registroBase.TurfviewCodSegmento;
            TurfviewCodArea = registroBase.TurfviewCodArea;
            TurfviewNomArea = registroBase.TurfviewNomArea;
            BloqueadoParaDesconto = registroBase.BloqueadoParaDesconto;
            ValMinimoReterIrrfCli = registroBase.ValMinimoReterIrrfCli;
            GrupoEmpresarial = registroBase.GrupoEmpresarial;
            // The last copied property. A property added to FatClienteModel reaches updates only
            // after a matching line is added to this list.
            ClassificacaoRennotia = registroBase.ClassificacaoRennotia;
        }
    }

    /// <summary>
    /// Holds the three integer keys Empresa, Revenda and Usuario that requests share. Because they
    /// are plain int, an omitted value arrives as 0 and cannot be told apart from a real 0.
    /// </summary>
    public class FatClienteUsuarioModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
    /// <summary>
    /// The inherited keys plus the client record and its two person records. Nothing here enforces
    /// which of PessoaFisica and PessoaJuridica is filled in, and each reference is null when it is
    /// not set.
    /// </summary>
    public class FatClienteRequestModel : FatClienteUsuarioModel
    {
        /// <summary>
        /// Plain bool, so it reads false unless set.
        /// </summary>
        public bool ClienteFabricante { get; set; }
        /// <summary>
        /// The same type as the registroBase parameter of FatClienteUpdateModel's constructor, so
        /// it can be passed there directly.
        /// </summary>
        public FatClienteModel Registro { get; set; }
        public FatPessoaFisicaModel PessoaFisica { get; set; }
        public FatPessoaJuridicaModel PessoaJuridica { get; set; }
    }
}
