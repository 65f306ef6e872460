/*
 * Serves the vehicle follow-up record screen: it builds defaults for a simplified record,
 * assembles a full record for a chassis, searches records by prefix, fills the screen's lookup
 * lists and control settings, and rejects a chassis that is already registered. The SQL in this
 * class goes through the DbContext held by BaseModulo, which the constructors pass on. Every other
 * module it uses is created inside the method that needs it, so no state is shared between calls.
 * The search method changes the request it receives.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Results.Geral;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Declares no fields of its own; each method works only from its arguments and the DbContext
    /// exposed by BaseModulo.
    /// </summary>
    public class FichaSeguimentoModulo : BaseModulo
    {
        #region "Métodos Construtores"
        /// <summary>
        /// Lets callers create the module without a context; the null goes to BaseModulo through
        /// the constructor below.
        /// </summary>
        public FichaSeguimentoModulo() : this(null)
        { }

        /// <summary>
        /// The queries in this class reach the database only through the DbContext that BaseModulo
        /// keeps from this argument.
        /// </summary>
        public FichaSeguimentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }
        #endregion

        #region "Métodos Públicos"
        /// <summary>
        /// Takes the simplified-record defaults from OfiParametroModulo, passing false as its third
        /// argument, then replaces their Chassi with a generated value.
        /// </summary>
        public PadroesFichaSimplificadaResult ObterPadroesFichaSimplificada(int empresa, int revenda)
        {
            var modulo = new OfiParametroModulo();
            var result = modulo.ObterPadroesFichaSimplificada(empresa, revenda, false);

            // The next number for OFI_FICHA_SEGUIMENTO.CHASSI is left-padded with zeros to seven
            // digits, so 42 becomes "AUTOMATICO0000042". PadLeft never truncates, so a number
            // above 9999999 gives a longer suffix.
            result.Chassi = "AUTOMATICO" + new MelveLin.Geral.FuncoesGerais().BuscaProximoNumero(1, 1, "OFI_FICHA_SEGUIMENTO", "CHASSI", 1, "", 0).ToString().PadLeft(7, '0');

            return result;
        }

        /// <summary>
        /// Fills each section of the complete record through its own module, keyed by
        /// request.Chassi. Only the main record lookup gets the caller's transaction. The other
        /// lookups get only the chassis, and the insurance history also gets the user.
        /// </summary>
        public OfiFichaSeguimentoCompleta ObterFichaSeguimentoCompleta(ObterFichaSeguimentoCompletaRequest request, DbTransaction transaction = null)
        {
            var result = new OfiFichaSeguimentoCompleta();
            var moduloFichaProprietario = new OfiFichaProprietarioModulo();
            var moduloFicha = new OfiFichaSeguimentoModulo();
            var moduloFichaSeguro = new OfiFichaSeguroModulo();
            var moduloFichaMulta = new OfiFichaMultaModulo();
            var moduloFichaOpcional = new OfiFichaOpcionalModulo();
            var moduloFichaObservacao = new OfiFichaObservacaoModulo();
            var moduloVWOrdemServico = new OfiVwOsModulo();
            var moduloFichaNecessidadeEspecial = new OfiFichaNecessidadeModulo();

            // Receives the whole request and the transaction, unlike the section lookups below,
            // which take only the chassis.
            result.FichaSeguimento = moduloFicha.ObterFichaSeguimento(request, transaction);
            result.Proprietarios = moduloFichaProprietario.ObterProprietariosPorChassi(request.Chassi);
            result.HistoricoSeguros = moduloFichaSeguro.ObterHistoricoSeguros(request.Chassi, request.Usuario);
            result.Multas = moduloFichaMulta.ObterMultas(request.Chassi);
            result.Opcionais = moduloFichaOpcional.ObterOpcionais(request.Chassi);
            result.Observacoes = moduloFichaObservacao.ObterObservacoes(request.Chassi);
            result.NecessidadesEspeciais = moduloFichaNecessidadeEspecial.ObterNecessidadesEspeciais(request.Chassi);
            result.VWOrdemServicos = moduloVWOrdemServico.ObterVWOrdemServico(request.Chassi);

            return result;
        }

        /// <summary>
        /// Lists follow-up records with optional prefix filters on vehicle, chassis and situation.
        /// Vehicle, model and colour are left-joined, so a chassis with no vehicle for :Empresa and
        /// :RevendaOrigem is still listed with null vehicle columns. A Veiculo or Situacao filter
        /// compares against those joined columns, so such rows drop out when either filter is set.
        /// </summary>
        public List<ObterVeiculoResult> ObterListaVeiculo(ObterVeiculoRequest request, IDbTransaction transaction = null)
        {
            // The always-true "F.CHASSI = F.CHASSI" gives the query a WHERE clause that every
            // optional filter below can extend with "and ...".
            var cmd = @" select F.CHASSI as Chassi,
                                    V.VEICULO as Veiculo,
                                    V.SITUACAO as Situacao,
                                    M.DES_MODELO as DescricaoModelo,
                                    C.DES_COR as DescrocaoCor,
                                    V.CODIGO_FCI as CodigoFci
                               from OFI_FICHA_SEGUIMENTO F left join VEI_VEICULO V on (V.CHASSI = F.CHASSI and V.EMPRESA = :Empresa and V.REVENDA_ORIGEM = :RevendaOrigem)
                                                           left join VEI_MODELO M  on (M.EMPRESA = V.EMPRESA and M.MODELO = V.MODELO)
                                                           left join VEI_COR C     on (C.EMPRESA = V.EMPRESA and C.COR = V.COR)
                              where F.CHASSI = F.CHASSI ";
            if (!string.IsNullOrEmpty(request.Veiculo))
            {
                // The wildcard is written back into the caller's request, so "ABC" becomes "ABC%"
                // and matches values starting with ABC. The change stays after the call, and
                // passing the same request again makes it "ABC%%", which still matches the same
                // prefix.
                request.Veiculo = request.Veiculo + "%";
                cmd += " and V.VEICULO like :Veiculo ";
            }
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                request.Chassi = request.Chassi + "%";
                cmd += " and F.CHASSI like :Chassi ";
            }
            if (!string.IsNullOrEmpty(request.Situacao))
            {
                request.Situacao = request.Situacao + "%";
                cmd += " and V.SITUACAO like :Situacao ";
            }

            // The request is the parameter source for :Empresa, :RevendaOrigem and any filter
            // placeholders added above, so it must carry those values.
            return DbContext.ObterLista<ObterVeiculoResult>(cmd, request, transaction);
        }

        /// <summary>
        /// Builds the screen setup: lookup lists, tab visibility and field visibility and captions,
        /// driven by the dealership brand, brand type, parameters and the user's function
        /// permissions. The brand-specific RENNOTIA lists are only loaded for RENNOTIA, so for other brands
        /// those list properties are left as the model initialises them.
        /// </summary>
        public InicializaFichaSeguimentoModel InicializaFichaSeguimento(int empresa, int revenda, int usuario)
        {
            var funcoesGerais = new FuncoesGerais();
            // Built with empresa and revenda, so the parameter properties read later
            // (ControleRevisoes, ObrigarDataVendaFicha, BloquearAlteracaoKmOsAberta) come from
            // this instance.
            var moduloOfiParametro = new OfiParametroModulo(empresa, revenda);
            var moduloAgendaEntregaVeiculo = new MelveLin.Veiculo.Modulo.AgendaEntregaVeiculosModulo();
            var moduloDrabetixParametro = new MelveLin.Fabrica.Drabetix.Modulo.NisParametroModulo();
            // Created with an explicit null context; only its UsaMVP check is used further down.
            var moduloAberturaOSModulo = new AberturaOSModulo(null);
            var moduloLornerenParametro = new MelveLin.Fabrica.Lorneren.Modulo.HonParametroModulo();

            var result = new InicializaFichaSeguimentoModel();

            // Brand and brand type are each read once by column name and then reused by every
            // visibility decision below.
            string marca = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "MARCA");
            string tipoMarca = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "TIPO_MARCA");

            // The fixed lists are built in this class, the truck-related lists come from their own
            // modules, and each call makes new list instances.
            result.ListaOnus = this.ObterListaOnus();
            result.ListaSeguimento = new OfiSeguimentoModulo().GetOfiSeguimento();
            result.ListaTipoTransmissao = this.ObterListaTipoTransmissao();
            result.ListaTipoCRV = this.TipoCRV();
            result.ListaModeloCaminhoes = new OfiCaminhoesModeloModulo().GetOfiCaminhoesModelo();
            result.ListaCargaTransportadaCaminhoes = new OfiCaminhoesCargaModulo().Get();
            result.ListaCaminhoesPbt = new OfiCaminhoesPbtModulo().Get();
            result.ListaCaminhoesConfiguracao = new OfiCaminhoesConfiguracaoModulo().GetOfiCaminhoesConfiguracao();
            result.ListaCaminhoesCarroceria = new OfiCaminhoesCarroceriaModulo().Get();
            result.ListaCaminhoesTipoCarroceria = new OfiCaminhoesTipoCarroceriaModulo().GetOfiCaminhoesTipoCarroceria();

            if (CNPMarcas.VerificaMarca(marca, "RENNOTIA"))
            {
                result.ListaFamiliaVeiculoRennotia = this.ObterListaFamiliaVeiculoRennotia(empresa, revenda);
                result.ListaSerieVeiculoRennotia = this.ObterListaSerieVeiculoRennotia(empresa, revenda);
                result.ListaModeloVeiculoRennotia = this.ObterListaModeloVeiculoRennotia(empresa, revenda);
                result.ListaCorVeiculoRennotia = this.ObterListaCorVeiculoRennotia(empresa, revenda);
            }

            result.Controles.TabDadosVeiculo = true;

            // Defaults to visible, and a TOYO|LX match hides it. For any other brand VerificaCRP
            // is still called, and its true branch keeps the tab visible.
            result.Controles.TabCiclodeVida = true;
            if (CNPMarcas.VerificaMarca(marca, "TOYO|LX"))
            {
                result.Controles.TabCiclodeVida = false;
            }
            else if (moduloAgendaEntregaVeiculo.VerificaCRP(empresa))
            {
                result.Controles.TabCiclodeVida = true;
            }

            result.Controles.TabOpcionais = true;
            result.Controles.TabProprietarios = true;
            result.Controles.TabImportacao = true;
            result.Controles.TabHistoricoSeguros = true;
            result.Controles.TabMultas = true;
            result.Controles.TabObservacoes = true;
            result.Controles.TabInfAdicCaminhoes = true;
            result.Controles.TabInfAdicVeiculo = true;
            result.Controles.TabInfAdicEquipamento = true;
            // The tab shows only when the parameter is exactly "S"; any other value, null
            // included, hides it.
            result.Controles.TabRevisoesVW = moduloOfiParametro.ControleRevisoes == "S";
            // Function permissions are checked by number through PermissaoFuncao for the given
            // user; here 754 decides the early-revisions tab.
            result.Controles.TabRevisoesAntecipadas = funcoesGerais.PermissaoFuncao(usuario, 754);
            result.Controles.TabInfoCar = true;
            result.Controles.TabIntegracoesRennotia = CNPMarcas.VerificaMarca(marca, "RENNOTIA");

            // Hidden and disabled by default. Because "&&" short-circuits, UtilizaDrabetixDi is
            // called only for a NISS brand, and only its true result turns these controls on.
            result.Controles.Edits.LblCodigoSemiClaro.Visible = false;
            result.Controles.Edits.LblCodigoSemiClaro.Enabled = false;
            result.Controles.Edits.GbxCodigoSemiClaro.Visible = false;
            result.Controles.Edits.GbxCodigoSemiClaro.Enabled = false;
            if (CNPMarcas.VerificaMarca(marca, "NISS") && moduloDrabetixParametro.UtilizaDrabetixDi(empresa, revenda))
            {
                result.Controles.Edits.LblCodigoSemiClaro.Visible = true;
                result.Controles.Edits.LblCodigoSemiClaro.Enabled = true;
                result.Controles.Edits.GbxCodigoSemiClaro.Visible = true;
                result.Controles.Edits.GbxCodigoSemiClaro.Enabled = true;
            }

            // Each field's Visible and Enabled come from the same permission number, checked once
            // per property. The 777 and 781 shown in the KM/hour captions further down match these
            // checks.
            result.Controles.Edits.DtaPrimeiraVenda.Visible = funcoesGerais.PermissaoFuncao(usuario, 273);
            result.Controles.Edits.DtaPrimeiraVenda.Enabled = funcoesGerais.PermissaoFuncao(usuario, 273);
            result.Controles.Edits.DbKmAtual.Visible = funcoesGerais.PermissaoFuncao(usuario, 777);
            result.Controles.Edits.DbKmAtual.Enabled = funcoesGerais.PermissaoFuncao(usuario, 777);
            result.Controles.Edits.DbKmMedia.Visible = funcoesGerais.PermissaoFuncao(usuario, 781);
            result.Controles.Edits.DbKmMedia.Enabled = funcoesGerais.PermissaoFuncao(usuario, 781);
            // The OPR number field is available only for the CITR or PEUG brands and is hidden and
            // disabled for all others.
            if (CNPMarcas.VerificaMarca(marca, "CITR") || CNPMarcas.VerificaMarca(marca, "PEUG"))
            {
                result.Controles.Edits.EdtNumeroOpr.Visible = true;
                result.Controles.Edits.EdtNumeroOpr.Enabled = true;
            }
            else
            {
                result.Controles.Edits.EdtNumeroOpr.Visible = false;
                result.Controles.Edits.EdtNumeroOpr.Enabled = false;
            }

            // Both parameter values are copied unchanged into Variaveis, next to the control
            // settings.
            result.Controles.Variaveis.ObrigaDataVenda = moduloOfiParametro.ObrigarDataVendaFicha;
            result.Controles.Variaveis.BloquearAlteracaoKmOsAberta = moduloOfiParametro.BloquearAlteracaoKmOsAberta;

            // The grouping is only shown for brand type "C" under RENNOTIA, FORD or VW. The
            // non-short-circuit "&" evaluates both sides, with the same result as "&&" here.
            if ((CNPMarcas.VerificaMarca(marca, "RENNOTIA") & tipoMarca == "C") || (CNPMarcas.VerificaMarca(marca, "FORD") & tipoMarca == "C") || (CNPMarcas.VerificaMarca(marca, "VW") & tipoMarca =="C"))
            {
                result.Controles.Edits.RgGrupoManutencao.Visible = true;
                result.Controles.Edits.RgGrupoManutencao.Enabled = true;
            }
            else
            {
                result.Controles.Edits.RgGrupoManutencao.Visible = false;
                result.Controles.Edits.RgGrupoManutencao.Enabled = false;
            }

            // This and the following brand branches set Visible and Enabled together, so a control
            // is either fully on or fully off.
            if ((CNPMarcas.VerificaMarca(marca, "VW")) || (CNPMarcas.VerificaMarca(marca, "RALRETOR")) || (CNPMarcas.VerificaMarca(marca, "CHRY")) || (CNPMarcas.VerificaMarca(marca, "JEEP")))
            {
                result.Controles.Edits.RgInfConcessionariaVendedora.Visible = true;
                result.Controles.Edits.RgInfConcessionariaVendedora.Enabled = true;
            }
            else
            {
                result.Controles.Edits.RgInfConcessionariaVendedora.Visible = false;
                result.Controles.Edits.RgInfConcessionariaVendedora.Enabled = false;
            }

            if (CNPMarcas.VerificaMarca(marca, "RENNOTIA"))
            {
                result.Controles.Edits.RdgGrupoMontadoraAuto.Visible = true;
                result.Controles.Edits.RdgGrupoMontadoraAuto.Enabled = true;
            }
            else
            {
                result.Controles.Edits.RdgGrupoMontadoraAuto.Visible = false;
                result.Controles.Edits.RdgGrupoMontadoraAuto.Enabled = false;
            }

            if (CNPMarcas.VerificaMarca(marca, "RALRETOR"))
            {
                result.Controles.Edits.DbchkRalretorProfessional.Visible = true;
                result.Controles.Edits.DbchkRalretorProfessional.Enabled = true;
            }
            else
            {
                result.Controles.Edits.DbchkRalretorProfessional.Visible = false;
                result.Controles.Edits.DbchkRalretorProfessional.Enabled = false;
            }

            // The MVP contract group depends on a dealership-level check rather than on the brand.
            if (moduloAberturaOSModulo.UsaMVP(empresa, revenda))
            {
                result.Controles.Edits.GbxContratoMVP.Visible = true;
                result.Controles.Edits.GbxContratoMVP.Enabled = true;
            }
            else
            {
                result.Controles.Edits.GbxContratoMVP.Visible = false;
                result.Controles.Edits.GbxContratoMVP.Enabled = false;
            }

            // Brand types "Q" and "T" switch the captions to serial-number and hour wording. Any
            // other type, including null, gets the chassis and KM captions. For example, "T"
            // labels the grid column "Nro. Série".
            if ((tipoMarca == "Q") | (tipoMarca == "T"))
            {
                result.Controles.Edits.LblChassiNroSerie.Caption = "Nro. Série";
                result.Controles.Edits.LblKmHora.Caption = "H. Média (781)";
                result.Controles.Edits.GrdResultadoColuna0.Caption = "Nro. Série";
                result.Controles.Edits.DtaAtualizacaoKmHora.Caption = "Data Atualização H.";
                result.Controles.Edits.LblKmHoraAtual.Caption = "H. Atual (777)";
            }
            else
            {
                result.Controles.Edits.LblChassiNroSerie.Caption = "Chassi";
                result.Controles.Edits.LblKmHora.Caption = "KM Média (781)";
                result.Controles.Edits.GrdResultadoColuna0.Caption = "Chassi";
                result.Controles.Edits.DtaAtualizacaoKmHora.Caption = "Data Atualização KM";
                result.Controles.Edits.LblKmHoraAtual.Caption = "KM Atual (777)";
            }

            // Only Visible is set for these four controls; their Enabled state is left as the
            // model initialises it.
            if (moduloLornerenParametro.UtilizaMyLorneren(empresa, revenda))
            {
                result.Controles.Edits.LblTipoTransmissao.Visible = true;
                result.Controles.Edits.CbbTipoTransmissao.Visible = true;
                result.Controles.Edits.LblMyLorneren.Visible = true;
                result.Controles.Edits.CbbCodigoMyLorneren.Visible = true;
            }
            else
            {
                result.Controles.Edits.LblTipoTransmissao.Visible = false;
                result.Controles.Edits.CbbTipoTransmissao.Visible = false;
                result.Controles.Edits.LblMyLorneren.Visible = false;
                result.Controles.Edits.CbbCodigoMyLorneren.Visible = false;
            }

            // ApolloVW takes both the brand and the brand type, unlike the single-name
            // VerificaMarca checks.
            if (CNPMarcas.ApolloVW(marca,tipoMarca))
            {
                result.Controles.Edits.RgCondicaoUso.Visible = true;
                result.Controles.Edits.RgCondicaoUso.Enabled = true;
            }
            else
            {
                result.Controles.Edits.RgCondicaoUso.Visible = false;
                result.Controles.Edits.RgCondicaoUso.Enabled = false;
            }
            // Runs after the ApolloVW branch and replaces its Enabled value, so Enabled follows
            // permission 716 alone while Visible follows ApolloVW. A brand failing ApolloVW with
            // that permission ends up with a hidden but enabled control.
            result.Controles.Edits.RgCondicaoUso.Enabled = funcoesGerais.PermissaoFuncao(usuario, 716);

            // UtilizaEcommerce returns a char; only 'S' sets the flag, and any other character
            // clears it.
            if (moduloDrabetixParametro.UtilizaEcommerce(empresa, revenda) == 'S')
            {
                result.Controles.Variaveis.UtilizaECommerceDrabetix = true;
            }
            else
            {
                result.Controles.Variaveis.UtilizaECommerceDrabetix = false;
            }

            // Compares the brand string exactly instead of calling VerificaMarca, so only a value
            // equal to "SCA" shows the three controls.
            if (marca == "SCA")
            {
                result.Controles.Edits.BtnWHIScania.Visible = true;
                result.Controles.Edits.BtnWHIScania.Enabled = true;
                result.Controles.Edits.LblScaTipoProduto.Visible = true;
                result.Controles.Edits.LblScaTipoProduto.Enabled = true;
                result.Controles.Edits.EdtScaTipoProduto.Visible = true;
                result.Controles.Edits.EdtScaTipoProduto.Enabled = true;
            }
            else
            {
                result.Controles.Edits.BtnWHIScania.Visible = false;
                result.Controles.Edits.BtnWHIScania.Enabled = false;
                result.Controles.Edits.LblScaTipoProduto.Visible = false;
                result.Controles.Edits.LblScaTipoProduto.Enabled = false;
                result.Controles.Edits.EdtScaTipoProduto.Visible = false;
                result.Controles.Edits.EdtScaTipoProduto.Enabled = false;
            }

            // The Molicar label is shown for either the RENA or the NISS brand.
            if (CNPMarcas.VerificaMarca(marca, "RENA") || CNPMarcas.VerificaMarca(marca, "NISS"))
            {
                result.Controles.Edits.LblMolicar.Visible = true;
                result.Controles.Edits.LblMolicar.Enabled = true;
            }
            else
            {
                result.Controles.Edits.LblMolicar.Visible = false;
                result.Controles.Edits.LblMolicar.Enabled = false;
            }

            // Every Controles setting above is made regardless of the others, so the order of the
            // blocks matters only for RgCondicaoUso.Enabled.
            return result;
        }

        /// <summary>
        /// Fixed lien-type options in display order F, A, N. A new list is built on every call, so
        /// a caller can change it without affecting later calls.
        /// </summary>
        public List<TipoGenericoModel> ObterListaOnus()
        {
            var lst = new List<TipoGenericoModel>();
            TipoGenericoModel obj;

            obj = new TipoGenericoModel();
            obj.Codigo = "F";
            obj.Descricao = "Financiamento";
            lst.Add(obj);

            obj = new TipoGenericoModel();
            obj.Codigo = "A";
            obj.Descricao = "Alienação";
            lst.Add(obj);

            obj = new TipoGenericoModel();
            obj.Codigo = "N";
            obj.Descricao = "Não Possui";
            lst.Add(obj);

            return lst;
        }

        /// <summary>
        /// Code "0" with an empty description gives the transmission choices a blank first entry,
        /// ahead of codes "1" and "2".
        /// </summary>
        public List<TipoGenericoModel> ObterListaTipoTransmissao()
        {
            var lst = new List<TipoGenericoModel>();
            TipoGenericoModel obj;

            obj = new TipoGenericoModel();
            obj.Codigo = "0";
            obj.Descricao = "";
            lst.Add(obj);

            obj = new TipoGenericoModel();
            obj.Codigo = "1";
            obj.Descricao = "Mecânico";
            lst.Add(obj);

            obj = new TipoGenericoModel();
            obj.Codigo = "2";
            obj.Descricao = "Automático";
            lst.Add(obj);

            return lst;
        }

        /// <summary>
        /// The four CRV types use the same text as both code and description.
        /// </summary>
        public List<TipoGenericoModel> TipoCRV()
        {
            var lst = new List<TipoGenericoModel>();
            lst.Add(new TipoGenericoModel() { Codigo = "AZUL", Descricao = "AZUL" });
            lst.Add(new TipoGenericoModel() { Codigo = "VERDE", Descricao = "VERDE" });
            lst.Add(new TipoGenericoModel() { Codigo = "BRANCO", Descricao = "BRANCO" });
            lst.Add(new TipoGenericoModel() { Codigo = "DIGITAL", Descricao = "DIGITAL" });
            return lst;
        }

        /// <summary>
        /// Signals a duplicate by throwing rather than by returning false. The exception is a
        /// BeltaroException carrying 412 and a message that points to the search tab, and true is
        /// returned only when no row matches. The match is exact on CHASSI, unlike the prefix
        /// search in ObterListaVeiculo.
        /// </summary>
        public bool VerificaChassiCadastrado(string chassi, IDbTransaction transaction = null)
        {
            var cmd = @"SELECT ofs.CHASSI FROM OFI_FICHA_SEGUIMENTO ofs WHERE CHASSI = :chassi";

            // Only a null result counts as "not registered"; any returned value, even an empty
            // string, leads to the exception.
            var chave = DbContext.Obter<string>(cmd, new { chassi }, transaction);
            if (chave != null)
            {
                throw new BeltaroException("Chassi: " + chassi + " já existente na ficha de seguimento. Utilize aba de consulta para localizá-lo.", null, 412, "", null);
            }
            return true;
        }

        /// <summary>
        /// Wraps a single function-permission check, number 991, for the given user.
        /// </summary>
        public bool ObterPermissaoCampoVeiInacabado(int usuario)
        {
            return new FuncoesGerais().PermissaoFuncao(usuario, 991);
        }
        #endregion

        #region "Métodos Privados"
        /// <summary>
        /// The RENNOTIA lists only include active rows. A null situation counts as active, and the match
        /// is case-insensitive on the prefix, so "Ativo" and "ATIVO X" both pass.
        /// </summary>
        private List<TipoGenericoModel> ObterListaFamiliaVeiculoRennotia(int Empresa, int Revenda)
        {
            var cmd = @"SELECT M.ID_FAMILIA_SERIE Codigo, M.FAMILIA_SERIE Descricao 
                        FROM RENNOTIA_FAMILIA_VEICULO M 
                        WHERE UPPER ( COALESCE( M.SITUACAO, 'ATIVO' ) ) LIKE 'ATIVO%'
	                        AND M.EMPRESA = :Empresa
	                        AND M.REVENDA = :Revenda
                        ORDER BY M.FAMILIA_SERIE ";

            // The Codigo and Descricao aliases fill TipoGenericoModel, and Empresa and Revenda
            // bind by the anonymous object's property names; there is no transaction argument.
            return DbContext.ObterLista<TipoGenericoModel>(cmd, new { Empresa, Revenda });
        }

        private List<SerieVeiculoRennotiaModel> ObterListaSerieVeiculoRennotia(int Empresa, int Revenda)
        {
            // The extra FAMILIA_SERIE column, aliased CodigoFamilia, is why this list uses
            // SerieVeiculoRennotiaModel instead of TipoGenericoModel.
            var cmd = @"SELECT M.ID_SERIE_VEICULO Codigo, M.NOME_SERIE Descricao, M.FAMILIA_SERIE CodigoFamilia
                        FROM RENNOTIA_SERIE_VEICULO M 
                        WHERE UPPER ( COALESCE( M.SITUACAO, 'ATIVO' ) ) LIKE 'ATIVO%'
	                        AND M.EMPRESA = :Empresa
	                        AND M.REVENDA = :Revenda
                        ORDER BY M.NOME_SERIE ";

            return DbContext.ObterLista<SerieVeiculoRennotiaModel>(cmd, new { Empresa, Revenda });
        }

        private List<TipoGenericoModel> ObterListaModeloVeiculoRennotia(int Empresa, int Revenda)
        {
            // Oracle joins strings with "||" and other databases use concat(); both give Descricao
            // as "code: name", for example "ABC: Sedan".
            var strConcat = DbContext.IsOracle() ? "(M.CODIGO_MODELO || ': ' || M.NOME_MODELO)" : "concat(M.CODIGO_MODELO, ': ', M.NOME_MODELO)";

            // Rows are ordered by NOME_MODELO, not by the combined description, so the list can
            // appear out of order when read by code.
            var cmd = @"   SELECT M.ID_MODELO_VEICULO Codigo, " + strConcat + @" Descricao 
                            FROM RENNOTIA_MODELO_VEICULO M 
                            WHERE UPPER ( COALESCE( M.SITUACAO, 'ATIVO' ) ) LIKE 'ATIVO%'
	                            AND M.EMPRESA = :Empresa
	                            AND M.REVENDA = :Revenda
                            ORDER BY M.NOME_MODELO ";

            return DbContext.ObterLista<TipoGenericoModel>(cmd, new { Empresa, Revenda });
        }

        private List<TipoGenericoModel> ObterListaCorVeiculoRennotia(int Empresa, int Revenda)
        {
            // Uses the same active-row filter and the same ordering by name as the other three
            // RENNOTIA lists.
            var cmd = @"SELECT M.ID_COR_VEICULO Codigo, M.NOME_COR Descricao 
                        FROM RENNOTIA_COR_VEICULO M 
                        WHERE UPPER ( COALESCE( M.SITUACAO, 'ATIVO' ) ) LIKE 'ATIVO%'
	                        AND M.EMPRESA = :Empresa
	                        AND M.REVENDA = :Revenda
                        ORDER BY M.NOME_COR ";

            return DbContext.ObterLista<TipoGenericoModel>(cmd, new { Empresa, Revenda });
        }
        #endregion
    }
}
