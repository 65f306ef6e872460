/*
 * Backs the workshop's service registration screen. It derives screen flags from the dealership's
 * brand, permissions and workshop parameters, loads a chosen service, checks and saves or deletes
 * service records, copies a service onto each vehicle model in a list, and writes the parts linked
 * to services. Saving goes through OfiServicoModulo, and for brands matching "SCA" it also writes
 * a specification record keyed by the same Empresa and Servico. New service numbers come from
 * BuscaProximoNumero on OFI_SERVICO.SERVICO. DuplicarServico and SalvarPecaServico open a
 * transaction on DbContext, commit after every row, and roll back on a caught BeltaroException
 * before rethrowing its message and status code.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Parcerias.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

namespace MelveLin.Application.Oficina.Modulo.Cadastro {
    /// <summary>
    /// Each method creates the helper modules it needs per call and keeps no state of its own
    /// between calls, apart from the DbContext held by BaseModulo.
    /// </summary>
    public class OfiCadastroServicoModulo : BaseModulo {

        /// <summary>
        /// Chains to the context constructor with a null context, leaving BaseModulo to decide how
        /// a missing context is handled.
        /// </summary>
        public OfiCadastroServicoModulo() : this(null) { }

        public OfiCadastroServicoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Builds the screen's start-up flags in one pass. It reads the dealership record once and
        /// reuses its Marca for every brand check, so a dealership whose brand matches none of the
        /// codes gets all brand flags false.
        /// </summary>
        public InicializaTelaOfiCadastroServicoModel InicializaTela(OfiCadastroServicoInicializaTelaRequest request) {
            GerRevendaCompleto gerRevenda = new GerRevendaModulo().ObterGerRevenda(request.Empresa, request.Revenda);

            string tituloAdicional = "";

            // Only RALRETOR, CHRY and JEEP get a group title. Every other brand keeps an empty one,
            // matching MostraGrupo below.
            switch (gerRevenda.Marca) {
                case "RALRETOR":
                    tituloAdicional = "Ralretor";
                    break;
                case "CHRY":
                    tituloAdicional = "Chrysler";
                    break;
                case "JEEP":
                    tituloAdicional = "Jeep";
                    break;
            }

            // The Simova parameters may be null, and the Simova flag below guards against that
            // before reading UsaIntegracao and UsaGrupoServico.
            ParametroIntegracaoConsultaSimovaModel parametroIntegracaoConsultaSimovaModel = new SimovaParametrosModulo().RetornaSimParametro(request.Empresa, request.Revenda);

            string utilizaIndustrializacao = new OfiParametroModulo().ObterParametroOficina(request.Empresa, request.Revenda, "UTILIZA_INDUSTRIALIZACAO");

            // Several flags share one brand test. A GM dealership gets ServicoGm, Adicional and
            // Engenharia all true. A PEUG dealership gets Adicional true and the label "Nível
            // Técnico", while any other brand keeps "Adicional do Serviço". Simova is true only
            // when integration is on and service groups are not used. Permissao726 and
            // Permissao928 come from separate PermissaoFuncao calls for the requesting user.
            InicializaTelaOfiCadastroServicoModel model = new InicializaTelaOfiCadastroServicoModel {
                TipoRequisicao = utilizaIndustrializacao == "S",
                ItemFabrica = CNPMarcas.VerificaMarca(gerRevenda.Marca, "VW"),
                ServicoGm = CNPMarcas.VerificaMarca(gerRevenda.Marca, "GM"),
                Adicional = CNPMarcas.VerificaMarca(gerRevenda.Marca, "GM") || CNPMarcas.VerificaMarca(gerRevenda.Marca, "PEUG"),
                NomeAdicional = (CNPMarcas.VerificaMarca(gerRevenda.Marca, "PEUG") ? "Nível Técnico" : "Adicional do Serviço"),
                Permissao726 = new FuncoesGerais().PermissaoFuncao(request.Usuario, 726),
                Scania = CNPMarcas.VerificaMarca(gerRevenda.Marca, "SCA"),
                PendenteAprovacao = (gerRevenda.AprovacaoNovoServico == 'S'),
                MostraGrupo = (CNPMarcas.VerificaMarca(gerRevenda.Marca, "RALRETOR") || CNPMarcas.VerificaMarca(gerRevenda.Marca, "CHRY") || CNPMarcas.VerificaMarca(gerRevenda.Marca, "JEEP")),
                NomeGrupo = tituloAdicional,
                PermiteAlterarPreco = CNPMarcas.VerificaMarca(gerRevenda.Marca, "CUMI"),
                Drabetix = CNPMarcas.VerificaMarca(gerRevenda.Marca, "NISS"),                
                Engenharia = CNPMarcas.VerificaMarca(gerRevenda.Marca, "GM"),
                Simova = parametroIntegracaoConsultaSimovaModel != null && parametroIntegracaoConsultaSimovaModel.UsaIntegracao && !parametroIntegracaoConsultaSimovaModel.UsaGrupoServico,
                Permissao928 = new FuncoesGerais().PermissaoFuncao(request.Usuario, 928)
            };

            return model;
        }       
        /// <summary>
        /// Recomputes the two requisition flags when the user changes the requisition type on
        /// screen, using the same UTILIZA_INDUSTRIALIZACAO parameter that InicializaTela reads.
        /// </summary>
        public ValidaTipoRequisicaoOfiCadastroServicoModel ValidaTipoRequisicao(int empresa, int revenda, int usuario, int tipoRequisicao) {
            string parametroOficina = new OfiParametroModulo().ObterParametroOficina(empresa, revenda, "UTILIZA_INDUSTRIALIZACAO");
            // The UTILIZA_INDUSTRIALIZACAO value is compared with the string "S", so the flag is
            // true only when that parameter equals that string.
            bool utilizaIndustrializacao = parametroOficina == "S";

            // All three conditions must hold. For example, with permission 867 granted,
            // tipoRequisicao 2 and the parameter "S", the flag is true. With the same input and
            // the parameter "N", it is false. SolicitacaoObrigServterc below depends only on
            // tipoRequisicao being 2.
            bool fornecedorValorCusto = (new FuncoesGerais().PermissaoFuncao(usuario, 867) && tipoRequisicao == 2) && utilizaIndustrializacao;

            ValidaTipoRequisicaoOfiCadastroServicoModel model = new ValidaTipoRequisicaoOfiCadastroServicoModel {
                FornecedorValorCusto = fornecedorValorCusto,
                SolicitacaoObrigServterc = tipoRequisicao == 2
            };

            return model;
        }
        /// <summary>
        /// Loads one service for editing and tells the screen whether to lock its fields.
        /// </summary>
        public SelecionaServicoModel SelecionaServico(int empresa, int revenda, int servico) {
            OfiServicoBaseModel filtro = new OfiServicoBaseModel { Empresa = empresa, Servico = servico };

            // The filter holds only Empresa and Servico, so the revenda does not narrow the
            // search. It is used only for the brand lookup below. When no service is found, the
            // method throws with status 412.
            OfiServicoCompletoModel ofiServicoCompletoModel = new OfiServicoModulo().ObterOfiServico(filtro)
                                                              ?? throw new BeltaroException("Serviço não encontrado.", 412);

            string marca = new GerRevendaModulo().ObterMarca(empresa, revenda);

            // Fields are locked only when both conditions hold, a Scania dealership and a service
            // marked Montadora 'S'. A Scania service with any other Montadora value stays
            // editable.
            SelecionaServicoModel model = new SelecionaServicoModel {
                BloqueiaCampos = (CNPMarcas.VerificaMarca(marca, "SCA") && (ofiServicoCompletoModel.Montadora == 'S')),
                ServicoCompleto = ofiServicoCompletoModel
            };

            return model;
        }
        /// <summary>
        /// Has three outcomes. With no service sharing the same model and labour, it returns a
        /// freshly constructed dialog model. With a match and permission 330, it returns a yes/no
        /// question. With a match and no permission, it throws with 412.
        /// </summary>
        public ExceptionManager.BeltaroDialogConfirmationModel ValidaInclusaoServico(ValidaModeloServicoModel filtro) {
            ExceptionManager.BeltaroDialogConfirmationModel retorno = new();

            if (new OfiServicoModulo().VerificaModeloServico(filtro)) {
                if (new FuncoesGerais().PermissaoFuncao(filtro.Usuario, 330)) {
                    retorno = ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao("Existe serviço com o mesmo Modelo do Veículo/Serviço e Mão de Obra (Função 330).\r\nConfirma a inclusão?");
                } else {
                    throw new ExceptionManager.BeltaroException("Existe serviço com o mesmo Modelo do Veículo/Serviço e Mão de Obra (Função 330).\r\nInclusão não permitida.", 412);
                }
            }

            return retorno;
        }
        /// <summary>
        /// Inserts or updates a service and returns its number. It takes an optional transaction
        /// that it passes to every write, and leaves commit and rollback to the caller.
        /// </summary>
        public int SalvarServico(CadastroServicoModel model, IDbTransaction transaction = null) {
            // Validation runs before the try block, so its BeltaroException reaches the caller as
            // thrown, without being rewrapped.
            ValidaCampos(model.ServicoModel);
            try {
                OfiServicoModulo ofiServicoModelulo = new OfiServicoModulo();

                // Copies the screen model field by field. Servico is left out here and set below,
                // depending on whether this is an insert or an update.
                OfiServicoCompletoModel modelSave = new OfiServicoCompletoModel() {
                    Empresa = model.ServicoModel.Empresa,
                    ModeloServico = model.ServicoModel.ModeloServico,
                    DetalhamentoEngenharia = model.ServicoModel.DetalhamentoEngenharia,
                    CategoriaServico = model.ServicoModel.CategoriaServico,
                    AcrescimoDesconto = model.ServicoModel.AcrescimoDesconto,
                    TipoRequisicao = model.ServicoModel.TipoRequisicao,
                    SolicitacaoObrigServterc = model.ServicoModel.SolicitacaoObrigServterc,
                    CodServGm = model.ServicoModel.CodServGm,
                    Maodeobra = model.ServicoModel.Maodeobra,
                    AdicionalServico = model.ServicoModel.AdicionalServico,
                    CodigoTributacao = model.ServicoModel.CodigoTributacao,
                    CodigoCnae = model.ServicoModel.CodigoCnae,
                    DesCodigoCnae = model.ServicoModel.DesCodigoCnae,
                    UnidadeTempo = model.ServicoModel.UnidadeTempo,
                    PrefCodMunicipal = model.ServicoModel.PrefCodMunicipal,
                    CodMunicipal = model.ServicoModel.CodMunicipal,
                    ValServicoUnitario = model.ServicoModel.ValServicoUnitario,
                    AnoModelo = model.ServicoModel.AnoModelo,
                    Montadora = model.ServicoModel.Montadora,
                    FornecedorServterc = model.ServicoModel.FornecedorServterc,
                    ValorCustoServterc = model.ServicoModel.ValorCustoServterc,
                    ArredondaTrunca = model.ServicoModel.ArredondaTrunca,
                    ReterInss = model.ServicoModel.ReterInss,
                    TributaServicoDePcc = model.ServicoModel.TributaServicoDePcc,
                    TributaServicoDeIr = model.ServicoModel.TributaServicoDeIr,
                    TributaServicoDeIssqn = model.ServicoModel.TributaServicoDeIssqn,
                    TipoServicoReinf = model.ServicoModel.TipoServicoReinf,
                    Serv152025Reinf = model.ServicoModel.Serv152025Reinf,
                    ValorCustoServico = model.ServicoModel.ValorCustoServico,
                    IntegraApiParcerias = model.ServicoModel.IntegraApiParcerias,
                    PendenteAprovacao = model.ServicoModel.PendenteAprovacao,
                    PermiteAltPrecoOs = model.ServicoModel.PermiteAltPrecoOs,
                    ScaDesSerie = model.ServicoModel.ScaDesSerie,
                    ScaDesProduto = model.ServicoModel.ScaDesProduto,
                    Campanha = model.ServicoModel.Campanha,
                    LetraCampanha = model.ServicoModel.LetraCampanha,
                    TipoOperacao = model.ServicoModel.TipoOperacao,
                    ExigeMotor = model.ServicoModel.ExigeMotor,
                    ExigeCambio = model.ServicoModel.ExigeCambio,
                    ServicoFabrica = model.ServicoModel.ServicoFabrica,
                    Ativo = model.ServicoModel.Ativo
                };

                // A null Servico means a new record. It takes the next number for
                // OFI_SERVICO.SERVICO and creates the record. Any value, zero included, takes the
                // update path, keyed by Empresa and that number.
                if (!model.ServicoModel.Servico.HasValue) {
                    modelSave.Servico = new FuncoesGerais().BuscaProximoNumero(model.ServicoModel.Empresa, model.Revenda, "OFI_SERVICO", "SERVICO");
                    ofiServicoModelulo.CriaRegistroOfiServico(modelSave, transaction);
                } else {
                    var filtro = new OfiServicoBaseModel() {
                        Empresa = model.ServicoModel.Empresa,
                        Servico = model.ServicoModel.Servico.Value
                    };

                    modelSave.Servico = model.ServicoModel.Servico.Value;

                    ofiServicoModelulo.AlteraRegistroOfiServico(modelSave, filtro, transaction);
                }

                // atualizar o tempo do Kit
                new PecKitServicoModulo().AtualizaKitServico(modelSave.Empresa, modelSave.Servico, modelSave.UnidadeTempo, transaction);

                // The brand lookup here passes the transaction, unlike the other brand lookups in
                // this class. The specification is written only when the request carries one.
                // Otherwise the Scania data is left as it was.
                if (CNPMarcas.VerificaMarca(new GerRevendaModulo().ObterMarca(modelSave.Empresa, model.Revenda, transaction), "SCA") && model.ServicoEspecificacaoModel != null) {
                    ScaServicoEspecificacaoModulo scaServicoEspecificacaoModulo = new ScaServicoEspecificacaoModulo();

                    model.ServicoEspecificacaoModel.Servico = modelSave.Servico;

                    var filtro = new ScaServicoEspecificacaoBaseModel() {
                        Empresa = model.ServicoEspecificacaoModel.Empresa,
                        Servico = model.ServicoEspecificacaoModel.Servico
                    };

                    // The specification is looked up by the Empresa and Servico carried in the
                    // specification model itself, after the saved service number is copied into
                    // it above.
                    if (scaServicoEspecificacaoModulo.ObterRegistroScaServicoEspecificacao(filtro, transaction) == null) {
                        scaServicoEspecificacaoModulo.CriaRegistroScaServicoEspecificacao(model.ServicoEspecificacaoModel, transaction);
                    } else {
                        scaServicoEspecificacaoModulo.AlteraRegistroScaServicoEspecificacao(model.ServicoEspecificacaoModel, filtro, transaction);
                    }
                }
                // On insert this is the newly taken number, so callers can refresh the screen with
                // it.
                return modelSave.Servico;
            } catch (BeltaroException ex) {
                // Rethrows the message and status code without rolling back, since the transaction
                // belongs to the caller. Exceptions of other types pass through untouched.
                throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
            }
        }           
        /// <summary>
        /// Gathers every missing required field and throws once with all of them, so the user sees
        /// the complete list instead of one field at a time.
        /// </summary>
        public void ValidaCampos(CadastroOfiServicoModel model) {
            List<string> campos = new List<string>();

            // Starts empty so that the first missing field has no leading separator. Each later
            // field is preceded by ", ". For example, if Mão de Obra and Categoria are missing,
            // the pieces are "[Mão de Obra]", ", " and "[Categoria de Serviço]", which join as
            // "[Mão de Obra], [Categoria de Serviço]".
            string delimitador = "";

            if (model.Maodeobra.IsNullOrEmpty()) {
                campos.Add("[Mão de Obra]");
                delimitador = ", ";
            }

            if (model.ModeloServico.IsNullOrEmpty()) {
                // When this is the first missing field, the delimiter is still "", so an empty
                // piece is added and the joined text is unchanged.
                campos.Add(delimitador);
                campos.Add("[Modelo do Veículo/Serviço]");
                delimitador = ", ";
            }

            // Zero counts as not informed for the numeric codes, so a zero category, tax code or
            // requisition type is reported as missing.
            if (model.CategoriaServico == 0) {
                campos.Add(delimitador);
                campos.Add("[Categoria de Serviço]");
                delimitador = ", ";
            }

            if (model.CodigoTributacao == 0) {
                campos.Add(delimitador);
                campos.Add("[Código de Tributação]");
                delimitador = ", ";
            }

            // Only a space character counts as missing here. Any other character, including the
            // default '\0', passes.
            if (model.AcrescimoDesconto == ' ') {
                campos.Add(delimitador);
                campos.Add("[Acréscimo/Desconto]");
                delimitador = ", ";
            }

            if (model.TipoRequisicao == 0) {
                campos.Add(delimitador);
                campos.Add("[Tipo da Requisição]");
                delimitador = ", ";
            }

            // Valor is the last check, so the delimiter is not updated after it.
            if (!model.ValServicoUnitario.HasValue) {
                campos.Add(delimitador);
                campos.Add("[Valor]");
            }

            // The pieces are joined with string.Concat, which adds no separators of its own, and
            // the exception carries status 412.
            if (campos.Count > 0) {
                throw new BeltaroException("Obrigatório informar o(s) seguinte(s) campo(s): \r\n" + string.Concat(campos), 412);
            }
        }
        /// <summary>
        /// For Scania dealerships the specification row is deleted before the service itself. The
        /// two deletes run without a shared transaction in this method. The returned text is
        /// whatever ExcluiRegistroOfiServico returns.
        /// </summary>
        public string ExcluirServico(int empresa, int revenda, int servico) {
            if (CNPMarcas.VerificaMarca(new GerRevendaModulo().ObterMarca(empresa, revenda), "SCA")) {
                new ScaServicoEspecificacaoModulo().ExcluiRegistroScaServicoEspecificacao(empresa, servico);
            }
            return new OfiServicoModulo().ExcluiRegistroOfiServico(empresa, servico);
        }
        /// <summary>
        /// Creates one new service per vehicle model that matches the request, copying the source
        /// service's data onto each. It returns a status message.
        /// </summary>
        public string DuplicarServico(DuplicarServicoModel model) {
            if (model.ServicoModel.Servico == 0) {
                throw new BeltaroException("Nenhum serviço selecionado", 412);
            }

            // This ModeloServico belongs to the duplication request, not to ServicoModel. It
            // selects the target models passed to ListaModeloServico.
            if (model.ModeloServico.IsNullOrEmpty()) {
                throw new BeltaroException("Nenhum Modelo foi selecionado.", 412);
            }

            string marca = new GerRevendaModulo().ObterMarca(model.ServicoModel.Empresa, model.Revenda);
            // For Scania dealerships, the requested application group is checked against the
            // source service before any copy is written, so an invalid group stops the whole
            // duplication early.
            if (CNPMarcas.VerificaMarca(marca, "SCA")) {
                if (!(model.ServicoEspecificacaoModel is null)) {
                    ValidaDadosServicoEspecificacao(model.ServicoModel.Empresa,
                                                    model.ServicoModel.Servico.Value,
                                                    model.ServicoEspecificacaoModel.CodGrupoAplicacao);
                }
            }

            List<OfiModeloServicoModel> listaModeloServico = new OfiModeloServicoModulo().ListaModeloServico(model.ServicoModel.Empresa, model.ModeloServico);

            // An empty result returns a message, not an exception, and no transaction is opened.
            if (listaModeloServico.Count == 0) {
                return "Nenhum modelo de serviço foi encontrado.";
            }

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            OfiServicoModulo ofiServicoModulo = new OfiServicoModulo();
            ScaServicoEspecificacaoModulo scaServicoEspecificacaoModulo = new ScaServicoEspecificacaoModulo();

            // The whole duplication runs in one transaction, so a BeltaroException on any model
            // rolls back every copy made so far. Other exception types skip the rollback and
            // propagate unchanged.
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try {
                foreach (OfiModeloServicoModel modeloServicoModel in listaModeloServico) {
                    // Each copy takes its own number from BuscaProximoNumero and its ModeloServico
                    // from the list item. Fields such as CodServGm, CodigoCnae, ValorCustoServico,
                    // PendenteAprovacao, PermiteAltPrecoOs, ServicoFabrica and the Sca
                    // descriptions are not copied and keep the model's defaults.
                    OfiServicoCompletoModel ofiServicoCompletoModelSave = new OfiServicoCompletoModel() {
                        Servico = funcoesGerais.BuscaProximoNumero(model.ServicoModel.Empresa, model.Revenda, "OFI_SERVICO", "SERVICO"),
                        Empresa = model.ServicoModel.Empresa,
                        ModeloServico = modeloServicoModel.ModeloServico,
                        DetalhamentoEngenharia = model.ServicoModel.DetalhamentoEngenharia,
                        CategoriaServico = model.ServicoModel.CategoriaServico,
                        AcrescimoDesconto = model.ServicoModel.AcrescimoDesconto,
                        TipoRequisicao = model.ServicoModel.TipoRequisicao,
                        Maodeobra = model.ServicoModel.Maodeobra,
                        AdicionalServico = model.ServicoModel.AdicionalServico,
                        CodigoTributacao = model.ServicoModel.CodigoTributacao,
                        UnidadeTempo = model.ServicoModel.UnidadeTempo,
                        PrefCodMunicipal = model.ServicoModel.PrefCodMunicipal,
                        CodMunicipal = model.ServicoModel.CodMunicipal,
                        ValServicoUnitario = model.ServicoModel.ValServicoUnitario,
                        AnoModelo = model.ServicoModel.AnoModelo,
                        Montadora = model.ServicoModel.Montadora,
                        FornecedorServterc = model.ServicoModel.FornecedorServterc,
                        ValorCustoServterc = model.ServicoModel.ValorCustoServterc,
                        ArredondaTrunca = model.ServicoModel.ArredondaTrunca,
                        ReterInss = model.ServicoModel.ReterInss,
                        TributaServicoDePcc = model.ServicoModel.TributaServicoDePcc,
                        TributaServicoDeIr = model.ServicoModel.TributaServicoDeIr,
                        TributaServicoDeIssqn = model.ServicoModel.TributaServicoDeIssqn,
                        TipoServicoReinf = model.ServicoModel.TipoServicoReinf,
                        Serv152025Reinf = model.ServicoModel.Serv152025Reinf,
                        IntegraApiParcerias = model.ServicoModel.IntegraApiParcerias,
                        ExigeMotor = model.ServicoModel.ExigeMotor,
                        ExigeCambio = model.ServicoModel.ExigeCambio,
                        Campanha = model.ServicoModel.Campanha,
                        LetraCampanha = model.ServicoModel.LetraCampanha,
                        TipoOperacao = model.ServicoModel.TipoOperacao,
                        Ativo = model.ServicoModel.Ativo
                    };
                    ofiServicoModulo.CriaRegistroOfiServico(ofiServicoCompletoModelSave);

                    // Each copy gets a Scania specification row built from the same request
                    // object. Its Servico is set to the number just taken for the copy.
                    if (CNPMarcas.VerificaMarca(marca, "SCA") && !(model.ServicoEspecificacaoModel is null)) {
                        // The same request object is changed on every pass. After the loop, its
                        // Servico holds the number of the last copy, and the caller sees that
                        // change.
                        model.ServicoEspecificacaoModel.Empresa = model.ServicoModel.Empresa;
                        model.ServicoEspecificacaoModel.Servico = ofiServicoCompletoModelSave.Servico;

                        scaServicoEspecificacaoModulo.CriaRegistroScaServicoEspecificacao(model.ServicoEspecificacaoModel);
                    }
                }
                // The commit comes only after every model has been written, so the success message
                // means all copies were created.
                DbContext.FazCommit(transaction);
                return "Serviço duplicado com sucesso.";
            } catch (BeltaroException ex) {
                DbContext.FazRollback(transaction);
                throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
            }
        }          
        /// <summary>
        /// Passes a bulk update of services copied from the same source to OfiServicoModulo, after
        /// checking that a model and a labour are given.
        /// </summary>
        public string AtualizarServico(AtualizarServicoModel model, IDbTransaction transaction = null) {
            // These checks throw before the try block, so they are not rewrapped and trigger no
            // rollback.
            if (model.ModeloServico.IsNullOrEmpty()) {
                throw new BeltaroException("Nenhum Modelo foi selecionado.", 412);
            }

            if (model.Maodeobra.IsNullOrEmpty()) {
                throw new BeltaroException("Nenhuma Mão-de-obra foi selecionada.", 412);
            }

            try {

                new OfiServicoModulo().AtualizaValoresServicosDuplicados(model);

                return "Serviço(s) atualizado(s) com sucesso.";
            } catch (BeltaroException ex) {
                // Rolls back the transaction passed in, which is null when the caller supplied
                // none, then rethrows the message and status code.
                DbContext.FazRollback(transaction);
                throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
            }
        }
        /// <summary>
        /// Inserts or updates each part linked to a service, all inside one transaction that this
        /// method opens and closes.
        /// </summary>
        public string SalvarPecaServico(List<OfiPecaServicoModel> listaPecas) {
            string mensagem;
            // An empty list returns a message, opens no transaction and writes nothing.
            if (listaPecas.Count > 0) {
                IDbTransaction idbTransaction = DbContext.IniciaTransacao();

                try {
                    // Unlike the other helper modules in this class, this one receives this
                    // instance's DbContext, so its reads and writes use the same context as the
                    // transaction.
                    OfiPecaServicoModulo ofiPecaServicoModulo = new OfiPecaServicoModulo(DbContext);

                    foreach (OfiPecaServicoModel pecaServicoModel in listaPecas) {
                        // A part is identified by Empresa, Servico and ItemEstoque. An existing
                        // row with that key is updated, and otherwise a new row is created.
                        OfiPecaServicoBaseModel filtro = new OfiPecaServicoBaseModel() {
                            Empresa = pecaServicoModel.Empresa,
                            Servico = pecaServicoModel.Servico,
                            ItemEstoque = pecaServicoModel.ItemEstoque
                        };

                        if (ofiPecaServicoModulo.ObterRegistroOfiPecaServico(filtro, idbTransaction) == null) {
                            ofiPecaServicoModulo.CriaRegistroOfiPecaServico(pecaServicoModel, idbTransaction);
                        } else {
                            ofiPecaServicoModulo.AlteraRegistroOfiPecaServico(pecaServicoModel, filtro, idbTransaction);
                        }
                    }

                    // The commit happens only after every part is written, so a BeltaroException
                    // on any item discards the whole list.
                    DbContext.FazCommit(idbTransaction);
                    mensagem = "Registro(s) gravado(s) com sucesso.";
                } catch (BeltaroException ex) {
                    DbContext.FazRollback(idbTransaction);
                    throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
                }
            } else {
                return "Nenhum registro foi gravado";
            }
            return mensagem;
        }
        /// <summary>
        /// Throws 412 when the application group given for a Scania service is a known group that
        /// is not active. A group equal to the stored one skips the check.
        /// </summary>
        public void ValidaDadosServicoEspecificacao(int empresa, int servico, string grupoAplicacao) {
            ScaServicoEspecificacaoBaseModel filtro = new ScaServicoEspecificacaoBaseModel() {
                Empresa = empresa,
                Servico = servico
            };

            ScaServicoEspecificacaoCodModel servicoEspecificacaoCodModel = new ScaServicoEspecificacaoModulo().ObterRegistroScaServicoEspecificacao(filtro);

            // The check applies only when a group is given and it differs from the stored one. The
            // stored record may be missing, in which case the given group counts as different.
            if (!grupoAplicacao.IsNullOrEmpty() && servicoEspecificacaoCodModel?.CodGrupoAplicacao != grupoAplicacao) {
                // For example, with stored "G1" and given "G2", the method throws if G2 exists
                // with a Situacao other than 'A', and passes if G2 is 'A' or not found.
                ScaCadGrupoAplicacaoModel scaCadGrupoAplicacao = new ScaCadGrupoAplicacaoModulo().ObterRegistroScaCadGrupoAplicacao(grupoAplicacao);

                // An unknown group, where the lookup returns null, passes this check. Only a found
                // group that is not active is rejected.
                if (!(scaCadGrupoAplicacao is null) && scaCadGrupoAplicacao.Situacao != 'A') {
                    throw new BeltaroException("Grupo Aplicação inválido.", 412);
                }
            }
        }

        /// <summary>
        /// Runs the parts-group selector with the brand fixed to "SCA" and AbaManutencao off,
        /// keeping the caller's current selection.
        /// </summary>
        public SelRegistro GrupoItem(BuscaSelRegistro buscaSelRegistro) {
            SelPecGruposModel filtro = new SelPecGruposModel() {
                Selecionados = buscaSelRegistro.Selecionados,
                AbaManutencao = false,
                Marca = "SCA"
            };

            SelRegistro ret = new PecGrupoModulo().SelPecGrupos(filtro);
            return ret;
        }

        /// <summary>
        /// Builds a single-choice selector whose key is numeric (fChaveTipoString false) over four
        /// fixed operation types, numbered 1 to 4.
        /// </summary>
        public SelRegistroListaFixa<SelRegistroListaFixaModel> SelRegistroTipoOperacao() {
            SelRegistroListaFixa<SelRegistroListaFixaModel> ret = new SelRegistroListaFixa<SelRegistroListaFixaModel> {
                fChaveTipoString = false,
                fCampoChave = "Tipo",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] {
                    "Tipo",
                    "Descrição"
                },
                fIndice = 1,
                fMultiplaEscolha = false
            };

            List<SelRegistroListaFixaModel> registros = new List<SelRegistroListaFixaModel> {
                new SelRegistroListaFixaModel(1, "OPERAÇÃO E TEMPO STANDARD"),
                new SelRegistroListaFixaModel(2, "OPERAÇÃO STANDARD E TEMPO VARIÁVEL"),
                new SelRegistroListaFixaModel(3, "OPERAÇÃO COM TEMPO EM ABERTO"),
                new SelRegistroListaFixaModel(4, "OPERAÇÃO COM VALOR EM ABERTO"),
            };

            // The names "codigo" and "descricao" tell SelRegistroDadosMocados which model
            // properties fill the key and description columns.
            return ret.SelRegistroDadosMocados(registros, new List<string> { "codigo", "descricao" }, ret);
        }
        /// <summary>
        /// Same kind of selector with a string key. Each entry's code and description carry the
        /// same text.
        /// </summary>
        public SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel> SelRegistroTipoServicoSin() {
            SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel> ret = new SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel> {
                fChaveTipoString = true,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] {
                    "Código",
                    "Descrição"
                },
                fIndice = 1,
                fMultiplaEscolha = false
            };

            List<SelRegistroListaFixaStringCodigoModel> registros = new List<SelRegistroListaFixaStringCodigoModel> {
                new SelRegistroListaFixaStringCodigoModel(){ codigo = "ACESSORIOS", descricao = "ACESSORIOS"},
                new SelRegistroListaFixaStringCodigoModel(){ codigo = "ALINHAMENTO", descricao = "ALINHAMENTO"},
                new SelRegistroListaFixaStringCodigoModel(){ codigo = "DIAGNOSTICO", descricao = "DIAGNOSTICO"},
                new SelRegistroListaFixaStringCodigoModel(){ codigo = "MANUTENCAO_PERIODICA", descricao = "MANUTENCAO_PERIODICA"},
                new SelRegistroListaFixaStringCodigoModel(){ codigo = "PDS", descricao = "PDS"},
                new SelRegistroListaFixaStringCodigoModel(){ codigo = "REPARO_GERAL", descricao = "REPARO_GERAL"},
                new SelRegistroListaFixaStringCodigoModel(){ codigo = "SERVICO_ADICIONAL", descricao = "SERVICO_ADICIONAL"},
                new SelRegistroListaFixaStringCodigoModel(){ codigo = "VEICULOS_USADOS", descricao = "VEICULOS_USADOS"},
                new SelRegistroListaFixaStringCodigoModel(){ codigo = "TERCEIROS", descricao = "TERCEIROS"},
            };

            // Uses the same "codigo"/"descricao" property mapping as SelRegistroTipoOperacao.
            return ret.SelRegistroDadosMocados(registros, new List<string> { "codigo", "descricao" }, ret);
        }
    }
}
