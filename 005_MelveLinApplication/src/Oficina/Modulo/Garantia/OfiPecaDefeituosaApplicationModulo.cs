/*
 * Serves the defective warranty parts screen of the workshop. It works out which inputs the client
 * shows from the dealer's brand, and it reads, saves and deletes defective-part rows. It fills
 * those rows from a service order or from GM, GWM or HD warranty requests, keeps the RALRETOR and
 * CHRY/JEEP mirror items, and emits the receipt invoice for the parts. In most methods, the brand
 * returned by gerRevendaModulo.ObterMarca for the company and dealer picks the branch. Invoice
 * emission takes two calls: BuscaSalvarNotaFiscal checks the total, reserves operation numbers,
 * creates the contact and computes weights and the observation, and SalvarInfoEmissaoNFRec then
 * writes the invoice header, items, totals and cash-front entry. Imported rows get their unit
 * price from the workshop parameters BasePrecoGar and PerPrecoGar, and each import path repeats
 * that same rule.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.ObreBex.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Faturamento.Modulo;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using MelveLin.Geral;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Fabrica.ObreBex;
using MelveLin.DTO.Models.Geral;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.Pecas.Modulos;
using System.Text;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Obvavex;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Application.Oficina.Modulo.Garantia
{
    /// <summary>
    /// Most collaborators are built in the two constructors on the same IMelveLinDbContext and
    /// receive the optional transaction from the methods below. The three modules created in field
    /// initializers, and some objects created inside methods, get no context from this class.
    /// </summary>
    public class OfiPecaDefeituosaApplicationModulo : BaseModulo
    {
        /// <summary>
        /// Used only for the defect, supplier and warranty-type selection lookups. Unlike the
        /// fields assigned in the constructors, these are created without a context.
        /// </summary>
        private readonly OfiMntDefeitoModulo ofiMntDefeitoModulo = new OfiMntDefeitoModulo();
        private readonly OfiFornecedorModulo ofiFornecedorModulo = new OfiFornecedorModulo();
        private readonly OfiTipoGarantiaModulo ofiTipoGarantiaModulo = new OfiTipoGarantiaModulo();
        private readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo;
        private readonly GmcGwmSgSolicitacaoModulo gmcGwmSgSolicitacaoModulo;
        private readonly OfiPecaOSModulo ofiPecaOSModulo;
        private readonly OfiPecaDefeituosaModulo ofiPecaDefeituosaModulo;
        private readonly OfiParametroModulo ofiParametroModulo;
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo;
        private readonly GmcGwmSgItemModulo gmcGwmSgItemModulo;
        private readonly GmcSgItemModulo gmcSgItemModulo;
        private readonly GmcSgSolicitacaoModulo gmcSgSolicitacaoModulo;
        private readonly GmcParametroModulo gmcParametroModulo;
        private readonly GerRevendaModulo gerRevendaModulo;
        private readonly HadSgSolicitacaoModulo hadSgSolicitacaoModulo;
        private readonly HadSgItemModulo hadSgItemModulo;
        private readonly VwbParametroModulo vwbParametroModulo;
        private readonly FatMovimentoCapaModulo fatMovimentoCapaModulo;
        private readonly FatVendedorModulo fatVendedorModulo;
        private readonly ChrEspelhoItemModulo chrEspelhoItemModulo;
        private readonly FiaEspelhoItemModulo fiaEspelhoItemModulo;
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly CacContatoModulo cacContatoModulo;
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly GerOperacaoModulo gerOperacaoModulo;
        private readonly FatOperacaoModulo fatOperacaoModulo;
        private readonly FatDadoAdicionalModulo fatDadoAdicionalModulo;
        private readonly FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo;
        private readonly PecParametroModulo pecParametroModulo;
        private readonly OfiPecaOSMaistribModulo ofiPecaOSMaistribModulo;
        private readonly FatMovimentoDescLivreModulo fatMovimentoDescLivreModulo;
        private readonly FatFrenteCaixaModulo fatFrenteCaixaModulo;

        /// <summary>
        /// User-facing messages thrown as BeltaroException by several methods of this class.
        /// </summary>
        public readonly string strNroOS = "Nenhum número de ordem de serviço Informado!";
        public readonly string strTransacao = "Nenhuma transação Informada!";
        public readonly string strScLinha = "Nenhum número da solicitação de crédito Informado!";
        public readonly string strNroSolicitacao = "Nenhum número da solicitação Informado!";
        /// <summary>
        /// RALRETOR wording of the error ValidaSgOsMarcaException raises when both an OS number and
        /// a launch number are given.
        /// </summary>
        public readonly string strAlertaNroSolicitacao = "Deverá ser informado o Número da O.S. ou o Código Espelho.";
        /// <summary>
        /// Thrown by SalvarPecaDefeituosaEspelhoItem for DRARORO, MITS and SUZU when a row with the
        /// same item and SG already exists.
        /// </summary>
        public readonly string strExistePecaNroOS = "Já existe uma peça cadastrada nesta O.S. com o mesmo número de S.G.";
        /// <summary>
        /// Thrown when TipoGarantia is outside 1 to 2. In ObterDadosOrdemServico, 1 reads from
        /// invoice headers and 2 reads from service orders.
        /// </summary>
        public readonly string strTipoGarantia = "Só é aceito Tipo de Garantia -->1 -> Balção 2 - > Oficina";
        public readonly string strInformeNroSg = "Informe Nro. da S.G";
        public readonly string strItemEstoquePub = "Nenhum item estoque público Informado!";
        /// <summary>
        /// Thrown by BuscaSalvarNotaFiscal when the summed quantity times unit price of the rows is
        /// exactly zero.
        /// </summary>
        public readonly string strPecasDefeituosasNF = "Não poderá ser emitida a NF porque o valor total das peças é de R$ 0,00.\r\nVerifique o Valor de Garantia informado no cadastro de Itens, no menu: \r\nPeças > Cadastro > Itens, campo \"Garantia\".";


        /// <summary>
        /// Uses the context set up by BaseModulo's parameterless constructor and hands it to every
        /// collaborator assigned here.
        /// </summary>
        public OfiPecaDefeituosaApplicationModulo() : base()
        {
            cacContatoModulo = new CacContatoModulo(this.DbContext);
            funcoesGerais = new FuncoesGerais(this.DbContext);
            fatDadoAdicionalModulo = new FatDadoAdicionalModulo(this.DbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(this.DbContext);
            gerOperacaoModulo = new GerOperacaoModulo(this.DbContext);
            fatOperacaoModulo = new FatOperacaoModulo(this.DbContext);
            fatMovimentoDescLivreModulo = new FatMovimentoDescLivreModulo(this.DbContext);
            fatMovimentoCapaModulo = new FatMovimentoCapaModulo(this.DbContext);
            ofiPecaDefeituosaModulo = new OfiPecaDefeituosaModulo(this.DbContext);
            fatFrenteCaixaModulo = new FatFrenteCaixaModulo(this.DbContext);
            ofiParametroModulo = new OfiParametroModulo(this.DbContext);
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(this.DbContext);
            ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(this.DbContext);
            gerRevendaModulo = new GerRevendaModulo(this.DbContext);
            funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo(this.DbContext);
            chrEspelhoItemModulo = new ChrEspelhoItemModulo(this.DbContext);
            fiaEspelhoItemModulo = new FiaEspelhoItemModulo(this.DbContext);
            pecItemEstoqueModulo = new PecItemEstoqueModulo(this.DbContext);
            fatVendedorModulo = new FatVendedorModulo(this.DbContext);
            pecParametroModulo = new PecParametroModulo(this.DbContext);
            ofiPecaOSMaistribModulo = new OfiPecaOSMaistribModulo(this.DbContext);

            vwbParametroModulo = new VwbParametroModulo(this.DbContext);
            hadSgItemModulo = new HadSgItemModulo(this.DbContext);
            hadSgSolicitacaoModulo = new HadSgSolicitacaoModulo(this.DbContext);
            gerRevendaModulo = new GerRevendaModulo(this.DbContext);
            gmcParametroModulo = new GmcParametroModulo(this.DbContext);
            gmcSgSolicitacaoModulo = new GmcSgSolicitacaoModulo(this.DbContext);
            gmcSgItemModulo = new GmcSgItemModulo(this.DbContext);
            gmcGwmSgItemModulo = new GmcGwmSgItemModulo(this.DbContext);
            ofiPecaOSModulo = new OfiPecaOSModulo(this.DbContext);
            gmcGwmSgSolicitacaoModulo = new GmcGwmSgSolicitacaoModulo(this.DbContext);
        }

        /// <summary>
        /// Passes the caller's context to the base and to each collaborator assigned here, so this
        /// class works against the caller's context.
        /// </summary>
        public OfiPecaDefeituosaApplicationModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            cacContatoModulo = new CacContatoModulo(dbContext);
            funcoesGerais = new FuncoesGerais(dbContext);
            fatDadoAdicionalModulo = new FatDadoAdicionalModulo(dbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(dbContext);
            gerOperacaoModulo = new GerOperacaoModulo(dbContext);
            fatOperacaoModulo = new FatOperacaoModulo(dbContext);
            fatMovimentoDescLivreModulo = new FatMovimentoDescLivreModulo(dbContext);
            fatMovimentoCapaModulo = new FatMovimentoCapaModulo(dbContext);
            ofiPecaDefeituosaModulo = new OfiPecaDefeituosaModulo(dbContext);
            fatFrenteCaixaModulo = new FatFrenteCaixaModulo(dbContext);
            ofiParametroModulo = new OfiParametroModulo(dbContext);
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(dbContext);
            ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(dbContext);
            gerRevendaModulo = new GerRevendaModulo(dbContext);
            funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo(dbContext);
            chrEspelhoItemModulo = new ChrEspelhoItemModulo(dbContext);
            fiaEspelhoItemModulo = new FiaEspelhoItemModulo(dbContext);
            pecItemEstoqueModulo = new PecItemEstoqueModulo(dbContext);
            fatVendedorModulo = new FatVendedorModulo(dbContext);
            pecParametroModulo = new PecParametroModulo(dbContext);
            ofiPecaOSMaistribModulo = new OfiPecaOSMaistribModulo(dbContext);

            vwbParametroModulo = new VwbParametroModulo(dbContext);
            hadSgItemModulo = new HadSgItemModulo(dbContext);
            hadSgSolicitacaoModulo = new HadSgSolicitacaoModulo(dbContext);
            gerRevendaModulo = new GerRevendaModulo(dbContext);
            gmcParametroModulo = new GmcParametroModulo(dbContext);
            gmcSgSolicitacaoModulo = new GmcSgSolicitacaoModulo(dbContext);
            gmcSgItemModulo = new GmcSgItemModulo(dbContext);
            gmcGwmSgItemModulo = new GmcGwmSgItemModulo(dbContext);
            ofiPecaOSModulo = new OfiPecaOSModulo(dbContext);
            gmcGwmSgSolicitacaoModulo = new GmcGwmSgSolicitacaoModulo(dbContext);
        }

        /// <summary>
        /// Builds the screen's visibility flags and labels for a company and dealer. The flags come
        /// from the Habilita/Habilitar helpers, and the labels and FluxoSG come from the brand
        /// checks below. Example: GM with VerificaUtilizaGwm returning 'S' gets FluxoSG 0, GM
        /// otherwise gets 1, HAR or HAD gets 2, and any other brand keeps the model's default.
        /// </summary>
        public ObterInputVisiveisResponseModel ObterInputVisiveis(PecaDefeituosaBaseModel pFiltro)
        {
            var response = new ObterInputVisiveisResponseModel();

            // Default label, replaced for VW below.
            response.LabelNro = "Nro. OS";

            // Brand codes are compared as exact, case-sensitive strings throughout this class.
            string marca = gerRevendaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda);

            response.HabilitarBtnLerSG = HabilitaLerSG(marca);

            response.HabilitarRgTipoSG = HabilitarRgTipoSG(pFiltro.Empresa, pFiltro.Revenda, marca);

            // Returns both whether the launch-number field is enabled and its label. The label
            // stays unset for FORD and for brands where the field is disabled.
            var hablitarNroLancamento = HabilitarNroLancamento(pFiltro.Empresa, pFiltro.Revenda, marca);

            response.HabilitarNroLancamento = hablitarNroLancamento.StatusControle;
            response.LabelNroLancamento = hablitarNroLancamento.LabelControle;

            response.HabilitarImportarOS = HabilitarImportarOS(marca);

            // PEUG matches both this check and the dossier-column check below, so it gets both
            // labels.
            if (marca == "RENNOTIA" || marca == "FORD" || marca == "RALRETOR" || marca == "PEUG" || marca == "CHRY" || marca == "JEEP")
            {
                response.LabelGridMouse = "Duplo click altera o número da S.G.";
            }
            if (marca == "VW")
            {
                response.LabelNro = "Nro. OS/NF.";
            }
            if (marca == "PEUG")
            {
                response.LabelColuna5Grid = "Nro. Dossiê";
            }
            if (marca == "GM")
            {
                // A null result, like any value other than 'S', selects flow 1.
                char? utilizaGwm = gmcParametroModulo.VerificaUtilizaGwm(pFiltro.Empresa, pFiltro.Revenda);
                response.FluxoSG = utilizaGwm == 'S' ? 0 : 1;
            }

            if (marca == "HAR" || marca == "HAD")
            {
                response.FluxoSG = 2;
            }

            return response;
        }

        /// <summary>
        /// Decides whether the request-number input of the include dialog is read-only. VW and FORD
        /// allow editing only while no SG number has been given (null, empty or whitespace); every
        /// other brand keeps it read-only. The LANRERIA mirror tab is always off.
        /// </summary>
        public ObterInputVisiveisResponseIncluirModalModel ObterInputVisiveisIncluirModal(ObterInputVisiveisResquestIncluirModalModel pFiltro)
        {
            ObterInputVisiveisResponseIncluirModalModel response = new ObterInputVisiveisResponseIncluirModalModel();
            response.HabilitaTabEspelhoLANRERIA = false;

            string marca = gerRevendaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda);

            if (marca == "VW" || marca == "FORD")
            {
                if (string.IsNullOrWhiteSpace(pFiltro.NroSg))
                {
                    response.HabilitaReadOnlyNroSolicitacao = false;
                }
                else
                {
                    response.HabilitaReadOnlyNroSolicitacao = true;
                }
            }
            else
            {
                response.HabilitaReadOnlyNroSolicitacao = true;
            }

            return response;
        }

        /// <summary>
        /// Shows the upper information block of the GWM read dialog only when a non-blank
        /// transaction has been typed; otherwise the flag keeps its default.
        /// </summary>
        public ObterInputVisiveisLerSggwmModalResponseModel ObterInputVisiveisLerSggwmModal(ObterInputVisiveisLerSggwmModalRequestModel pFiltro)
        {
            var response = new ObterInputVisiveisLerSggwmModalResponseModel();

            if (!string.IsNullOrWhiteSpace(pFiltro.Transacao))
            {
                response.HabilitaInformacaoSuperior = true;
            }

            return response;
        }

        /// <summary>
        /// The certificate-date input of the invoice dialog is hidden for GM and whenever the
        /// launch number is positive, and shown otherwise. A null NroLancamento compares as not
        /// greater than 0, so it keeps the input shown.
        /// </summary>
        public ObterInputVisiveisNotaFiscalModalResponseModel ObterInputVisiveisNotaFiscalModal(ObterInputVisiveisNotaFiscalModalRequestModel pFiltro)
        {
            var response = new ObterInputVisiveisNotaFiscalModalResponseModel();

            string marca = gerRevendaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda);

            response.blnDataCertificado = true;

            if (marca == "GM" || pFiltro.NroLancamento > 0)
            {
                response.blnDataCertificado = false;
            }

            return response;
        }

        /// <summary>
        /// True when the service order already has a part row for the given internal item code. The
        /// GM, GWM and HD import paths use it to skip request items that are not on the OS.
        /// </summary>
        public bool ExistePecaOS(ExistePecaOSRequestModel pFiltro)
        {
            return ofiPecaOSModulo.ObterOfiPecaOSPorItemEstoque(new ObterOfiPecaOSPorItemEstoqueRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NroOS = pFiltro.NroOs,
                ItemEstoque = pFiltro.ItemEstoque
            }) != null;
        }

        /// <summary>
        /// Selection lookups that only forward to the owning module; fMultiplaEscolha is passed
        /// through unchanged.
        /// </summary>
        public SelRegistro SelRegistroPecaDefeito(SelRegistroDefeitoRequestModel pFiltro, bool fMultiplaEscolha)
        {
            return ofiMntDefeitoModulo.SelRegistroDefeito(pFiltro, fMultiplaEscolha);
        }

        public SelRegistro SelRegistroPecaFornecedor(SelRegistroPecaFornecedorRequestModel pFiltro, bool fMultiplaEscolha)
        {
            return ofiFornecedorModulo.SelRegistroPecaFornecedor(pFiltro, fMultiplaEscolha);
        }

        public OfiPecaDefeituosaModel ObterRegistroOfiPecaDefeituosa(ObterRegistroOfiPecaDefeituosaRequestModel pFiltro)
        {
            return ofiPecaDefeituosaModulo.ObterRegistroOfiPecaDefeituosa(pFiltro);
        }

        public SelRegistro SelRegistroTipoGarantia(SelRegistroTipoGarantiaRequestModel pFiltro, bool fMultiplaEscolha)
        {
            return ofiTipoGarantiaModulo.SelRegistroTipoGarantia(pFiltro, fMultiplaEscolha);
        }

        public SelRegistro SelRegistroRetornaSCLinha(SelRegistroRetornaSCLinhaRequestModel pFiltro, bool fMultiplaEscolha)
        {
            return gmcSgSolicitacaoModulo.SelRegistroRetornaSCLinha(pFiltro, fMultiplaEscolha);
        }

        public SelRegistro SelRegistroRetornaTransacao(SelRegistroRetornaTransacaoRequestModel pFiltro, bool fMultiplaEscolha)
        {
            return gmcGwmSgSolicitacaoModulo.SelRegistroRetornaTransacao(pFiltro, fMultiplaEscolha);
        }

        /// <summary>
        /// Static because it forwards to a static method of HadSgSolicitacaoModulo; it uses no
        /// instance state.
        /// </summary>
        public static SelRegistro SelRegistroRetornaSolicitacaoHd(SelRegistroRetornaSolicitacaoHdRequestModel pFiltro, bool fMultiplaEscolha)
        {
            return HadSgSolicitacaoModulo.SelRegistroRetornaSolicitacaoHd(pFiltro, fMultiplaEscolha);
        }

        /// <summary>
        /// Lists the defective parts of one OS or request. It validates the warranty type, then
        /// normalises the OS, SG and launch numbers through ValidaSGAndOS. When a launch number is
        /// present it checks the dealer's client and the user's seller department, then queries and
        /// copies each row into the response. CalculaPesoItens calls this method too, so these
        /// checks also gate weight calculation.
        /// </summary>
        public List<ObterRegistrosListaPecaDefeituosaResponseModel> ObterRegistrosListaPecaDefeituosa(ObterRegistrosListaPecaDefeituosaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            if (pFiltro.TipoGarantia < 1 || pFiltro.TipoGarantia > 2)
            {
                throw new BeltaroException(strTipoGarantia);
            }

            // The optional transaction is forwarded to the brand lookup and the queries, so this
            // method can run inside the caller's transaction.
            string marca = gerRevendaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda, transaction);
            var retVdfSgSolicitacao = ValidaSGAndOS(new ValidaSGAndOSRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Marca = marca,
                NroLancamento = pFiltro.NroLancamento,
                NroOs = pFiltro.NroOs,
                TipoGarantia = pFiltro.TipoGarantia
            });

            // Zero and null both mean no launch number. Only a real launch number requires the
            // dealer's client code and a seller department for the user.
            if (pFiltro.NroLancamento != null && pFiltro.NroLancamento != 0)
            {
                if (gerRevendaModulo.ClienteRevenda(pFiltro.Empresa, pFiltro.Revenda, null) == null)
                {
                    throw new BeltaroException("Código do Cliente da Filial não encontrado no Cadastro de Revendas.");
                }

                // A department of 0 counts as not found.
                if (fatVendedorModulo.ObterVendedorDepartamento(new ObterVendedorDepartamentoRequestModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, Usuario = pFiltro.Usuario }, transaction).Departamento == 0)
                {
                    throw new BeltaroException("Não foi possível encontrar o Departamento do Vendedor vinculado a este usuário.");
                }
            }

            var response = new List<ObterRegistrosListaPecaDefeituosaResponseModel>();

            // Example: TipoGarantia 2 with NroOs 1234 returns NroSg "1234" and NroOs 0, so the
            // query searches OS 1234 and SG "1234". In the branches where ValidaSGAndOS returns a
            // positive NroOs, that value is used for the OS instead.
            int nroSgSearch = StringExtensionMethods.ToInt(retVdfSgSolicitacao.NroSg);
            int nroOsSearch = retVdfSgSolicitacao.NroOs == 0 ? nroSgSearch : retVdfSgSolicitacao.NroOs;
            // The ?. operator skips a null query result, which yields an empty list. Each row is
            // copied field by field, so a new column only reaches the client once it is added to
            // this mapping.
            ofiPecaDefeituosaModulo.ObterConPecaDefPorOS(new ObterConPecaDefPorOSRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NroLancamento = retVdfSgSolicitacao.NroLancamento == null ? 0 : Convert.ToInt32(retVdfSgSolicitacao.NroLancamento),
                NroSg = retVdfSgSolicitacao.NroSg.ToString(),
                NroOs = nroOsSearch,
                Marca = marca
            }, transaction)?.ForEach(item =>
            {
                var itemSearch = new ObterRegistrosListaPecaDefeituosaResponseModel
                {
                    DesItemEstoque = item.DesItemEstoque,
                    DtaCertificadoGar = item.DtaCertificadoGar,
                    DtaVenda = item.DtaVenda,
                    ItemEstoque = item.ItemEstoque,
                    ItemEstoquePub = item.ItemEstoquePub,
                    NotaRec = item.NotaRec,
                    NotaRem = item.NotaRem,
                    NroSg = item.NroSg,
                    PesoEmbalagem = item.PesoEmbalagem,
                    PesoItem = item.PesoItem,
                    PrcUnitario = item.PrcUnitario,
                    Quantidade = item.Quantidade,
                    Situacao = item.Situacao,
                    SituacaoEnvio = item.SituacaoEnvio,
                    Contato = item.Contato
                };

                response.Add(itemSearch);
            });

            return response;
        }

        /// <summary>
        /// Creates or updates one defective-part row and returns the module's message. The existing
        /// row is looked up by company, dealer, OS, contact, internal item code and SG. When
        /// editing, the origin SG and origin public code identify the row as it was before the
        /// change, so the row can be rewritten with a new item or SG.
        /// </summary>
        public string SalvarPecaDefeituosa(SalvarPecaDefeituosaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            string response = "";
            string nroSg = "";

            if (pFiltro.PecaDefeituosa != null)
            {
                // Only NroOs is checked here; the remaining fields go to the module as sent.
                if (pFiltro.PecaDefeituosa.NroOs == null)
                {
                    throw new BeltaroException(string.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "NroOs"));
                }
            }

            // Key SG is the origin SG when editing, otherwise the row's own SG, otherwise "0".
            // Example: NroSgOrigem "" and NroSg null give "0".
            if (string.IsNullOrEmpty(pFiltro.NroSgOrigem))
            {
                if (string.IsNullOrEmpty(pFiltro.PecaDefeituosa.NroSg))
                {
                    nroSg = "0";
                }
                else
                {
                    nroSg = pFiltro.PecaDefeituosa.NroSg;
                }
            }
            else
            {
                nroSg = pFiltro.NroSgOrigem;
            }

            int itemEstoque = 0;
            int itemEstoquePublicoOrigem = 0;

            // When the origin public code is sent, it is turned into its internal ITEM_ESTOQUE so
            // the lookup and update target the row as it was before editing.
            if (!string.IsNullOrEmpty(pFiltro.ItemEstoquePubOrigem))
            {
                itemEstoquePublicoOrigem = pecItemEstoqueModulo.ObterCampo<int>(pFiltro.PecaDefeituosa.Empresa, pFiltro.ItemEstoquePubOrigem, "ITEM_ESTOQUE");
            }

            // Only a positive result replaces ItemEstoque, so a result of 0 leaves whatever
            // internal code the client already sent.
            itemEstoque = pecItemEstoqueModulo.ObterCampo<int>(pFiltro.PecaDefeituosa.Empresa, pFiltro.PecaDefeituosa.ItemEstoquePub, "ITEM_ESTOQUE");
            if (itemEstoque > 0)
            {
                pFiltro.PecaDefeituosa.ItemEstoque = itemEstoque;
            }

            // Lookup key: the origin item when one was resolved, otherwise the current item,
            // combined with the key SG above.
            var ofiPecaDefeituosa = ofiPecaDefeituosaModulo.ObterRegistroOfiPecaDefeituosa(new ObterRegistroOfiPecaDefeituosaRequestModel
            {
                Empresa = pFiltro.PecaDefeituosa.Empresa,
                Revenda = pFiltro.PecaDefeituosa.Revenda,
                ItemEstoque = itemEstoquePublicoOrigem > 0 ? itemEstoquePublicoOrigem : pFiltro.PecaDefeituosa.ItemEstoque,
                NroOs = pFiltro.PecaDefeituosa.NroOs,
                NroSg = nroSg,
                Contato = pFiltro.PecaDefeituosa.Contato
            });

            // When no row exists under that key, a new one is inserted with every field taken from
            // the request, including the request's own NroSg rather than the key SG.
            if (ofiPecaDefeituosa == null)
            {
                response = ofiPecaDefeituosaModulo.CriaRegistroOfiPecaDefeituosa(new OfiPecaDefeituosaModel
                {
                    CodigoTributacao = pFiltro.PecaDefeituosa.CodigoTributacao,
                    Conjunto = pFiltro.PecaDefeituosa.Conjunto,
                    Contato = pFiltro.PecaDefeituosa.Contato,
                    ContatoNotaRec = pFiltro.PecaDefeituosa.ContatoNotaRec,
                    ContatoNotaRem = pFiltro.PecaDefeituosa.ContatoNotaRem,
                    Defeito = pFiltro.PecaDefeituosa.Defeito,
                    Descricao = pFiltro.PecaDefeituosa.Descricao,
                    DtaCertificadoGar = pFiltro.PecaDefeituosa.DtaCertificadoGar,
                    DtaVenda = pFiltro.PecaDefeituosa.DtaVenda,
                    Empresa = pFiltro.PecaDefeituosa.Empresa,
                    Fornecedor = pFiltro.PecaDefeituosa.Fornecedor,
                    ItemEstoque = pFiltro.PecaDefeituosa.ItemEstoque,
                    MensagemConjunto = pFiltro.PecaDefeituosa.MensagemConjunto,
                    NroOs = pFiltro.PecaDefeituosa.NroOs,
                    NroSg = pFiltro.PecaDefeituosa.NroSg,
                    PrcUnitario = pFiltro.PecaDefeituosa.PrcUnitario,
                    Quantidade = pFiltro.PecaDefeituosa.Quantidade,
                    Revenda = pFiltro.PecaDefeituosa.Revenda,
                    Situacao = pFiltro.PecaDefeituosa.Situacao,
                    SituacaoEnvio = pFiltro.PecaDefeituosa.SituacaoEnvio,
                    SomaIcmsRetido = pFiltro.PecaDefeituosa.SomaIcmsRetido,
                    TipoGarantia = pFiltro.PecaDefeituosa.TipoGarantia,
                    ValBaseIcmsRetido = pFiltro.PecaDefeituosa.ValBaseIcmsRetido,
                    ValIcmsRetido = pFiltro.PecaDefeituosa.ValIcmsRetido,
                    ValIpi = pFiltro.PecaDefeituosa.ValIpi
                });
            }
            else
            {
                // An existing row is rewritten only in edit mode, keyed by origin item, contact
                // and origin SG. When the row exists and ItemEstoquePubOrigem is null, nothing is
                // written and the empty string is returned.
                if (pFiltro.ItemEstoquePubOrigem != null)
                {
                    response = ofiPecaDefeituosaModulo.AlteraRegistroOfiPecaDefeituosa(new OfiPecaDefeituosaModel
                    {
                        CodigoTributacao = pFiltro.PecaDefeituosa.CodigoTributacao,
                        Conjunto = pFiltro.PecaDefeituosa.Conjunto,
                        Contato = pFiltro.PecaDefeituosa.Contato,
                        ContatoNotaRec = pFiltro.PecaDefeituosa.ContatoNotaRec,
                        ContatoNotaRem = pFiltro.PecaDefeituosa.ContatoNotaRem,
                        Defeito = pFiltro.PecaDefeituosa.Defeito,
                        Descricao = pFiltro.PecaDefeituosa.Descricao,
                        DtaCertificadoGar = pFiltro.PecaDefeituosa.DtaCertificadoGar,
                        DtaVenda = pFiltro.PecaDefeituosa.DtaVenda,
                        Empresa = pFiltro.PecaDefeituosa.Empresa,
                        Fornecedor = pFiltro.PecaDefeituosa.Fornecedor,
                        ItemEstoque = pFiltro.PecaDefeituosa.ItemEstoque,
                        MensagemConjunto = pFiltro.PecaDefeituosa.MensagemConjunto,
                        NroOs = pFiltro.PecaDefeituosa.NroOs,
                        NroSg = pFiltro.PecaDefeituosa.NroSg,
                        PrcUnitario = pFiltro.PecaDefeituosa.PrcUnitario,
                        Quantidade = pFiltro.PecaDefeituosa.Quantidade,
                        Revenda = pFiltro.PecaDefeituosa.Revenda,
                        Situacao = pFiltro.PecaDefeituosa.Situacao,
                        SituacaoEnvio = pFiltro.PecaDefeituosa.SituacaoEnvio,
                        SomaIcmsRetido = pFiltro.PecaDefeituosa.SomaIcmsRetido,
                        TipoGarantia = pFiltro.PecaDefeituosa.TipoGarantia,
                        ValBaseIcmsRetido = pFiltro.PecaDefeituosa.ValBaseIcmsRetido,
                        ValIcmsRetido = pFiltro.PecaDefeituosa.ValIcmsRetido,
                        ValIpi = pFiltro.PecaDefeituosa.ValIpi
                    }, new OfiPecaDefeituosaBaseModel
                    {
                        Empresa = pFiltro.PecaDefeituosa.Empresa,
                        Revenda = pFiltro.PecaDefeituosa.Revenda,
                        ItemEstoque = itemEstoquePublicoOrigem,
                        Contato = pFiltro.PecaDefeituosa.Contato,
                        NroSg = pFiltro.NroSgOrigem
                    });
                }
            }

            return response;
        }

        /// <summary>
        /// Forwards the request to the module's delete; the returned text is the module's message.
        /// </summary>
        public string ExcluirPecaDefeituosa(ExcluirPecaDefeituosaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            return ofiPecaDefeituosaModulo.ExcluiRegistroOfiPecaDefeituosa(pFiltro);
        }

        /// <summary>
        /// Returns the contact, emission date and name for the typed number. Type 1 reads the
        /// invoice header found by OS number, and type 2 reads the service order. A null
        /// TipoGarantia passes the range check, because lifted comparisons with null are false, and
        /// falls into the type 2 branch. A missing record in either branch ends in the "no record
        /// found" error.
        /// </summary>
        public ObterDadosOrdemServicoResponseModel ObterDadosOrdemServico(ObterDadosOrdemServicoRequestModel pFiltro)
        {
            if (pFiltro.TipoGarantia < 1 || pFiltro.TipoGarantia > 2)
            {
                throw new BeltaroException(strTipoGarantia);
            }

            switch (pFiltro.TipoGarantia)
            {
                case 1:
                    {
                        var dtsDadosPecaDefeituosaByNroOs = fatMovimentoCapaModulo.ObterDadosPecaDefeituosaByNroOs(new ObterDadosPecaDefeituosaByNroOsRequestModel
                        {
                            Empresa = pFiltro.Empresa,
                            Revenda = pFiltro.Revenda,
                            NroOs = pFiltro.NroOs
                        });
                        if (dtsDadosPecaDefeituosaByNroOs != null)
                        {
                            return new ObterDadosOrdemServicoResponseModel
                            {
                                Contato = dtsDadosPecaDefeituosaByNroOs.Contato,
                                DtaEmissao = dtsDadosPecaDefeituosaByNroOs.DtaEmissao,
                                Nome = dtsDadosPecaDefeituosaByNroOs.Nome
                            };
                        }
                        break;
                    }
                case null:
                case 2:
                    {
                        var dtsDadosOrdemServicoNroOS = ofiOrdemServicoModulo.ObterDadosOrdemServicoNroOs(new ObterDadosOrdemServicoNroOsRequestModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, NroOs = pFiltro.NroOs });
                        if (dtsDadosOrdemServicoNroOS != null)
                        {
                            return new ObterDadosOrdemServicoResponseModel
                            {
                                Contato = dtsDadosOrdemServicoNroOS.Contato.GetValueOrDefault(),
                                DtaEmissao = dtsDadosOrdemServicoNroOS.DtaEmissao,
                                Nome = dtsDadosOrdemServicoNroOS.Nome
                            };
                        }
                        break;
                    }
            }

            throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
        }

        /// <summary>
        /// GM, HAD and HAR are the brands whose SG can be read from the request tables;
        /// HabilitarImportarOS returns the exact opposite.
        /// </summary>
        public bool HabilitaLerSG(string marca)
        {
            bool ret = marca == "GM" || marca == "HAD" || marca == "HAR";
            return ret;
        }

        /// <summary>
        /// VW without the SG_NOTIFICACAO_CREDITO parameter set to 'S' enables the SG type choice.
        /// Any other brand, or VW with the parameter set, disables it.
        /// </summary>
        public bool HabilitarRgTipoSG(int empresa, int revenda, string marca)
        {
            char utilizaSgNotificacaoCredito = (vwbParametroModulo.ObterCampo<char>("SG_NOTIFICACAO_CREDITO", empresa, revenda));
            if (marca == "VW" && utilizaSgNotificacaoCredito != 'S')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With credit notification, VW asks for a notification number. RALRETOR, CHRY and JEEP ask for
        /// a mirror code. FORD shows the field with its default label.
        /// </summary>
        public HabilitarNroLancamentoResponseModel HabilitarNroLancamento(int empresa, int revenda, string marca)
        {
            var response = new HabilitarNroLancamentoResponseModel();

            // Reads the same parameter as HabilitarRgTipoSG, so for VW this field and the SG type
            // choice are never enabled together. Without 'S' the type choice is on and this field
            // is off; with 'S' it is the reverse.
            char utilizaSgNotificacaoCredito = (vwbParametroModulo.ObterCampo<char>("SG_NOTIFICACAO_CREDITO", empresa, revenda));
            if (marca == "VW" && utilizaSgNotificacaoCredito != 'S')
            {
                response.StatusControle = false;
            }
            else if (marca == "VW" && utilizaSgNotificacaoCredito == 'S')
            {
                response.StatusControle = true;
                response.LabelControle = "Nro. Notificação";
            }
            else if (marca == "FORD")
            {
                // FORD leaves LabelControle unset, so the client keeps its default label.
                response.StatusControle = true;
            }
            else if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
            {
                response.StatusControle = true;
                response.LabelControle = "Código Espelho";
            }
            else
            {
                response.StatusControle = false;
            }

            return response;
        }

        /// <summary>
        /// Returns false for the brands that read SG requests and true for all others.
        /// </summary>
        public bool HabilitarImportarOS(string marca)
        {
            if (marca == "GM" || marca == "HAD" || marca == "HAR")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Thin pass-throughs to the GM and GWM request modules used by the read-SG dialogs.
        /// </summary>
        public List<ObterListaGmcSgSolicitacaoResponseModel> ObterListaRegistrosGmc(ObterListaGmcSgSolicitacaoRequestModel pFiltro)
        {
            return gmcSgSolicitacaoModulo.ObterListaGmcSgSolicitacao(pFiltro);
        }

        public ObterRegistroSgGmcResponseModel ObterRegistroSgGmc(ObterRegistroSgGmcRequestModel pFiltro)
        {
            return gmcSgSolicitacaoModulo.ObterRegistroSgGmc(pFiltro);
        }

        public List<ObterListaGwmSgSolicitacaoResponseModel> ObterListaRegistrosGwm(ObterListaGwmSgSolicitacaoRequestModel pFiltro)
        {
            return gmcGwmSgSolicitacaoModulo.ObterListaGwmSgSolicitacao(pFiltro);
        }

        public ObterRegistroSgGwmResponseModel ObterRegistroSgGwm(ObterRegistroSgGwmRequestModel pFiltro)
        {
            return gmcGwmSgSolicitacaoModulo.ObterRegistroSgGwm(pFiltro);
        }

        /// <summary>
        /// Reads one HD request; SalvarSgHd makes the same call for each requested number.
        /// </summary>
        public ObterListaHdSgSolicitacaoResponseModel ObterRegistroHdSgSolicitacao(ObterRegistroHdSgSolicitacaoRequestModel pFiltro)
        {
            var response = hadSgSolicitacaoModulo.ObterRegistroHdSgSolicitacao(pFiltro);
            return response;
        }

        /// <summary>
        /// Writes the main defective line of a GM or GWM request. Nothing happens unless
        /// GravarSGSol is true and the OS already has a part row for the item. Callers clear the
        /// flag when the request has no defective quantity, or when the 'D' conjunto row already
        /// covered the same item.
        /// </summary>
        public void GraverSGSolExistePecaOS(GraverSGSolExistePecaOSRequestModel pFiltro)
        {
            double valorUnitario = 0;

            if (pFiltro.GravarSGSol)
            {
                if (ExistePecaOS(new ExistePecaOSRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NroOs = pFiltro.NroOs,
                    ItemEstoque = pFiltro.ItemEstoque
                }))
                {
                    // The base price is chosen by the parameter: 'V' takes PrecoAVista, 'G'
                    // PrecoGarantia and 'P' PrecoPublicoAtual. Any other letter leaves 0.
                    if (pFiltro.BasePrecoGar == 'V')
                    {
                        valorUnitario = Convert.ToDouble(pFiltro.PrecoAVista);
                    }
                    else if (pFiltro.BasePrecoGar == 'G')
                    {
                        valorUnitario = Convert.ToDouble(pFiltro.PrecoGarantia);
                    }
                    else if (pFiltro.BasePrecoGar == 'P')
                    {
                        valorUnitario = Convert.ToDouble(pFiltro.PrecoPublicoAtual);
                    }
                    // A positive PerPrecoGar scales the price as a percentage: base 200 with
                    // PerPrecoGar 80 gives 200 × 0.8 = 160. A value of 0 or less keeps the full
                    // base.
                    if (pFiltro.PerPrecoGar > 0)
                    {
                        valorUnitario *= (Convert.ToDouble(pFiltro.PerPrecoGar) / 100);
                    }

                    // For GM with ScLinha 0, which is how SalvarSgGwm calls, the row's SG is the
                    // GWM transaction; otherwise it is the SC line as text. Situacao and
                    // SituacaoEnvio start at '1', the situation whose rows ImportarOs deletes
                    // before re-importing.
                    ofiPecaDefeituosaModulo.CriaRegistroOfiPecaDefeituosa(new OfiPecaDefeituosaModel
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        NroOs = pFiltro.NroOs,
                        ItemEstoque = pFiltro.ItemEstoque,
                        Quantidade = pFiltro.QuantidadeDefeituosa,
                        PrcUnitario = valorUnitario,
                        Situacao = '1',
                        Contato = pFiltro.Contato,
                        NroSg = pFiltro.Marca == "GM" && pFiltro.ScLinha == 0 ? pFiltro.Transacao : pFiltro.ScLinha.ToString(),
                        SituacaoEnvio = '1',
                        DtaCertificadoGar = pFiltro.DtaVenda
                    });
                }
            }
        }

        /// <summary>
        /// Normalises the OS, SG and launch numbers for the list query. Workshop warranty (type 2)
        /// treats the typed number as the SG and clears the OS. In the counter branch selected
        /// below, either an OS or a launch number is accepted, but not both. All other cases use
        /// the typed number as both OS and SG.
        /// </summary>
        public ValidaSGAndOSResponseModel ValidaSGAndOS(ValidaSGAndOSRequestModel pFiltro)
        {
            var response = new ValidaSGAndOSResponseModel();

            if (pFiltro.TipoGarantia == 2)
            {
                response.NroSg = pFiltro.NroOs.ToString();
                response.NroOs = 0;
            }
            else
            {
                char utilizaSgNotificacaoCredito = vwbParametroModulo.ObterCampo<char>("SG_NOTIFICACAO_CREDITO", pFiltro.Empresa, pFiltro.Revenda);
                // A null NroLancamento counts as "!= 0" here, so FORD and RALRETOR with no launch
                // number also take this branch. VW enters only when the SG_NOTIFICACAO_CREDITO
                // parameter is 'S', whatever the launch number.
                if (pFiltro.Marca == "FORD" && pFiltro.NroLancamento != 0
                 || pFiltro.Marca == "RALRETOR" && pFiltro.NroLancamento != 0
                 || pFiltro.Marca == "VW" && utilizaSgNotificacaoCredito == 'S')
                {
                    // Both numbers present is rejected: ValidaSgOsMarcaException always throws,
                    // with brand-specific wording.
                    if (pFiltro.NroOs > 0)
                    {
                        if (pFiltro.NroLancamento != null && pFiltro.NroLancamento > 0)
                        {
                            ValidaSgOsMarcaException(pFiltro.Marca);
                        }
                    }

                    // Example: FORD with NroOs 0 and NroLancamento 55 gives NroLancamento 55, a
                    // null NroSg and NroOs 0. NroOs 700 with no launch number gives NroSg "700"
                    // and NroOs 700. With neither number, the response keeps its defaults.
                    if (pFiltro.NroOs > 0)
                    {
                        response.NroSg = pFiltro.NroOs.ToString();
                        response.NroOs = pFiltro.NroOs;
                    }
                    else if (pFiltro.NroLancamento != null && pFiltro.NroLancamento > 0)
                    {
                        response.NroLancamento = pFiltro.NroLancamento != null ? Convert.ToInt32(pFiltro.NroLancamento) : 0;
                    }
                }
                else
                {
                    // Other brands, and FORD or RALRETOR with launch 0, use the typed number as
                    // both OS and SG.
                    response.NroSg = pFiltro.NroOs.ToString();
                    response.NroOs = pFiltro.NroOs;
                }
            }

            return response;
        }

        /// <summary>
        /// Always throws. The RALRETOR wording asks for the OS number or the mirror code.
        /// </summary>
        public void ValidaSgOsMarcaException(string marca)
        {
            if (marca == "RALRETOR")
            {
                throw new BeltaroException(strAlertaNroSolicitacao);
            }
            else
            {
                throw new BeltaroException("Deverá ser informado Número da O.S. ou Número do Lançamento.");
            }
        }

        /// <summary>
        /// Imports a GM SC-line request into the OS's defective parts. It first validates the
        /// message fields, OS, SC line and public item code. It then reads the follow-up sheet, the
        /// OS contact, the request and the workshop parameters. Next it writes the 'D' conjunto row
        /// when the request asks for it, then the main line through GraverSGSolExistePecaOS, then
        /// one row for each request item found on the OS. All rows share the OS contact, the SC
        /// line as SG and the certificate date.
        /// </summary>
        public void SalvarSgGmc(SalvarLerSgGmcRequestModel pFiltro)
        {
            // Fallback certificate date, kept when the OS has no follow-up sheet or the sheet has
            // no sale date.
            DateTime? dtaCertificado = DateTime.Parse("1799/01/01T00:00:00.000", new CultureInfo("pt-BR"));

            ValidaDadosGMMensagem(pFiltro.DadosMensagem);

            // Observation for the conjunto row, built from the notification and its period, the GM
            // invoice, the order and the chassis; dates use dd/MM/yyyy.
            string mensagemNfgmRecGar = $"REFERENTE NOTIFICACAO CREDITO {pFiltro.DadosMensagem.Notificacao} DE {string.Format("{0:dd/MM/yyyy}", pFiltro.DadosMensagem.DtaIniNotificacao)} A {string.Format("{0:dd/MM/yyyy}", pFiltro.DadosMensagem.DtaFimNotificacao)} DEVOLUCAO DA NOTA FISCAL GM  {pFiltro.DadosMensagem.Nfgm} DE {string.Format("{0:dd/MM/yyyy}", pFiltro.DadosMensagem.DtaNotaFiscal)} - PEDIDO:  {pFiltro.DadosMensagem.Pedido} NIV: {pFiltro.DadosMensagem.ChassiNiv}";
            // Capped at 200 characters: a 230-character text keeps its first 200, and a shorter
            // one is unchanged.
            mensagemNfgmRecGar = mensagemNfgmRecGar.Length > 200 ? mensagemNfgmRecGar.Substring(0, 200) : mensagemNfgmRecGar;

            string marca = gerRevendaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda);

            // These checks run after the message is built and the brand is read, so a missing
            // message field is reported before a missing OS or SC line.
            if (pFiltro.NroOs == 0)
                throw new BeltaroException(strNroOS);
            if (pFiltro.ScLinha == 0)
                throw new BeltaroException(strScLinha);

            int empresa = pFiltro.Empresa;
            int revenda = pFiltro.Revenda;

            int itemEstoquePublico;
            // The public item code is required and resolved to its internal code for the conjunto
            // row and the duplicate-item check below.
            if (!string.IsNullOrEmpty(pFiltro.ItemEstoquePub))
            {
                itemEstoquePublico = pecItemEstoqueModulo.ObterCampo<int>(pFiltro.Empresa, pFiltro.ItemEstoquePub, "ITEM_ESTOQUE");
            }
            else
            {
                throw new BeltaroException(strItemEstoquePub);
            }

            // When the OS's follow-up sheet has a sale date, it becomes every row's certificate
            // date.
            var busFichaSeguimentoNroOs = ofiFichaSeguimentoModulo.BuscaFichaSeguimentoNroOS(new BuscaFichaSeguimentoNroOSRequestModel { Revenda = pFiltro.Revenda, Empresa = pFiltro.Empresa, NroOs = pFiltro.NroOs });
            if (busFichaSeguimentoNroOs != null)
            {
                if (busFichaSeguimentoNroOs.DtaVenda != null)
                {
                    dtaCertificado = busFichaSeguimentoNroOs.DtaVenda;
                }
            }

            // Contact of the service order, stored on every row written by this import.
            var resultContato = ofiOrdemServicoModulo.ObterContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.NroOs);

            // The request is looked up by OS, launch, DN and the SC line as text. The returned
            // model also supplies the prices, quantity, conjunto flag and item used below.
            var itemGmSg = gmcSgSolicitacaoModulo.ObterRegistroSgGmc(new ObterRegistroSgGmcRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NroOs = pFiltro.NroOs,
                Lancamento = pFiltro.Lancamento,
                NumeroDn = pFiltro.NumeroDn,
                ScLinha = pFiltro.ScLinha.ToString()
            });

            // Holds BasePrecoGar and PerPrecoGar, which price both the main line and the request
            // items.
            var dtsParametro = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda });

            bool gravarSGSol = true;

            // A request with zero defective quantity writes no main line, though its items below
            // are still imported.
            if (itemGmSg.QuantidadeDefeituosa == 0)
                gravarSGSol = false;

            // Conjunto 'D' writes a row for the typed item with the typed price and IPI, marked
            // Conjunto 'S' and carrying the observation text. If the request's own item is that
            // same item, the main line is skipped so the part is not recorded twice.
            if (itemGmSg.Conjunto == 'D')
            {
                this.ofiPecaDefeituosaModulo.CriaRegistroOfiPecaDefeituosa(new OfiPecaDefeituosaModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NroOs = pFiltro.NroOs,
                    ItemEstoque = itemEstoquePublico,
                    Quantidade = itemGmSg.QuantidadeDefeituosa,
                    PrcUnitario = pFiltro.PrcUnitario,
                    ValIpi = pFiltro.ValIpi,
                    Situacao = '1',
                    Contato = resultContato,
                    NroSg = itemGmSg.ScLinha.ToString(),
                    SituacaoEnvio = '1',
                    Conjunto = 'S',
                    MensagemConjunto = mensagemNfgmRecGar,
                    DtaCertificadoGar = dtaCertificado
                });

                if (itemGmSg.ItemEstoque == itemEstoquePublico)
                    gravarSGSol = false;
            }

            // Working variable for the item loop below.
            double valorUnitario = 0;
            GraverSGSolExistePecaOS(new GraverSGSolExistePecaOSRequestModel
            {
                BasePrecoGar = dtsParametro.BasePrecoGar,
                Contato = resultContato,
                DtaVenda = dtaCertificado,
                Empresa = pFiltro.Empresa,
                GravarSGSol = gravarSGSol,
                ItemEstoque = itemGmSg.ItemEstoque,
                NroOs = pFiltro.NroOs,
                PerPrecoGar = dtsParametro.PerPrecoGar,
                PrecoAVista = itemGmSg.PrecoAVista,
                PrecoGarantia = itemGmSg.PrecoGarantia,
                PrecoPublicoAtual = itemGmSg.PrecoPublicoAtual,
                QuantidadeDefeituosa = itemGmSg.QuantidadeDefeituosa,
                Revenda = pFiltro.Revenda,
                Transacao = itemGmSg.Transacao,
                ScLinha = itemGmSg.ScLinha,
                Marca = marca
            });

            // Each item of the same request (matched by the request's OS, DN and launch) that the
            // OS already carries becomes its own row under the same SC line. Items missing from
            // the OS are skipped, and a null item list imports nothing.
            this.gmcSgItemModulo.ObterGmcConSgItem(new ObterGmcConSgItemRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NroOs = itemGmSg.NroOs,
                NumeroDn = itemGmSg.NumeroDn,
                Lancamento = itemGmSg.Lancamento
            })?.ForEach(itemSgItem =>
            {
                if (ExistePecaOS(new ExistePecaOSRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NroOs = itemGmSg.NroOs,
                    ItemEstoque = itemSgItem.ItemEstoque == null ? 0 : Convert.ToInt32(itemSgItem.ItemEstoque)
                }))
                {
                    // Same base-price and percentage rule as GraverSGSolExistePecaOS, here reading
                    // the item's prices, with null PrecoAVista and PrecoPublicoAtual taken as 0.
                    if (dtsParametro.BasePrecoGar == 'V')
                    {
                        valorUnitario = itemSgItem.PrecoAVista == null ? 0 : Convert.ToDouble(itemSgItem.PrecoAVista);
                    }
                    else if (dtsParametro.BasePrecoGar == 'G')
                    {
                        valorUnitario = Convert.ToDouble(itemSgItem.PrecoGarantia);
                    }
                    else if (dtsParametro.BasePrecoGar == 'P')
                    {
                        valorUnitario = itemSgItem.PrecoPublicoAtual == null ? 0 : Convert.ToDouble(itemSgItem.PrecoPublicoAtual);
                    }
                    if (dtsParametro.PerPrecoGar > 0)
                    {
                        valorUnitario *= (Convert.ToDouble(dtsParametro.PerPrecoGar) / 100);
                    }

                    ofiPecaDefeituosaModulo.CriaRegistroOfiPecaDefeituosa(new OfiPecaDefeituosaModel
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        NroOs = pFiltro.NroOs,
                        ItemEstoque = itemSgItem.ItemEstoque == null ? 0 : Convert.ToInt32(itemSgItem.ItemEstoque),
                        Quantidade = itemSgItem.Quantidade,
                        PrcUnitario = valorUnitario,
                        Situacao = '1',
                        Contato = resultContato,
                        NroSg = itemGmSg.ScLinha.ToString(),
                        SituacaoEnvio = '1',
                        DtaCertificadoGar = dtaCertificado
                    });
                }
            });
        }

        /// <summary>
        /// Imports a GWM request keyed by transaction instead of SC line, in the same sequence as
        /// SalvarSgGmc. It validates, reads the sale date, contact and request, then writes the
        /// conjunto row, the main line and the request's items. Every row stores the transaction as
        /// its SG.
        /// </summary>
        public void SalvarSgGwm(SalvarSgGwmRequestModel pFiltro)
        {
            double valorUnitario = 0;

            DateTime? dtaCertificado = DateTime.Parse("1799/01/01T00:00:00.000", new CultureInfo("pt-BR"));

            ValidaDadosGWMMensagem(pFiltro.DadosMensagem);

            // Shorter observation than the GM one, holding only the GM invoice and its date, and
            // not truncated.
            string mensagemNfgmRecGar = "DEVOLUÇÃO DA NOTA FISCAL GM " + pFiltro.DadosMensagem.Nfgm + " DE " + string.Format("{0:dd/MM/yyyy}", pFiltro.DadosMensagem.DtaNotaFiscal);

            string marca = gerRevendaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda);
            if (pFiltro.NroOs == 0)
                throw new BeltaroException(strNroOS);
            // Whitespace-only transactions are rejected too.
            if (string.IsNullOrWhiteSpace(pFiltro.Transacao))
                throw new BeltaroException(strTransacao);

            int empresa = pFiltro.Empresa;
            int revenda = pFiltro.Revenda;

            var resultContato = ofiOrdemServicoModulo.ObterContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.NroOs);

            var busFichaSeguimentoNroOs = ofiFichaSeguimentoModulo.BuscaFichaSeguimentoNroOS(new BuscaFichaSeguimentoNroOSRequestModel { Revenda = pFiltro.Revenda, Empresa = pFiltro.Empresa, NroOs = pFiltro.NroOs });
            if (busFichaSeguimentoNroOs != null)
            {
                if (busFichaSeguimentoNroOs.DtaVenda != null)
                {
                    dtaCertificado = busFichaSeguimentoNroOs.DtaVenda;
                }
            }

            int itemEstoquePublico;
            if (!string.IsNullOrEmpty(pFiltro.ItemEstoquePub))
            {
                itemEstoquePublico = pecItemEstoqueModulo.ObterCampo<int>(pFiltro.Empresa, pFiltro.ItemEstoquePub, "ITEM_ESTOQUE");
            }
            else
            {
                throw new BeltaroException(strItemEstoquePub);
            }

            // GWM request looked up by OS, transaction, BAC code and launch.
            var itemGmSg = gmcGwmSgSolicitacaoModulo.ObterRegistroSgGwm(new ObterRegistroSgGwmRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NroOs = pFiltro.NroOs,
                Transacao = pFiltro.Transacao,
                CodigoBac = pFiltro.CodigoBac,
                Lancamento = pFiltro.Lancamento
            });

            var dtsParametro = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda });

            bool gravarSGSol = true;

            if (itemGmSg.QuantidadeDefeituosa == 0)
                gravarSGSol = false;

            // Same conjunto rule as SalvarSgGmc, but storing the transaction as SG.
            if (itemGmSg.Conjunto == 'D')
            {
                ofiPecaDefeituosaModulo.CriaRegistroOfiPecaDefeituosa(new OfiPecaDefeituosaModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NroOs = pFiltro.NroOs,
                    ItemEstoque = itemEstoquePublico,
                    Quantidade = itemGmSg.QuantidadeDefeituosa,
                    PrcUnitario = pFiltro.PrcUnitario,
                    ValIpi = pFiltro.ValIpi,
                    Situacao = '1',
                    Contato = resultContato,
                    NroSg = pFiltro.Transacao,
                    SituacaoEnvio = '1',
                    Conjunto = 'S',
                    MensagemConjunto = mensagemNfgmRecGar,
                    DtaCertificadoGar = dtaCertificado
                });

                if (itemGmSg.ItemEstoque == itemEstoquePublico)
                    gravarSGSol = false;
            }

            // Passing ScLinha 0 below lets GraverSGSolExistePecaOS store the transaction as SG
            // when the brand is GM.
            valorUnitario = 0;
            GraverSGSolExistePecaOS(new GraverSGSolExistePecaOSRequestModel
            {
                BasePrecoGar = dtsParametro.BasePrecoGar,
                Contato = resultContato,
                DtaVenda = dtaCertificado,
                Empresa = pFiltro.Empresa,
                GravarSGSol = gravarSGSol,
                ItemEstoque = itemGmSg.ItemEstoque,
                NroOs = pFiltro.NroOs,
                PerPrecoGar = dtsParametro.PerPrecoGar,
                PrecoAVista = itemGmSg.PrecoAVista,
                PrecoGarantia = itemGmSg.PrecoGarantia,
                PrecoPublicoAtual = itemGmSg.PrecoPublicoAtual,
                QuantidadeDefeituosa = itemGmSg.QuantidadeDefeituosa,
                Revenda = pFiltro.Revenda,
                Transacao = pFiltro.Transacao,
                ScLinha = 0,
                Marca = marca
            });

            // Request items are matched by OS, BAC code and launch. As in SalvarSgGmc, only items
            // already on the OS produce rows.
            this.gmcGwmSgItemModulo.ObterConSgItem(new ObterConSgItemRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NroOs = pFiltro.NroOs,
                CodigoBac = pFiltro.CodigoBac,
                Lancamento = pFiltro.Lancamento
            })?.ForEach(itemSgItem =>
            {
                if (ExistePecaOS(new ExistePecaOSRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NroOs = pFiltro.NroOs,
                    ItemEstoque = itemSgItem.ItemEstoque == null ? 0 : Convert.ToInt32(itemSgItem.ItemEstoque)
                }))
                {
                    // Same pricing rule as the main line, with null PrecoAVista and
                    // PrecoPublicoAtual counting as 0.
                    if (dtsParametro.BasePrecoGar == 'V')
                    {
                        valorUnitario = itemSgItem.PrecoAVista == null ? 0 : Convert.ToDouble(itemSgItem.PrecoAVista);
                    }
                    else if (dtsParametro.BasePrecoGar == 'G')
                    {
                        valorUnitario = Convert.ToDouble(itemSgItem.PrecoGarantia);
                    }
                    else if (dtsParametro.BasePrecoGar == 'P')
                    {
                        valorUnitario = itemSgItem.PrecoPublicoAtual == null ? 0 : Convert.ToDouble(itemSgItem.PrecoPublicoAtual);
                    }
                    if (dtsParametro.PerPrecoGar > 0)
                    {
                        valorUnitario *= (Convert.ToDouble(dtsParametro.PerPrecoGar) / 100);
                    }

                    ofiPecaDefeituosaModulo.CriaRegistroOfiPecaDefeituosa(new OfiPecaDefeituosaModel
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        NroOs = pFiltro.NroOs,
                        ItemEstoque = itemSgItem.ItemEstoque == null ? 0 : Convert.ToInt32(itemSgItem.ItemEstoque),
                        Quantidade = itemSgItem.Quantidade,
                        PrcUnitario = valorUnitario,
                        Situacao = '1',
                        Contato = resultContato,
                        NroSg = pFiltro.Transacao,
                        SituacaoEnvio = '1',
                        DtaCertificadoGar = dtaCertificado
                    });
                }
            });
        }

        /// <summary>
        /// Imports one or more HD requests into an OS. NroSolicitacao holds comma-separated
        /// numbers, and each one is processed in turn. For each, the request is read, its main item
        /// is written when it has a defective quantity and is on the OS, and then its items are
        /// read by launch number. Unlike the GM and GWM paths, there is no conjunto row and no
        /// typed item code.
        /// </summary>
        public void SalvarSgHd(SalvarSgHdRequestModel pFiltro)
        {
            double valorUnitario = 0;
            bool gravarSGSol;
            DateTime? dtaCertificado = DateTime.Parse("1799/01/01T00:00:00.000", new CultureInfo("pt-BR"));

            if (pFiltro.NroOs == 0)
                throw new BeltaroException(strNroOS);
            // Blank or whitespace-only request numbers are rejected before any reads.
            if (string.IsNullOrWhiteSpace(pFiltro.NroSolicitacao))
                throw new BeltaroException(strNroSolicitacao);

            int empresa = pFiltro.Empresa;
            int revenda = pFiltro.Revenda;
            // Example: "101,102" yields "101" and "102", processed in that order.
            var resultNroSolicitacao = pFiltro.NroSolicitacao.Split(",").ToList();

            var busFichaSeguimentoNroOs = ofiFichaSeguimentoModulo.BuscaFichaSeguimentoNroOS(new BuscaFichaSeguimentoNroOSRequestModel { Revenda = pFiltro.Revenda, Empresa = pFiltro.Empresa, NroOs = pFiltro.NroOs });
            if (busFichaSeguimentoNroOs != null)
            {
                if (busFichaSeguimentoNroOs.DtaVenda != null)
                {
                    dtaCertificado = busFichaSeguimentoNroOs.DtaVenda;
                }
            }

            // Read once and shared by every request in the list, as are the sale date and the
            // parameters.
            var resultContato = ofiOrdemServicoModulo.ObterContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.NroOs);

            var dtsParametro = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda });

            resultNroSolicitacao.ForEach(item =>
            {
                // One request per number, all on the same OS.
                var dtsConSGSolicitacao = hadSgSolicitacaoModulo.ObterRegistroHdSgSolicitacao(new ObterRegistroHdSgSolicitacaoRequestModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, NroOs = pFiltro.NroOs, NroSolicitacao = item });

                // Reset for each request, so one request's zero quantity does not affect the next.
                gravarSGSol = true;

                // A null QuantidadeDefeituosa compares as not equal to 0, so the flag stays true
                // and the row stores quantity 0.
                if (dtsConSGSolicitacao.QuantidadeDefeituosa == 0)
                    gravarSGSol = false;

                if (gravarSGSol)
                {
                    // Only a main item already recorded on the OS produces a row.
                    if (ExistePecaOS(new ExistePecaOSRequestModel
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        NroOs = dtsConSGSolicitacao.NroOs,
                        ItemEstoque = dtsConSGSolicitacao.ItemEstoque == null ? 0 : Convert.ToInt32(dtsConSGSolicitacao.ItemEstoque)
                    }))
                    {
                        if (dtsParametro.BasePrecoGar == 'V')
                        {
                            valorUnitario = Convert.ToDouble(dtsConSGSolicitacao.PrecoAVista);
                        }
                        else if (dtsParametro.BasePrecoGar == 'G')
                        {
                            valorUnitario = Convert.ToDouble(dtsConSGSolicitacao.PrecoGarantia);
                        }
                        else if (dtsParametro.BasePrecoGar == 'P')
                        {
                            valorUnitario = Convert.ToDouble(dtsConSGSolicitacao.PrecoPublicoAtual);
                        }
                        if (dtsParametro.PerPrecoGar > 0)
                        {
                            valorUnitario *= (Convert.ToDouble(dtsParametro.PerPrecoGar) / 100);
                        }

                        ofiPecaDefeituosaModulo.CriaRegistroOfiPecaDefeituosa(new OfiPecaDefeituosaModel
                        {
                            Empresa = pFiltro.Empresa,
                            Revenda = pFiltro.Revenda,
                            NroOs = pFiltro.NroOs,
                            ItemEstoque = dtsConSGSolicitacao.ItemEstoque == null ? 0 : Convert.ToInt32(dtsConSGSolicitacao.ItemEstoque),
                            Quantidade = dtsConSGSolicitacao.QuantidadeDefeituosa == null ? 0 : Convert.ToInt32(dtsConSGSolicitacao.QuantidadeDefeituosa),
                            PrcUnitario = valorUnitario,
                            Situacao = '1',
                            Contato = resultContato,
                            NroSg = dtsConSGSolicitacao.NroSgHd,
                            SituacaoEnvio = '1',
                            DtaCertificadoGar = dtaCertificado
                        });
                    }
                }

                // The request's items are found by its launch number on this OS; null item codes
                // and quantities become 0.
                this.hadSgItemModulo.ObterConSGItemHd(new ObterConSGItemHdRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NroOs = pFiltro.NroOs,
                    Lancamento = dtsConSGSolicitacao.Lancamento
                })?.ForEach(itemSgItem =>
                {
                    if (ExistePecaOS(new ExistePecaOSRequestModel
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        NroOs = dtsConSGSolicitacao.NroOs,
                        ItemEstoque = itemSgItem.ItemEstoque == null ? 0 : Convert.ToInt32(itemSgItem.ItemEstoque)
                    }))
                    {
                        if (dtsParametro.BasePrecoGar == 'V')
                        {
                            valorUnitario = itemSgItem.PrecoAVista == null ? 0 : Convert.ToDouble(itemSgItem.PrecoAVista);
                        }
                        else if (dtsParametro.BasePrecoGar == 'G')
                        {
                            valorUnitario = Convert.ToDouble(itemSgItem.PrecoGarantia);
                        }
                        else if (dtsParametro.BasePrecoGar == 'P')
                        {
                            valorUnitario = itemSgItem.PrecoPublicoAtual == null ? 0 : Convert.ToDouble(itemSgItem.PrecoPublicoAtual);
                        }
                        if (dtsParametro.PerPrecoGar > 0)
                        {
                            valorUnitario *= (Convert.ToDouble(dtsParametro.PerPrecoGar) / 100);
                        }

                        ofiPecaDefeituosaModulo.CriaRegistroOfiPecaDefeituosa(new OfiPecaDefeituosaModel
                        {
                            Empresa = pFiltro.Empresa,
                            Revenda = pFiltro.Revenda,
                            NroOs = pFiltro.NroOs,
                            ItemEstoque = itemSgItem.ItemEstoque == null ? 0 : Convert.ToInt32(itemSgItem.ItemEstoque),
                            Quantidade = itemSgItem.Quantidade == null ? 0 : Convert.ToInt32(itemSgItem.Quantidade),
                            PrcUnitario = valorUnitario,
                            Situacao = '1',
                            Contato = resultContato,
                            NroSg = dtsConSGSolicitacao.NroSgHd,
                            SituacaoEnvio = '1',
                            DtaCertificadoGar = dtaCertificado
                        });
                    }
                });
            });
        }

        /// <summary>
        /// Validates the defective part row and then creates or updates its mirror item for RALRETOR or
        /// CHRY/JEEP. Only these brands write mirror rows.
        /// </summary>
        public void SalvarPecaDefeituosaEspelhoItem(SalvarPecaDefeituosaEspelhoItemRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Without a caller transaction, the method opens one, calls itself with it and
            // commits. On any failure, including the confirmation exception, it rolls back and
            // rethrows. With a transaction, it does the work below directly.
            if (transaction == null)
            {
                transaction = this.DbContext.IniciaTransacao();
                try
                {
                    SalvarPecaDefeituosaEspelhoItem(pFiltro, transaction);
                    DbContext.CommitTransaction(transaction);
                }
                catch
                {
                    DbContext.RollbackTransaction(transaction);
                    throw;
                }
                return;
            }


            // The brand of the mirror item's company and dealer chooses the checks and the mirror
            // table.
            string marca = gerRevendaModulo.ObterMarca(pFiltro.EspelhoItem.Empresa, pFiltro.EspelhoItem.Revenda);

            // The defective row is found by item, SG (CodSg as text) and contact, without the OS
            // number.
            var pecDef = ofiPecaDefeituosaModulo.ObterRegistroOfiPecaDefeituosa(new ObterRegistroOfiPecaDefeituosaRequestModel
            {
                Empresa = pFiltro.EspelhoItem.Empresa,
                Revenda = pFiltro.EspelhoItem.Revenda,
                ItemEstoque = pFiltro.EspelhoItem.ItemEstoque,
                NroSg = $"{pFiltro.EspelhoItem.CodSg}",
                Contato = pFiltro.Contato
            });

            // Field checks apply only when the row exists. For RALRETOR, CHRY or JEEP, a missing
            // row is caught by the SG check further down.
            if (pecDef != null)
            {
                if (string.IsNullOrEmpty(pecDef.NroSg))
                {
                    if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
                    {
                        throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Nro.SG"));
                    }
                    else
                    {
                        throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Nro. Solicitação"));
                    }
                }
                // Zero or negative quantities are rejected.
                if (pecDef.Quantidade <= 0)
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Qtde."));
                }
                // Treats any price whose absolute value is below 0.0001 as not filled.
                if (Math.Abs(pecDef.PrcUnitario) < 0.0001f)
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Valor Unitário"));
                }
                // Internal item code 0 means no item.
                if (pecDef.ItemEstoque == 0)
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Código Item"));
                }
                // DRARORO, MITS and SUZU also need defect, warranty type and supplier, and reject
                // a second row for the same item and SG. These brands write no mirror row
                // afterwards.
                if (marca == "DRARORO" || marca == "MITS" || marca == "SUZU")
                {
                    if (string.IsNullOrEmpty(pecDef.Defeito))
                    {
                        throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Defeito"));
                    }

                    if (string.IsNullOrEmpty(pecDef.TipoGarantia))
                    {
                        throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Tipo Garantia"));
                    }

                    if (string.IsNullOrEmpty(pecDef.Fornecedor))
                    {
                        throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Fornecedor"));
                    }
                    if (ofiPecaDefeituosaModulo.ExisteRegistroOfiPecaDefeituosa(new ExisteRegistroOfiPecaDefeituosaRequestModel
                    {
                        Empresa = pFiltro.EspelhoItem.Empresa,
                        Revenda = pFiltro.EspelhoItem.Revenda,
                        ItemEstoque = pFiltro.EspelhoItem.ItemEstoque,
                        NroSg = $"{pFiltro.EspelhoItem.CodSg}"
                    }))
                    {
                        throw new BeltaroException(strExistePecaNroOS);
                    }
                }
            }
            // These two request fields are checked even when no defective row was found.
            if (pFiltro.SituacaoEnvio == null)
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Situação do Envio"));
            }
            // Situacao 0 is reported as a non-numeric entry.
            if (pFiltro.Situacao == 0)
            {
                throw new BeltaroException(string.Format("Valor informado deve ser numérico. Campo [{0}].", "Situação Peça"));
            }

            // pecDef?.NroSg is null when no row was found, so for the mirror brands a missing row
            // ends here.
            if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
            {
                if (string.IsNullOrEmpty(pecDef?.NroSg))
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Nro. S.G."));
                }
            }

            if (marca == "RALRETOR")
            {
                // The mirror row is looked up by item, SG, mirror code and the item id within the
                // SG.
                var fiaEspItem = fiaEspelhoItemModulo.ObterRegistroFiaEspelhoItem(new FiaEspelhoItemBaseModel
                {
                    Empresa = pFiltro.EspelhoItem.Empresa,
                    Revenda = pFiltro.EspelhoItem.Revenda,
                    ItemEstoque = pFiltro.EspelhoItem.ItemEstoque,
                    CodSg = pFiltro.EspelhoItem.CodSg,
                    CodEspelho = pFiltro.EspelhoItem.CodEspelho,
                    IdItemSg = pFiltro.EspelhoItem.IdItemSg
                });

                // Two-pass confirmation: with PerguntaIncluir false, the call stops with an
                // exception carrying a yes/no dialog, and the transaction opened above is rolled
                // back. The client repeats the call with PerguntaIncluir true to insert.
                if (fiaEspItem == null)
                {
                    if (pFiltro.PerguntaIncluir == false)
                    {
                        var mensagem = ConfiguracoesComunsDeDialogo.PerguntaSimNao("SG/Item não existem na tabela de Espelhos importados. Deseja Incluir?");
                        throw new BeltaroException("Operação necessita de confirmação", dialogo: mensagem);
                    }

                    // New rows get the next COD_ESPELHO from BuscaProximoNumeroTran inside the
                    // same transaction, overwriting any code the client sent.
                    pFiltro.EspelhoItem.CodEspelho = new FuncoesGerais().BuscaProximoNumeroTran(1, 1, "FIA_ESPELHO_ITEM", "COD_ESPELHO", 1, "", 0, transaction);
                    fiaEspelhoItemModulo.CriaRegistroFiaEspelhoItem(pFiltro.EspelhoItem, transaction);
                }
                else
                {

                    // Only rows with status 'I' or 'N' may be changed; any other status stops the
                    // save.
                    if (fiaEspItem.Status != 'I' && fiaEspItem.Status != 'N')
                    {
                        throw new BeltaroException("SG com status diferente de Importado ou Nota Fiscal de Entrada Emitida.");
                    }

                    // The update key keeps the stored row's CodSg and IdItemSg together with the
                    // request's item and mirror code.
                    fiaEspelhoItemModulo.AlteraRegistroFiaEspelhoItem(pFiltro.EspelhoItem, new FiaEspelhoItemBaseModel
                    {
                        Empresa = pFiltro.EspelhoItem.Empresa,
                        Revenda = pFiltro.EspelhoItem.Revenda,
                        ItemEstoque = pFiltro.EspelhoItem.ItemEstoque,
                        CodSg = fiaEspItem.CodSg,
                        CodEspelho = pFiltro.EspelhoItem.CodEspelho,
                        IdItemSg = fiaEspItem.IdItemSg
                    }, transaction: transaction);
                }

            }
            else if (marca == "CHRY" || marca == "JEEP")
            {
                // CHRY and JEEP share one mirror table, looked up with the same key fields as
                // RALRETOR.
                var chrEspItem = chrEspelhoItemModulo.ObterRegistroChrEspelhoItem(new ChrEspelhoItemBaseModel
                {
                    Empresa = pFiltro.EspelhoItem.Empresa,
                    Revenda = pFiltro.EspelhoItem.Revenda,
                    ItemEstoque = pFiltro.EspelhoItem.ItemEstoque,
                    CodSg = pFiltro.EspelhoItem.CodSg,
                    CodEspelho = pFiltro.EspelhoItem.CodEspelho,
                    IdItemSg = pFiltro.EspelhoItem.IdItemSg
                });

                // Same two-pass confirmation as the RALRETOR branch before a new mirror row is
                // created.
                if (chrEspItem == null)
                {
                    if (pFiltro.PerguntaIncluir == false)
                    {
                        var mensagem = ConfiguracoesComunsDeDialogo.PerguntaSimNao("SG/Item não existem na tabela de Espelhos importados. Deseja Incluir?");
                        throw new BeltaroException("Operação necessita de confirmação", dialogo: mensagem);
                    }

                    pFiltro.EspelhoItem.CodEspelho = new FuncoesGerais(base.DbContext).BuscaProximoNumeroTran(1, 1, "CHR_ESPELHO_ITEM", "COD_ESPELHO", 1, "", 0, transaction);
                    chrEspelhoItemModulo.CriaRegistroChrEspelhoItem(pFiltro.EspelhoItem, transaction);
                }
                else
                {
                    // CHRY/JEEP updates have no status check and are keyed entirely by the
                    // request's values.
                    chrEspelhoItemModulo.AlteraRegistroChrEspelhoItem(pFiltro.EspelhoItem, new ChrEspelhoItemBaseModel
                    {
                        Empresa = pFiltro.EspelhoItem.Empresa,
                        Revenda = pFiltro.EspelhoItem.Revenda,
                        ItemEstoque = pFiltro.EspelhoItem.ItemEstoque,
                        CodSg = pFiltro.EspelhoItem.CodSg,
                        CodEspelho = pFiltro.EspelhoItem.CodEspelho,
                        IdItemSg = pFiltro.EspelhoItem.IdItemSg
                    }, transaction);
                }
            }
        }

        /// <summary>
        /// Replaces the OS's pending defective rows under one SG with the parts of the service
        /// order. It reads the sale date and parameters, loads the OS parts, decides the SG number
        /// and deletes the rows in situation '1' for that SG. It then inserts one row per part or,
        /// for some brands, adds the returned quantity to an existing row. No transaction is opened
        /// here.
        /// </summary>
        public void ImportarOs(ImportarOsRequestModel pFiltro)
        {
            // Stays null when the OS has no follow-up sheet or sale date, unlike the SG imports,
            // which fall back to a fixed date.
            DateTime? dtaCertificado = null;
            int nroSolicitacao = 0;

            string marca = gerRevendaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda);

            var busFichaSeguimentoNroOs = ofiFichaSeguimentoModulo.BuscaFichaSeguimentoNroOS(new BuscaFichaSeguimentoNroOSRequestModel { Revenda = pFiltro.Revenda, Empresa = pFiltro.Empresa, NroOs = pFiltro.NroOs });
            if (busFichaSeguimentoNroOs != null)
            {
                if (busFichaSeguimentoNroOs.DtaVenda != null)
                {
                    dtaCertificado = busFichaSeguimentoNroOs.DtaVenda;
                }
            }

            // BasePrecoGar and PerPrecoGar price each imported part.
            OfiParametroCompletoModel ofiParametro = this.ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda });

            // OS parts returned by the service-type query; each carries contact, item, quantity,
            // prices, tax code and returned quantity.
            var ofiPecaOS = this.ofiPecaOSModulo.ObterPecaOsTipoServico(new ObterPecaOsTipoServicoRequestModel
            {
                Revenda = pFiltro.Revenda,
                Empresa = pFiltro.Empresa,
                NroOs = pFiltro.NroOs
            });

            // No parts on the OS ends in the error at the bottom.
            if (ofiPecaOS != null)
            {
                // For these brands, the OS number is the SG number. Other brands must supply it:
                // the first call without PerguntaInformeNroSg stops with a dialog asking for it,
                // and the repeated call parses the answer.
                if (marca == "RALRETOR" || marca == "PEUG" || marca == "CHRY" || marca == "JEEP")
                {
                    nroSolicitacao = pFiltro.NroOs;
                }
                else
                {

                    if (string.IsNullOrEmpty(pFiltro.PerguntaInformeNroSg))
                    {
                        var mensagem = ConfiguracoesComunsDeDialogo.PerguntaSimNao(strInformeNroSg);
                        throw new BeltaroException("Operação necessita de confirmação", dialogo: mensagem);
                    }
                    else
                    {
                        int tmpValue = 0;
                        if (!string.IsNullOrEmpty(pFiltro.PerguntaInformeNroSg))
                        {
                            // A non-numeric answer leaves 0, which is rejected just below.
                            if (int.TryParse(pFiltro.PerguntaInformeNroSg, out tmpValue))
                            {
                                nroSolicitacao = tmpValue;
                            }
                        }
                    }
                }

                // Zero means no usable SG number.
                if (nroSolicitacao == 0)
                {
                    throw new BeltaroException("O número da Solicitação de Garantia deve ser informado.");
                }

                // Existing rows for this OS and SG are removed first, so the import can be
                // repeated; only rows still in situation '1' are deleted.
                foreach (var itemDelete in this.ofiPecaDefeituosaModulo.ObterConPecaDefPorOS(new ObterConPecaDefPorOSRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NroLancamento = 0,
                    NroSg = $"{nroSolicitacao}",
                    NroOs = pFiltro.NroOs
                }))
                {
                    // Rows in any other situation are kept.
                    if (itemDelete.Situacao == '1')
                    {
                        bool result;
                        // For PEUG and RALRETOR only rows whose NroSg matches the requested number are
                        // deleted. For other brands every row returned by the query is deleted.
                        if (marca == "PEUG" || marca == "RALRETOR")
                        {
                            if (itemDelete.NroSg == $"{nroSolicitacao}")
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = true;
                        }

                        if (result)
                        {
                            var valContato = ofiOrdemServicoModulo.ObterContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.NroOs);

                            // The delete key uses the row's own contact when no launch number was
                            // sent, and the OS contact otherwise.
                            ofiPecaDefeituosaModulo.ExcluiRegistroImportaOSOfiPecaDefeituosa(new ExcluiRegistroImportaOSOfiPecaDefeituosa
                            {
                                Empresa = pFiltro.Empresa,
                                Revenda = pFiltro.Revenda,
                                Contato = pFiltro.NroLancamento == 0 ? itemDelete.Contato : valContato,
                                ItemEstoque = itemDelete.ItemEstoque,
                                NroSg = itemDelete.NroSg,
                            });
                        }
                    }
                }

                // For the listed brands, a part whose contact and item already have an SG on some
                // defective row is not inserted. Instead, the row under this SG gets QtdDevolvida
                // added, so quantity 2 plus QtdDevolvida 1 becomes 3. Nothing happens when that
                // row is absent.
                foreach (var item in ofiPecaOS)
                {
                    bool result = true;

                    if (marca == "RALRETOR" || marca == "PEUG" || marca == "CHRY" || marca == "JEEP" || marca == "VW" || marca == "RENNOTIA")
                    {
                        // result is true when ObterNroSg returns null, empty or whitespace for
                        // this contact and item, which lets the part be inserted.
                        result = string.IsNullOrWhiteSpace(this.ofiPecaDefeituosaModulo.ObterNroSg(new ObterNroSgRequestModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, Contato = item.Contato, ItemEstoque = item.ItemEstoque }));
                    }
                    if (result)
                    {
                        double valorUnitario = 0;
                        // Same pricing rule as the SG imports, using the OS part's prices.
                        if (ofiParametro.BasePrecoGar == 'V')
                        {
                            valorUnitario = Convert.ToDouble(item.PrecoAVista);
                        }
                        else if (ofiParametro.BasePrecoGar == 'G')
                        {
                            valorUnitario = Convert.ToDouble(item.PrecoGarantia);
                        }
                        else if (ofiParametro.BasePrecoGar == 'P')
                        {
                            valorUnitario = Convert.ToDouble(item.PrecoPublicoAtual);
                        }
                        if (ofiParametro.PerPrecoGar > 0)
                        {
                            valorUnitario *= (Convert.ToDouble(ofiParametro.PerPrecoGar) / 100);
                        }

                        // The row keeps the part's tax code and contact and stores the chosen SG
                        // number as text.
                        ofiPecaDefeituosaModulo.CriaRegistroOfiPecaDefeituosa(new OfiPecaDefeituosaModel
                        {
                            Empresa = pFiltro.Empresa,
                            Revenda = pFiltro.Revenda,
                            NroOs = pFiltro.NroOs,
                            ItemEstoque = item.ItemEstoque,
                            Quantidade = Convert.ToDouble(item.Quantidade),
                            PrcUnitario = valorUnitario,
                            Situacao = '1',
                            Contato = item.Contato,
                            NroSg = $"{nroSolicitacao}",
                            SituacaoEnvio = '1',
                            CodigoTributacao = item.CodigoTributacao,
                            DtaCertificadoGar = dtaCertificado
                        });
                    }
                    else
                    {
                        // Row under this SG for the same contact and item; its quantity grows by
                        // the returned quantity, with null counting as 0.
                        var ofiPeca = this.ofiPecaDefeituosaModulo.ObterRegistroOfiPecaDefeituosa(new ObterRegistroOfiPecaDefeituosaRequestModel
                        {
                            Contato = item.Contato,
                            Empresa = pFiltro.Empresa,
                            ItemEstoque = item.ItemEstoque,
                            NroSg = $"{nroSolicitacao}",
                            Revenda = pFiltro.Revenda
                        });
                        if (ofiPeca != null)
                        {
                            ofiPeca.Quantidade = ofiPeca.Quantidade + Convert.ToDouble(item.QtdDevolvida ?? 0);
                            ofiPecaDefeituosaModulo.AlteraRegistroOfiPecaDefeituosa(ofiPeca, new OfiPecaDefeituosaBaseModel
                            {
                                Contato = item.Contato,
                                Empresa = pFiltro.Empresa,
                                ItemEstoque = item.ItemEstoque,
                                NroSg = $"{nroSolicitacao}",
                                Revenda = pFiltro.Revenda
                            });
                        }
                    }
                }
            }
            else
            {
                throw new BeltaroException("Não foram encontradas peças na O.S. de Garantia para realizar a importação.");
            }
        }

        /// <summary>
        /// First step of invoice emission, run in its own transaction. It returns an empty response
        /// when the query finds no rows. Otherwise it requires a cash register for the user, sums
        /// the goods value, reserves operations and creates the contact, computes weights and the
        /// observation, and reads the transaction type. The response carries the data that
        /// SalvarInfoEmissaoNFRec takes in its request.
        /// </summary>
        public BuscaSalvarNotaFiscalResponseModel BuscaSalvarNotaFiscal(BuscaSalvarNotaFiscalRequestModel pFiltro)
        {
            var response = new BuscaSalvarNotaFiscalResponseModel();

            double valTotalMercadoria = 0;

            // Everything below runs in this transaction, which is passed to each query and to the
            // helpers.
            var trans = DbContext.BeginTrasaction();

            try
            {
                var dtsPesquisaGeral = ofiPecaDefeituosaModulo.ObterConPecaDefPorOS(new ObterConPecaDefPorOSRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NroLancamento = pFiltro.NroLancamento ?? 0,
                    NroSg = pFiltro.NroSg,
                    NroOs = pFiltro.NroOs
                }, trans);

                if (dtsPesquisaGeral?.Count == 0)
                {
                    return new BuscaSalvarNotaFiscalResponseModel();
                }

                // The register itself is not kept here; SalvarInfoEmissaoNFRec reads it again for
                // the cash-front entry.
                var caixaUsuario = new UsuariosModulo().BuscaCaixaUsuarioRevenda(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Usuario);
                if (caixaUsuario == null)
                {
                    throw new BeltaroException("[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].");
                }

                // Sums over the invoice-data query, keyed by the same OS, SG and launch number as
                // the check above.
                foreach (var item in ofiPecaDefeituosaModulo.ObterDadosNotaFiscalOfiPecaDefeituosa(new ObterDadosNotaFiscalOfiPecaDefeituosaRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    NroLancamento = pFiltro.NroLancamento,
                    NroOs = pFiltro.NroOs,
                    NroSg = pFiltro.NroSg,
                    Revenda = pFiltro.Revenda
                }, trans))
                {
                    // Example: 2 × 37.50 plus 1 × 25.00 gives 100.00. The exact-zero test below
                    // fails the emission when the sum is 0.
                    valTotalMercadoria = valTotalMercadoria + (item.Quantidade * item.PrcUnitario);
                }

                response.TotalMercadoria = valTotalMercadoria;

                if (valTotalMercadoria.Equals(0))
                {
                    throw new BeltaroException(strPecasDefeituosasNF);
                }

                // NumeroNotaFiscal receives the OS number. ObterDadosOSDepartamentoContato looks
                // it up as an invoice number for type 1 and as an OS number for type 2.
                response.DadosAbrirInfoEmissaoNfRecModal = CriaContato(new CriaContatoRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    NumeroNotaFiscal = pFiltro.NroOs,
                    Revenda = pFiltro.Revenda,
                    Usuario = pFiltro.Usuario,
                    RadionTipoSg = pFiltro.TipoSg
                }, trans);

                // Calls the list method again inside this transaction, so its type and
                // launch-number checks also apply here.
                response.CalcPesosItens = CalculaPesoItens(new CalculaPesoItensRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    NroLancamento = pFiltro.NroLancamento,
                    NroOs = pFiltro.NroOs,
                    TipoGarantia = pFiltro.TipoSg,
                    Usuario = pFiltro.Usuario
                }, trans);

                // Text with chassis, plate and warranty end date, or empty when the OS has no
                // follow-up sheet.
                response.Observacao = BuscaObsConFichaPorOS(new BuscaObsConFichaPorOSRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    NroOs = pFiltro.NroOs,
                    Revenda = pFiltro.Revenda
                }, trans);

                // Only TipoTransacaoRecGar is used; it is returned for the dialog, and null
                // parameters leave it null.
                var dtsParametro = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda }, trans);

                response.Transacao = dtsParametro?.TipoTransacaoRecGar;

                DbContext.CommitTransaction(trans);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(trans);

                throw new BeltaroException(e, e.Message, e.StackTrace, new StackTrace(true));
            }

            return response;
        }

        /// <summary>
        /// Finds the invoice of the configured transaction type for the OS contact and returns its
        /// date and number; both stay unset when none is found.
        /// </summary>
        private BuscaDadosNotasGarantiaResponseModel BuscaDadosNotasGarantia(BuscaDadosNotasGarantiaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var response = new BuscaDadosNotasGarantiaResponseModel();

            var contato = ofiOrdemServicoModulo.ObterContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.NroOs, transaction);

            var buscaDadosNfGarantia = fatMovimentoCapaModulo.BuscaDadosNFGarantia(new BuscaDadosNfGarantiaRequestModel
            {
                Contato = contato,
                Empresa = pFiltro.Empresa,
                NroOs = pFiltro.NroOs,
                Revenda = pFiltro.Revenda,
                TipoTransacaoNfDescLGar = pFiltro.TipoTransacaoNfDescLGar
            }, transaction);

            if (buscaDadosNfGarantia != null)
            {
                response.DtaEntradaSaida = buscaDadosNfGarantia.DtaEntradaSaida;
                response.NumeroNotaFiscal = buscaDadosNfGarantia.NumeroNotaFiscal;
            }

            return response;
        }

        /// <summary>
        /// Reserves the next FAT_OPERACAO and GER_OPERACAO numbers and creates the contact whose
        /// number the receipt invoice later uses. It opens an atendimento for that contact when
        /// none exists and records both operations. Department, client and contact come from the
        /// invoice or the OS, and nulls become 0. Any failure is rethrown as "Erro para criar
        /// Contato/Atendimento" with the cause attached.
        /// </summary>
        private CriaContatoResponseModel CriaContato(CriaContatoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var response = new CriaContatoResponseModel();

            try
            {
                // Both numbers are reserved through the caller's transaction.
                response.FatOperacao = funcoesGerais.BuscaProximoNumeroTran(1, 1, "FAT_OPERACAO", "OPERACAO", 1, "", 0, transaction);
                response.Operacao = funcoesGerais.BuscaProximoNumeroTran(1, 1, "GER_OPERACAO", "OPERACAO", 1, "", 0, transaction);

                var dtsParametro = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda }, transaction);

                var obterDadosOSDepartamentoContato = ObterDadosOSDepartamentoContato(new ObterDadosOSDepartamentoContatoRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                    Revenda = pFiltro.Revenda,
                    RadioTipoSg = pFiltro.RadionTipoSg
                }, transaction);

                // Contact type, subtype, form and traffic origin come from the workshop
                // parameters; pFiltro.Usuario fills both user arguments.
                response.ContatoNF = cacContatoModulo.NovoContato(
                    "F",
                    "RECEBIMENTO DE PEÇAS DEFEITUOSAS",
                    "P",
                    "O",
                    obterDadosOSDepartamentoContato.Departamento ?? 0,
                    dtsParametro.TipoContato,
                    dtsParametro.SubTipoContato,
                    pFiltro.Usuario,
                    pFiltro.Usuario,
                    obterDadosOSDepartamentoContato.Cliente ?? 0,
                    dtsParametro.FormaContato,
                    dtsParametro.OrigemTrafego,
                    pFiltro.Empresa,
                    pFiltro.Revenda,
                    obterDadosOSDepartamentoContato.Contato ?? 0,
                    "0",
                    "",
                    "",
                    0,
                    0,
                    false,
                    false,
                    null,
                    null,
                    transaction

                );

                // The department is also returned in the response.
                response.Departamento = obterDadosOSDepartamentoContato.Departamento;

                // Created only once per contact, with Situacao 9, origin 'O', the OS client as
                // both emission and billing client, and the current time as the schedule date.
                if (!ofiAtendimentoModulo.ExisteAtendimento(pFiltro.Empresa, pFiltro.Revenda, response.ContatoNF, transaction))
                {
                    ofiAtendimentoModulo.InserirOfiAtendimento(new OfiAtendimento
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        Contato = response.ContatoNF,
                        Origem = 'O',
                        Situacao = 9,
                        Usuario = pFiltro.Usuario,
                        BrirazoSolicitacao = 1,
                        ClienteEmissaoNf = obterDadosOSDepartamentoContato.Cliente,
                        ClienteFaturamento = obterDadosOSDepartamentoContato.Cliente,
                        DtaAgendamento = DateTime.Now
                    }, transaction);
                }

                // Both operation records use the numbers reserved above and the current time;
                // SalvarInfoEmissaoNFRec stamps these numbers on the invoice header.
                gerOperacaoModulo.CriaRegistroGerOperacao(new GerOperacaoModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Operacao = response.Operacao,
                    DtaOperacao = DateTime.Now,
                    DesOperacao = "ENVIO DE PECAS - GARANTIA",
                    Usuario = pFiltro.Usuario
                }, transaction);

                fatOperacaoModulo.CriaRegistroFatOperacao(new FatOperacaoModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Operacao = response.FatOperacao,
                    DtaOperacao = DateTime.Now
                }, transaction);
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro para criar Contato/Atendimento", e.Message, new StackTrace(true));
            }

            return response;
        }

        /// <summary>
        /// RadioTipoSg 1 reads contact, client and department from the invoice header with that
        /// number, and 2 reads them from the service order with that number. Other values, or a
        /// missing record, return all three as null.
        /// </summary>
        private ObterDadosOSDepartamentoContatoResponseModel ObterDadosOSDepartamentoContato(ObterDadosOSDepartamentoContatoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var response = new ObterDadosOSDepartamentoContatoResponseModel();

            if (pFiltro.RadioTipoSg == 1)
            {
                var response1 = fatMovimentoCapaModulo.ObterDepartamentoContato(new ObterDepartamentoContatoRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                    Revenda = pFiltro.Revenda
                }, transaction);
                if (response1 != null)
                {
                    response = new ObterDadosOSDepartamentoContatoResponseModel
                    {
                        Contato = response1.Contato,
                        Cliente = response1.Cliente,
                        Departamento = response1.Departamento
                    };
                }
            }
            else if (pFiltro.RadioTipoSg == 2)
            {

                var response2 = ofiOrdemServicoModulo.ObterDadosOrdemServicoNroOs(new ObterDadosOrdemServicoNroOsRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    NroOs = pFiltro.NumeroNotaFiscal,
                    Revenda = pFiltro.Revenda
                }, transaction);
                if (response2 != null)
                {
                    response = new ObterDadosOSDepartamentoContatoResponseModel
                    {
                        Contato = response2.Contato,
                        Cliente = response2.Cliente,
                        Departamento = response2.Departamento
                    };
                }
            }

            return response;
        }

        /// <summary>
        /// Example: PesoItem 1.2, PesoEmbalagem 0.3 and Quantidade 2 add 2.4 to PesoLiquido and 3.0
        /// to PesoBruto; the quantity is cast to decimal to match the weights.
        /// </summary>
        private CalculaPesoItensResponseModel CalculaPesoItens(CalculaPesoItensRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var response = new CalculaPesoItensResponseModel();

            foreach (var item in ObterRegistrosListaPecaDefeituosa(new ObterRegistrosListaPecaDefeituosaRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NroLancamento = pFiltro.NroLancamento,
                NroOs = pFiltro.NroOs,
                TipoGarantia = pFiltro.TipoGarantia,
                Usuario = pFiltro.Usuario
            }, transaction))
            {
                response.PesoLiquido += item.PesoItem * (decimal)item.Quantidade;
                response.PesoBruto += (item.PesoItem + item.PesoEmbalagem) * (decimal)item.Quantidade;
            }

            return response;
        }

        /// <summary>
        /// Builds the invoice observation from the OS's follow-up sheet, or returns empty text when
        /// there is none.
        /// </summary>
        private string BuscaObsConFichaPorOS(BuscaObsConFichaPorOSRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var result = "";

            var buscaFichaSeguimento = ofiFichaSeguimentoModulo.BuscaFichaSeguimentoNroOS(new BuscaFichaSeguimentoNroOSRequestModel
            {
                Revenda = pFiltro.Revenda,
                Empresa = pFiltro.Empresa,
                NroOs = pFiltro.NroOs
            }, transaction);

            if (buscaFichaSeguimento != null)
            {
                result = $@" Chassi: {buscaFichaSeguimento.Chassi}\r\n
                                Placa: {buscaFichaSeguimento.Placa}\r\n 
                                Data Final Garantia: ";

                // A stored 30/12/1899 date prints as a blank ____/____/____; a null date adds
                // nothing.
                if (buscaFichaSeguimento.DtaFimGarantia?.ToString("dd/MM/yyyy") == "30/12/1899")
                {
                    result += "____/____/____";
                }
                else
                {
                    result += buscaFichaSeguimento.DtaFimGarantia?.ToString("dd/MM/yyyy");
                }

                result += $" Nro.OS: {pFiltro.NroOs}";
            }

            return result;
        }

        /// <summary>
        /// Second step of invoice emission. In one transaction it writes the "DL" series receipt
        /// invoice, numbered by the contact from BuscaSalvarNotaFiscal, then its items, totals, the
        /// defective rows' status and a cash-front entry. Failures while writing items, totals,
        /// status or cash front are collected into one message instead of stopping at once. If any
        /// occurred, the whole transaction is rolled back and the message is returned with status
        /// 412; otherwise the success text is returned.
        /// </summary>
        public string SalvarInfoEmissaoNFRec(SalvarInfoEmissaoNFRecRequestModel pFiltro)
        {
            decimal valFrete = 0;
            decimal valSeguro = 0;
            decimal valEncargosFinanceiros = 0;
            decimal valTotalNota = 0;
            char imprModeloGarantia;
            // Stay null unless the parameters ask for the warranty invoice reference below.
            DateTime? dtaNnfDesclivreGarantia = null;
            long? nnfDesclivreGarantia = null;

            string referencia = "";
            int codigoTributacao = 0;
            int codigoTributacaoItem = 0;
            double valTotalMercadoria = 0;
            int count = 1;
            string codBenefFiscal = "";

            StringBuilder errorMessage = new StringBuilder();

            // The dealer's client, read before the transaction; used on the header and in the tax
            // and CFO lookups.
            int? cliente = this.gerRevendaModulo.ObterRevendaCliente(pFiltro.Empresa, pFiltro.Revenda);

            // One transaction for all writes; the catch at the end rolls it back.
            IDbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                var marca = gerRevendaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda, transaction);
                // The payment condition is only checked for presence; this method does not write
                // it.
                if (string.IsNullOrEmpty(pFiltro.CondicaoPagamento))
                {
                    throw new BeltaroException(string.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "Condição de pagamento"));
                }

                // Freight, insurance and financial charges already recorded for the contact with
                // origin 'L'; absent values stay 0.
                var dadosAdicionais = this.fatDadoAdicionalModulo.ObterRegistroFatDadoAdicional(new FatDadoAdicionalBaseModel
                {
                    Contato = pFiltro.DadosAbrirInfoEmissaoNfRecModal.ContatoNF,
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Origem = 'L'
                }, transaction);

                if (dadosAdicionais != null)
                {
                    valFrete = dadosAdicionais.ValFrete ?? 0;
                    valSeguro = dadosAdicionais.ValSeguro ?? 0;
                    valEncargosFinanceiros = dadosAdicionais.ValEncargosFinanceiros ?? 0;
                }

                // HYND and HYUN get an additional-data record carrying the observation left-padded
                // with spaces to 400 characters; longer text is kept as is.
                if (marca == "HYND" || marca == "HYUN")
                {
                    this.fatDadoAdicionalModulo.CriaRegistroFatDadoAdicional(new FatDadoAdicionalModel
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        Contato = pFiltro.DadosAbrirInfoEmissaoNfRecModal.ContatoNF,
                        Origem = 'L',
                        ObservacaoCapaNota = pFiltro.Observacao.PadLeft(400)
                    }, transaction);
                }

                // Prints the OS data only when there is no launch number.
                if (pFiltro.NroLancamento == null)
                {
                    imprModeloGarantia = 'S';
                }
                else
                {
                    imprModeloGarantia = 'N';
                }

                // TipoTransacaoRecGar from these parameters keys the header, items and cash-front
                // entry.
                var ofiParametro = this.ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda }, transaction);
                var obterNfDescLivrGarantia = this.ofiParametroModulo.ObterNfDescLivrGarantia(pFiltro.Empresa, pFiltro.Revenda, transaction);
                // When EmitirNfdesclivrGarantia is 'S', the header records the number and date of
                // the invoice found by BuscaDadosNotasGarantia. A missing invoice or date gives
                // 1753-01-01 UTC and a null number.
                if (obterNfDescLivrGarantia.EmitirNfdesclivrGarantia == 'S')
                {
                    var nnfDesclivreNta = BuscaDadosNotasGarantia(new BuscaDadosNotasGarantiaRequestModel
                    {
                        Empresa = pFiltro.Empresa,
                        NroOs = pFiltro.NroOs,
                        Revenda = pFiltro.Revenda,
                        TipoTransacaoNfDescLGar = obterNfDescLivrGarantia.TipoTransacaoNfDescLGar
                    }, transaction);

                    var menorData = new DateTime(1753, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                    dtaNnfDesclivreGarantia = (nnfDesclivreNta?.DtaEntradaSaida == null) ? menorData : nnfDesclivreNta?.DtaEntradaSaida;
                    nnfDesclivreGarantia = nnfDesclivreNta?.NumeroNotaFiscal;
                }

                // Header key used by every later write: type TipoTransacaoRecGar, number
                // ContatoNF, series "DL", counter 0.
                this.fatMovimentoCapaModulo.CriaRegistroFatMovimentoCapa(new FatMovimentoCapaDadosModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    TipoTransacao = ofiParametro?.TipoTransacaoRecGar,
                    NumeroNotaFiscal = pFiltro.DadosAbrirInfoEmissaoNfRecModal.ContatoNF,
                    SerieNotaFiscal = "DL",
                    Contador = 0,
                    DtaEntradaSaida = DateTime.Now,
                    DtaDocumento = DateTime.Now,
                    Modalidade = 'L',
                    Status = 'A',
                    ViaTransporte = 1,
                    Fatoperacao = pFiltro.DadosAbrirInfoEmissaoNfRecModal.FatOperacao,
                    Cliente = cliente,
                    Departamento = pFiltro.Departamento,
                    Operacao = pFiltro.DadosAbrirInfoEmissaoNfRecModal.Operacao,
                    Usuario = pFiltro.Usuario,
                    Contato = pFiltro.DadosAbrirInfoEmissaoNfRecModal.ContatoNF,
                    ValFrete = valFrete,
                    ValSeguro = valSeguro,
                    ValEncargosFinanceiros = valEncargosFinanceiros,
                    Cancelar = 'C',
                    ImprimirDadosOs = imprModeloGarantia,
                    IntegracaoLivroFiscal = 'S',
                    IntegraSpedPisCofins = 'S',
                    DtaNnfdesclivreGarantia = dtaNnfDesclivreGarantia,
                    NnfDesclivreGarantia = nnfDesclivreGarantia
                }, transaction);

                // The total starts with the extras, and the goods are added after the items.
                // Example: freight 10, insurance 5, charges 0 and goods 100 give 115.
                valTotalNota = valFrete + valSeguro + valEncargosFinanceiros;

                // Items are queried with the OS number given as the SG text.
                var dtsConsultaItens = this.ofiPecaDefeituosaModulo.ObterDadosNotaFiscalOfiPecaDefeituosa(new ObterDadosNotaFiscalOfiPecaDefeituosaRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    NroLancamento = pFiltro.NroLancamento,
                    NroOs = pFiltro.NroOs,
                    NroSg = $"{pFiltro.NroOs}",
                    Revenda = pFiltro.Revenda
                }, transaction);

                // Item descriptions name a reference: "Transação" when GWM is released, otherwise
                // "SC/LN". HAD and HAR get "Solicitação", which overrides both.
                if (funcoesGeraisOficinaModulo.LiberadoGWM(pFiltro.Empresa, pFiltro.Revenda, (DbTransaction)transaction))
                {
                    referencia = "Transação";
                }
                else
                {
                    referencia = "SC/LN";
                }

                if (marca == "HAD" || marca == "HAR")
                {
                    referencia = "Solicitação";
                }

                // With no items, the goods total stays 0 and the header is still updated with the
                // extras only.
                if (dtsConsultaItens != null && dtsConsultaItens.Count > 0)
                {
                    foreach (var item in dtsConsultaItens)
                    {
                        codigoTributacaoItem = item.CodigoTributacaoE;

                        // Computes the tax code and fills codBenefFiscal by reference. When
                        // UtilizaNovaRefCTCFOP is true, the item's own code replaces the computed
                        // one, while codBenefFiscal keeps the computed value.
                        codigoTributacao = funcoesGerais.RetornaCodTributacao(pFiltro.Empresa, pFiltro.Revenda, ofiParametro.TipoTransacaoRecGar, item.CodigoTributacaoE, ref codBenefFiscal, cliente ?? 0, default, 0, transaction);
                        if (FuncoesGerais.UtilizaNovaRefCTCFOP())
                        {
                            codigoTributacao = codigoTributacaoItem;
                        }

                        // Parts parameters, read for each item.
                        var pecParamtro = pecParametroModulo.ObterRegistroPecParametro(pFiltro.Empresa, pFiltro.Revenda, transaction);
                        // With PecaMaisDeUmaTributacao 'S', the OS-specific tax code replaces both
                        // codes. When the OS has none, the code already chosen is kept.
                        if (pecParamtro.PecaMaisDeUmaTributacao == 'S')
                        {
                            string codigoTribuOS = ofiPecaOSMaistribModulo.RetornaCodTributBitribOS(new RetornaCodTributBitribOSRequestModel
                            {
                                Empresa = pFiltro.Empresa,
                                Revenda = pFiltro.Revenda,
                                NroOs = pFiltro.NroOs,
                                ItemEstoque = item.ItemEstoque,
                                Contato = item.Contato,
                                NroLancamento = pFiltro.NroLancamento == null ? 0 : Convert.ToInt32(pFiltro.NroLancamento),
                                NroSolicitacao = 0
                            }, transaction);

                            if (string.IsNullOrEmpty(codigoTribuOS))
                            {
                                codigoTribuOS = codigoTributacao.ToString();
                            }

                            codigoTributacao = Convert.ToInt32(codigoTribuOS);
                            codigoTributacaoItem = Convert.ToInt32(codigoTribuOS);
                        }

                        // The dealer's state, an input to the CFO lookup.
                        var buscaUf = gerRevendaModulo.ObterUF(pFiltro.Empresa, pFiltro.Revenda, transaction);

                        // A CFO of 0 records an error, but the item is still written; the
                        // collected error rolls everything back at the end.
                        int codFiscalOperacaoItem = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(pFiltro.Empresa, pFiltro.Revenda, buscaUf, ofiParametro.TipoTransacaoRecGar, cliente == null ? 0 : Convert.ToInt32(cliente), codigoTributacaoItem, "P", "", null);
                        if (codFiscalOperacaoItem == 0)
                        {
                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append(" // ERRO - CFO não cadastrado");
                            }
                            else
                            {
                                errorMessage.Append("ERRO - CFO não cadastrado");
                            }
                        }

                        // Item value is quantity times unit price, e.g. 3 × 12.50 = 37.50.
                        double totItemEstoque = item.Quantidade * item.PrcUnitario;

                        try
                        {
                            // GM keeps up to 8 characters of the printed item code and other
                            // brands up to 20. A 12-character code prints 8 characters for GM and
                            // all 12 otherwise.
                            int codImprimir = item.ItemEstoquePub.Length > 8 ? 8 : item.ItemEstoquePub.Length;
                            if (marca == "GM")
                            {
                                codImprimir = codImprimir;
                            }
                            else
                            {
                                codImprimir = item.ItemEstoquePub.Length > 20 ? 20 : item.ItemEstoquePub.Length;
                                codImprimir = codImprimir == 0 ? 0 : codImprimir;
                            }

                            // Item lines are numbered by count from 1 in query order; the
                            // description appends the reference word and the row's SG.
                            this.fatMovimentoDescLivreModulo.CriaRegistroFatMovimentoDescLivre(new FatMovimentoDescLivreModel
                            {
                                Empresa = pFiltro.Empresa,
                                Revenda = pFiltro.Revenda,
                                TipoTransacao = ofiParametro.TipoTransacaoRecGar,
                                NumeroNotaFiscal = pFiltro.DadosAbrirInfoEmissaoNfRecModal.ContatoNF,
                                SerieNotaFiscal = "DL",
                                Contador = 0,
                                Ordem = count,
                                CodigoItem = item.ItemEstoquePub.Substring(0, codImprimir),
                                Descricao = item.DesItemEstoque + " - " + referencia + " " + item.NroSg,
                                Quantidade = item.Quantidade,
                                ValTotalNotaItem = Convert.ToDecimal(totItemEstoque),
                                CodfiscalOperacao = codFiscalOperacaoItem,
                                CodigoTributacao = codigoTributacao,
                                Tipo = 'I',
                                ValFrete = valFrete,
                                ValSeguro = valSeguro,
                                ValEncargosFinanceiros = valEncargosFinanceiros,
                                PosicaoFiscal = item.PosicaoFiscal,
                                IncideIrrf = 'N',
                                UnidadeMedida = item.UnidadeMedida,
                                CodBenefFiscal = codBenefFiscal,
                                CodEanGtin = item.CodEanGtin,
                                CodEanTribGtin = item.CodEanTribGtin
                            }, transaction);
                        }
                        catch
                        {
                            // A failed item write is logged and the loop continues; the item's
                            // value still enters the goods total.
                            if (!string.IsNullOrEmpty(errorMessage.ToString()))
                            {
                                errorMessage.Append($"// ERRO ao gravar item [{item.ItemEstoquePub}] da nota fiscal");
                            }
                            else
                            {
                                errorMessage.Append($"ERRO ao gravar item [{item.ItemEstoquePub}] da nota fiscal");
                            }
                        }

                        valTotalMercadoria = valTotalMercadoria + totItemEstoque;
                        count++;

                        // Only the first item line carries freight, insurance and charges; later
                        // lines get 0.
                        valFrete = 0;
                        valSeguro = 0;
                        valEncargosFinanceiros = 0;
                    }
                }

                valTotalNota = valTotalNota + Convert.ToDecimal(valTotalMercadoria);

                try
                {
                    // Writes the grand total and the goods total onto the header created above.
                    this.fatMovimentoCapaModulo.AlteraTotNotaFiscalemEMercadoriaFatMovimentoCapa(new FatMovimentoCapaBaseModel
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        TipoTransacao = ofiParametro.TipoTransacaoRecGar,
                        NumeroNotaFiscal = pFiltro.DadosAbrirInfoEmissaoNfRecModal.ContatoNF,
                        SerieNotaFiscal = "DL",
                        Contador = 0
                    }, valTotalNota, Convert.ToDecimal(valTotalMercadoria), transaction);
                }
                catch
                {
                    if (!string.IsNullOrEmpty(errorMessage.ToString()))
                    {
                        errorMessage.Append(" // ERRO ao gravar totais na capa da nota fiscal");
                    }
                    else
                    {
                        errorMessage.Append("ERRO ao gravar totais na capa da nota fiscal");
                    }
                }

                try
                {
                    // Marks the listed defective rows as emitted under the new contact, with the
                    // certificate date from the dialog.
                    this.ofiPecaDefeituosaModulo.AlteraStatusEmissaoNFRecOfiPecaDefeituosa(new AlteraStatusOfiPecaDefeituosaRequestModel
                    {
                        Contato = pFiltro.DadosAbrirInfoEmissaoNfRecModal.ContatoNF,
                        DtaCertificadoGar = pFiltro.DtaCertificado,
                        Empresa = pFiltro.Empresa,
                        NroLancamento = pFiltro.NroLancamento,
                        NroOs = pFiltro.NroOs,
                        NroSg = pFiltro.NroSg,
                        Revenda = pFiltro.Revenda
                    }, transaction);
                }
                catch
                {
                    if (!string.IsNullOrEmpty(errorMessage.ToString()))
                    {
                        errorMessage.Append(" // ERRO ao alterar situação da peça defeituosa");
                    }
                    else
                    {
                        errorMessage.Append("ERRO ao alterar situação da peça defeituosa");
                    }
                }

                try
                {
                    // No register for the user is stored as 0.
                    int? caixaUsuario = new UsuariosModulo().BuscaCaixaUsuarioRevenda(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Usuario);

                    fatFrenteCaixaModulo.CriaRegistroFatFrenteCaixa(new FatFrenteCaixaModel
                    {
                        Contato = pFiltro.DadosAbrirInfoEmissaoNfRecModal.ContatoNF,
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        Origem = 'L',
                        Situacao = 'P',
                        TipoOs = "G",
                        TipoTransacao = ofiParametro.TipoTransacaoRecGar,
                        TipoOperacao = 'E',
                        Seguradora = 'N',
                        Caixa = caixaUsuario == null ? 0 : Convert.ToInt32(caixaUsuario),
                        EnviadoSefaz = 'N'
                    }, transaction);
                }
                catch
                {
                    if (!string.IsNullOrEmpty(errorMessage.ToString()))
                    {
                        errorMessage.Append(" // ERRO ao gravar no frente de caixa");
                    }
                    else
                    {
                        errorMessage.Append("ERRO ao gravar no frente de caixa");
                    }
                }

                // VW always gets additional data, and other brands only when both weights are
                // positive. A new record stores the weights; an existing one instead gets a line
                // with the certificate date appended to ObservacaoAlterada.
                if (marca == "VW" || (pFiltro.CalculoPesoItens.PesoLiquido > 0 && pFiltro.CalculoPesoItens.PesoBruto > 0))
                {
                    var dadosAdicionaisNota = fatDadoAdicionalModulo.ObterRegistroFatDadoAdicional(new FatDadoAdicionalBaseModel
                    {
                        Contato = pFiltro.DadosAbrirInfoEmissaoNfRecModal.ContatoNF,
                        Empresa = pFiltro.Empresa,
                        Origem = 'L',
                        Revenda = pFiltro.Revenda
                    }, transaction);

                    if (dadosAdicionaisNota == null)
                    {
                        fatDadoAdicionalModulo.CriaRegistroFatDadoAdicional(new FatDadoAdicionalModel
                        {
                            Empresa = pFiltro.Empresa,
                            Revenda = pFiltro.Revenda,
                            Contato = pFiltro.DadosAbrirInfoEmissaoNfRecModal.ContatoNF,
                            Origem = 'L',
                            PesoBruto = Convert.ToDouble(pFiltro.CalculoPesoItens.PesoBruto),
                            PesoLiquido = Convert.ToDouble(pFiltro.CalculoPesoItens.PesoLiquido)
                        }, transaction);
                    }
                    else
                    {
                        dadosAdicionaisNota.ObservacaoAlterada = dadosAdicionaisNota.ObservacaoAlterada + $"\r\n Data Certif. Gar: {pFiltro.DtaCertificado.ToString("dd/MM/yyyy")}";

                        fatDadoAdicionalModulo.AlteraRegistroFatDadoAdicional(dadosAdicionaisNota, new FatDadoAdicionalBaseModel
                        {
                            Contato = pFiltro.DadosAbrirInfoEmissaoNfRecModal.ContatoNF,
                            Empresa = pFiltro.Empresa,
                            Origem = 'L',
                            Revenda = pFiltro.Revenda
                        }, transaction);
                    }
                }

                // Any collected error throws here, inside the try, so the catch below rolls back
                // and returns the same text with status 412.
                if (!string.IsNullOrEmpty(errorMessage.ToString()))
                {
                    throw new BeltaroException(errorMessage.ToString(), statusCode: 412);
                }

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException(e.Message, statusCode: 412);
            }

            return "Itens enviados ao Frente de Caixa.";
        }

        /// <summary>
        /// Sets the client of an existing contact and returns a fixed confirmation.
        /// </summary>
        public string SalvarClienteContatoModal(SalvarClienteContatoModalRequestModel pFiltro)
        {
            cacContatoModulo.AtualizaClienteContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, pFiltro.Cliente);
            return "Cliente atualizado com sucesso no contato.";
        }

        /// <summary>
        /// Reference value for a public item code: the base price chosen by BasePrecoGar, scaled by
        /// PerPrecoGar when it is positive. Example: base 150 with PerPrecoGar 90 gives 135. An
        /// unknown code returns the empty response, and a null base price counts as 0.
        /// </summary>
        public AtualizaValorOriginalResponseModel AtualizaValorOriginal(AtualizaValorOriginalRequestModel pFiltro)
        {
            decimal? precoBase = 0;
            var response = new AtualizaValorOriginalResponseModel();
            // Item data looked up by company and public code.
            var dadosPes = pecItemEstoqueModulo.ObterDadosAtualizacaoValorOriginal(new ObterDadosAtualizacaoValorOriginalRequestModel
            {
                Empresa = pFiltro.Empresa,
                ItemEstoquePub = pFiltro.ItemEstoquePub
            });
            var ofiParametro = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda });
            if (dadosPes != null)
            {
                if (ofiParametro.BasePrecoGar == 'V')
                {
                    precoBase = dadosPes.PrecoAVista;
                }
                else if (ofiParametro.BasePrecoGar == 'G')
                {
                    precoBase = dadosPes.PrecoGarantia;
                }
                else if (ofiParametro.BasePrecoGar == 'P')
                {
                    precoBase = dadosPes.PrecoPublicoAtual;
                }
                // The percentage is applied only when positive.
                if (ofiParametro.PerPrecoGar > 0)
                {
                    response.ValorOriginal = (precoBase ?? 0) * Convert.ToDecimal((ofiParametro.PerPrecoGar / 100));
                }
                else
                {
                    response.ValorOriginal = precoBase ?? 0;
                }

                response.DesItemEstoque = dadosPes.DesItemEstoque;
                response.ItemEstoque = dadosPes.ItemEstoque;
            }
            return response;
        }

        /// <summary>
        /// Checks, in order, the fields SalvarSgGmc puts into the observation text. It throws on
        /// the first field its test rejects, with that field's name in the message.
        /// </summary>
        private void ValidaDadosGMMensagem(ValidaDadosGMMensagemRequestModel pFiltro)
        {
            if (pFiltro.Conjunto == null && string.IsNullOrWhiteSpace(pFiltro.Conjunto.ToString()))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "conjunto sem débito"));
            }

            if (pFiltro.ValorOriginal == null && string.IsNullOrWhiteSpace(pFiltro.ValorOriginal.ToString()))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "valor original"));
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Notificacao.ToString()))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "notificação"));
            }

            if (pFiltro.DtaIniNotificacao == null && string.IsNullOrWhiteSpace(pFiltro.DtaIniNotificacao.ToString()))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "data inicial da notificação"));
            }

            if (pFiltro.DtaFimNotificacao == null && string.IsNullOrWhiteSpace(pFiltro.DtaFimNotificacao.ToString()))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "data final da notificação"));
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Nfgm.ToString()))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "nota fiscal GM"));
            }

            if (pFiltro.DtaNotaFiscal == null && string.IsNullOrWhiteSpace(pFiltro.DtaNotaFiscal.ToString()))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "data da nota fiscal"));
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Pedido))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "número do pedido"));
            }

            if (string.IsNullOrWhiteSpace(pFiltro.ChassiNiv))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Chassi/NIV"));
            }
        }

        /// <summary>
        /// GWM version: only conjunto, original value, invoice date and GM invoice are checked,
        /// matching the shorter observation built in SalvarSgGwm.
        /// </summary>
        private void ValidaDadosGWMMensagem(ValidaDadosGwmMensagemRequestModel pFiltro)
        {
            if (pFiltro.Conjunto == null && string.IsNullOrWhiteSpace(pFiltro.Conjunto.ToString()))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "conjunto sem débito"));
            }

            if (pFiltro.ValorOriginal == null && string.IsNullOrWhiteSpace(pFiltro.ValorOriginal.ToString()))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "valor original"));
            }

            if (pFiltro.DtaNotaFiscal == null && string.IsNullOrWhiteSpace(pFiltro.DtaNotaFiscal.ToString()))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "data da nota fiscal"));
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Nfgm.ToString()))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "nota fiscal GM"));
            }
        }

        /// <summary>
        /// RALRETOR and CHRY/JEEP take the unit price from their mirror tables by public code and SG.
        /// An empty SG becomes 0, and a non-numeric SG makes Convert throw.
        /// </summary>
        public decimal AtualizaValorUnitario(AtualizaValorUnitarioRequestModel pFiltro)
        {
            decimal valorUnitario = 0;

            // RALRETOR and CHRY/JEEP return the mirror module's value directly and never reach the
            // parameter-based rule below.
            string marca = this.gerRevendaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda);

            if (marca == "RALRETOR")
            {
                return this.fiaEspelhoItemModulo.AtualizaDadoFiaUnitario(new AtualizaDadoUnitarioFiaRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    CodPeca = pFiltro.ItemEstoquePub,
                    CodSg = !string.IsNullOrEmpty(pFiltro.NroSg) ? Convert.ToInt32(pFiltro.NroSg) : 0,
                });
            }
            else if (marca == "CHRY" || marca == "JEEP")
            {
                return this.chrEspelhoItemModulo.AtualizaDadoChrUnitario(new AtualizaDadoUnitarioChrRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    CodPeca = pFiltro.ItemEstoquePub,
                    CodSg = !string.IsNullOrEmpty(pFiltro.NroSg) ? Convert.ToInt32(pFiltro.NroSg) : 0,
                });
            }
            else
            {
                // Other brands take the price from the item's data by BasePrecoGar; an unknown
                // code returns 0.
                OfiParametroCompletoModel dtsParametro = this.ofiParametroModulo.ObterRegistroOfiParametro(pFiltro.Empresa, pFiltro.Revenda);
                var dadosPes = this.pecItemEstoqueModulo.ObterDadosAtualizacaoValorOriginal(new ObterDadosAtualizacaoValorOriginalRequestModel { Empresa = pFiltro.Empresa, ItemEstoquePub = pFiltro.ItemEstoquePub });
                if (dadosPes != null)
                {
                    if (dtsParametro.BasePrecoGar == 'V')
                    {
                        valorUnitario = dadosPes.PrecoAVista == null ? 0 : Convert.ToDecimal(dadosPes.PrecoAVista);
                    }
                    else if (dtsParametro.BasePrecoGar == 'G')
                    {
                        valorUnitario = dadosPes.PrecoGarantia;
                    }
                    else if (dtsParametro.BasePrecoGar == 'P')
                    {
                        valorUnitario = dadosPes.PrecoPublicoAtual;
                    }

                    // Here the percentage is applied without the positive check used by the other
                    // pricing paths. Base 50 with PerPrecoGar 80 gives 50 × 0.80 = 40.
                    return valorUnitario * (Convert.ToDecimal(dtsParametro.PerPrecoGar) / 100);
                }
            }
            return 0;

        }
    }
}
