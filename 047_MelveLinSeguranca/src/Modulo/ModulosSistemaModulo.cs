using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;

namespace MelveLin.Seguranca.Modulo;

/// <summary>
/// Configurações de modulos do sistema
/// </summary>
public static class ModulosSistemaModulo
{
    /// <summary>
    /// Modulos que são de exclusivo desenvolvimento da Beltaro 
    /// </summary>
    private static List<String> modulosSistema;


    /// <summary>
    /// BeltaroData | Contabilidade (BELTAROSecurity.Product.ContabilidadeConsts.XXX) CTB
    /// </summary>
    public const string Contabilidade = "CTB";

    /// <summary>
    /// BeltaroData | Central de Atendimento ao Cliente (BELTAROSecurity.Product.AtendimentoConsts.XXX) CAC
    /// </summary>
    public const string CentralAtendimentoCliente = "CAC";

    /// <summary>
    /// BeltaroData | Fabrica (BELTAROSecurity.Product.ProducaoConsts.XXX) FAB
    /// </summary>
    public const string Fabrica = "FAB";

    /// <summary>
    /// BeltaroData | Faturamento (BELTAROSecurity.Product.VendasConsts.XXX) FAT
    /// </summary>
    public const string Faturamento = "FAT";

    /// <summary>
    /// BeltaroData | Financeiro (BELTAROSecurity.Product.FinanceiroConsts.XXX) FIN
    /// </summary>
    public const string Financeiro = "FIN";

    /// <summary>
    /// BeltaroData | Integração Catalogo Eletrônico (BELTAROSecurity.Product.ICEConsts.XXX) ICE
    /// </summary>
    public const string IntegracaoCatalogoEletronico = "ICE";

    /// <summary>
    /// BeltaroData | Oficina (BELTAROSecurity.Product.OficinaConsts.XXX) OFI
    /// </summary>
    public const string Oficina = "OFI";

    /// <summary>
    /// BeltaroData | Peças (BELTAROSecurity.Product.PecasConsts.XXX) PEC
    /// </summary>
    public const string Pecas = "PEC";

    /// <summary>
    /// BeltaroData | Veiculo (BELTAROSecurity.Product.VeiculoConsts.XXX) VEI
    /// </summary>
    public const string Veiculo = "VEI";

    /// <summary>
    /// BeltaroData | Executive Information System (BELTAROSecurity.Product.EISConsts.XXX) EIS
    /// </summary>
    public const string ExecutiveInformationSystem = "EIS";

    /// <summary>
    /// BeltaroData | EIS - Multi-Empresa (BELTAROSecurity.Product.EISMultEmpresaConsts.XXX) EIM
    /// </summary>
    public const string EISMultEmpresa = "EIM";

    /// <summary>
    /// BeltaroData | Controle de cotas de consorcio (BELTAROSecurity.Product.ConsorcioConsts.XXX) CCC
    /// </summary>
    public const string ControleCotasConsorcio = "CCC";

    /// <summary>
    /// BeltaroData | Integração WebMotors (BELTAROSecurity.Product.IntegracaoWebMotorsConsts.XXX) IWM
    /// </summary>
    public const string IntegracaoWebMotors = "IWM";

    /// <summary>
    /// BeltaroData | Integração sistema de garantias GM (BELTAROSecurity.Product.IntegracaoGarantiaGMConsts.XXX) IGG
    /// </summary>
    public const string IntegracaoGarantiaGM = "IGG";


    /// <summary>
    /// 26- Gestok - (BELTAROSecurity.Product.GestokConsts.XXX) GTK
    /// </summary>
    public const string Gestok = "GTK";


    /// <summary>
    /// 27 - Modulo Ativo Fixo (BELTAROSecurity.Product.AtivoFixoConsts.XXX) AFX
    /// </summary>
    public const string AtivoFixo = "AFX";


    /// <summary>
    /// 28 - Controle de Locações (BELTAROSecurity.Product.ControleLocacaoConstas.XXX) LOC
    /// </summary>
    public const string ControleLocacoes = "LOC";


    /// <summary>
    /// 29 - Produto CRMPLUS (BELTAROSecurity.Product.CRMMaxPlusConsts.XXX) CRP
    /// </summary>
    public const string CRMPlus = "CRP";


    /// <summary>
    /// 30 - Controle de Contrato de Manutenção de Maquinas (BELTAROSecurity.Product.ContratoManutenacaoMaquinasConsts.XXX) CMM
    /// </summary>
    public const string ContratoManutencaoMaquinas = "CMM";


    /// <summary>
    /// 31 - Distribuidores LP (BELTAROSecurity.Product.DistribuidoresLPConsts.XXX) DST
    /// </summary>
    public const string Distribuidor = "DST";

    /// <summary>
    /// 32 - Modulo Comissões Customizadas (BELTAROSecurity.Product.ModuloComissoesCustomizadasConsts.XXX) MCC
    /// </summary>
    public const string ModuloComissoesCustomizadas = "MCC";

    /// <summary>
    /// 34 - Apollo Mobile (BELTAROSecurity.Product.ApolloMobileConsts.XXX) APM
    /// </summary>
    public const string ApolloMobile = "APM";

    /// <summary>
    /// 35 - Painel de Monitoramento (BELTAROSecurity.Product.PainelDeMonitoramentoFunctionConsts.XXX) PDM
    /// </summary>
    public const string PainelDeMonitoramento = "PDM";

    /// <summary>
    /// 36 - Integração Indiana Seguros (BELTAROSecurity.Product.IntegracaoIndianaSegurosConsts.XXX) IIS
    /// </summary>
    public const string IntegracaoIndianaSeguros = "IIS";

    /// <summary>
    /// 37 - Integração Bancária PagFor - Layout 240 (BELTAROSecurity.Product.IntegracaoPagForConsts.XXX) IPF
    /// </summary>
    public const string IntegracaoPagFor = "IPF";

    /// <summary>
    /// 38 - Comunicaçao Montadora (BELTAROSecurity.Product.ComunicacaoMontadoraConsts.XXX) CFX
    /// </summary>
    public const string ComunicacaoMontadora = "CFX";

    /// <summary>
    /// 39 - TEFDedicadoApollo (BELTAROSecurity.Product.TEFDedicadoApolloConsts.XXX) TDA
    /// </summary>
    public const string TEFDedicadoApollo = "TDA";

    /// <summary>
    /// 40 - RegimeEspecialTributacao (BELTAROSecurity.Product.RegimeEspecialTributacaoConsts.XXX) RET
    /// </summary>
    public const string RegimeEspecialTributacao = "RET";

    /// <summary>
    /// 41 - Exportador Condominio Soluções Varejo (BELTAROSecurity.Product.ExportadorCondominioSolucoesConsts.XXX) ECS
    /// </summary>
    public const string ExportadorCondominioSolucoes = "ECS";

    /// <summary>
    /// 42 - F&I Plus (BELTAROSecurity.Product.FIPlusConsts.XXX) FIP
    /// </summary>
    public const string FIPlus = "FIP";

    /// <summary>
    /// 43 - F&I Brasil (BELTAROSecurity.Product.FIBrasilConsts.XXX) FIB
    /// </summary>
    public const string FIBrasil = "FIB";

    /// <summary>
    /// 44 - F&I 2Process (BELTAROSecurity.Product.FI2ProcessConsts.XXX) FI2
    /// </summary>
    public const string FI2Process = "FI2";

    /// <summary>
    /// 45 - F&I Avonale (BELTAROSecurity.Product.FIAvonaleConsts.XXX) FIA
    /// </summary>
    public const string FIAvonale = "FIA";

    /// <summary>
    /// 46 - ApolloWeb (BELTAROSecurity.Product.ApolloWebConsts.XXX) AWB
    /// </summary>
    public const string ApolloWeb = "AWB";

    /// <summary>
    /// 47 - Integração Dígitro (BELTAROSecurity.Product.IntegracaoDigitroConsts.XXX) IDI
    /// </summary>
    public const string IntegracaoDigitro = "IDI";

    /// <summary>
    /// 48 - Nota Fiscal Eletrônica Municipal (BELTAROSecurity.Product.NotaFiscalEletronicaMunicipal.XXX) NFM
    /// </summary>
    public const string NFEMunicipal = "NFM";

    /// <summary>
    /// 49 - Exportador Condominio Soluções Atacado (BELTAROSecurity.Product.ExportadorCondominioAtacadoConsts.XXX) ECA
    /// </summary>
    public const string ExportadorCondominioAtacado = "ECA";

    /// <summary>
    /// 50 - JD Power Consultoria (BELTAROSecurity.Product.JdPowerConsts.XXX) JDP
    /// </summary>
    public const string JDPower = "JDP";

    /// <summary>
    /// 51 - Exportador Condominio Soluções Excelência em Vendas (BELTAROSecurity.Product.ExportadorCondominioExcelenciaConsts.XXX) ECE
    /// </summary>
    public const string ExportadorCondominioExcelencia = "ECE";

    /// <summary>
    /// 52 - Integração Site Carclick (BELTAROSecurity.Product.IntegracaoCarclickConsts.XXX) ICK
    /// </summary>
    public const string IntegracaoCarclick = "ICK";

    /// <summary>
    /// 53 - Integração Siade (BELTAROSecurity.Product.IntegracaoSiadeConsts.XXX) IGS
    /// </summary>
    public const string IntegracaoSiade = "IGS";

    /// <summary>
    /// 54 - MelveLin Boutique (BELTAROSecurity.Product.MelveLinBoutiqueConsts.XXX) LDB
    /// </summary>
    public const string MelveLinBoutique = "LDB";

    /// <summary>
    /// 55 - Exportador Valvivia Service Express (BELTAROSecurity.Product.ExportadorValviviaExpressConsts.XXX) EAE
    /// </summary>
    public const string ExportadorValviviaExpress = "EAE";

    /// <summary>
    /// 56 - MelveLin TEF (BELTAROSecurity.Product.MelveLinTEFConsts.XXX) LDT
    /// </summary>
    public const string MelveLinTEF = "LDT";

    /// <summary>
    /// 57 - Exportador Estoque Peças (BELTAROSecurity.Product.ExportadorEstoquePecasConsts.XXX) EEP
    /// </summary>
    public const string ExportadorEstoquePecas = "EEP";

    /// <summary>
    /// 58 - MelveLin Dashboard (BELTAROSecurity.Product.MelveLinDashboardConsts.XXX) LDD
    /// </summary>
    public const string MelveLinDashboard = "LDD";

    /// <summary>
    /// 59 - Gestão Materiais de Consumo (BELTAROSecurity.Product.GestaoMateriaisConsumoConsts.XXX) GMA
    /// </summary>
    public const string GestaoMateriaisConsumo = "GMA";

    /// <summary>
    /// 60 - Integração VMotors Consulta (BELTAROSecurity.Product.IntegracaoVMotorsConsultaConsts.XXX) IVC
    /// </summary>
    public const string IntegracaoVMotorsConsulta = "IVC";

    /// <summary>
    /// 61 - Integração VMotors Avaliações (BELTAROSecurity.Product.IntegracaoVMotorsAvaliacoesConsts.XXX) IVA
    /// </summary>
    public const string IntegracaoVMotorsAvaliacoes = "IVA";

    /// <summary>
    /// 62 - Integração Central Telefônica (BELTAROSecurity.Product.IntegracaoCentralTelefonicaConsts.XXX) ICT
    /// </summary>
    public const string IntegracaoCentralTelefonica = "ICT";

    /// <summary>
    /// 63 - Integração Salesforce LANRERIA (BELTAROSecurity.Product.IntegracaoSalesForceConsts.XXX) ISF
    /// </summary>
    public const string IntegracaoSalesForce = "ISF";

    /// <summary>
    /// 64 - Bravos (BELTAROSecurity.Product.BravosConsts.XXX) BVS
    /// </summary>
    public const string Bravos = "BVS";

    /// <summary>
    /// 65 - DRARORO (Onninet) (BELTAROSecurity.Product.DRAROROConsts.XXX) DRARORO
    /// </summary>
    public const string DRARORO = "DRARORO";

    /// <summary>
    /// 66 - Selrozo (BELTAROSecurity.Product.SelrozoConsts.XXX) TOY
    /// </summary>
    public const string Selrozo = "TOY";

    /// <summary>
    /// 67 - Integração Simova (BELTAROSecurity.Product.IntegracaoSimovaConsts.XXX) SIM
    /// </summary>
    public const string IntegracaoSimova = "SIM";

    /// <summary>
    /// 68 - AutoShop (BELTAROSecurity.Product.AutoShopConsts.XXX) AUT
    /// </summary>
    public const string AutoShop = "AUT";

    /// <summary>
    /// 69 - Reshop (BELTAROSecurity.Product.ReShopConsts.XXX) RSP
    /// </summary>
    public const string Reshop = "RSP";

    /// <summary>
    /// 70 - Catalogo TopMotive (BELTAROSecurity.Product.CatalogoTopMotiveConsts.XXX) CTM
    /// </summary>
    public const string CatalogoTopmotive = "CTM";

    /// <summary>
    /// 71 - IntegracaoComLink (BELTAROSecurity.Product.IntegracaoComLinkConsts.XXX) ICL
    /// </summary>
    public const string IntegracaoComlink = "ICL";

    /// <summary>
    /// 71 - IntegracaoUber (BELTAROSecurity.Product.IntegracaoUberConsts.XXX) U4B
    /// </summary>
    public const string IntegracaoUber = "U4B";

    /// <summary>
    /// 74 - Integração Renave (BELTAROSecurity.Product.IntegracaoRenaveConsts) REN
    /// </summary>
    public const string IntegracaoRenave = "REN";

    /// <summary>
    /// 75 - IntegracaoEPecas (BELTAROSecurity.Product.IntegracaoEPecasConsts.XXX) IEP
    /// </summary>
    public const string IntegracaoEPecas = "IEP";

    /// <summary>
    /// 86 - Simulador GM (BELTAROSecurity.Product.SimuladorGMConsts.XXX) AGM
    /// </summary>
    public const string AGM = "AGM";


    /// <summary>
    /// 76 - SmartAPI eCommerce  (BELTAROSecurity.Product.SmartApiECommerceConsts.XXX) E01
    /// </summary>
    public const string SmartApiECommerce = "E01";

    /// <summary>
    /// 77 - SmartAPI eCommerce Peças Premium (BELTAROSecurity.Product.SmartApiECommercePremiumConsts.XXX) E02
    /// </summary>
    public const string SmartApiECommercePremium = "E02";

    /// <summary>
    /// 78 - SmartAPI Faturamento (BELTAROSecurity.Product.SmartApiFaturamentoConsts.XXX) F01
    /// </summary>
    public const string SmartApiFaturamento = "F01";

    /// <summary>
    /// 79 - SmartAPI Financeiro (BELTAROSecurity.Product.SmartApiFinanceiroConsts.XXX) F02
    /// </summary>
    public const string SmartApiFinanceiro = "F02";

    /// <summary>
    /// 80 - SmartAPI Gerencial Fiscal (BELTAROSecurity.Product.SmartApiGerencialFiscalConsts.XXX) G01
    /// </summary>
    public const string SmartApiGerencialFiscal = "G01";

    /// <summary>
    /// 81 - SmartAPI Gerencial Oficina (BELTAROSecurity.Product.SmartApiGerencialOficinaConsts.XXX) G02
    /// </summary>
    public const string SmartApiGerencialOficina = "G02";

    /// <summary>
    /// 82 - SmartAPI Gerencial Peças (BELTAROSecurity.Product.SmartApiGerencialPecasConsts.XXX) G03
    /// </summary>
    public const string SmartApiGerencialPecas = "G03";

    /// <summary>
    /// 83 - SmartAPI Gerencial Veículos (BELTAROSecurity.Product.SmartApiGerencialVeiculosConsts.XXX) G04
    /// </summary>
    public const string SmartApiGerencialVeiculos = "G04";

    /// <summary>
    /// 84 - SmartAPI Gestão Administrativa (BELTAROSecurity.Product.SmartApiGestaoAdministrativaConsts.XXX) G05
    /// </summary>
    public const string SmartApiGestaoAdministrativa = "G05";

    /// <summary>
    /// 85 - SmartAPI Oficina (BELTAROSecurity.Product.SmartApiOficinaConsts.XXX) O01
    /// </summary>
    public const string SmartApiOficina = "O01";

    /// <summary>
    /// 86 - SmartAPI Oficina Premium (BELTAROSecurity.Product.SmartApiOficinaPremiumConsts.XXX) O02
    /// </summary>
    public const string SmartApiOficinaPremium = "O02";

    /// <summary>
    /// 87 - SmartAPI Peças Balcão (BELTAROSecurity.Product.SmartApiPecasBalcaoConsts.XXX) P01
    /// </summary>
    public const string SmartApiPecasBalcao = "P01";

    /// <summary>
    /// 88 - SmartAPI Peças Balcão Premium (BELTAROSecurity.Product.SmartApiPecasBalcaoPremiumConsts.XXX) P02
    /// </summary>
    public const string SmartApiPecasBalcaoPremium = "P02";

    /// <summary>
    /// 89 - SmartAPI Peças Balcão Premium PLUS (BELTAROSecurity.Product.SmartApiPecasBalcaoPremiumPlusConsts.XXX) P03
    /// </summary>
    public const string SmartApiPecasBalcaoPremiumPlus = "P03";

    /// <summary>
    /// 90 - SmartAPI Segurança (BELTAROSecurity.Product.SmartApiSegurancaConsts.XXX) S01
    /// </summary>
    public const string SmartApiSeguranca = "S01";

    /// <summary>
    /// 91 - SmartAPI Veículos CRM (BELTAROSecurity.Product.SmartApiVeiculosCRMConsts.XXX) V01
    /// </summary>
    public const string SmartApiVeiculosCRM = "V01";

    /// <summary>
    /// 92 - SmartAPI Gestão ShowRoom (BELTAROSecurity.Product.SmartApiGestaoShowRoomConsts.XXX) V02
    /// </summary>
    public const string SmartApiGestaoShowRoom = "V02";

    /// <summary>
    /// 93 - SmartAPI Gestão ShowRoom Premium (BELTAROSecurity.Product.SmartApiGestaoShowRoomPremiumConsts.XXX) V03
    /// </summary>
    public const string SmartApiGestaoShowRoomPremium = "V03";

    /// <summary>
    /// 94 - SmartAPI Leads Veículos (BELTAROSecurity.Product.SmartApiLeadsVeiculosConsts.XXX) V04
    /// </summary>
    public const string SmartApiLeadsVeiculos = "V04";

    /// <summary>
    /// 78 - Integração Credere (BELTAROSecurity.Product.IntegracaoCredereConsts.XXX) CRE
    /// </summary>
    public const string IntegracaoCredere = "CRE";

    /// <summary>
    /// 79 - Integração Beltaro Promo (BELTAROSecurity.Product.IntegracaoBeltaroPromoConsts.XXX) ILP
    /// </summary>
    public const string IntegracaoBeltaroPromo = "ILP";

    /// <summary>
    /// Integração Aleph eCommerce (BELTAROSecurity.Product.IntegracaoAlephConsts.XXX) IAL
    /// </summary>
    public const string IntegracaoAleph = "IAL";

    /// <summary>
    /// Integração Aleph eCommerce FULL (BELTAROSecurity.Product.IntegracaoAlephFullConsts.XXX) IAF
    /// </summary>
    public const string IntegracaoAlephFull = "IAF";

    /// <summary>
    /// 82 - Integração Beltaro eCommerce (BELTAROSecurity.Product.IntegracaoBeltaroEcommerceConsts.XXX) ILE
    /// </summary>
    public const string IntegracaoBeltaroEcommerce = "ILE";

    /// <summary>
    /// 83 - Integração Beltaro eCommerce OMNI (BELTAROSecurity.Product.IntegracaoBeltaroEcommerceOmniConsts.XXX) ILO
    /// </summary>
    public const string IntegracaoBeltaroEcommerceOmni = "ILO";

    /// <summary>
    /// 84 - Integração Mercado Livre FULL (BELTAROSecurity.Product.IntegracaoMercadoLivreFullConsts.XXX) IMF
    /// </summary>
    public const string IntegracaoMercadoLivreFull = "IMF";

    /// <summary>
    /// 86 - Integração PLUGG.TO (BELTAROSecurity.Product.IntegracaoPluggToConsts.XXX) IPT
    /// </summary>
    public const string IntegracaoPluggTo = "IPT";

    /// <summary>
    /// 87 - Integração PLUGG.TO Mercado Livre FULL (BELTAROSecurity.Product.IntegracaoPluggToFullConsts.XXX) ITF
    /// </summary>
    public const string IntegracaoPluggToFull = "ITF";


    /// <summary>
    /// Lista com os módulos do sistema
    /// </summary>
    /// <returns></returns>
    public static List<string> ModulosSistema()
    {
        // The list is built once and kept in a static field, so later calls return that same
        // instance. It is rebuilt only when the field is null or has no items. A caller that adds,
        // removes or reorders entries changes what every later caller sees, and a caller that
        // clears it causes the next call to rebuild the full catalogue.
        if (modulosSistema is null || modulosSistema.Count < 1)
        {
            // A new list is created rather than refilling the old one, so a reference a caller
            // still holds to an emptied list stays empty.
            modulosSistema = new List<string>();

            // Every code constant declared above should be added here, or it will never appear in
            // the catalogue. The order of these calls does not matter, because the list is sorted
            // right after. Nothing checks for duplicates, so adding the same constant twice lists
            // it twice.
            modulosSistema.Add(Contabilidade);
            modulosSistema.Add(CentralAtendimentoCliente);
            modulosSistema.Add(Fabrica);
            modulosSistema.Add(Faturamento);
            modulosSistema.Add(Financeiro);
            modulosSistema.Add(IntegracaoCatalogoEletronico);
            modulosSistema.Add(Oficina);
            modulosSistema.Add(Pecas);
            modulosSistema.Add(Veiculo);
            modulosSistema.Add(ExecutiveInformationSystem);
            modulosSistema.Add(EISMultEmpresa);
            modulosSistema.Add(ControleCotasConsorcio);
            modulosSistema.Add(IntegracaoWebMotors);
            modulosSistema.Add(IntegracaoGarantiaGM);
            modulosSistema.Add(Gestok);
            modulosSistema.Add(AtivoFixo);
            modulosSistema.Add(ControleLocacoes);
            modulosSistema.Add(CRMPlus);
            modulosSistema.Add(ContratoManutencaoMaquinas);
            modulosSistema.Add(Distribuidor);
            modulosSistema.Add(ModuloComissoesCustomizadas);
            modulosSistema.Add(ApolloMobile);
            modulosSistema.Add(PainelDeMonitoramento);
            modulosSistema.Add(IntegracaoIndianaSeguros);
            modulosSistema.Add(IntegracaoPagFor);
            modulosSistema.Add(ComunicacaoMontadora);
            modulosSistema.Add(TEFDedicadoApollo);
            modulosSistema.Add(RegimeEspecialTributacao);
            modulosSistema.Add(ExportadorCondominioSolucoes);
            modulosSistema.Add(FIPlus);
            modulosSistema.Add(FIBrasil);
            modulosSistema.Add(FI2Process);
            modulosSistema.Add(FIAvonale);
            modulosSistema.Add(ApolloWeb);
            modulosSistema.Add(IntegracaoDigitro);
            modulosSistema.Add(NFEMunicipal);
            modulosSistema.Add(ExportadorCondominioAtacado);
            modulosSistema.Add(JDPower);
            modulosSistema.Add(ExportadorCondominioExcelencia);
            modulosSistema.Add(IntegracaoCarclick);
            modulosSistema.Add(IntegracaoSiade);
            modulosSistema.Add(MelveLinBoutique);
            modulosSistema.Add(ExportadorValviviaExpress);
            modulosSistema.Add(MelveLinTEF);
            modulosSistema.Add(ExportadorEstoquePecas);
            modulosSistema.Add(MelveLinDashboard);
            modulosSistema.Add(GestaoMateriaisConsumo);
            modulosSistema.Add(IntegracaoVMotorsConsulta);
            modulosSistema.Add(IntegracaoVMotorsAvaliacoes);
            modulosSistema.Add(IntegracaoCentralTelefonica);
            modulosSistema.Add(IntegracaoSalesForce);
            modulosSistema.Add(Bravos);
            modulosSistema.Add(DRARORO);
            modulosSistema.Add(Selrozo);
            modulosSistema.Add(IntegracaoSimova);
            modulosSistema.Add(AutoShop);
            modulosSistema.Add(Reshop);
            modulosSistema.Add(CatalogoTopmotive);
            modulosSistema.Add(IntegracaoComlink);
            modulosSistema.Add(IntegracaoUber);
            modulosSistema.Add(AGM);
            modulosSistema.Add(IntegracaoRenave);
            modulosSistema.Add(IntegracaoEPecas);
            modulosSistema.Add(IntegracaoCredere);
            modulosSistema.Add(IntegracaoBeltaroPromo);
            modulosSistema.Add(IntegracaoAleph);
            modulosSistema.Add(IntegracaoAlephFull);
            modulosSistema.Add(IntegracaoBeltaroEcommerce);
            modulosSistema.Add(IntegracaoBeltaroEcommerceOmni);
            modulosSistema.Add(IntegracaoMercadoLivreFull);
            modulosSistema.Add(IntegracaoPluggTo);
            // A new module also needs a case in ObterDescricaoProduto. Without one, the catalogue
            // still lists its code, but its description falls back to the generic unknown-product
            // text.
            modulosSistema.Add(IntegracaoPluggToFull);
            // Ordena os itens, para ficar sempre na mesma a ordem de apresentação
            modulosSistema.Sort(delegate (String a, String b)
            {
                // string.CompareTo compares using the current culture, so letters and digits sort
                // the way that culture orders them. For example, "AFX" comes before "AGM", and
                // "CTB" comes before "CTM". Because every code here is three upper-case ASCII
                // characters, the resulting order is stable from one run to the next.
                return a.CompareTo(b);
            });
        }
        // The same instance held in the static field is returned, not a copy.
        return modulosSistema;
    }

    /// <summary>
    /// Vai no banco de dados, e realiza a consulta se a empresa tem o produto baseado em sua CHAVE
    /// </summary>
    /// <param name="empresa">Empresa</param>
    /// <param name="produto">Produto pedido</param>
    public static void ValidarChaveProduto(int empresa, string produto)
    {
        // The product counts as licensed only when ProdutoLiberado returns true for this company
        // and code. The third argument is always passed as false here.
        if(!ChaveMelveLinModulo.ProdutoLiberado(empresa, produto, false))
        {
            // An unlicensed product stops the request with an exception instead of returning a
            // flag. Callers therefore continue past this method only when the key covers the
            // product. The message names both the company and the product.
            throw new BeltaroParametrosRequestInvalidos(ObterMensagemDeErro(empresa, produto));
        }
    }

    /// <summary>
    /// Retorna a mensagem de erro
    /// </summary>
    /// <param name="empresa">Empresa</param>
    /// <param name="produto">Produto</param>
    /// <returns></returns>
    public static string ObterMensagemDeErro(int empresa, string produto)
    {
        // Example: company 12 asking for "FIN" produces "Empresa [12] não possui chave de
        // liberação para o produto [FIN-Financeiro]." An unknown code still yields a message, with
        // the fallback description after the dash.
        return $"Empresa [{empresa}] não possui chave de liberação para o produto [{produto}-{ObterDescricaoProduto(produto)}].";
    }

    /// <summary>
    /// Método para retornar a descrição do produto
    /// </summary>
    /// <returns></returns>
    public static String ObterDescricaoProduto(string produto)
    {
        // The match is an exact, case-sensitive comparison against the constants, so "fin" or "
        // FIN" falls to the default case. A null produto also reaches the default case and does
        // not throw.
        switch (produto)
        {
            case Contabilidade:
                return "Contabilidade";
            case CentralAtendimentoCliente:
                return "Central de Atendimento ao Cliente";
            case Fabrica:
                return "Fábrica";
            case Faturamento:
                return "Faturamento";
            case Financeiro:
                return "Financeiro";
            case IntegracaoCatalogoEletronico:
                return "Integração Catálogo Eletrônico";
            case Oficina:
                return "Oficina";
            case Pecas:
                return "Peças";
            case Veiculo:
                return "Veículo";
            case ExecutiveInformationSystem:
                return "Executive Information System";
            case EISMultEmpresa:
                return "EIS - Multi-Empresa";
            case ControleCotasConsorcio:
                return "Controle de Cotas de Consórcio";
            case IntegracaoWebMotors:
                return "Integração WebMotors";
            case IntegracaoGarantiaGM:
                return "Integração Sistema de Garantia GM";
            case Gestok:
                return "Gestok";
            case AtivoFixo:
                return "Ativo Fixo";
            case ControleLocacoes:
                return "Controle de Locações";
            case CRMPlus:
                return "CRM Plus";
            case ContratoManutencaoMaquinas:
                return "Controle Contrato Manut. Máquinas";
            case Distribuidor:
                return "Distribuidor";
            case ModuloComissoesCustomizadas:
                return "Módulo Comissões Customizadas";
            case ApolloMobile:
                return "Apollo Mobile";
            case PainelDeMonitoramento:
                return "Painel de Monitoramento";
            case IntegracaoIndianaSeguros:
                return "Integração Indiana Seguros";
            case IntegracaoPagFor:
                return "Integração Bancária PagFor Layout 240";
            case ComunicacaoMontadora:
                return "Comunicaçao Montadora";
            case TEFDedicadoApollo:
                return "TEF Dedicado Apollo";
            case RegimeEspecialTributacao:
                return "Regime Especial de Tributação";
            case ExportadorCondominioSolucoes:
                return "Exportador Condomínio Soluções Varejo";
            case FIPlus:
                return "F&I Plus";
            case FIBrasil:
                return "F&I Brasil";
            case FI2Process:
                return "F&I 2Process";
            case FIAvonale:
                return "F&I Avonale";
            case ApolloWeb:
                return "ApolloWeb";
            case IntegracaoDigitro:
                return "Integração Dígitro";
            case NFEMunicipal:
                return "Nota Fiscal Eletrônica Municipal";
            case ExportadorCondominioAtacado:
                return "Exportador Condomínio Soluções Atacado";
            case JDPower:
                return "JD Power Consultoria";
            case ExportadorCondominioExcelencia:
                return "Exportador Condomínio Soluções - Excelência em Vendas";
            case IntegracaoCarclick:
                return "Integração Site Carclick";
            case IntegracaoSiade:
                return "Integração Siade";
            case MelveLinBoutique:
                return "MelveLin - Boutique";
            case ExportadorValviviaExpress:
                return "Exportador Valvivia Service Express";
            case MelveLinTEF:
                return "MelveLin TEF";
            case ExportadorEstoquePecas:
                return "Exportador Estoque Peças";
            case MelveLinDashboard:
                return "MelveLin Dashboard";
            case GestaoMateriaisConsumo:
                return "Gestão Materiais de Consumo";
            case IntegracaoVMotorsConsulta:
                return "Integração VMotors Consulta";
            case IntegracaoVMotorsAvaliacoes:
                return "Integração VMotors Avaliações";
            case IntegracaoCentralTelefonica:
                return "Integração Central Telefônica";
            case IntegracaoSalesForce:
                return "Integração Salesforce LANRERIA";
            case Bravos:
                return "Bravos";
            case DRARORO:
                // This case returns the code constant itself, so the description shown is "DRARORO".
                return DRARORO;
            case Selrozo:
                return "Selrozo";
            case IntegracaoSimova:
                return "Integração Simova";
            case AutoShop:
                return "AutoShop";
            case Reshop:
                return "Reshop";
            case CatalogoTopmotive:
                return "Catálogo TopMotive";
            case IntegracaoComlink:
                return "Integração ComLink";
            case IntegracaoUber:
                return "Integração Uber";
            case IntegracaoRenave:
                return "Integração Renave";
            case AGM:
                // This case returns the code constant itself, so the description shown is "AGM".
                return AGM;
            case IntegracaoCredere:
                return "Integração Credere";
            case IntegracaoBeltaroPromo:
                return "Integração Beltaro Promo";
            case IntegracaoAleph:
                return "Integracao Aleph eCommerce";
            case IntegracaoAlephFull:
                return "Integracao Aleph eCommerce Mercado Livre FULL";
            case IntegracaoBeltaroEcommerce:
                return "Integracao BeltaroEcommerce";
            case IntegracaoBeltaroEcommerceOmni:
                return "Integracao BeltaroEcommerce OMNI";
            case IntegracaoMercadoLivreFull:
                return "Integracao Mercado Livre FULL";
            case IntegracaoPluggTo:
                return "Integracao PLUGG.TO";
            case IntegracaoPluggToFull:
                return "Integracao PLUGG.TO Mercado Livre FULL";
            // Unknown, misspelled or null codes all get this fixed text, so the description alone
            // cannot tell them apart.
            default:
                return "Produto não identificado";
        }
    }
}
