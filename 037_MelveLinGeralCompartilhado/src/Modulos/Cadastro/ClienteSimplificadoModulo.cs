/*
 * Supports a simplified customer registration. It supplies the create and show screens with
 * parameters, lookup lists, required-field flags and per-field permissions. It validates and
 * normalizes incoming requests, then inserts or updates a customer row together with its
 * individual (pessoa física) or company (pessoa jurídica) row, segment and salesperson. A second
 * path serves an autoshop flow that creates or updates customers, can link a vehicle plate, and
 * builds search SQL for them. Public methods without a transaction argument open one on DbContext,
 * call the overload that takes it, then commit or roll back. Writes happen only after
 * ValidarClienteSimplificado, ValidarInserirAtualizarClienteSimplificado and the required-field
 * checks pass.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Requests.Geral.Compartilhado;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

namespace MelveLin.Geral.Compartilhado.Modulos.Cadastro
{
    public partial class ClienteSimplificadoModulo : BaseModulo
    {
        /// <summary>
        /// Shared helper for permission-function checks, CEP range checks, duplicate-document
        /// lookups, next-number generation and change logging; most validation paths in this class
        /// go through it.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
        private readonly FatVendedorModulo vendedorModulo;
        private readonly FatClienteModulo fatClienteModulo;
        private readonly FatParametroModulo fatParametroModulo;
        /// <summary>
        /// Reads the configured required columns per table and compares them with the candidate
        /// column lists built by CamposConsistirCliente, CamposConsistirPF and CamposConsistirPJ.
        /// </summary>
        private readonly FatCamposObrigatoriosModulo CamposObrigatorios;
        private readonly FatCepModulo fatCepModulo;
        private readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo;
        private readonly FatPessoaJuridicaModulo fatPessoaJuridicaModulo;
        private readonly FatPessoaFisicaModulo fatPessoaFisicaModulo;
        private readonly FatCategoriaClienteModulo fatCategoriaClienteModulo;

        /// <summary>
        /// Chains to the dbContext constructor with null, so BaseModulo's handling of a null
        /// context decides what DbContext holds. The body then builds every helper module again
        /// from that DbContext, replacing the instances the chained constructor created.
        /// </summary>
        public ClienteSimplificadoModulo() : this(null)
        {
            funcoesGerais = new FuncoesGerais(DbContext);
            vendedorModulo = new FatVendedorModulo(DbContext);
            fatClienteModulo = new FatClienteModulo(DbContext);
            fatParametroModulo = new FatParametroModulo(DbContext);
            CamposObrigatorios = new FatCamposObrigatoriosModulo(DbContext);
            fatCepModulo = new FatCepModulo(DbContext);
            ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
            fatPessoaJuridicaModulo = new FatPessoaJuridicaModulo(DbContext);
            fatPessoaFisicaModulo = new FatPessoaFisicaModulo(DbContext);
            fatCategoriaClienteModulo = new FatCategoriaClienteModulo(DbContext);
        }

        /// <summary>
        /// Every helper field is built on the same DbContext, so their reads and writes go through
        /// the context this instance was given. Modules created inline with "new X()" elsewhere in
        /// the class are not tied to it.
        /// </summary>
        public ClienteSimplificadoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            funcoesGerais = new FuncoesGerais(DbContext);
            vendedorModulo = new FatVendedorModulo(DbContext);
            fatClienteModulo = new FatClienteModulo(DbContext);
            fatParametroModulo = new FatParametroModulo(DbContext);
            CamposObrigatorios = new FatCamposObrigatoriosModulo(DbContext);
            fatCepModulo = new FatCepModulo(DbContext);
            ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
            fatPessoaJuridicaModulo = new FatPessoaJuridicaModulo(DbContext);
            fatPessoaFisicaModulo = new FatPessoaFisicaModulo(DbContext);
            fatCategoriaClienteModulo = new FatCategoriaClienteModulo(DbContext);
        }

        /// <summary>
        /// Lists the FAT_CLIENTE columns whose required flag this screen honours. Both the screen
        /// flags (ObterCamposParaValidacao) and the save-time checks (Cadastrar/Atualizar) use this
        /// list, so the screen and the server agree on what is required.
        /// </summary>
        private List<string> CamposConsistirCliente(int Empresa, int Revenda)
        {
            List<string> camposRetorno = new List<string>() {
                                                               "DDD_TELEFONE", "TELEFONE", "RAMAL", "DDD_CELULAR", "CELULAR", "CEP_ENTREGA", "TIPOVIA_ENTREGA",
                                                               "LOGRADOURO_ENTREGA", "COMPLEMENTO_ENTREGA", "BAIRRO_ENTREGA", "MUNICIPIO_ENTREGA", "E_MAIL_TRABALHO",
                                                               "E_MAIL_CASA", "UF_ENTREGA", "REGIAO", "MAILING", "CATEGORIA"
                                                            };

            // A fresh parameter module is built on each call, so the SMS setting is read again
            // every time the list is requested. PAIS_CELULAR is a candidate only when the
            // company/revenda uses SMS.
            CacParametroModulo CacParametroModulo = new CacParametroModulo(Empresa, Revenda);

            if (CacParametroModulo.UsaSMS())
            {
                camposRetorno.Add("PAIS_CELULAR");
            }

            return camposRetorno;
        }
        /// <summary>
        /// Candidate required columns for the FAT_PESSOA_FISICA row. It is used for screen flags
        /// and for validating an individual's row before it is saved.
        /// </summary>
        private List<string> CamposConsistirPF()
        {
            List<string> camposRetorno = new List<string>() {
                                                                  "CPF", "IDENTIDADE", "CARTEIRA_HABILITACAO", "PROFISSAO"
                                                            };

            return camposRetorno;
        }
        /// <summary>
        /// Candidate required columns for the FAT_PESSOA_JURIDICA row, used the same way as the
        /// individual list.
        /// </summary>
        private List<string> CamposConsistirPJ()
        {
            List<string> camposRetorno = new List<string>() {
                                                                  "CGC", "INSCRICAO_ESTADUAL", "RAMO_ATIVIDADE"
                                                            };

            return camposRetorno;
        }

        /// <summary>
        /// Builds the initial screen parameters: status "00000" with an empty message, plus data
        /// lake, PJ prospect, required-CPF, SMS and default country settings read for the given
        /// company, revenda and user. No permission check is made here, unlike RetornaOnShow.
        /// </summary>
        public ResultadoRetornaOnCreate RetornaOnCreate(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                ResultadoRetornaOnCreate resultado = new ResultadoRetornaOnCreate();
                CacParametroModulo CacParametroModulo = new CacParametroModulo(Empresa, Revenda);

                resultado.MensagemErro = "";
                resultado.Status = "00000";
                resultado.UsaConsultaCliDataLake = new GerRevendaModulo().RevendaClienteDataLake(Empresa, Revenda);
                resultado.DadosAdicionais = new GerUsuario().HabilitarPjProspect(Usuario);
                resultado.ObrigaCPF = CacParametroModulo.ObrigaCPFCliSimplificado();
                resultado.UsaSMS = CacParametroModulo.UsaSMS();
                resultado.PaisCelular = CacParametroModulo.PaisCelularPadrao();

                return resultado;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message carries the inner
                // message, so callers get no BeltaroException status code from this method.
                throw new Exception("Falha ao carregar dados no ClienteSimplificado.RetornaOnCreate. " + ex.Message);
            }
        }

        /// <summary>
        /// Assembles everything the screen needs when it opens: permission status, parameters,
        /// lookup lists, required-field flags, edit and insert permissions and marital-status
        /// options. tipoCliente only affects the required-field flags, and isAutoShop only affects
        /// the insert permissions.
        /// </summary>
        public ResultadoRetornaOnShow RetornaOnShow(int empresa, int revenda, char tipoCliente, int usuario, bool isAutoShop = false)
        {
            try
            {
                ResultadoRetornaOnShow result = new ResultadoRetornaOnShow();
                CacParametroModulo CacParametroModulo = new CacParametroModulo(empresa, revenda);
                // ParametrosTela repeats the RetornaOnCreate fields but fills the message and
                // status from the permission check. PodeUtilizarCadastroSimplificado is evaluated
                // separately for each of these fields and again for the top-level ones, so each
                // evaluation queries the permissions again.
                result.ParametrosTela = new ResultadoRetornaOnCreate()
                {
                    MensagemErro = PodeUtilizarCadastroSimplificado(empresa, revenda, usuario) ? "" : "Para utilizar o cadastro simplificado são necessárias as funções 82 e 83 para o usuário! A função 83 é dispensada se estiver marcado o parâmetro [Obrigar preenchimento de CPF na tela de inclusão simplificada de cliente] em CRM Plus - Parâmetros - Módulo, aba [Geral], subaba [Inclusão de Clientes].",
                    Status = PodeUtilizarCadastroSimplificado(empresa, revenda, usuario) ? "00000" : "00002",
                    UsaConsultaCliDataLake = new GerRevendaModulo().RevendaClienteDataLake(empresa, revenda),
                    DadosAdicionais = new GerUsuario().HabilitarPjProspect(usuario),
                    ObrigaCPF = CacParametroModulo.ObrigaCPFCliSimplificado(),
                    UsaSMS = CacParametroModulo.UsaSMS(),
                    PaisCelular = CacParametroModulo.PaisCelularPadrao(),
                };
                // A denied user gets status "00002" with the explanatory text, while the lookup
                // data is still built and returned. The caller decides whether to block the
                // screen.
                result.MensagemErro = PodeUtilizarCadastroSimplificado(empresa, revenda, usuario) ? "" : "Para utilizar o cadastro simplificado são necessárias as funções 82 e 83 para o usuário! A função 83 é dispensada se estiver marcado o parâmetro [Obrigar preenchimento de CPF na tela de inclusão simplificada de cliente] em CRM Plus - Parâmetros - Módulo, aba [Geral], subaba [Inclusão de Clientes].";
                result.Status = PodeUtilizarCadastroSimplificado(empresa, revenda, usuario) ? "00000" : "00002";
                // RequisitarTelefone is sent as the character 'S' or 'N', not as a bool.
                result.RequisitarTelefone = CacParametroModulo.RequisitarTelefone() ? 'S' : 'N';
                // -1 marks "no default category configured" until the fallback below replaces it.
                result.iPVCategoria = CacParametroModulo.CategoriaPadrao() ?? -1;
                result.BPVCategoria = CacParametroModulo.RequisitarCategoria();
                result.Profissao = new FatProfissaoModulo().GetProfissaoResumida();
                result.TipoVia = new GerTipoviaModulo().ObterTiposVias();
                result.Regiao = new FatRegiaoModulo().GetFatRegiao();
                // One empty customer model is returned so the screen has an object to bind to on a
                // new registration.
                result.Cliente = new List<DTO.Models.Faturamento.FatClienteModel>() { new DTO.Models.Faturamento.FatClienteModel() };
                result.CategoriaCliente = new FatCategoriaClienteModulo().GetFatCategoriaClienteModulo();
                result.CEP = new List<DTO.Models.Faturamento.FatCEPModel>();
                result.Estado = new GerEstadoModulo().GetGerEstado();
                result.Segmento = new FatSegmentoModulo().GetFatSegmento();

                // An empty segment list receives one blank entry, so the list the screen gets is
                // never empty.
                if (result.Segmento.Count <= 0)
                {
                    result.Segmento.Add(new DTO.Models.Faturamento.FatSegmentoModel());
                }
                // Activities are sorted by description in descending order when present. An empty
                // result gets one blank entry, as with segments.
                result.RamoAtividade = new CacRamoAtividadeModulo().GetAtividadeResumida();
                if (result.RamoAtividade.Count > 0)
                {
                    result.RamoAtividade = result.RamoAtividade.OrderByDescending(m => m.Descricao).ToList();
                }
                else 
                {
                    result.RamoAtividade.Add(new AtividadeProfissaoModel());
                }

                // Falls back to the first listed category. For example, with no default configured
                // and categories [5, 9], iPVCategoria becomes 5. With no categories at all it
                // stays -1.
                if (result.iPVCategoria == -1 && result.CategoriaCliente.Count > 0)
                {
                    result.iPVCategoria = result.CategoriaCliente[0].categoria;
                }

                // The top-level DadosAdicionais carries the required-CPF flag, while
                // ParametrosTela.DadosAdicionais above carries the PJ prospect flag. The two are
                // different values.
                bool cpfCnpjObrigatorio = CacParametroModulo.ObrigaCPFCliSimplificado();
                result.CamposObrigatorios = ObterCamposParaValidacao(empresa, revenda, tipoCliente, cpfCnpjObrigatorio);
                result.DadosAdicionais = cpfCnpjObrigatorio;
                // Edit permissions depend only on the user. Insert permissions also depend on the
                // required-CPF parameter and on the autoshop flag.
                result.PermissaoCamposAlteracao = ObterPermissaoCamposAlteracaoCliente(usuario);
                result.PermissaoCamposInclusao = ObterPermissaoCamposInclusaoCliente(empresa, revenda, usuario, cpfCnpjObrigatorio, isAutoShop);
                result.EstadoCivil = ObterEstadoCivilCliente();

                return result;
            }
            catch (Exception ex)
            {
                // Only a BeltaroException keeps its status code. Any other error is wrapped
                // without one.
                if (ex.GetType() == typeof(BeltaroException))
                {
                    // The check compares GetType() for exact equality, so an exception whose type
                    // derives from BeltaroException takes the plain Exception branch below. The
                    // new exception passes the inner message as its second argument and keeps the
                    // original HTTP status.
                    throw new BeltaroException("Falha ao carregar dados no ClienteSimplificado.RetornaOnShow. " + ex.Message, ex.Message, httpCode: ((BeltaroException)ex).GetStatusCode());
                }
                throw new Exception("Falha ao carregar dados no ClienteSimplificado.RetornaOnShow. " + ex.Message);
            }
        }

        /// <summary>
        /// Returns a new nine-entry list on every call, pairing each EstadoCivilCliente value with
        /// its Portuguese label in the order shown. Callers may modify the list freely.
        /// </summary>
        public List<DTO.Models.Faturamento.EstadoCivilModel> ObterEstadoCivilCliente()
        {
            List<DTO.Models.Faturamento.EstadoCivilModel> listaRetorno = new List<DTO.Models.Faturamento.EstadoCivilModel>()
            {
                new DTO.Models.Faturamento.EstadoCivilModel { Codigo = (int)EstadoCivilCliente.Solteiro, Descricao = "Solteiro" },
                new DTO.Models.Faturamento.EstadoCivilModel { Codigo = (int)EstadoCivilCliente.Casado_com_comunhao_de_bens, Descricao = "Casado com comunhão de bens" },
                new DTO.Models.Faturamento.EstadoCivilModel { Codigo = (int)EstadoCivilCliente.Casado_com_comunhao_parcial_de_bens, Descricao = "Casado com comunhão parcial de bens" },
                new DTO.Models.Faturamento.EstadoCivilModel { Codigo = (int)EstadoCivilCliente.Casado_com_separacao_de_bens, Descricao = "Casado com separação de bens" },
                new DTO.Models.Faturamento.EstadoCivilModel { Codigo = (int)EstadoCivilCliente.Viuvo, Descricao = "Viúvo" },
                new DTO.Models.Faturamento.EstadoCivilModel { Codigo = (int)EstadoCivilCliente.Desquitado, Descricao = "Desquitado" },
                new DTO.Models.Faturamento.EstadoCivilModel { Codigo = (int)EstadoCivilCliente.Divorciado, Descricao = "Divorciado" },
                new DTO.Models.Faturamento.EstadoCivilModel { Codigo = (int)EstadoCivilCliente.Separado, Descricao = "Separado" },
                new DTO.Models.Faturamento.EstadoCivilModel { Codigo = (int)EstadoCivilCliente.Outros, Descricao = "Outros" },
            };

            return listaRetorno;
        }

        /// <summary>
        /// Builds the required-field flags for the three screen sections. Customer-table
        /// requirements apply only when VerificaTipoClienteObr says this customer type enforces
        /// them; otherwise campos stays empty and the FatCliente flags keep their defaults. The
        /// individual and company lists always come from the table configuration.
        /// </summary>
        private CamposObrigatoriosCliente ObterCamposParaValidacao(int Empresa, int Revenda, char TipoCliente, bool CpfCnpjObrigatorio)
        {
            CamposObrigatoriosCliente camposObrigatorios = new CamposObrigatoriosCliente();
            List<DTO.Models.Faturamento.CamposObrigatorios> campos = new List<DTO.Models.Faturamento.CamposObrigatorios>();

            if (fatParametroModulo.VerificaTipoClienteObr(Empresa, Revenda, TipoCliente))
            {
                // The configured FAT_CLIENTE requirements are combined with the candidate list, so
                // a configured column that the screen doesn't offer never becomes a flag.
                campos = CamposObrigatorios.ObterCamposConsistirObrigatorios(CamposConsistirCliente(Empresa, Revenda), CamposObrigatorios.VerificaCamposObr("FAT_CLIENTE"));
            }
            List<DTO.Models.Faturamento.CamposObrigatorios> CamposObrigatoriosPF = CamposObrigatorios.VerificaCamposObr("FAT_PESSOA_FISICA");
            if (CpfCnpjObrigatorio)
            {
                // When the parameter requires a document, a CPF entry is appended even if the
                // table configuration lacks one. ObterCamposObrigatorios maps it onto the shared
                // CPFCNPJ field.
                CamposObrigatoriosPF.Add(new DTO.Models.Faturamento.CamposObrigatorios() { NomeCampo = "CPF", DescricaoCampo = "CPF" });
            }
            List<DTO.Models.Faturamento.CamposObrigatorios> consistirCamposPF = CamposObrigatorios.ObterCamposConsistirObrigatorios(CamposConsistirPF(), CamposObrigatoriosPF);

            List<DTO.Models.Faturamento.CamposObrigatorios> CamposObrigatoriosPJ = CamposObrigatorios.VerificaCamposObr("FAT_PESSOA_JURIDICA");
            if (CpfCnpjObrigatorio)
            {
                // Same for companies: a CGC entry labelled CNPJ is appended so the CPF/CNPJ input
                // is required in the company section as well.
                CamposObrigatoriosPJ.Add(new DTO.Models.Faturamento.CamposObrigatorios() { NomeCampo = "CGC", DescricaoCampo = "CNPJ" });
            }
            List<DTO.Models.Faturamento.CamposObrigatorios> consistirCamposPJ = CamposObrigatorios.ObterCamposConsistirObrigatorios(CamposConsistirPJ(), CamposObrigatoriosPJ);            


            camposObrigatorios.FatCliente = ObterCamposObrigatorios(campos);
            camposObrigatorios.FatPessoaFisica = ObterCamposObrigatorios(consistirCamposPF);
            camposObrigatorios.FatPessoaJuridica = ObterCamposObrigatorios(consistirCamposPJ);

            // The name is forced to required after the mapping, so no configuration can make it
            // optional on the screen.
            camposObrigatorios.FatCliente.Nome = new ComponentesVisiveis() { Required = true };
            return camposObrigatorios;
        }

        /// <summary>
        /// Turns a list of column names into field flags, starting from an object built with both
        /// constructor flags false. Each recognized name replaces the matching field with a new
        /// ComponentesVisiveis marked Required; unknown names are ignored. For example, the list
        /// [CPF, PROFISSAO] yields CPFCNPJ.Required and RamoAtividade.Required.
        /// </summary>
        private PermissaoCamposCliente ObterCamposObrigatorios(List<DTO.Models.Faturamento.CamposObrigatorios> Campos)
        {
            PermissaoCamposCliente obrigatorios = new PermissaoCamposCliente(false,false);

            foreach (var item in Campos)
            {
                // The names are upper-cased before matching, so case doesn't matter. The cases are
                // written without underscores, unlike the names in the CamposConsistir lists. A
                // null NomeCampo would throw here.
                switch (item.NomeCampo.ToUpper())
                {
                    case "DDDTELEFONE":
                        obrigatorios.DDD = new ComponentesVisiveis() { Required = true };
                        break;
                    case "TELEFONE":
                        obrigatorios.Telefone = new ComponentesVisiveis() { Required = true };
                        break;
                    case "RAMAL":
                        obrigatorios.Ramal = new ComponentesVisiveis() { Required = true };
                        break;
                    case "DDDCELULAR":
                        obrigatorios.DDDCelular = new ComponentesVisiveis() { Required = true };
                        break;
                    case "CELULAR":
                        obrigatorios.Celular = new ComponentesVisiveis() { Required = true };
                        break;
                    case "CEPENTREGA":
                        obrigatorios.CEP = new ComponentesVisiveis() { Required = true };
                        break;
                    case "TIPOVIAENTREGA":
                        obrigatorios.TipoVia = new ComponentesVisiveis() { Required = true };
                        break;
                    case "LOGRADOUROENTREGA":
                        obrigatorios.Endereco = new ComponentesVisiveis() { Required = true };
                        break;
                    case "COMPLEMENTOENTREGA":
                        obrigatorios.Complemento = new ComponentesVisiveis() { Required = true };
                        break;
                    case "BAIRROENTREGA":
                        obrigatorios.Bairro = new ComponentesVisiveis() { Required = true };
                        break;
                    case "MUNICIPIOENTREGA":
                        obrigatorios.Cidade = new ComponentesVisiveis() { Required = true };
                        break;
                    case "EMAILTRABALHO":
                        obrigatorios.EmailTrabalho = new ComponentesVisiveis() { Required = true };
                        break;
                    case "EMAILCASA":
                        obrigatorios.EmailCasa = new ComponentesVisiveis() { Required = true };
                        break;
                    case "UFENTREGA":
                        obrigatorios.UF = new ComponentesVisiveis() { Required = true };
                        break;
                    case "REGIAO":
                        obrigatorios.Regiao = new ComponentesVisiveis() { Required = true };
                        break;
                    case "MAILING":
                        obrigatorios.OrigemCadastro = new ComponentesVisiveis() { Required = true };
                        break;
                    case "CATEGORIA":
                        obrigatorios.Categoria = new ComponentesVisiveis() { Required = true };
                        break;
                    case "PAISCELULAR":
                        obrigatorios.PaisCelular = new ComponentesVisiveis() { Required = true };
                        break;
                    case "CPF":
                        // ??= keeps an existing CPFCNPJ object, so when several document-related
                        // names occur they all set Required on the same instance instead of
                        // replacing it.
                        obrigatorios.CPFCNPJ ??= new ComponentesVisiveis();
                        obrigatorios.CPFCNPJ.Required = true;
                        break;
                    // A required identity document also makes the CPF/CNPJ input required, since
                    // both belong to the same individual record.
                    case "IDENTIDADE":
                        obrigatorios.Identidade = new ComponentesVisiveis() { Required = true };
                        obrigatorios.CPFCNPJ ??= new ComponentesVisiveis();
                        obrigatorios.CPFCNPJ.Required = true;
                        break;
                    case "CARTEIRAHABILITACAO":
                        obrigatorios.CNH = new ComponentesVisiveis() { Required = true };
                        break;
                    // The profession of an individual and the activity of a company (RAMOATIVIDADE
                    // below) share the single RamoAtividade screen field.
                    case "PROFISSAO":
                        obrigatorios.RamoAtividade = new ComponentesVisiveis() { Required = true };
                        break;
                    case "CGC":
                        obrigatorios.CPFCNPJ ??= new ComponentesVisiveis();
                        obrigatorios.CPFCNPJ.Required = true;
                        break;
                    // A required state registration also makes the CPF/CNPJ input required.
                    case "INSCRICAOESTADUAL":
                        obrigatorios.InscricaoEstadual = new ComponentesVisiveis() { Required = true };
                        obrigatorios.CPFCNPJ ??= new ComponentesVisiveis();
                        obrigatorios.CPFCNPJ.Required = true;
                        break;
                    case "RAMOATIVIDADE":
                        obrigatorios.RamoAtividade = new ComponentesVisiveis() { Required = true };
                        break;
                }
            }

            return obrigatorios;
        }

        /// <summary>
        /// Builds edit-mode field permissions from an object created with (true, false). Each
        /// permission function the user lacks makes its field read-only, with a tooltip naming that
        /// function number. A granted function sets ReadOnly false explicitly, so the result never
        /// depends on the constructor's default.
        /// </summary>
        private PermissaoCamposCliente ObterPermissaoCamposAlteracaoCliente(int Usuario)
        {
            PermissaoCamposCliente permissaoCampos = new PermissaoCamposCliente(true,false);

            //Módulo Faturamento
            if (!funcoesGerais.PermissaoFuncao(Usuario, 81))
            {
                permissaoCampos.PodeAlterarCliente.ReadOnly = true;
                permissaoCampos.PodeAlterarCliente.ToolTip = $"O usuário não possui permissão na função [{81}]. ";
            }
            else 
            {
                permissaoCampos.PodeAlterarCliente.ReadOnly = false;
            }

            // Function 149 controls only the customer-type field.
            if (!funcoesGerais.PermissaoFuncao(Usuario, 149))
            {
                permissaoCampos.Tipocli.ReadOnly = true;
                permissaoCampos.Tipocli.ToolTip = $"O usuário não possui permissão na função [{149}]. ";
            }
            else 
            {
                permissaoCampos.Tipocli.ReadOnly = false;
            }

            // Módulo Comercial
            if (!funcoesGerais.PermissaoFuncao(Usuario, 314))
            {
                permissaoCampos.CEP.ReadOnly = true;
                permissaoCampos.TipoVia.ReadOnly = true;
                permissaoCampos.Endereco.ReadOnly = true;
                permissaoCampos.Complemento.ReadOnly = true;
                permissaoCampos.Bairro.ReadOnly = true;
                permissaoCampos.UF.ReadOnly = true;
                permissaoCampos.DDD.ReadOnly = true;
                permissaoCampos.Telefone.ReadOnly = true;
                permissaoCampos.Ramal.ReadOnly = true;
                permissaoCampos.DDDCelular.ReadOnly = true;
                permissaoCampos.PaisCelular.ReadOnly = true;
                permissaoCampos.Celular.ReadOnly = true;
                permissaoCampos.EmailCasa.ReadOnly = true;
                permissaoCampos.EmailTrabalho.ReadOnly = true;
                // One tooltip string is built once and shared by all fourteen fields.
                string toolTip = $"O usuário não possui permissão na função [{314}]. ";
                permissaoCampos.CEP.ToolTip = toolTip;
                permissaoCampos.TipoVia.ToolTip = toolTip;
                permissaoCampos.Endereco.ToolTip = toolTip;
                permissaoCampos.Complemento.ToolTip = toolTip;
                permissaoCampos.Bairro.ToolTip = toolTip;
                permissaoCampos.UF.ToolTip = toolTip;
                permissaoCampos.DDD.ToolTip = toolTip;
                permissaoCampos.Telefone.ToolTip = toolTip;
                permissaoCampos.Ramal.ToolTip = toolTip;
                permissaoCampos.DDDCelular.ToolTip = toolTip;
                permissaoCampos.PaisCelular.ToolTip = toolTip;
                permissaoCampos.Celular.ToolTip = toolTip;
                permissaoCampos.EmailCasa.ToolTip = toolTip;
                permissaoCampos.EmailTrabalho.ToolTip = toolTip;
            }
            else
            {
                permissaoCampos.CEP.ReadOnly = false;
                permissaoCampos.TipoVia.ReadOnly = false;
                permissaoCampos.Endereco.ReadOnly = false;
                permissaoCampos.Complemento.ReadOnly = false;
                permissaoCampos.Bairro.ReadOnly = false;
                permissaoCampos.UF.ReadOnly = false;
                permissaoCampos.DDD.ReadOnly = false;
                permissaoCampos.Telefone.ReadOnly = false;
                permissaoCampos.Ramal.ReadOnly = false;
                permissaoCampos.DDDCelular.ReadOnly = false;
                permissaoCampos.PaisCelular.ReadOnly = false;
                permissaoCampos.Celular.ReadOnly = false;
                permissaoCampos.EmailCasa.ReadOnly = false;
                permissaoCampos.EmailTrabalho.ReadOnly = false;
            }

            // Each remaining check gates exactly one field: 351 Categoria, 529 Cidade, 540
            // CPFCNPJ, 690 Segmento, 721 Nome and 810 TipoPessoa.
            if (!funcoesGerais.PermissaoFuncao(Usuario, 351))
            {
                permissaoCampos.Categoria.ReadOnly = true;
                permissaoCampos.Categoria.ToolTip = $"O usuário não possui permissão na função [{351}]. ";
            }
            else 
            {
                permissaoCampos.Categoria.ReadOnly = false;
            }

            if (!funcoesGerais.PermissaoFuncao(Usuario, 529))
            {
                permissaoCampos.Cidade.ReadOnly = true;
                permissaoCampos.Cidade.ToolTip = $"O usuário não possui permissão na função [{529}]. ";
            }
            else
            {
                permissaoCampos.Cidade.ReadOnly = false;
            }

            if (!funcoesGerais.PermissaoFuncao(Usuario, 540))
            {
                permissaoCampos.CPFCNPJ.ReadOnly = true;
                permissaoCampos.CPFCNPJ.ToolTip = $"O usuário não possui permissão na função [{540}]. ";
            }
            else 
            {
                permissaoCampos.CPFCNPJ.ReadOnly = false;
            }

            if (!funcoesGerais.PermissaoFuncao(Usuario, 690))
            {
                permissaoCampos.Segmento.ReadOnly = true;
                permissaoCampos.Segmento.ToolTip = $"O usuário não possui permissão na função [{690}]. ";
            }
            else
            {
                permissaoCampos.Segmento.ReadOnly = false;
            }

            if (!funcoesGerais.PermissaoFuncao(Usuario, 721))
            {
                permissaoCampos.Nome.ReadOnly = true;
                permissaoCampos.Nome.ToolTip = $"O usuário não possui permissão na função [{721}]. ";
            }
            else 
            {
                permissaoCampos.Nome.ReadOnly = false;
            }

            if (!funcoesGerais.PermissaoFuncao(Usuario, 810))
            {
                permissaoCampos.TipoPessoa.ReadOnly = true;
                permissaoCampos.TipoPessoa.ToolTip = $"O usuário não possui permissão na função [{810}]. ";
            }
            else 
            {
                permissaoCampos.TipoPessoa.ReadOnly = false;
            }

            return permissaoCampos;
        }

        /// <summary>
        /// Builds insert-mode permissions from an object created with (true, true). Only function
        /// 690 (segment) is checked here. The person-type and state-registration rules come from
        /// parameters, not from user functions.
        /// </summary>
        private PermissaoCamposCliente ObterPermissaoCamposInclusaoCliente(int empresa, int revenda, int usuario, bool cpfCnpjObrigatorio, bool isAutoShop = false)
        {
            PermissaoCamposCliente permissaoCampos = new PermissaoCamposCliente(true,true);

            // The person type can be chosen only when a document is required or the call comes
            // from autoshop. Otherwise the type is locked and the state registration is hidden and
            // locked.
            if (cpfCnpjObrigatorio || isAutoShop)
            {
                permissaoCampos.TipoPessoa.ReadOnly = false;
            }
            else 
            {
                permissaoCampos.TipoPessoa.ReadOnly = true;
                permissaoCampos.InscricaoEstadual.Visible = false;
                permissaoCampos.InscricaoEstadual.ReadOnly = true;                
            }
            
            if (!funcoesGerais.PermissaoFuncao(usuario, 690))
            {
                permissaoCampos.Segmento.ReadOnly = true;
                permissaoCampos.Segmento.ToolTip = $"O usuário não possui permissão na função [{690}]. ";
            }
            else 
            {
                permissaoCampos.Segmento.ReadOnly = false;
            }

            // The country field of the cellphone is shown only when the company/revenda uses SMS.
            // This check uses a new FuncoesGerais built without this instance's context.
            permissaoCampos.PaisCelular.Visible = new FuncoesGerais().UsaSMS(empresa, revenda);

            return permissaoCampos;
        }

        /// <summary>
        /// Writes one phone number for a customer. The guard rejects a request with a positive
        /// customer but no phone-type flag. Because it runs inside the try, that rejection reaches
        /// the caller as a plain Exception carrying the prefixed message.
        /// </summary>
        public void AtualizarTelefoneClienteSimplificado(ParametrosAtualizarTelefoneCliente Parametros)
        {
            try
            {
                if (!Parametros.Telefone && !Parametros.Fax && !Parametros.Celular && !Parametros.Comercial && Parametros.Cliente > 0)
                {
                    throw new BeltaroParametrosRequestInvalidos("Selecione um cliente e o tipo de telefone para atualização.");
                }

                // Nothing is written unless NumeroTelefone is positive. The flags are tested in
                // order Telefone, Celular, Fax, Comercial and each true flag overwrites sql, so
                // the last one wins. For example, Telefone and Celular both true update only
                // CELULAR.
                if (Parametros.NumeroTelefone > 0)
                {
                    string sql = "";
                    if (Parametros.Telefone)
                    {
                        sql = " update FAT_CLIENTE set TELEFONE = {0}, DDD_TELEFONE = {1} where CLIENTE = {2}";
                    }
                    if (Parametros.Celular)
                    {
                        sql = " update FAT_CLIENTE set CELULAR = {0}, DDD_CELULAR = {1} where CLIENTE = {2}";
                    }
                    if (Parametros.Fax)
                    {
                        sql = " update FAT_CLIENTE set FAX = {0}, DDD_FAX = {1} where CLIENTE = {2}";
                    }
                    if (Parametros.Comercial)
                    {
                        // Commercial phones go to the individual table when FisJur is 'F'. Any
                        // other value, including an unset char, goes to the company table.
                        if (Parametros.FisJur == 'F') 
                        {
                            sql = " update FAT_PESSOA_FISICA set TELEFONE_COMERCIAL = {0}, DDD_COMERCIAL = {1} where CLIENTE = {2}";
                        }
                        else
                        {
                            sql = " update FAT_PESSOA_JURIDICA set TELEFONE_LOCADOR = {0}, DDD_LOCADOR = {1} where CLIENTE = {2}";
                        }
                    }

                    // The number, DDD and customer are formatted into the statement as {0}, {1}
                    // and {2}, and it runs through Conexao.GetInstance() rather than DbContext.
                    Conexao.GetInstance().ManipulasiData(String.Format(sql, Parametros.NumeroTelefone, Parametros.DDD, Parametros.Cliente));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao atualizar o cliente. " + ex.Message);
            }
        }

        /// <summary>
        /// Checks a save request and normalizes it in place. Callers then rely on the stripped
        /// CPFCNPJ, the "." state registration, the cleaned name and zeros turned into nulls. It
        /// may also insert a missing CEP inside the given transaction. atualizacao only relaxes the
        /// name requirement.
        /// </summary>
        public void ValidarClienteSimplificado(ParametrosCadastrarCliente pFiltros, IDbTransaction transaction, bool atualizacao = false)
        {
            bool naoValidarCep = false;
           
            if (pFiltros.Empresa <= 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Empresa não informada.");
            }
            if (pFiltros.Revenda <= 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Revenda não informada.");
            }
            // A null ValidarCamposObrigatorios counts as true, here and in every later check. This
            // test runs before the punctuation is stripped, so any non-empty text passes.
            if (pFiltros.ObrigaCPFCNPJ)
            {
                if ((pFiltros.ValidarCamposObrigatorios ?? true) && String.IsNullOrEmpty(pFiltros.CPFCNPJ))
                {
                    throw new BeltaroParametrosRequestInvalidos($"Cadastro de CPF é obrigatório. ");
                }
            }
            // This flag skips the city/UF comparison below and changes the error text when the
            // automatic CEP insert fails. It does not stop a failed insert from throwing.
            if (pFiltros.NaoValidarCepCadastroAutomatico)
            {
                naoValidarCep = true;
            }
            // A null CEP makes the lifted comparison false, so both null and 0 skip all CEP
            // checks.
            if (pFiltros.CEP > 0)
            {
                // The range check against the UF runs before any database lookup, and its error
                // message includes the valid range for that UF.
                if (!funcoesGerais.ChecaCEP(pFiltros.CEP.Value, pFiltros.UF))
                {
                    throw new BeltaroParametrosRequestInvalidos($"CEP [{pFiltros.CEP}] inválido para o estado [{pFiltros.UF}].\nFaixa de CEP válidos para este estado [{funcoesGerais.FaixaCEPValidos(pFiltros.UF)}].");
                }
                FatCEPModel FatCep = fatCepModulo.GetCEP(pFiltros.CEP.Value, transaction);
                if (FatCep == null)
                {
                    // The web-service insert and the re-read use the same transaction, so the new
                    // CEP row is visible to the checks that follow.
                    if (pFiltros.CadastraCepAutomaticamente)
                    {
                        try
                        {
                            fatCepModulo.InsereCepDoWebService(pFiltros.Empresa, pFiltros.Revenda, pFiltros.CEP.Value, pFiltros.TipoVia, transaction);
                            FatCep = fatCepModulo.GetCEP(pFiltros.CEP.Value, transaction);
                        }
                        catch (Exception vEx)
                        {
                            // With validation on, the generic message replaces the original error.
                            // With it off, only the original message is rethrown in a plain
                            // Exception. Either way the request fails.
                            if (!naoValidarCep)
                            {
                                throw new Exception($"Não foi possível cadastrar o CEP {pFiltros.CEP.Value} automaticamente (Atributo [CadastraCepAutomaticamente]). Verifique mais detalhes em Configuração - Log de Erros.");
                            }
                            throw new Exception(vEx.Message);
                        }
                    }
                    else
                    {
                        throw new BeltaroParametrosRequestInvalidos($"CEP {pFiltros.CEP.Value} não está cadastrado.");
                    }
                }

                // The city comparison ignores case and whatever RemoverCarateresEspeciais strips.
                // The UF comparison is exact and case-sensitive.
                if (!naoValidarCep)
                {
                    if (CNPUtils.RemoverCarateresEspeciais(FatCep.Cidade).ToUpper() != CNPUtils.RemoverCarateresEspeciais(pFiltros.Cidade).ToUpper())
                    {
                        throw new BeltaroParametrosRequestInvalidos("Nome da cidade diferente do cadastro de CEP");
                    }
                    if (FatCep.UF != pFiltros.UF)
                    {
                        throw new BeltaroParametrosRequestInvalidos("UF diferente do cadastro de CEP");
                    }
                }
            }
            // A document without a state registration gets "." stored in InscricaoEstadual. This
            // makes the InscricaoEstadual test in Cadastrar/Atualizar true whenever CPFCNPJ is
            // filled, so the PF/PJ row is written even when the CPF-without-RG parameter is off.
            if (!String.IsNullOrEmpty(pFiltros.CPFCNPJ) && String.IsNullOrEmpty(pFiltros.InscricaoEstadual))
            {
                pFiltros.InscricaoEstadual = ".";
            }
            // Quotes are removed and an empty name becomes null, so a name made only of quote
            // characters counts as empty for the insert check that follows.
            pFiltros.Nome = RetornaCampoNome(pFiltros.Nome);
            if (!atualizacao && String.IsNullOrEmpty(pFiltros.Nome))
            {
                throw new BeltaroParametrosRequestInvalidos($"O campo {"nome do cliente"} deve ser preenchido.");
            }
            // Rejects cellphones of 1 to 8 digits. For example, 98765432 fails, while 987654321
            // and any longer number pass.
            if (pFiltros.Celular > 0 && pFiltros.Celular.ToString().Length >= 1 && pFiltros.Celular.ToString().Length <= 8)
            {
                throw new BeltaroParametrosRequestInvalidos("Número de celular deve possuir 9 dígitos.");
            }
            // When phone verification is on, at least one of Telefone or Celular must be non-zero;
            // a null counts as 0.
            if (pFiltros.VerificaTelefone && pFiltros.Telefone.GetValueOrDefault() == 0 && pFiltros.Celular.GetValueOrDefault() == 0 && (pFiltros.ValidarCamposObrigatorios ?? true))
            {
                throw new BeltaroParametrosRequestInvalidos($"Campo requerido não informado. {"Telefone/Celular"}");
            }
            if (!string.IsNullOrEmpty(pFiltros.CPFCNPJ))
            {
                // Strips punctuation, so "123.456.789-01" becomes "12345678901". Later duplicate
                // checks and ToLong conversions rely on this form.
                pFiltros.CPFCNPJ = pFiltros.CPFCNPJ.Replace(".", "").Replace("-", "").Replace("/", "");
            }
            // When the screen requires a category, a null or zero category is rejected unless
            // required-field validation is switched off.
            if (pFiltros.BPVCategoria && pFiltros.Categoria.GetValueOrDefault() == 0 && (pFiltros.ValidarCamposObrigatorios ?? true))
            {
                throw new BeltaroParametrosRequestInvalidos($"Campo requerido não informado. {"Categoria"}");
            }
            
            // Zeros in optional numeric fields become null so they are saved as empty. This runs
            // after every check above that tests these values for > 0.
            pFiltros.CEP = pFiltros.CEP == 0 ? null : pFiltros.CEP;
            pFiltros.DDDCelular = pFiltros.DDDCelular == 0 ? null : pFiltros.DDDCelular;
            pFiltros.Celular = pFiltros.Celular == 0 ? null : pFiltros.Celular;
            pFiltros.DDD = pFiltros.DDD == 0 ? null : pFiltros.DDD;
            pFiltros.Telefone = pFiltros.Telefone == 0 ? null : pFiltros.Telefone;
            pFiltros.CNH = pFiltros.CNH == 0 ? null : pFiltros.CNH;
            pFiltros.Ramal = pFiltros.Ramal == 0 ? null : pFiltros.Ramal;
            pFiltros.PaisCelular = pFiltros.PaisCelular == 0 ? null : pFiltros.PaisCelular;
            pFiltros.Regiao = pFiltros.Regiao == 0 ? null : pFiltros.Regiao;
            pFiltros.Segmento = pFiltros.Segmento == 0 ? null : pFiltros.Segmento;

            // An empty TipoVia becomes null, matching how the numeric fields are cleared.
            if (string.IsNullOrEmpty(pFiltros.TipoVia))
            {
                pFiltros.TipoVia = null;
            }
        }

        /// <summary>
        /// Removes single and double quotes, so D'Avila "Jr" becomes DAvila Jr. Null or empty input
        /// returns null.
        /// </summary>
        public string RetornaCampoNome(string str)
        {
            if (String.IsNullOrEmpty(str))
            {
                return null;
            }
            return str.Replace("'", "").Replace("\"", "");
        }

        /// <summary>
        /// For inserts ('I'), rejects a document already registered, unless the type is 'O', which
        /// has no document. Any other tipo value requires a positive customer number. Document
        /// validity is checked in both cases, on the CPFCNPJ that ValidarClienteSimplificado has
        /// already stripped.
        /// </summary>
        public void ValidarInserirAtualizarClienteSimplificado(ParametrosCadastrarCliente pFiltros, char tipo = 'I')
        {
            char TipoPessoa = ObterTipoPessoa(pFiltros.TipoPessoa, pFiltros.CPFCNPJ);
           
            if (tipo == 'I')
            {
                if (TipoPessoa != 'O' && funcoesGerais.ExisteCPFCNPJ(pFiltros.CPFCNPJ, TipoPessoa))
                {
                    throw new BeltaroParametrosRequestInvalidos("CPF/CNPJ já cadastrado.");
                }
            }
            else
            {
                if (pFiltros.Cliente.GetValueOrDefault(0) <= 0)
                {
                    throw new BeltaroParametrosRequestInvalidos("Cliente não informado.");
                }
            }
            ValidaDocumento(pFiltros.CPFCNPJ, TipoPessoa);
        }

        /// <summary>
        /// An empty document gives 'O' whatever TipoPessoa says. For example, TipoPessoa for an
        /// individual with "" gives 'O', and the same with "12345678901" gives 'F'. Any unknown
        /// TipoPessoa also gives 'O'.
        /// </summary>
        public char ObterTipoPessoa(int TipoPessoa, string cpfCnpj = null)
        {
            if (String.IsNullOrEmpty(cpfCnpj))
            {
                return 'O';
            }
            if (TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_FISICA)
            {
                return 'F';
            }
            if (TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_JURIDICA)
            {
                return 'J'; 
            }
            return 'O';
        }

        /// <summary>
        /// Requires function 82, and also function 83 unless the company/revenda parameter makes
        /// the CPF mandatory.
        /// </summary>
        private bool PodeUtilizarCadastroSimplificado(int empresa, int revenda, int usuario)
        {
            return funcoesGerais.PermissaoFuncao(usuario, 82) && (funcoesGerais.PermissaoFuncao(usuario, 83) || new CacParametroModulo(empresa, revenda).ObrigaCPFCliSimplificado());
        }

        /// <summary>
        /// Either returns true or throws a BeltaroException with HTTP 412 and the same explanation
        /// RetornaOnShow shows; it never returns false.
        /// </summary>
        public bool VerificaSePodeUtilizarCadSimplificado(int empresa, int revenda, int usuario)
        {
            if(!PodeUtilizarCadastroSimplificado(empresa, revenda, usuario))
            {
                throw new BeltaroException("Para utilizar o cadastro simplificado são necessárias as funções 82 e 83 para o usuário! A função 83 é dispensada se estiver marcado o parâmetro [Obrigar preenchimento de CPF na tela de inclusão simplificada de cliente] em CRM Plus - Parâmetros - Módulo, aba [Geral], subaba [Inclusão de Clientes].", "", httpCode: 412);
            }

            return true;            
        }

        /// <summary>
        /// Runs the update in its own transaction. On any failure it rolls back and rethrows a
        /// plain Exception carrying only the message.
        /// </summary>
        public void AtualizarCadastroClienteAAR(ParametrosCadastrarClienteSimplificado pFiltros)
        {
            IDbTransaction dbTransaction = DbContext.BeginTrasaction();
            try
            {
                AtualizarCadastroClienteAAR(pFiltros, dbTransaction);
                DbContext.CommitTransaction(dbTransaction);
            }
            catch (Exception vEx)
            {
                DbContext.RollbackTransaction(dbTransaction);
                throw new Exception(vEx.Message);
            }
        }

        /// <summary>
        /// Partial update: only a non-empty name and positive DDD/phone values overwrite the stored
        /// ones, and a zero or null leaves the field unchanged. The client read, the PF/PJ reads
        /// and the final client update receive null for the transaction, while the PF/PJ updates
        /// receive dbTransaction.
        /// </summary>
        public void AtualizarCadastroClienteAAR(ParametrosCadastrarClienteSimplificado pFiltros, IDbTransaction dbTransaction)
        {
            FatClienteSimplificado FatCliente = fatClienteModulo.ObterClienteSimplificado(pFiltros.Cliente.Value, null);
            if (FatCliente == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Cliente não cadastrado!");
            }
            if (!String.IsNullOrEmpty(pFiltros.Nome))
            {
                // Names are stored upper-cased, which the LIKE UPPER search in
                // MontaSqlRetornarListaPesquisaClienteAutoshop relies on.
                FatCliente.Nome = pFiltros.Nome.ToUpper();
            }
            if (pFiltros.DDDTelefone.HasValue)
            {
                if(pFiltros.DDDTelefone.Value > 0)
                {
                    FatCliente.DDDTelefone = pFiltros.DDDTelefone;
                }
            }
            if (pFiltros.Telefone.HasValue)
            {
                if (pFiltros.Telefone.Value > 0)
                {
                    FatCliente.Telefone = pFiltros.Telefone;
                }
            }
            if (pFiltros.DDDCelular.HasValue)
            {
                if(pFiltros.DDDCelular.Value > 0)
                {
                    FatCliente.DDDCelular = pFiltros.DDDCelular;
                }
            }
            if (pFiltros.Celular.HasValue)
            {
                if(pFiltros.Celular.Value > 0)
                {
                    FatCliente.Celular = pFiltros.Celular;
                }
            }
            FatCliente.DtaUltimaAlteracao = DateTime.Now;
            FatPessoaFisicaSimplificado FatPessoaFisica = fatPessoaFisicaModulo.ObterPessoaFisicaSimplificado(FatCliente.Cliente, null);
            FatPessoaJuridicaSimplificado FatPessoaJuridica = fatPessoaJuridicaModulo.ObterPessoaJuridicaSimplificado(FatCliente.Cliente, null);

            if (!String.IsNullOrEmpty(pFiltros.CPFCNPJ))
            {
                // The duplicate check runs only when the document differs from the stored one.
                // Substring keeps the first 11 characters, so a document shorter than 11
                // characters throws ArgumentOutOfRangeException.
                if (FatCliente.Fisjur == 'F' && !String.IsNullOrEmpty(pFiltros.CPFCNPJ))
                {
                    if (FatPessoaFisica.CPF != pFiltros.CPFCNPJ.ToLong() && funcoesGerais.ExisteCPFCNPJ(pFiltros.CPFCNPJ, FatCliente.Fisjur))
                    {
                        throw new BeltaroParametrosRequestInvalidos("CPF/CNPJ já cadastrado.");
                    }
                    FatPessoaFisica.CPF = pFiltros.CPFCNPJ.Substring(0, 11).ToLong();
                    fatPessoaFisicaModulo.UpdatePessoaFisicaSimplificado(FatPessoaFisica, dbTransaction);
                }
                if (FatCliente.Fisjur == 'J' && !String.IsNullOrEmpty(pFiltros.CPFCNPJ))
                {
                    // Company documents are compared as strings, with no numeric conversion.
                    if (FatPessoaJuridica.CGC != pFiltros.CPFCNPJ && funcoesGerais.ExisteCPFCNPJ(pFiltros.CPFCNPJ, FatCliente.Fisjur))
                    {
                        throw new BeltaroParametrosRequestInvalidos("CPF/CNPJ já cadastrado.");
                    }
                    FatPessoaJuridica.CGC = pFiltros.CPFCNPJ;
                    fatPessoaJuridicaModulo.UpdatePessoaJuridicaSimplificado(FatPessoaJuridica, dbTransaction);
                }
            }
            fatClienteModulo.UpdateClienteSimplificado(FatCliente, null);
        }

        /// <summary>
        /// Transaction wrapper for the full update, with the same rollback and plain-Exception
        /// rethrow as AtualizarCadastroClienteAAR.
        /// </summary>
        public void AtualizarClienteSimplificado(ParametrosCadastrarCliente pFiltros)
        {
            IDbTransaction dbTransaction = DbContext.BeginTrasaction();
            try
            {
                AtualizarClienteSimplificado(pFiltros, dbTransaction);
                DbContext.CommitTransaction(dbTransaction);
            }
            catch (Exception vEx)
            {
                DbContext.RollbackTransaction(dbTransaction);
                throw new Exception(vEx.Message);
            }
        }
        /// <summary>
        /// Inverse of ObterTipoPessoa for stored FISJUR values: 'F' and 'J' map to the enum values,
        /// and 'O' or anything else maps to -1.
        /// </summary>
        public int RetornaTipoPessoa(char fisJur)
        {
            if(fisJur == 'F')
            {
                return (int)TipoPessoaFisicaJuridica.PESSOA_FISICA;
            }
            if(fisJur == 'J')
            {
                return (int)TipoPessoaFisicaJuridica.PESSOA_JURIDICA;
            }

            return -1;
        }
        /// <summary>
        /// Full update, in this order: validate and normalize, check the customer number, load the
        /// row or throw, reconcile the person type, copy fields, run the required-field checks,
        /// update the customer, then write the segment and the individual/company row. Everything
        /// shares dbTransaction, so the wrapper's rollback undoes all of it.
        /// </summary>
        public void AtualizarClienteSimplificado(ParametrosCadastrarCliente pFiltros, IDbTransaction dbTransaction)
        {
            ResultadoCadastroCliente resultado = new ResultadoCadastroCliente();

            ValidarClienteSimplificado(pFiltros, dbTransaction, atualizacao: true);

            ValidarInserirAtualizarClienteSimplificado(pFiltros, 'A');
            FatClienteSimplificado FatCliente = fatClienteModulo.ObterClienteSimplificado(pFiltros.Cliente.Value, dbTransaction) ?? throw new BeltaroParametrosRequestInvalidos("Cliente não encontrado, impossível atualizar os dados!");
            char TipoPessoa = ObterTipoPessoa(pFiltros.TipoPessoa, pFiltros.CPFCNPJ);
            // The stored type changes only when the request gives a type other than -1 and a
            // document that yields 'F' or 'J' different from FISJUR. Otherwise the request adopts
            // the stored type: a stored 'J' with TipoPessoa -1 sets pFiltros.TipoPessoa to the
            // company value, and the branches below follow it.
            if (!pFiltros.TipoPessoa.Equals(-1) && FatCliente.Fisjur != TipoPessoa && TipoPessoa != 'O')
            {
                FatCliente.Fisjur = TipoPessoa;
            }
            else
            {
                pFiltros.TipoPessoa = RetornaTipoPessoa(FatCliente.Fisjur);
                TipoPessoa = FatCliente.Fisjur;
            }            
            // The customer type is taken from the request as is, including an unset '\0'.
            FatCliente.Tipocli = pFiltros.Tipo;
            if (!String.IsNullOrEmpty(pFiltros.Nome))
            {
                FatCliente.Nome = pFiltros.Nome.ToUpper();
            }
            // These fields are copied without checks, so a value missing from the request clears
            // the stored one. Zeros were already turned into null by ValidarClienteSimplificado.
            FatCliente.DDDTelefone = pFiltros.DDD;
            FatCliente.Telefone = pFiltros.Telefone;
            FatCliente.Ramal = pFiltros.Ramal;
            FatCliente.DDDCelular = pFiltros.DDDCelular;
            FatCliente.Celular = pFiltros.Celular;
            FatCliente.PaisCelular = pFiltros.PaisCelular;
            FatCliente.CepEntrega = pFiltros.CEP;
            FatCliente.TipoviaEntrega = pFiltros.TipoVia;
            FatCliente.LogradouroEntrega = pFiltros.Endereco;
            FatCliente.ComplementoEntrega = pFiltros.Complemento;
            FatCliente.BairroEntrega = pFiltros.Bairro;
            FatCliente.MunicipioEntrega = pFiltros.Cidade;
            FatCliente.EMailTrabalho = pFiltros.EmailTrabalho;
            FatCliente.EMailCasa = pFiltros.EmailCasa;
            // The trade name is upper-cased; a null trade name stays null.
            FatCliente.Fantasia = pFiltros.Fantasia?.ToUpper();
            FatCliente.DtaUltimaAlteracao = DateTime.Now;
            FatCliente.Observacao = pFiltros.Observacao;

            // UF, region, mailing origin, category and segment keep their stored values when the
            // request leaves them empty or non-positive.
            if (!String.IsNullOrEmpty(pFiltros.UF))
            {
                FatCliente.UfEntrega = pFiltros.UF;
            }
            if (pFiltros.Regiao > 0)
            {
                FatCliente.Regiao = pFiltros.Regiao;
            }
            if (!String.IsNullOrEmpty(pFiltros.OrigemCadastro))
            {
                FatCliente.Mailing = pFiltros.OrigemCadastro;
            }
            if (pFiltros.Categoria > 0)
            {
                FatCliente.Categoria = pFiltros.Categoria;
            }
            if (pFiltros.Segmento > 0)
            {
                FatCliente.SegmentoPadrao = pFiltros.Segmento;
            }

            if(pFiltros.Tipo != '\0')
            {
                FatCliente.Tipocli = pFiltros.Tipo;
            }

            string camposOriginaisNaoInformados = "";
            string camposObrigatoriosNaoInformados = "";
            // Customer-table requirements apply only when the request's customer type enforces
            // them. Their missing-field text starts the accumulated list in
            // camposOriginaisNaoInformados.
            if (fatParametroModulo.VerificaTipoClienteObr(pFiltros.Empresa, pFiltros.Revenda, pFiltros.Tipo))
            {
                if (pFiltros.ValidarCamposObrigatorios ?? true)
                {
                    camposObrigatoriosNaoInformados = CamposObrigatorios.ValidarCamposObrigatorios(CamposConsistirCliente(pFiltros.Empresa, pFiltros.Revenda), CamposObrigatorios.VerificaCamposObr("FAT_CLIENTE"), FatCliente);
                    camposOriginaisNaoInformados = camposObrigatoriosNaoInformados;
                }
            }
            bool cpfSemRGProspect = new CacParametroModulo(pFiltros.Empresa, pFiltros.Revenda).CPFSemRGProspect();
            FatPessoaFisicaSimplificado FatPessoaFisica = fatPessoaFisicaModulo.ObterPessoaFisicaSimplificado(FatCliente.Cliente, dbTransaction);
            FatPessoaJuridicaSimplificado FatPessoaJuridica = fatPessoaJuridicaModulo.ObterPessoaJuridicaSimplificado(FatCliente.Cliente, dbTransaction);
            bool inserirTipoPessoa = false;
            if (!String.IsNullOrEmpty(pFiltros.CPFCNPJ))
            {
                // Because ValidarClienteSimplificado already put "." into an empty
                // InscricaoEstadual whenever CPFCNPJ is filled, this test holds for every request
                // that reaches here with a document.
                if ((!cpfSemRGProspect && (!String.IsNullOrEmpty(pFiltros.InscricaoEstadual) || !String.IsNullOrEmpty(pFiltros.Identidade))) || cpfSemRGProspect)
                { 
                    if (pFiltros.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_FISICA)
                    {
                        // A customer without an individual row gets a new one. inserirTipoPessoa
                        // makes the later block insert it and delete any company row.
                        if (FatPessoaFisica == null)
                        {
                            FatPessoaFisica = new FatPessoaFisicaSimplificado() { Cliente = FatCliente.Cliente };
                            inserirTipoPessoa = true;
                        }
                        // A new row has no CPF, so the comparison is true and the duplicate lookup
                        // always runs when the row is being created.
                        if (FatPessoaFisica.CPF != pFiltros.CPFCNPJ.ToLong() && funcoesGerais.ExisteCPFCNPJ(pFiltros.CPFCNPJ, TipoPessoa))
                        {
                            throw new BeltaroParametrosRequestInvalidos("CPF/CNPJ já cadastrado.");
                        }
                        // Each AlteraOuMantemCampo call keeps the stored value when the request
                        // brings an empty or non-positive one. The CPF always has a value here
                        // because the request's first 11 characters are used.
                        FatPessoaFisica.CPF = AlteraOuMantemCampo(FatPessoaFisica.CPF, pFiltros.CPFCNPJ.Substring(0, 11).ToLong()).Value;
                        FatPessoaFisica.Identidade = AlteraOuMantemCampo(FatPessoaFisica.Identidade, pFiltros.Identidade);
                        FatPessoaFisica.CarteiraHabilitacao = AlteraOuMantemCampo(FatPessoaFisica.CarteiraHabilitacao, pFiltros.CNH);
                        FatPessoaFisica.Profissao = AlteraOuMantemCampo(FatPessoaFisica.Profissao, pFiltros.RamoAtividade);
                        if (pFiltros.DataNascimento.HasValue)
                        {
                            FatPessoaFisica.DtaNascimento = pFiltros.DataNascimento;
                        }
                        // Marital status codes below 1 are stored as null; a null code stays null,
                        // since null < 1 is false.
                        FatPessoaFisica.EstadoCivil = AlteraOuMantemCampo(FatPessoaFisica.EstadoCivil, pFiltros.EstadoCivil);
                        if (FatPessoaFisica.EstadoCivil < 1)
                        {
                            FatPessoaFisica.EstadoCivil = null;
                        }
                        // The individual check overwrites camposObrigatoriosNaoInformados and is
                        // appended with ", ". If the customer check returned A and this one
                        // returns B, the final message lists "A, B".
                        if (pFiltros.ValidarCamposObrigatorios ?? true)
                        {
                            camposObrigatoriosNaoInformados = CamposObrigatorios.ValidarCamposObrigatorios(CamposConsistirPF(), CamposObrigatorios.VerificaCamposObr("FAT_PESSOA_FISICA"), FatPessoaFisica);
                        }
                        if (!String.IsNullOrEmpty(camposObrigatoriosNaoInformados))
                        {
                            if (String.IsNullOrEmpty(camposOriginaisNaoInformados))
                            {
                                camposOriginaisNaoInformados = camposObrigatoriosNaoInformados;
                            }
                            else
                            {
                                camposOriginaisNaoInformados = camposOriginaisNaoInformados + ", " + camposObrigatoriosNaoInformados;
                            }
                        }
                    }

                    if (pFiltros.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_JURIDICA)
                    {
                        if (FatPessoaJuridica == null)
                        {
                            FatPessoaJuridica = new FatPessoaJuridicaSimplificado() { Cliente = FatCliente.Cliente };
                            inserirTipoPessoa = true;
                        }
                        if (FatPessoaJuridica.CGC != pFiltros.CPFCNPJ && funcoesGerais.ExisteCPFCNPJ(pFiltros.CPFCNPJ, TipoPessoa))
                        {
                            throw new BeltaroParametrosRequestInvalidos("CPF/CNPJ já cadastrado.");
                        }
                        // The stored company document is replaced only by a non-empty one, and the
                        // state registration and activity follow the same keep-or-replace rule.
                        FatPessoaJuridica.CGC = AlteraOuMantemCampo(FatPessoaJuridica.CGC, pFiltros.CPFCNPJ);
                        FatPessoaJuridica.InscricaoEstadual = AlteraOuMantemCampo(FatPessoaJuridica.InscricaoEstadual, pFiltros.InscricaoEstadual);
                        FatPessoaJuridica.RamoAtividade = AlteraOuMantemCampo(FatPessoaJuridica.RamoAtividade, pFiltros.RamoAtividade);
                        if (pFiltros.ValidarCamposObrigatorios ?? true)
                        {
                            camposObrigatoriosNaoInformados = CamposObrigatorios.ValidarCamposObrigatorios(CamposConsistirPJ(), CamposObrigatorios.VerificaCamposObr("FAT_PESSOA_JURIDICA"), FatPessoaJuridica);
                        }
                        if (!String.IsNullOrEmpty(camposObrigatoriosNaoInformados))
                        {
                            if (String.IsNullOrEmpty(camposOriginaisNaoInformados))
                            {
                                camposOriginaisNaoInformados = camposObrigatoriosNaoInformados;
                            }
                            else
                            {
                                camposOriginaisNaoInformados = camposOriginaisNaoInformados + ", " + camposObrigatoriosNaoInformados;
                            }
                        }
                    }
                }
            }

            // One error lists every missing field from all sections, so a user fixes everything in
            // a single round.
            if (!String.IsNullOrEmpty(camposOriginaisNaoInformados))
            {
                throw new BeltaroParametrosRequestInvalidos($"[Erro 2544] É necessário preencher o(s) campo(s) [{camposOriginaisNaoInformados}], conforme definido em [Faturamento - Parâmetros - Aba [{null}]]");
            }

            // The customer row is updated before the segment and PF/PJ writes. A failure in those
            // later steps is rolled back by the caller through dbTransaction.
            fatClienteModulo.UpdateClienteSimplificado(FatCliente, dbTransaction);

            #region Segmentos
            if (pFiltros.Segmento > 0)
            {
                FatClienteSegmentoModel segmento = new FatClienteSegmentoModel()
                {
                    Cliente = FatCliente.Cliente,
                    Segmento = pFiltros.Segmento.Value
                };
                // Only the segment link is posted here. The default segment was already copied
                // into FatCliente above, so AtualizaSegmentoFatCliente is not called as it is on
                // insert.
                new FatClienteSegmentoModulo(DbContext).PostFatClienteSegment(segmento, dbTransaction);
            }
            #endregion

            #region  Inclusao Pessoa
            if (!String.IsNullOrEmpty(pFiltros.CPFCNPJ))
            {
                if ((!cpfSemRGProspect && (!String.IsNullOrEmpty(pFiltros.InscricaoEstadual) || !String.IsNullOrEmpty(pFiltros.Identidade))) || cpfSemRGProspect)
                {
                    if (pFiltros.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_FISICA)
                    {
                        // A newly created row for one type deletes the row of the other type. A
                        // customer switching from 'J' to 'F' ends with only the individual row.
                        if (inserirTipoPessoa)
                        {
                            fatPessoaFisicaModulo.PostPessoaFisicaSimplificado(FatPessoaFisica, dbTransaction);
                            fatPessoaJuridicaModulo.DeletePessoaJuridicaSimplificado(pFiltros.Cliente.Value, dbTransaction);
                        }
                        else
                        {
                            fatPessoaFisicaModulo.UpdatePessoaFisicaSimplificado(FatPessoaFisica, dbTransaction);
                        }
                    }
                    if (pFiltros.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_JURIDICA)
                    {
                        if (inserirTipoPessoa)
                        {
                            fatPessoaJuridicaModulo.PostPessoaJuridicaSimplificado(FatPessoaJuridica, dbTransaction);
                            fatPessoaFisicaModulo.DeletePessoaFisicaSimplificado(pFiltros.Cliente.Value, dbTransaction);
                        }
                        else
                        {
                            fatPessoaJuridicaModulo.UpdatePessoaJuridicaSimplificado(FatPessoaJuridica, dbTransaction);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// A non-empty new value wins, otherwise a non-empty old value, otherwise null. For
        /// example, ("123", "") gives "123", and ("", null) gives null.
        /// </summary>
        public string AlteraOuMantemCampo(string origem, string alterado)
        {
            if (!string.IsNullOrEmpty(alterado))
            {
                return alterado;
            }
            if (!string.IsNullOrEmpty(origem))
            {
                return origem;
            }
            return null;
        }

        /// <summary>
        /// A positive new value wins, otherwise a positive old value, otherwise null. For example,
        /// (4, 0) gives 4 and (0, -1) gives null; a null compares false.
        /// </summary>
        public int? AlteraOuMantemCampo(int? origem, int? alterado)
        {
            if(alterado > 0)
            {
                return alterado.Value;
            }
            if(origem > 0)
            {
                return origem.Value;
            }
            return null;
        }

        /// <summary>
        /// Same keep-or-replace rule for long values, used for CPF numbers.
        /// </summary>
        public long? AlteraOuMantemCampo(long? origem, long? alterado)
        {
            if(alterado > 0)
            {
                return alterado.Value;
            }
            if (origem > 0)
            {
                return origem.Value;
            }
            return null;
        }

        /// <summary>
        /// Runs the insert in its own transaction. Any failure, including a validation error, is
        /// rolled back and rethrown as a BeltaroException with HTTP 500.
        /// </summary>
        public ResultadoCadastroCliente CadastrarClienteSimplificado(ParametrosCadastrarCliente pFiltros)
        {
            ResultadoCadastroCliente resultado = new ResultadoCadastroCliente();

            IDbTransaction dbTransaction = DbContext.BeginTrasaction();
            try
            {
                resultado = CadastrarClienteSimplificado(pFiltros, dbTransaction);
                DbContext.CommitTransaction(dbTransaction);
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(dbTransaction);
                throw new BeltaroException("Falha ao executar o método ClienteSimplificado.CadastrarClienteSimplificado. " + ex.Message, ex.Message, httpCode: 500);
            }

            return resultado;
        }

        /// <summary>
        /// Insert path: validate and normalize, reject duplicates, read customer parameters, build
        /// the customer row with fixed defaults, check required fields, take the next customer
        /// number, then insert the customer, segment, individual or company row and salesperson
        /// link in dbTransaction.
        /// </summary>
        public ResultadoCadastroCliente CadastrarClienteSimplificado(ParametrosCadastrarCliente pFiltros, IDbTransaction dbTransaction)
        {
            ResultadoCadastroCliente resultado = new ResultadoCadastroCliente();
            ValidarClienteSimplificado(pFiltros, dbTransaction);

            ValidarInserirAtualizarClienteSimplificado(pFiltros);
            char TipoPessoa = ObterTipoPessoa(pFiltros.TipoPessoa, pFiltros.CPFCNPJ);
            FatParametroModulo FatParametroModulo = new FatParametroModulo(DbContext);
            CacParametroModulo CacParametroModulo = new CacParametroModulo(pFiltros.Empresa, pFiltros.Revenda, DbContext);
            // A missing parameter row becomes an empty one. Each null setting is then defaulted:
            // credit block '1', the PIS/Cofins/CSLL/PCC flags 'N' and the PCC base 0.
            ParametrosClienteSimplificado ParametrosCliente = FatParametroModulo.ObterParametrosClienteSimplificado(pFiltros.Empresa, pFiltros.Revenda, dbTransaction) ?? new ParametrosClienteSimplificado();

            ParametrosCliente.BloqueioCredito = ParametrosCliente?.BloqueioCredito ?? '1';
            ParametrosCliente.MarcarIndicePISST = ParametrosCliente?.MarcarIndicePISST ?? 'N';
            ParametrosCliente.MarcarIndiceCofinsST = ParametrosCliente?.MarcarIndiceCofinsST ?? 'N';
            ParametrosCliente.MarcarIndiceCSLL = ParametrosCliente?.MarcarIndiceCSLL ?? 'N';
            ParametrosCliente.MarcarTributaPCCPecas = ParametrosCliente?.MarcarTributaPCCPecas ?? 'N';
            ParametrosCliente.ValorInicialBasePCC = ParametrosCliente?.ValorInicialBasePCC ?? 0;
            // The request's customer type is replaced by the configured one, so inserts always use
            // the parameter's type for both the row and the required-field check.
            pFiltros.Tipo = CacParametroModulo.TipoCliente();

            // The name is known to be non-empty because ValidarClienteSimplificado rejects an
            // empty name on insert. It is cut to 70 characters before upper-casing.
            // IcmsComoDesconto is 'S' only for a UF of exactly "RJ".
            FatClienteSimplificado FatCliente = new FatClienteSimplificado()
            {
                Fisjur = TipoPessoa,
                Clifor = pFiltros.Clifor ?? 'C',
                SituacaoCredito = '0',              
                BloqueioCredito = pFiltros.BloqueioCredito ?? ParametrosCliente.BloqueioCredito, 
                ProdutorRural = 'N',
                ProdutorRuralSemContraNota = 'N',
                Tipocli = pFiltros.Tipo,
                EnderecoMala = 1,
                EnderecoCobranca = pFiltros.EnderecoCobranca,
                CobraTaxa = 'N',
                RecebeEmail = 'S',
                RecebeMaladireta = 'S',
                AceitaContatado = 'S',
                AceitaSms = CacParametroModulo.UsaSMS() ? 'S' : 'N',
                TipoDependente = 'T',
                EmiteCupom = 'S',
                EmiteNotasFiscais = 'S',
                CodigoPais = 1058,
                NomePais = "BRASIL",
                ClienteEstrangeiro = 'N',
                SituacaoIrregular = 'N',
                Nome = pFiltros.Nome.Truncate(70).ToUpper(),
                DDDTelefone = pFiltros.DDD,
                Telefone = pFiltros.Telefone,
                Ramal = pFiltros.Ramal,
                DDDCelular = pFiltros.DDDCelular,
                CaixaPostal = pFiltros.CaixaPostal,
                DDDFax = pFiltros.DDDFax,
                Fax = pFiltros.Fax,
                Celular = pFiltros.Celular,
                PaisCelular = pFiltros.PaisCelular,
                CepEntrega = pFiltros.CEP,
                LogradouroEntrega = pFiltros.Endereco,
                ComplementoEntrega = pFiltros.Complemento,
                BairroEntrega = pFiltros.Bairro,
                MunicipioEntrega = pFiltros.Cidade,
                EMailTrabalho = pFiltros.EmailTrabalho == "" ? null : pFiltros.EmailTrabalho,
                EMailCasa = pFiltros.EmailCasa == "" ? null : pFiltros.EmailCasa,
                DtaCadastro = DateTime.Now.Date,
                EmpresaOrigem = pFiltros.Empresa,
                RevendaOrigem = pFiltros.Revenda,
                Observacao = pFiltros.Observacao,
                Origem = pFiltros.Origem ?? 'A',
                IcmsComoDesconto = pFiltros.UF == "RJ" ? 'S' : 'N'
            };

            // These optional fields are set only when the request provides them, so the row
            // otherwise keeps the model's defaults.
            if (!String.IsNullOrEmpty(pFiltros.TipoVia))
            {
                FatCliente.TipoviaEntrega = pFiltros.TipoVia;
            }
            if (!String.IsNullOrEmpty(pFiltros.UF))
            {
                FatCliente.UfEntrega = pFiltros.UF;
            }
            if (pFiltros.Regiao > 0)
            {
                FatCliente.Regiao = pFiltros.Regiao;
            }
            if (!String.IsNullOrEmpty(pFiltros.OrigemCadastro))
            {
                FatCliente.Mailing = pFiltros.OrigemCadastro;
            }
            if (pFiltros.Categoria > 0)
            {
                FatCliente.Categoria = pFiltros.Categoria;
            }
            if (pFiltros.Segmento > 0)
            {
                FatCliente.SegmentoPadrao = pFiltros.Segmento;
            }            

            string camposOriginaisNaoInformados = "";
            string camposObrigatoriosNaoInformados = "";
            // Uses the type just taken from the parameters, not the one the caller sent.
            if (FatParametroModulo.VerificaTipoClienteObr(pFiltros.Empresa, pFiltros.Revenda, pFiltros.Tipo))
            {
                if (pFiltros.ValidarCamposObrigatorios ?? true)
                {
                    camposObrigatoriosNaoInformados = CamposObrigatorios.ValidarCamposObrigatorios(CamposConsistirCliente(pFiltros.Empresa, pFiltros.Revenda), CamposObrigatorios.VerificaCamposObr("FAT_CLIENTE"), FatCliente);
                    camposOriginaisNaoInformados = camposObrigatoriosNaoInformados;
                }
            }
            bool cpfSemRGProspect = CacParametroModulo.CPFSemRGProspect();
            FatPessoaFisicaSimplificado FatPessoaFisica = new FatPessoaFisicaSimplificado();
            FatPessoaJuridicaSimplificado FatPessoaJuridica = new FatPessoaJuridicaSimplificado();
            if (!String.IsNullOrEmpty(pFiltros.CPFCNPJ))
            {

                if ((!cpfSemRGProspect && (!String.IsNullOrEmpty(pFiltros.InscricaoEstadual) || !String.IsNullOrEmpty(pFiltros.Identidade))) || cpfSemRGProspect)
                {
                    if (pFiltros.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_FISICA)
                    {
                        // The whole stripped document is converted, with no 11-character cut as in
                        // the update path.
                        FatPessoaFisica.CPF = pFiltros.CPFCNPJ.ToLong();
                        FatPessoaFisica.Identidade = pFiltros.Identidade;
                        FatPessoaFisica.CarteiraHabilitacao = pFiltros.CNH;
                        if (pFiltros.RamoAtividade > 0)
                        {
                            FatPessoaFisica.Profissao = pFiltros.RamoAtividade;
                        }
                        FatPessoaFisica.Contador = 0;
                        if (pFiltros.DataNascimento.HasValue)
                        {
                            FatPessoaFisica.DtaNascimento = pFiltros.DataNascimento;
                        }
                        FatPessoaFisica.EstadoCivil = pFiltros.EstadoCivil;
                        if (FatPessoaFisica.EstadoCivil < 1)
                        {
                            FatPessoaFisica.EstadoCivil = null;
                        }

                        if (pFiltros.ValidarCamposObrigatorios ?? true)
                        {
                            camposObrigatoriosNaoInformados = CamposObrigatorios.ValidarCamposObrigatorios(CamposConsistirPF(), CamposObrigatorios.VerificaCamposObr("FAT_PESSOA_FISICA"), FatPessoaFisica);
                        }
                        if (!String.IsNullOrEmpty(camposObrigatoriosNaoInformados))
                        {
                            if (String.IsNullOrEmpty(camposOriginaisNaoInformados))
                            {
                                camposOriginaisNaoInformados = camposObrigatoriosNaoInformados;
                            }
                            else
                            {
                                camposOriginaisNaoInformados = camposOriginaisNaoInformados + ", " + camposObrigatoriosNaoInformados;
                            }
                        }
                    }
                    if (pFiltros.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_JURIDICA)
                    {
                        FatPessoaJuridica.CGC = pFiltros.CPFCNPJ;
                        // Since ValidarClienteSimplificado has already filled an empty value with
                        // ".", a request without a state registration reaches here with "." and
                        // that is what gets stored.
                        FatPessoaJuridica.InscricaoEstadual = String.IsNullOrEmpty(pFiltros.InscricaoEstadual) ? "ISENTO" : pFiltros.InscricaoEstadual;
                        FatPessoaJuridica.InscricaoMunicipal = pFiltros.InscricaoMunicipal;
                        if (pFiltros.IndicadorInscricaoEstadual > 0)
                        {
                            FatPessoaJuridica.IndicadorInscricaoEstadual = pFiltros.IndicadorInscricaoEstadual;
                        }
                        if (pFiltros.RamoAtividade > 0)
                        {
                            FatPessoaJuridica.RamoAtividade = pFiltros.RamoAtividade;
                        }
                        FatPessoaJuridica.Contador = 0;
                        // The company's tax flags come from the defaulted parameters. The PCC base
                        // is set only when the configured value is positive.
                        FatPessoaJuridica.IncidePISST = ParametrosCliente.MarcarIndicePISST;
                        FatPessoaJuridica.IncideCofinsST = ParametrosCliente.MarcarIndiceCofinsST;
                        FatPessoaJuridica.IncideCSLL = ParametrosCliente.MarcarIndiceCSLL;
                        FatPessoaJuridica.CalculaPCCPecas = ParametrosCliente.MarcarTributaPCCPecas;
                        if (ParametrosCliente.ValorInicialBasePCC > 0)
                        {
                            FatPessoaJuridica.ValBasePCC = ParametrosCliente.ValorInicialBasePCC;
                        }

                        if (pFiltros.ValidarCamposObrigatorios ?? true)
                        {
                            camposObrigatoriosNaoInformados = CamposObrigatorios.ValidarCamposObrigatorios(CamposConsistirPJ(), CamposObrigatorios.VerificaCamposObr("FAT_PESSOA_JURIDICA"), FatPessoaJuridica);
                        }
                        if (!String.IsNullOrEmpty(camposObrigatoriosNaoInformados))
                        {
                            if (String.IsNullOrEmpty(camposOriginaisNaoInformados))
                            {
                                camposOriginaisNaoInformados = camposObrigatoriosNaoInformados;
                            }
                            else
                            {
                                camposOriginaisNaoInformados = camposOriginaisNaoInformados + ", " + camposObrigatoriosNaoInformados;
                            }
                        }
                    }
                }
            }
            if (!String.IsNullOrEmpty(camposOriginaisNaoInformados))
            {
                throw new BeltaroParametrosRequestInvalidos($"[Erro 2544] É necessário preencher o(s) campo(s) [{camposOriginaisNaoInformados}], conforme definido em [Faturamento - Parâmetros - Aba [{null}]]");
            }

            // The next number comes from the numerator table. If a customer with that number
            // already exists the insert is refused, instead of overwriting or skipping to another
            // number.
            resultado.Cliente = funcoesGerais.BuscaProximoNumero(1, 1, "FAT_CLIENTE", "CLIENTE", 1, "", 0);
            if (fatClienteModulo.ExisteCliente(resultado.Cliente))
            {
                throw new BeltaroParametrosRequestInvalidos("O código informado no cadastro de numeradores já foi utilizado em outro cliente.");
            }

            FatCliente.Cliente = resultado.Cliente;

            // A new customer is its own holder (titular).
            FatCliente.ClienteTitular = resultado.Cliente;

            fatClienteModulo.PostClienteSimplificado(FatCliente, dbTransaction);

            #region Segmentos
            if (pFiltros.Segmento > 0)
            {
                FatClienteSegmentoModel segmento = new FatClienteSegmentoModel()
                {
                    Cliente = resultado.Cliente,
                    Segmento = pFiltros.Segmento.Value
                };
                // The segment link is posted and the customer's segment column is updated again
                // with the same value.
                new FatClienteSegmentoModulo(DbContext).PostFatClienteSegment(segmento, dbTransaction);
                fatClienteModulo.AtualizaSegmentoFatCliente(segmento.Segmento, segmento.Cliente, dbTransaction);
            }
            #endregion

            #region  Inclusao Pessoa
            if (!String.IsNullOrEmpty(pFiltros.CPFCNPJ))
            {
                if ( (!cpfSemRGProspect && (!String.IsNullOrEmpty(pFiltros.InscricaoEstadual) || !String.IsNullOrEmpty(pFiltros.Identidade))) || cpfSemRGProspect )
                {
                    if (pFiltros.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_FISICA)
                    {
                        // The individual or company row receives the new customer number only now,
                        // because the number is not known until the customer row is created.
                        FatPessoaFisica.Cliente = resultado.Cliente;
                        fatPessoaFisicaModulo.PostPessoaFisicaSimplificado(FatPessoaFisica, dbTransaction);
                    }
                    if (pFiltros.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_JURIDICA)
                    {
                        FatPessoaJuridica.Cliente = resultado.Cliente;
                        fatPessoaJuridicaModulo.PostPessoaJuridicaSimplificado(FatPessoaJuridica, dbTransaction);
                    }
                }
            }
            #endregion
            #region Inclusão do Vendedor
            // A salesperson is looked up from the selling user and linked only when one with a
            // positive code exists. The department comes from the same user.
            int? Vendedor = vendedorModulo.ObterVendedor(pFiltros.Empresa, pFiltros.Revenda, pFiltros.UsuarioVendedor, dbTransaction);
            if (Vendedor.GetValueOrDefault(0) > 0)
            {
                FatClienteVendedorModel vendedor = new FatClienteVendedorModel()
                {
                    Cliente = resultado.Cliente,
                    Empresa = pFiltros.Empresa,
                    Revenda = pFiltros.Revenda,
                    Vendedor = Vendedor.Value,
                    Departamento = new FatVendedorModulo(DbContext).ObterDepartamento(pFiltros.Empresa, pFiltros.Revenda, pFiltros.UsuarioVendedor, dbTransaction),
                    DtaInclusao = DateTime.Now
                };
                new FatClienteVendedorModulo(DbContext).PostClienteVendedor(vendedor, dbTransaction);
            }
            #endregion

            return resultado;
        }

        /// <summary>
        /// Creates an autoshop customer. It uses the caller's transaction when one is given and
        /// commits or rolls back only a transaction it opened itself. On any failure it throws a
        /// BeltaroException with HTTP 500.
        /// </summary>
        public int CadastrarClienteAutoShop(ClienteAutoshopModel model, IDbTransaction transaction = null)
        {
            int? retorno;
            bool existeTransaction = transaction != null;
            if (!existeTransaction)
            {
                transaction = DbContext.BeginTrasaction();
            }
            try
            {
                ValidarClienteAutohop(model);
                // Validation runs before the CEP insert, so a CEP outside the UF range is rejected
                // before any row is written.
                ValidaInsereCEP(model, transaction);
                CacParametroModulo CacParametroModulo = new CacParametroModulo(model.Empresa, model.Revenda);
                ParametrosClienteSimplificado ParametrosCliente = fatParametroModulo.ObterParametrosClienteSimplificado(model.Empresa, model.Revenda) ?? new ParametrosClienteSimplificado();

                ParametrosCliente.BloqueioCredito = ParametrosCliente?.BloqueioCredito ?? '1';
                ParametrosCliente.MarcarIndicePISST = ParametrosCliente?.MarcarIndicePISST ?? 'N';
                ParametrosCliente.MarcarIndiceCofinsST = ParametrosCliente?.MarcarIndiceCofinsST ?? 'N';
                ParametrosCliente.MarcarIndiceCSLL = ParametrosCliente?.MarcarIndiceCSLL ?? 'N';
                ParametrosCliente.MarcarTributaPCCPecas = ParametrosCliente?.MarcarTributaPCCPecas ?? 'N';
                ParametrosCliente.ValorInicialBasePCC = ParametrosCliente?.ValorInicialBasePCC ?? 0;

                char TipoPessoa = ObterTipoPessoa(model.TipoPessoa, model.CPFCNPJ);
                // The type stays 'P' only when CPFCNPJ is null. An empty string is not null, so it
                // takes the parameter's customer type.
                char Tipo = 'P';
                if (model.CPFCNPJ != null)
                {
                    Tipo = CacParametroModulo.TipoCliente();
                }
                // The first two digits become the DDD and the rest the number: 1133334444 becomes
                // DDD 11 and phone 33334444. PaisCelular is set to 55.
                if (model.Telefone.HasValue)
                {
                    string telefone = model.Telefone.ToString();
                    model.PaisCelular = 55;
                    model.DDD = Convert.ToInt32(telefone.Substring(0, 2));
                    model.Telefone = Convert.ToInt64(telefone.Substring(2, telefone.Length - 2));
                }
                // The cellphone is split the same way: 11987654321 becomes DDD 11 and cellphone
                // 987654321. ValidarClienteAutohop has already checked that the combined length is
                // 11.
                if (model.Celular.HasValue)
                {
                    string celular = model.Celular.ToString();
                    model.PaisCelular = 55;
                    model.DDDCelular = Convert.ToInt32(celular.Substring(0, 2));
                    model.Celular = Convert.ToInt64(celular.Substring(2, celular.Length - 2));
                }
                FatClienteSimplificado FatCliente = new FatClienteSimplificado()
                {
                    Fisjur = TipoPessoa,
                    Clifor = 'C',
                    Categoria = model.Categoria,
                    SituacaoCredito = '0',                    
                    BloqueioCredito = ParametrosCliente.BloqueioCredito,
                    ProdutorRural = 'N',
                    ProdutorRuralSemContraNota = 'N',
                    Tipocli = Tipo,
                    EnderecoMala = 1,
                    EnderecoCobranca = model.EnderecoCobranca,
                    CobraTaxa = 'N',
                    RecebeEmail = 'S',
                    RecebeMaladireta = 'S',
                    AceitaContatado = model.AceitaContatado ?? 'S',
                    AceitaSms = CacParametroModulo.UsaSMS() ? (model.AceitaContatado ?? 'S') : 'N',
                    TipoDependente = 'T',
                    EmiteCupom = 'S',
                    EmiteNotasFiscais = model.EmiteNotasFiscais ?? 'S',
                    CodigoPais = 1058,
                    NomePais = "BRASIL",
                    ClienteEstrangeiro = 'N',
                    SituacaoIrregular = 'N',
                    Nome = model.Nome.Truncate(70).ToUpper(),
                    DDDTelefone = model.DDD,
                    Telefone = model.Telefone,
                    DDDCelular = model.DDDCelular,
                    Celular = model.Celular,
                    PaisCelular = model.PaisCelular,
                    CepEntrega = model.CEP,
                    LogradouroEntrega = model.Endereco,
                    ComplementoEntrega = model.Complemento,
                    BairroEntrega = model.Bairro,
                    MunicipioEntrega = model.Cidade,
                    UfEntrega = model.UF,
                    EMailCasa = model.EmailCasa,
                    DtaCadastro = DateTime.Now.Date,
                    EmpresaOrigem = model.Empresa,
                    RevendaOrigem = model.Revenda,
                    Observacao = model.Observacao,
                    Origem = 'A'
                };

                // The number is taken inside the transaction, unlike the non-transactional lookup
                // in CadastrarClienteSimplificado.
                FatCliente.Cliente = funcoesGerais.BuscaProximoNumeroTran(1, 1, "FAT_CLIENTE", "CLIENTE", 1, "", 0, transaction);
                FatPessoaFisicaSimplificado FatPessoaFisica = new FatPessoaFisicaSimplificado();
                FatPessoaJuridicaSimplificado FatPessoaJuridica = new FatPessoaJuridicaSimplificado();

                if (model.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_FISICA)
                {
                    FatPessoaFisica.CPF = model.CPFCNPJ.ToLong();
                    FatPessoaFisica.Identidade = model.Identidade;
                }

                if (model.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_JURIDICA)
                {
                    FatPessoaJuridica.CGC = model.CPFCNPJ;
                    FatPessoaJuridica.InscricaoEstadual = String.IsNullOrEmpty(model.InscricaoEstadual) ? "ISENTO" : model.InscricaoEstadual;
                    FatPessoaJuridica.Contador = 0;
                    FatPessoaJuridica.IncidePISST = ParametrosCliente.MarcarIndicePISST;
                    FatPessoaJuridica.IncideCofinsST = ParametrosCliente.MarcarIndiceCofinsST;
                    FatPessoaJuridica.IncideCSLL = ParametrosCliente.MarcarIndiceCSLL;
                    FatPessoaJuridica.CalculaPCCPecas = ParametrosCliente.MarcarTributaPCCPecas;
                    if (ParametrosCliente.ValorInicialBasePCC > 0)
                    {
                        FatPessoaJuridica.ValBasePCC = ParametrosCliente.ValorInicialBasePCC;
                    }
                }

                // A numerator value already used by another customer aborts the insert before any
                // write.
                if (fatClienteModulo.ExisteCliente(FatCliente.Cliente))
                {
                    throw new BeltaroParametrosRequestInvalidos("O código informado no cadastro de numeradores já foi utilizado em outro cliente.");
                }

                fatClienteModulo.PostClienteSimplificado(FatCliente, transaction);

                if (model.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_FISICA)
                {
                    FatPessoaFisica.Cliente = FatCliente.Cliente;
                    fatPessoaFisicaModulo.PostPessoaFisicaSimplificado(FatPessoaFisica, transaction);
                }
                if (model.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_JURIDICA)
                {
                    FatPessoaJuridica.Cliente = FatCliente.Cliente;
                    fatPessoaJuridicaModulo.PostPessoaJuridicaSimplificado(FatPessoaJuridica, transaction);
                }
                // The change log records an insert ("I") with no previous state and the new row as
                // the current one.
                funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "FAT_CLIENTE", FatCliente.Cliente.ToString(), null, FatCliente, transaction);
                retorno = FatCliente.Cliente;
                if (!existeTransaction)
                {
                    DbContext.CommitTransaction(transaction);
                }
            }
            catch (Exception ex)
            {
                if (!existeTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Falha ao executar o método ClienteSimplificado.CadastrarClienteAutoShop. " + ex.Message, ex.Message, httpCode: 500);
            }

            return retorno.Value;
        }

        /// <summary>
        /// Quick autoshop registration: derives the person type from the document, builds a
        /// ClienteAutoshopModel, validates it, and handles an existing plate before creating the
        /// customer. It then moves the plate to the customer or creates a new vehicle record.
        /// CadastrarClienteAutoShop is called without a transaction, so it commits its own before
        /// the plate steps run.
        /// </summary>
        public int CadastroRapidoClienteAutoshop(CadastroRapidoClienteAutoshopModel model)
        {
            int tipoPessoa = 2; //N/A
            int? ind_cob_endereco = null;
            char aceitaNF = 'S';
            if (!String.IsNullOrWhiteSpace(model.CPFCNPJ))
            {
                // A document of up to 11 digits, punctuation ignored, is taken as a CPF, anything
                // longer as a CNPJ. For example, "123.456.789-01" is PF, while "12.345.678/0001-99"
                // is PJ.
                tipoPessoa = model.CPFCNPJ.Replace(".", "").Replace("-", "").Replace("/", "").Length <= 11 ? (int)TipoPessoaFisicaJuridica.PESSOA_FISICA : (int)TipoPessoaFisicaJuridica.PESSOA_JURIDICA;
            }
            else
            {
                // With no document, the request is refused when the parameter requires one.
                // Otherwise the UF is cleared, EnderecoCobranca is set to 1 and issuing invoices
                // is turned off.
                CacParametroModulo CacParametroModulo = new CacParametroModulo(model.Empresa, model.Revenda);

                if (CacParametroModulo.ObrigaCPFCliSimplificado())
                {
                    throw new BeltaroParametrosRequestInvalidos("CPF/CNPJ não informado");
                }

                model.Uf = null;
                ind_cob_endereco = 1;
                aceitaNF = 'N';
            }

            ClienteAutoshopModel ClienteAutoshop = new ClienteAutoshopModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Celular = model.Celular,
                CPFCNPJ = model.CPFCNPJ,
                TipoPessoa = tipoPessoa,
                Nome = model.Nome,
                AceitaContatado = model.AceitaContatado,
                Categoria = fatCategoriaClienteModulo.ObterPrimeiraCategoriaConsumidorFinal(),
                UF = model.Uf,
                EnderecoCobranca = ind_cob_endereco,
                EmiteNotasFiscais = aceitaNF
            };

            // Validation runs here and again inside CadastrarClienteAutoShop, so an invalid
            // request fails before any plate lookup.
            ValidarClienteAutohop(ClienteAutoshop);

            AutoShopPlacaCadastradaOutroClienteRequest request = new AutoShopPlacaCadastradaOutroClienteRequest()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Cliente = -1,
                ConfirmacaoAlteracaoDeProprietario = model.ConfirmacaoAlteracaoDeProprietario,
                Placa = model.Placa,
                Usuario = model.Usuario
            };

            AutoShopOfiFichaSeguimentoModel ofiFichaSeguimento = new AutoShopOfiFichaSeguimentoModel() ?? new AutoShopOfiFichaSeguimentoModel();

            // The plate lookup runs even for an empty plate. The owner-change confirmation runs
            // before the customer exists, with request.Cliente still -1.
            bool placaCadastrada = ofiFichaSeguimentoModulo.PlacaCadastrada(model.Placa);
            if (placaCadastrada)
            {
                ofiFichaSeguimento = ofiFichaSeguimentoModulo.ConfirmacaoAlteracaoDeProprietario(request);
            }

            int cliente = CadastrarClienteAutoShop(ClienteAutoshop);
            if (!string.IsNullOrEmpty(model.Placa))
            {
                if (placaCadastrada)
                {
                    // Once the customer exists, the request is completed with its number and the
                    // chassis found in the confirmation step before ownership is moved.
                    request.Cliente = cliente;
                    request.Chassi = ofiFichaSeguimento?.Chassi;
                    ofiFichaSeguimentoModulo.AlteraProprietario(request, ofiFichaSeguimento);
                }
                else
                {
                    PadroesFichaSimplificadaResult Padroes = new OfiParametroModulo().ObterPadroesFichaSimplificada(model.Empresa, model.Revenda, true);
                    // A vehicle without a known chassis gets "AUTOMATICO" plus the next number
                    // padded to 7 digits, so 42 becomes "AUTOMATICO0000042". The remaining
                    // attributes come from the configured defaults.
                    Padroes.Chassi = "AUTOMATICO" + new FuncoesGerais().BuscaProximoNumero(1, 1, "OFI_FICHA_SEGUIMENTO", "CHASSI", 1, "", 0).ToString().PadLeft(7, '0');
                    ofiFichaSeguimentoModulo.NovaFichaSeguimentoSimplificada(new AutoShopOfiFichaSeguimentoModel()
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Usuario = model.Usuario,
                        Placa = model.Placa,
                        Chassi = Padroes.Chassi,
                        AnoFabricacao = Padroes.AnoFabricacao,
                        AnoModelo = Padroes.AnoModelo,
                        Categoria = Padroes.Categoria.Value,
                        Cliente = cliente,
                        ClienteNome = model.Nome,
                        Combustivel = Padroes.Combustivel.ToChar(),
                        Cor = Padroes.Cor,
                        DtaPrimeiraVenda = null,
                        KmAtual = 0,
                        KmMedia = 0,
                        ListaNegra = 'N',
                        Modelo = Padroes.Modelo,
                        TipoPintura = 'S',
                        TipoVeiculo = 'P',
                    }, "I", "N");
                }
            }

            return cliente;
        }

        /// <summary>
        /// Checks an autoshop model and strips punctuation from CPFCNPJ in place. Duplicate
        /// documents are rejected only on insert, and update additionally requires a customer
        /// number. The checks run in order, so the first failing rule decides the error message.
        /// </summary>
        private void ValidarClienteAutohop(ClienteAutoshopModel model, bool update = false)
        {
            if (model.Empresa <= 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Empresa não informada.");
            }
            if (model.Revenda <= 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Revenda não informada.");
            }
            if (update)
            {
                if (model.Cliente.GetValueOrDefault(0) <= 0)
                {
                    throw new BeltaroParametrosRequestInvalidos("Cliente não informado.");
                }
            }
            if (!string.IsNullOrEmpty(model.CPFCNPJ))
            {
                model.CPFCNPJ = model.CPFCNPJ.Replace(".", "").Replace("-", "").Replace("/", "");
            }

            char TipoPessoa = ObterTipoPessoa(model.TipoPessoa, model.CPFCNPJ);
            if (!update && funcoesGerais.ExisteCPFCNPJ(model.CPFCNPJ, TipoPessoa))
            {
                throw new BeltaroParametrosRequestInvalidos("CPF/CNPJ já cadastrado.");
            }

            if (String.IsNullOrEmpty(model.Nome))
            {
                throw new BeltaroParametrosRequestInvalidos("Nome não informado.");
            }
            // Both values null fails here. A DDD with a null cellphone passes this test but fails
            // the length rule below, since 2 + 0 is not 11.
            if (!model.Celular.HasValue)
            {
                if (!model.DDDCelular.HasValue)
                {
                    throw new BeltaroParametrosRequestInvalidos("Telefone Celular não informado.");
                }
            }
            // A null nullable prints as "", so DDD 11 with cellphone 987654321 gives 2 + 9 = 11,
            // and cellphone 11987654321 with no DDD gives 11 + 0 = 11; both pass.
            if (model.Celular.ToString().Length + model.DDDCelular.ToString().Length != 11)
            {
                throw new BeltaroParametrosRequestInvalidos("Número de celular com DD deve possuir 11 dígitos.");
            }
            // A typed person without a document is refused, and the message names CPF for an
            // individual and CNPJ for anything else.
            if (String.IsNullOrEmpty(model.CPFCNPJ) && model.TipoPessoa != (int)TipoPessoaFisicaJuridica.NAO_INFORMADO)
            {
                throw new BeltaroParametrosRequestInvalidos((model.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_FISICA ? "CPF" : "CNPJ") + " não informado.");
            }

            if(model.CEP.GetValueOrDefault(0) > 0)
            {
                if (!funcoesGerais.ChecaCEP(model.CEP.Value, model.UF))
                {
                    throw new BeltaroParametrosRequestInvalidos($"CEP [{model.CEP}] inválido para o estado [{model.UF}].\nFaixa de CEP válidos para este estado [{funcoesGerais.FaixaCEPValidos(model.UF)}].");
                }
            }

            ValidaDocumento(model.CPFCNPJ, TipoPessoa);
        }
        /// <summary>
        /// Empty documents are not checked. Type 'O' accepts a document that is either a valid CPF
        /// or a valid CNPJ.
        /// </summary>
        private void ValidaDocumento(string documento, char tipoPessoa)
        {
            if (!String.IsNullOrEmpty(documento))
            {
                if (tipoPessoa == 'F' && !CNPUtils.CPFValido(documento))
                {
                    throw new BeltaroParametrosRequestInvalidos("CPF informado não é válido.");
                }
                if (tipoPessoa == 'J' && !CNPUtils.CGCValido(documento))
                {
                    throw new BeltaroParametrosRequestInvalidos("CNPJ informado não é válido.");
                }
                if (tipoPessoa == 'O' && !CNPUtils.CPFValido(documento) && !CNPUtils.CGCValido(documento))
                {
                    throw new BeltaroParametrosRequestInvalidos("CNPJ/CPF informado não é válido.");
                }
            }
        }
        /// <summary>
        /// Inserts a CEP missing from the table using the address sent in the model, without the
        /// web service. The UF range check is left to ValidarClienteAutohop.
        /// </summary>
        private void ValidaInsereCEP(ClienteAutoshopModel model, IDbTransaction transaction)
        {
            if (model.CEP.HasValue)
            {
                if(fatCepModulo.GetCEP(model.CEP.Value, transaction) == null)
                {
                    fatCepModulo.InsertCEP(new DTO.Models.Faturamento.FatCEPModel()
                    {
                        Cep = model.CEP.Value,
                        TipoVia = model.TipoVia,
                        UF = model.UF,
                        Cidade = model.Cidade,
                        Logradouro = model.Endereco,
                        Bairro = model.Bairro
                    }, transaction);
                }
            }
        }

        /// <summary>
        /// Updates an autoshop customer. It uses the caller's transaction when given, logs before
        /// and after states, and keeps a BeltaroException's status code on failure (other errors
        /// get 500). Every address and contact field is copied, so omitted values clear stored
        /// ones.
        /// </summary>
        public bool AtualizarClienteAutoshop(ClienteAutoshopModel model, IDbTransaction transaction = null)
        {
            bool existeTransaction = transaction != null;

            if (!existeTransaction)
            {
                transaction = DbContext.BeginTrasaction();
            }
            try
            {
                ValidarClienteAutohop(model, update: true);
                ValidaInsereCEP(model, transaction);

                char TipoPessoa = ObterTipoPessoa(model.TipoPessoa, model.CPFCNPJ);
                FatClienteSimplificado FatCliente = fatClienteModulo.ObterClienteSimplificado(model.Cliente.Value, transaction) ?? throw new BeltaroParametrosRequestInvalidos("Cliente não cadastrado!");
                // The clone is taken before any change so the log can show the previous state.
                FatClienteSimplificado FatClienteOriginal = (FatClienteSimplificado)FatCliente.Clone();
                // Unlike insert, phones are not split into DDD and number. Convert.ToInt32 of a
                // null DDD gives 0, so a phone sent without its DDD is stored with DDD 0.
                if (model.Telefone.HasValue)
                {
                    model.PaisCelular = 55;
                    model.DDD = Convert.ToInt32(model.DDD);
                    model.Telefone = Convert.ToInt64(model.Telefone);
                }
                if (model.Celular.HasValue)
                {
                    model.PaisCelular = 55;
                    model.DDDCelular = Convert.ToInt32(model.DDDCelular);
                    model.Celular = Convert.ToInt64(model.Celular);
                }
                FatCliente.Fisjur = TipoPessoa;
                FatCliente.Nome = model.Nome.ToUpper();
                FatCliente.DDDTelefone = model.DDD;
                FatCliente.Telefone = model.Telefone;
                FatCliente.DDDCelular = model.DDDCelular;
                FatCliente.Celular = model.Celular;
                FatCliente.PaisCelular = model.PaisCelular;
                FatCliente.CepEntrega = model.CEP;
                FatCliente.TipoviaEntrega = model.TipoVia;
                FatCliente.LogradouroEntrega = model.Endereco;
                FatCliente.ComplementoEntrega = model.Complemento;
                FatCliente.BairroEntrega = model.Bairro;
                FatCliente.MunicipioEntrega = model.Cidade;
                FatCliente.EMailCasa = model.EmailCasa;
                FatCliente.DtaUltimaAlteracao = DateTime.Now;
                FatCliente.UfEntrega = model.UF;
                FatCliente.Observacao = model.Observacao;
                FatCliente.AceitaContatado = model.AceitaContatado ?? 'S';
                FatCliente.AceitaSms = new CacParametroModulo(model.Empresa, model.Revenda).UsaSMS() ? (model.AceitaContatado ?? 'S') : 'N';
                FatCliente.Observacao = model.Observacao;

                FatPessoaFisicaSimplificado FatPessoaFisica = fatPessoaFisicaModulo.ObterPessoaFisicaSimplificado(FatCliente.Cliente, transaction);
                FatPessoaJuridicaSimplificado FatPessoaJuridica = fatPessoaJuridicaModulo.ObterPessoaJuridicaSimplificado(FatCliente.Cliente, transaction);
                bool inserirTipoPessoa = false;
                if (model.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_FISICA)
                {
                    if (FatPessoaFisica == null)
                    {
                        FatPessoaFisica = new FatPessoaFisicaSimplificado() { Cliente = FatCliente.Cliente };
                        inserirTipoPessoa = true;
                    }

                    // The duplicate lookup runs only when the CPF changes or the row is new. The
                    // stored CPF is the request's first 11 characters.
                    if (FatPessoaFisica.CPF != model.CPFCNPJ.ToLong() && funcoesGerais.ExisteCPFCNPJ(model.CPFCNPJ, TipoPessoa))
                    {
                        throw new BeltaroParametrosRequestInvalidos("CPF/CNPJ já cadastrado.");
                    }
                    FatPessoaFisica.CPF = model.CPFCNPJ.Substring(0, 11).ToLong();
                    FatPessoaFisica.Identidade = model.Identidade;
                }
                if (model.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_JURIDICA)
                {
                    if (FatPessoaJuridica == null)
                    {
                        FatPessoaJuridica = new FatPessoaJuridicaSimplificado() { Cliente = FatCliente.Cliente };
                        inserirTipoPessoa = true;
                    }

                    if (FatPessoaJuridica.CGC != model.CPFCNPJ && funcoesGerais.ExisteCPFCNPJ(model.CPFCNPJ, TipoPessoa))
                    {
                        throw new BeltaroParametrosRequestInvalidos("CPF/CNPJ já cadastrado.");
                    }
                    FatPessoaJuridica.CGC = model.CPFCNPJ;
                    // An empty state registration is stored as "ISENTO" on update, as on autoshop
                    // insert.
                    FatPessoaJuridica.InscricaoEstadual = String.IsNullOrEmpty(model.InscricaoEstadual) ? "ISENTO" : model.InscricaoEstadual;
                }
                fatClienteModulo.UpdateClienteSimplificado(FatCliente, transaction);
                if (model.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_FISICA)
                {
                    // A new individual row without a CPF gets its Contador from
                    // ObterContadorPessoaFisicaCpfZerado.
                    if (FatPessoaFisica.CPF == 0 & inserirTipoPessoa)
                    {
                        FatPessoaFisica.Contador = fatPessoaFisicaModulo.ObterContadorPessoaFisicaCpfZerado();
                    }
                    // Creating a row of one type deletes the other type's row, so the customer
                    // ends with a single person record.
                    if (inserirTipoPessoa)
                    {
                        fatPessoaFisicaModulo.PostPessoaFisicaSimplificado(FatPessoaFisica, transaction);
                        fatPessoaJuridicaModulo.DeletePessoaJuridicaSimplificado(model.Cliente.Value, transaction);
                    }
                    else
                    {
                        fatPessoaFisicaModulo.UpdatePessoaFisicaSimplificado(FatPessoaFisica, transaction);
                    }
                }
                if (model.TipoPessoa == (int)TipoPessoaFisicaJuridica.PESSOA_JURIDICA)
                {
                    if (inserirTipoPessoa)
                    {
                        fatPessoaJuridicaModulo.PostPessoaJuridicaSimplificado(FatPessoaJuridica, transaction);
                        fatPessoaFisicaModulo.DeletePessoaFisicaSimplificado(model.Cliente.Value, transaction);
                    }
                    else
                    {
                        fatPessoaJuridicaModulo.UpdatePessoaJuridicaSimplificado(FatPessoaJuridica, transaction);
                    }
                }
                // The log records an update ("A") with the cloned original and the modified row.
                funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "FAT_CLIENTE", FatCliente.Cliente.ToString(), FatClienteOriginal, FatCliente, transaction);
                if (!existeTransaction)
                {
                    DbContext.CommitTransaction();
                }
                return true;
            }
            catch (Exception ex)
            {
                if (!existeTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Falha ao executar o método ClienteSimplificado.CadastrarClienteAutoShop. " + ex.Message, ex.Message, httpCode: ex is BeltaroException beltaroException ? beltaroException.GetStatusCode() : 500);
            }
        }

        /// <summary>
        /// Loads one autoshop customer with its individual and company data through left joins, so
        /// a customer without either row still returns. The id is an int, so only digits end up in
        /// the statement.
        /// </summary>
        public ClienteAutoshopModel RetornarClienteAutoshop(int id, IDbTransaction transaction = null)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append($"SELECT ");
                sb.Append($"FC.EMPRESA_ORIGEM EMPRESA, ");
                sb.Append($"FC.REVENDA_ORIGEM REVENDA, ");
                sb.Append($"FC.CLIENTE CLIENTE, ");
                sb.Append($"FC.NOME NOME, ");
                sb.Append($"FC.DDD_TELEFONE DDD, ");
                sb.Append($"FC.TELEFONE TELEFONE, ");
                sb.Append($"FC.DDD_CELULAR DDDCELULAR, ");
                sb.Append($"FC.CELULAR CELULAR, ");
                sb.Append($"FC.PAIS_CELULAR PAISCELULAR, ");
                sb.Append($"FC.FISJUR FISJUR, ");
                sb.Append($"FC.CEP_ENTREGA CEP, ");
                sb.Append($"FC.LOGRADOURO_ENTREGA ENDERECO, ");
                sb.Append($"FC.TIPOVIA_ENTREGA TIPOVIA, ");
                sb.Append($"FC.COMPLEMENTO_ENTREGA COMPLEMENTO, ");
                sb.Append($"FC.BAIRRO_ENTREGA BAIRRO, ");
                sb.Append($"FC.MUNICIPIO_ENTREGA CIDADE, ");
                sb.Append($"FC.E_MAIL_CASA EMAILCASA, ");
                sb.Append($"FC.UF_ENTREGA UF, ");
                sb.Append($"FC.OBSERVACAO OBSERVACAO, ");
                sb.Append($"PF.IDENTIDADE IDENTIDADE, ");
                sb.Append($"PJ.INSCRICAO_ESTADUAL InscricaoEstadual, ");
                // FISJUR 'F' gives TIPOPESSOA 0 and 'J' gives 1; any other value gives NULL.
                sb.Append($"(CASE WHEN FC.FISJUR = 'F' THEN 0 WHEN FC.FISJUR = 'J' THEN 1 END) TIPOPESSOA, ");
                sb.Append($"PJ.CGC CNPJ, ");
                sb.Append($"PF.CPF CPF, ");
                // An individual's CPF, cast to text, takes precedence over the company CGC in the
                // combined CPFCNPJ column.
                sb.Append($"COALESCE(CAST(PF.CPF AS VARCHAR(11)),PJ.CGC) AS CPFCNPJ, ");
                sb.Append($"FC.ACEITA_CONTATADO AceitaContatado ");
                sb.Append($"FROM FAT_CLIENTE FC ");
                sb.Append($"LEFT JOIN FAT_PESSOA_FISICA PF ON (PF.CLIENTE = FC.CLIENTE) ");
                sb.Append($"LEFT JOIN FAT_PESSOA_JURIDICA PJ ON (PJ.CLIENTE = FC.CLIENTE) ");
                sb.Append($"WHERE FC.CLIENTE = {id} ");

                var sql = sb.ToString();

                ClienteAutoshopModel retorno = DbContext.Obter<ClienteAutoshopModel>(sql, new { }, transaction);

                return retorno;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao executar o método ClienteSimplificado.RetornarClienteAutoshop. " + ex.Message, ex.Message, httpCode: 500);
            }
        }
        /// <summary>
        /// The SQL is built before ObterLista runs, so the changes it makes to model (wildcards,
        /// trimmed cellphone) are the values bound as parameters.
        /// </summary>
        public IEnumerable<ClientePesquisaAutoshopResult> RetornarListaPesquisaClienteAutoshop(ClientePesquisaAutoshopModel model)
        {
            try
            {
                return DbContext.ObterLista<ClientePesquisaAutoshopResult>(MontaSqlRetornarListaPesquisaClienteAutoshop(model), model);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao executar o método ClienteSimplificado.RetornarListaPesquisaClienteAutoshop. " + ex.Message, ex.Message, httpCode: 500);
            }
        }
        /// <summary>
        /// Paged version of the search, sorted by FC.NOME, with the SQL built from
        /// request.DadosAdicionais.
        /// </summary>
        public SQLPaginacaoResultado<ClientePesquisaAutoshopResult> RetornarListaPesquisaClienteAutoshopPaginada(SQLPaginacaoRequest<ClientePesquisaAutoshopFiltroModel, ClientePesquisaAutoshopModel> request, IDbTransaction transaction = null)
        {
            try
            {
                return new SQLPaginacao().SQLPaginationExecute<ClientePesquisaAutoshopFiltroModel, ClientePesquisaAutoshopModel, ClientePesquisaAutoshopResult>(request, MontaSqlRetornarListaPesquisaClienteAutoshop(request.DadosAdicionais), true, "FC.NOME");
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao executar o método ClienteSimplificado.RetornarListaPesquisaClienteAutoshopPaginada. " + ex.Message, ex.Message, httpCode: 500);
            }
        }
        /// <summary>
        /// Validates the criteria and builds a SELECT DISTINCT with named parameters. It changes
        /// model in place: Nome and Placa are wrapped in "%", and a long Celular loses its first
        /// two characters. Calling it twice on the same model wraps the values again, for example
        /// "%%ANA%%".
        /// </summary>
        public string MontaSqlRetornarListaPesquisaClienteAutoshop(ClientePesquisaAutoshopModel model)
        {
            if (model.Empresa <= 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Empresa não informada.");
            }
            if (model.Revenda <= 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Revenda não informada.");
            }
            // At least one criterion is needed. The cupom counts as given whenever its text form
            // is non-empty.
            if (String.IsNullOrEmpty(model.Nome) && String.IsNullOrEmpty(model.Celular) && String.IsNullOrEmpty(model.Placa) && String.IsNullOrEmpty(model.CPFCNPJ) && String.IsNullOrEmpty(model.Cupom.ToString()) && model.Cliente.GetValueOrDefault(0) <= 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum parâmetro para pesquisa informado.");
            }

            StringBuilder sb = new StringBuilder();

            #region SELECT
            sb.Append($"SELECT DISTINCT ");
            sb.Append($"FC.CLIENTE, ");
            sb.Append($"FC.NOME NOME, ");
            sb.Append($"FC.DDD_CELULAR DDDCELULAR, ");
            sb.Append($"FC.CELULAR CELULAR, ");
            sb.Append($"PF.CPF CPF, ");
            sb.Append($"PJ.CGC CNPJ, ");
            // A positive cupom adds the CUPOM column and an inner join that keeps only active
            // contacts of this company and revenda with that number.
            if (model.Cupom > 0)
            {
                sb.Append($"CC.CONTATO CUPOM, ");
            }
            sb.Append($"COALESCE(CAST(PF.CPF AS VARCHAR(11)),PJ.CGC) AS CPFCNPJ ");

            #endregion
            #region FROM
            sb.Append($"FROM FAT_CLIENTE FC ");
            sb.Append($"LEFT JOIN FAT_PESSOA_FISICA PF ON (PF.CLIENTE = FC.CLIENTE) ");
            sb.Append($"LEFT JOIN FAT_PESSOA_JURIDICA PJ ON (PJ.CLIENTE = FC.CLIENTE) ");
            if (model.Cupom > 0)
            {
                sb.Append($"INNER JOIN CAC_CONTATO CC ON ( CC.CLIENTE = FC.CLIENTE AND CC.SITUACAO = 'A' AND CC.EMPRESA = :Empresa AND CC.REVENDA = :Revenda AND CC.CONTATO = :Cupom ) ");
            }
            #endregion
            #region WHERE
            // A positive customer number filters by it. Otherwise "FC.CLIENTE > 0" gives a WHERE
            // that every later clause can extend with AND.
            if (model.Cliente.GetValueOrDefault(0) > 0)
            {
                sb.Append($"WHERE FC.CLIENTE = :Cliente ");
            }
            else
            {
                sb.Append($"WHERE FC.CLIENTE > 0 ");
            }

            if (!String.IsNullOrEmpty(model.Nome))
            {
                // The pattern is upper-cased in SQL and matched against names that are stored
                // upper-cased.
                model.Nome = "%" + model.Nome + "%";
                sb.Append($"AND FC.NOME LIKE UPPER( :Nome ) ");
            }
            if (!String.IsNullOrEmpty(model.Celular))
            {
                // Values longer than 9 characters drop the first two as the DDD, so "11987654321"
                // is searched as "987654321".
                if (model.Celular.Length > 9)
                {
                    model.Celular = model.Celular.Substring(2, model.Celular.Length - 2);
                }
                sb.Append($"AND FC.CELULAR = :Celular ");
            }
            if (!String.IsNullOrEmpty(model.Placa))
            {
                model.Placa = "%" + model.Placa + "%";
                // Matches plates only on vehicles the customer currently owns. A null
                // PROPRIETARIO_ATUAL counts as 'N'.
                sb.Append($"AND EXISTS(SELECT OFS.PLACA " +
                            $"                      FROM OFI_FICHA_SEGUIMENTO OFS" +
                            $"                     INNER JOIN OFI_FICHA_PROPRIETARIO OFP ON (OFP.CLIENTE = FC.CLIENTE" +
                            $"                                                           AND COALESCE(OFP.PROPRIETARIO_ATUAL, 'N') = 'S'" +
                            $"                                                           AND OFS.CHASSI = OFP.CHASSI)" +
                            $"                                                           AND OFS.PLACA LIKE :Placa) ");
            }
            if (model.Cupom > 0)
            {
                sb.Append($"AND EXISTS(SELECT CC.CONTATO " +
                            $"                      FROM CAC_CONTATO CC" +
                            $"                     WHERE CC.CLIENTE = FC.CLIENTE" +
                            $"                       AND CC.CONTATO = :Cupom ) ");
            }
            if (!String.IsNullOrEmpty(model.CPFCNPJ))
            {
                // The document is compared with the CPF or the CGC as given; it is not stripped of
                // punctuation here.
                sb.Append($"AND (PF.CPF = :CPFCNPJ OR PJ.CGC = :CPFCNPJ) ");
            }
            #endregion

            return sb.ToString();
        }
    }
}
