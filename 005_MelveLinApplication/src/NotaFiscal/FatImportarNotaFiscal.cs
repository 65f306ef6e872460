/*
 * Imports a fiscal note (NF-e) read from XML into the billing, stock, CRM, workshop and finance
 * tables of one company and branch, and also records its cancellation, number voiding and reversal
 * postings. The instance is stateful: CarregarParametrosRevenda must run first to set empresa,
 * revenda and marca from the issuer's CNPJ/CPF, and CarregarParametrosPecasRevenda then sets
 * vendedor and usuario, which almost every later call reads. A caller typically checks for an
 * existing import by key, then registers the CEP, customer, contact and operations, writes the
 * header and items, moves stock and finally integrates finance and accounting. Most write methods
 * accept an IDbTransaction, so one caller-held transaction can cover the whole sequence.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Fulfillment;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Models;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulo.NFe;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulos.Cadastro;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using ContabilidadeResponse = MelveLin.DTO.Models.Financeiro.ContabilidadeResponse;
using BuscaRefCruzadaResponse = MelveLin.DTO.Models.Financeiro.BuscaRefCruzadaResponse;
using FinTituloModulo = MelveLin.Financeiro.Compartilhado.Modulo.FinTituloModulo;

namespace MelveLin.Application.NotaFiscal
{
    public class FatImportarNotaFiscal : BaseModulo
    {

        protected string descricaoNotaFiscal;

        /// <summary>
        /// Company code of the issuing branch; stays at its default until CarregarParametrosRevenda
        /// finds the CNPJ/CPF, so calls made before it query with that default.
        /// </summary>
        private int empresa;
        /// <summary>
        /// Brand code of the branch, also loaded by CarregarParametrosRevenda;
        /// InserirNotaFiscalMontadora skips its work while this is null or empty.
        /// </summary>
        private string marca;
        /// <summary>
        /// Branch code paired with empresa in nearly every lookup and insert below.
        /// </summary>
        private int revenda;
        /// <summary>
        /// Seller taken from the parts parameters' VendedorFulfill; used for the contact's
        /// department and as the seller on workshop attendances.
        /// </summary>
        private int vendedor;
        /// <summary>
        /// User linked to that seller; only replaced when the lookup returns a positive id, and
        /// stamped as author on contacts, operations, integrations and attendances.
        /// </summary>
        private int usuario;

        private readonly FatCepModulo moduloCep;
        private readonly GerTipoviaModulo moduloTipoVia;
        private readonly FatClienteModulo moduloCliente;
        private readonly FatVendedorModulo moduloVendedor;
        private readonly FatMovimentoItemModulo moduloMovimentoItem;
        private readonly FatMovimentoDescLivreModulo moduloMovimentoDescLivre;
        private readonly MovimentaItemModulo moduloItem;
        private readonly ClienteSimplificadoModulo moduloClienteSimplificado;
        private readonly FatMovimentoCapaModulo moduloMovimentoCapa;
        private readonly FuncoesGerais funcoesGerais;
        private readonly FatOperacaoModulo moduloOperacao;
        private readonly GerOperacaoModulo moduloOperacaoGeral;
        private readonly OfiParametroModulo moduloParametrosOficina;
        private readonly CacContatoModulo moduloContato;
        private readonly PecParametroModulo moduloPecas;
        private readonly PecItemEstoqueModulo moduloPecItemEstoque;
        private readonly GerRevendaModulo moduloRevenda;
        private readonly FinTituloModulo moduloFinTitulo;
        private readonly FatInutilizaNumerosNfeModulo moduloInutilizacao;
        private readonly FatNotasVendedorModulo moduloNotasVendedor;
        private readonly FatImportarNotaFiscalMontadora moduloNotaFiscalMontadora;
        private readonly CacParametroModulo moduloCacParametro;
        private readonly FatMovimentoNfeModulo moduloMovimentoNotaFiscal;
        private readonly FatImportarFormasPagamento moduloFormasPagamento;
        private readonly FatImportarCapaNotaFiscal moduloImportarCapaNotaFiscal;
        private readonly PecItemRevendaModulo pecItemRevendaModulo;


        /// <summary>
        /// Every helper module receives the same dbContext, so their queries share one connection
        /// context; the montadora importer and the stock-item module are created without it.
        /// </summary>
        public FatImportarNotaFiscal(IMelveLinDbContext dbContext) : base(dbContext)
        {
            moduloNotaFiscalMontadora = new FatImportarNotaFiscalMontadora();
            moduloImportarCapaNotaFiscal = new FatImportarCapaNotaFiscal(dbContext);
            moduloFormasPagamento = new FatImportarFormasPagamento(dbContext);
            moduloNotasVendedor = new FatNotasVendedorModulo(dbContext);
            moduloInutilizacao = new FatInutilizaNumerosNfeModulo(dbContext);
            moduloFinTitulo = new FinTituloModulo(dbContext);
            moduloItem = new MovimentaItemModulo(dbContext);
            moduloRevenda = new GerRevendaModulo(dbContext);
            moduloCep = new FatCepModulo(dbContext);
            moduloTipoVia = new GerTipoviaModulo(dbContext);
            moduloCliente = new FatClienteModulo(dbContext);
            moduloVendedor = new FatVendedorModulo(dbContext);
            moduloMovimentoItem = new FatMovimentoItemModulo(dbContext);
            moduloMovimentoDescLivre = new FatMovimentoDescLivreModulo(dbContext);
            moduloMovimentoCapa = new FatMovimentoCapaModulo(dbContext);
            funcoesGerais = new FuncoesGerais(dbContext);
            moduloOperacao = new FatOperacaoModulo(dbContext);
            moduloOperacaoGeral = new GerOperacaoModulo(dbContext);
            moduloParametrosOficina = new OfiParametroModulo(dbContext);
            moduloContato = new CacContatoModulo(dbContext);
            moduloPecas = new PecParametroModulo(dbContext);
            moduloPecItemEstoque = new PecItemEstoqueModulo();
            moduloClienteSimplificado = new ClienteSimplificadoModulo(dbContext);
            moduloCacParametro = new CacParametroModulo(dbContext);
            moduloMovimentoNotaFiscal = new FatMovimentoNfeModulo(dbContext);
            pecItemRevendaModulo = new PecItemRevendaModulo(DbContext);
        }

        #region NOTA FISCAL
        /// <summary>
        /// Loads the parts parameters for the current empresa/revenda and, as a side effect, sets
        /// vendedor and, when a user is mapped to that seller, usuario. Any exception, such as
        /// VendedorFulfill having no value, returns an empty model and leaves both fields
        /// unchanged, so callers must inspect the returned values.
        /// </summary>
        public PecParametroModel CarregarParametrosPecasRevenda()
        {
            try
            {
                var parametrosNotaFiscal = moduloPecas.ObterRegistroPecParametro(empresa, revenda);
                // Reading .Value throws when VendedorFulfill is null; the catch below then turns
                // that into an empty parameter model.
                vendedor = parametrosNotaFiscal.VendedorFulfill.Value;
                if (vendedor > 0)
                {
                    var usuarioPorVendedor = moduloVendedor.BuscaUsuarioPorVendedor(empresa, revenda, vendedor);
                    if (usuarioPorVendedor > 0) usuario = usuarioPorVendedor.Value;
                }

                return parametrosNotaFiscal;
            }
            catch
            {
                return new PecParametroModel();
            }
        }

        /// <summary>
        /// True when a header with this access key already exists, so a caller can skip a repeated
        /// import.
        /// </summary>
        public bool VerificarNotaImportada(string chaveNotaFiscal)
        {
            return moduloMovimentoCapa.ExisteNFePorChave(chaveNotaFiscal);
        }

        /// <summary>
        /// Resolves the branch from a CNPJ/CPF and stores empresa, revenda and marca for all later
        /// calls; returns false when no branch matches or the lookup throws, in which case the
        /// fields keep their earlier values.
        /// </summary>
        public bool CarregarParametrosRevenda(string cnpjCpf)
        {
            try
            {
                var codigoEmpresaRevenda = moduloRevenda.ObterEmpresaRevendaPorCNPJ(cnpjCpf);
                if (codigoEmpresaRevenda != null)
                {
                    empresa = codigoEmpresaRevenda.Empresa;
                    revenda = codigoEmpresaRevenda.Revenda;
                    marca = codigoEmpresaRevenda.Marca;
                    return true;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns the stored CEP row, or whatever GetCEP gives for an unknown code, which
        /// ImportarCep treats as null meaning not registered. A value that is not an integer throws
        /// ArgumentException before any query.
        /// </summary>
        private FatCEPModel BuscarCepCadastrado(string cepSomenteNumeros)
        {
            if (!int.TryParse(cepSomenteNumeros, out int cepNumerico))
            {
                var mensagemErroBase = "[Erro 2810] CEP não foi informado no XML [{0}] ou o seu valor é inválido. CEP = [{1}]";
                throw new ArgumentException(mensagemErroBase + cepSomenteNumeros);
            }

            return moduloCep.GetCEP(cepNumerico);
        }

        /// <summary>
        /// Creates a CEP row from the address block chosen by origem: "emit" uses the issuer's
        /// address and any other value uses the recipient's. The row is inserted and then read back
        /// through the same transaction, so the returned model is the one just written.
        /// </summary>
        private FatCEPModel CadastrarCep(string cepSomenteNumeros, TNfeProc notaFiscal, string origem = "emit", IDbTransaction transaction = null)
        {
            if (!int.TryParse(cepSomenteNumeros, out int cepNumerico))
            {
                var mensagemErroBase = "[Erro 2810] CEP não foi informado no XML [{0}] ou o seu valor é inválido. CEP = [{1}]";
                throw new ArgumentException(mensagemErroBase + cepSomenteNumeros);
            }

            // Every CEP created here gets the street type looked up by the literal "RUA".
            var tipoVia = moduloTipoVia.ObterTipoVia("RUA").Tipovia;

            string uf;
            string cidade;
            string logradouro;
            string bairro;
            int codigoMunicipio;

            if (origem == "emit")
            {
                uf = notaFiscal.NFe.infNFe.emit.enderEmit.UF.ToString();
                cidade = notaFiscal.NFe.infNFe.emit.enderEmit.xMun;
                codigoMunicipio = notaFiscal.NFe.infNFe.emit.enderEmit.cMun.ToInt();
                logradouro = notaFiscal.NFe.infNFe.emit.enderEmit.xLgr;
                bairro = notaFiscal.NFe.infNFe.emit.enderEmit.xBairro;
            }
            else
            {
                uf = notaFiscal.NFe.infNFe.dest.enderDest.UF.ToString();
                cidade = notaFiscal.NFe.infNFe.dest.enderDest.xMun;
                codigoMunicipio = notaFiscal.NFe.infNFe.dest.enderDest.cMun.ToInt();
                logradouro = notaFiscal.NFe.infNFe.dest.enderDest.xLgr;
                bairro = notaFiscal.NFe.infNFe.dest.enderDest.xBairro;
            }

            var novoCep = new FatCEPModel
            {
                Cep = cepNumerico,
                UF = uf,
                CodMunicipio = codigoMunicipio,
                Cidade = cidade,
                Logradouro = logradouro,
                Bairro = bairro,
                TipoVia = tipoVia
            };

            moduloCep.InsertCEP(novoCep, transaction);

            // Reading back with the transaction is what lets an uncommitted insert be seen here.
            return moduloCep.GetCEP(cepNumerico, transaction);
        }

        /// <summary>
        /// Makes sure the CEP of the issuer or recipient exists, creating it when absent. Hyphens
        /// are stripped first, so "01310-100" becomes "01310100".
        /// </summary>
        public bool ImportarCep(TNfeProc notaFiscal, string origem = "emit", IDbTransaction transaction = null)
        {
            string cep;

            if (origem == "emit")
            {
                cep = notaFiscal.NFe.infNFe.emit.enderEmit.CEP.Replace("-", "");
            }
            else
            {
                cep = notaFiscal.NFe.infNFe.dest.enderDest.CEP.Replace("-", "");
            }

            // This lookup is outside the try, so a non-numeric CEP throws ArgumentException to the
            // caller instead of returning false.
            var cepCadastrado = BuscarCepCadastrado(cep);

            if (cepCadastrado == null)
            {
                // Insert failures and a non-positive returned CEP both become false; an already
                // registered CEP returns true without writing anything.
                try
                {
                    var fatCep = CadastrarCep(cep, notaFiscal, origem, transaction);


                    if (fatCep.Cep <= 0) return false;

                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the id of the recipient customer, looked up by document and UF and created
        /// through the simplified registration only when the lookup gives 0.
        /// </summary>
        public int ImportarCliente(TNfeProc notaFiscal, PecParametroModel parametrosNotaFiscal, bool validarCEP = false, IDbTransaction transaction = null)
        {
            var cnpjCpf = notaFiscal.NFe.infNFe.dest.Item;
            var uf = notaFiscal.NFe.infNFe.dest.enderDest.UF.ToString();
            int clienteId = BuscarCliente(cnpjCpf, uf);

            if (clienteId == 0)
            {
                clienteId = CadastrarCliente(notaFiscal, parametrosNotaFiscal,validarCEP, transaction);
            }

            return clienteId;
        }

        /// <summary>
        /// Foreign recipients (UF "EX") are matched by their foreign id as text; all others by the
        /// document parsed as Int64, which throws FormatException if the document holds non-digits.
        /// </summary>
        private int BuscarCliente(string cnpjCpf, string uf)
        {
            int fatClienteId;

            if (uf == "EX")
            {
                fatClienteId = moduloCliente.ObterClienteIdEstrangeiro(cnpjCpf);
            }
            else
            {
                fatClienteId = moduloCliente.ObterCliente(Int64.Parse(cnpjCpf));
            }

            return fatClienteId;
        }

        /// <summary>
        /// Builds a simplified customer from the recipient block. Defaults come first, the
        /// fulfillment parameters may override category and e-mail, then the XML fields are
        /// truncated to their column limits, and the foreign or domestic branch fills the document,
        /// person type and address.
        /// </summary>
        private int CadastrarCliente(TNfeProc notaFiscal, PecParametroModel parametrosNotaFiscal, bool validarCEP = false, IDbTransaction transaction = null)
        {
            var tipoVia = moduloTipoVia.ObterTipoVia("RUA").Tipovia;
            // Default category for the branch; kept only when fulfillment is off.
            var categoriaPadrao = moduloCacParametro.RetornaCategoriaPadrao(empresa, revenda, transaction);

            var request = new ParametrosCadastrarCliente()
            {
                ObrigaCPFCNPJ = false,
                Clifor = 'C',
                Identidade = null,
                DDDCelular = null,
                Celular = null,
                VerificaTelefone = false,
                EmailCasa = null,
                BPVCategoria = false,
                Categoria = categoriaPadrao,
                Tipo = 'N',  // Normal
                CNH = null,
                RamoAtividade = null,
                Ramal = null,
                PaisCelular = null,
                Regiao = null,
                OrigemCadastro = null,
                Segmento = null,
                UsuarioVendedor = 0,
                Empresa = empresa,
                Revenda = revenda,
                Departamento = null,
                DataNascimento = null,
                EstadoCivil = 0,
                ValidarCamposObrigatorios = false,
                EnderecoCobranca = 1,
                BloqueioCredito = '0',
                CaixaPostal = null,
                Fax = null,
                DDDFax = null,
                Observacao = null
            };

            // With fulfillment on, a recipient with a state registration (IE) gets the "with IE"
            // category and indicator 1; an empty or blank IE gets the "without IE" category and
            // indicator 3.
            if (parametrosNotaFiscal.UtilizaFulfillment == "S")
            {
                if (!string.IsNullOrWhiteSpace(notaFiscal.NFe.infNFe.dest.IE))
                {
                    request.Categoria = parametrosNotaFiscal.CatComInscEstadualFulfill;
                    request.IndicadorInscricaoEstadual = 1;
                }
                else
                {
                    request.Categoria = parametrosNotaFiscal.CatSemInscEstadualFulfill;
                    request.IndicadorInscricaoEstadual = 3;
                }

                request.EmailCasa = parametrosNotaFiscal.EmailClienteFulfill;

            }

            // Truncate cuts each value to its column size, e.g. a 90-character name keeps its
            // first 70 characters, while null or short values pass through unchanged.
            request.Nome = Truncate(notaFiscal.NFe.infNFe.dest.xNome, 70);
            request.EmailTrabalho = Truncate(notaFiscal.NFe.infNFe.dest.email, 150);
            // Street and number are joined before truncation, so "Rua A" and "100" become "Rua A,
            // 100".
            request.Endereco = Truncate(notaFiscal.NFe.infNFe.dest.enderDest.xLgr + ", " + notaFiscal.NFe.infNFe.dest.enderDest.nro, 70);
            request.Complemento = Truncate(notaFiscal.NFe.infNFe.dest.enderDest.xCpl, 60);
            request.Fantasia = Truncate(notaFiscal.NFe.infNFe.dest.xNome, 70);
            request.Observacao = Truncate("Cadastro Simplificado", 100);
            request.CPFCNPJ = notaFiscal.NFe.infNFe.dest.Item;
            request.InscricaoEstadual = notaFiscal.NFe.infNFe.dest.IE;
            request.InscricaoMunicipal = notaFiscal.NFe.infNFe.dest.IM;
            request.UF = notaFiscal.NFe.infNFe.dest.enderDest.UF.ToString();
            // The passport number is filled with the same document for every customer; only the
            // foreign branch below checks it.
            request.NroPassaporte = notaFiscal.NFe.infNFe.dest.Item;
            // The flag is inverted: validarCEP true sends false, asking the registration to
            // validate the CEP.
            request.NaoValidarCepCadastroAutomatico = !validarCEP;


            // Foreign customers get person type 3 and an all-zero CPF/CNPJ placeholder, and
            // registration stops with an exception when the foreign id is missing or equals that
            // placeholder.
            if (request.UF.Equals("EX")) 
            {
                request.TipoPessoa = 3;
                request.ClienteEstrangeiro = "S";
                request.CPFCNPJ = "00000000000";
                if (request.NroPassaporte is null || request.NroPassaporte == "00000000000")
                {
                    throw new BeltaroException("UF de Exterior - obrigatório tag idEstrangeiro");

                }
            }
            else
            {
                // More than 11 characters means a company: a 14-digit CNPJ gives 1 and an 11-digit
                // CPF gives 0.
                request.TipoPessoa = request.CPFCNPJ.Length > 11 ? 1 : 0;
                // The first eight characters of the CEP must be digits, or int.Parse throws;
                // hyphens are not removed here.
                request.CEP = int.Parse(Truncate(notaFiscal.NFe.infNFe.dest.enderDest.CEP.ToString(), 8));
                request.Cidade = Truncate(notaFiscal.NFe.infNFe.dest.enderDest.xMun, 50);
                request.Bairro = Truncate(notaFiscal.NFe.infNFe.dest.enderDest.xBairro, 50);
                request.TipoVia = tipoVia;
            }

            var resultado = moduloClienteSimplificado.CadastrarClienteSimplificado(request, transaction);
            // Only the new customer's id is returned; the rest of the registration result is
            // discarded.
            return resultado.Cliente;
        }

        /// <summary>
        /// Returns the workshop defaults for new contacts of the current branch.
        /// </summary>
        public ObterPadroesNovoContatoOficinaResult BuscaParametrosOficina()
        {
            return moduloParametrosOficina.ObterPadroesNovoContatoOficina(empresa, revenda);
        }
        /// <summary>
        /// Creates a passive CRM contact for the customer, with type, subtype, form and traffic
        /// origin taken from the fulfillment parameters (null ones become 0) and the department of
        /// the current seller. The current usuario is both author and forwarded user. A returned id
        /// of 0 throws error 2820 instead of returning.
        /// </summary>
        public int ImportarContatoNotaFiscal(int idCliente, string desContato, PecParametroModel parametrosNotaFiscal, IDbTransaction transaction)
        {
            var departamento = moduloVendedor.ObterDepartamento(empresa, revenda, vendedor);

            var idContato = moduloContato.NovoContato(
                Situacao: "F",
                Des_Contato: desContato,
                Ativo_Passivo: "P",
                Origem: "P",
                Departamento: departamento,
                Tipo: parametrosNotaFiscal.TipoContatoFulfill.GetValueOrDefault(),
                Sub_Tipo: parametrosNotaFiscal.SubTipoContatoFulfill.GetValueOrDefault(),
                Usuario: usuario,
                Encaminhado: usuario,
                Cliente: idCliente,
                Forma: parametrosNotaFiscal.FormaContatoFulfill.GetValueOrDefault(),
                Origem_Trafego: parametrosNotaFiscal.OrigemTrafegoFulfill,
                Empresa: empresa,
                Revenda: revenda,
                ContatoOrigem: 0L,
                pDataHoraContato: "0",
                TipoAtendimento: "",
                TipoTrafego: "",
                Ano_Agenda: 0,
                Mes_Agenda: 0,
                bPbPrevenda: false,
                bOrigemIntegracao: false,
                tipoTransacao: null,
                idLeadRennotia: null,
                transaction: transaction);

            if (idContato == 0)
            {
                throw new BeltaroException("[Erro 2820] Não foi possível inserir o registro na CAC_CONTATO.");
            }

            return idContato;

        }

        /// <summary>
        /// Reserves the next FAT_OPERACAO number for the branch and inserts the operation dated
        /// now. If the module reports "Nenhum registro foi gravado", an empty model is returned, so
        /// callers must check its fields rather than expect an exception.
        /// </summary>
        public FatOperacaoModel GravarOperacaoFaturamentoNotaFiscal()
        {
            var registroOperacao = new FatOperacaoModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Operacao = funcoesGerais.BuscaProximoNumero(empresa, revenda, "FAT_OPERACAO", "OPERACAO", 1, "", 0),
                DtaOperacao = DateTime.Now,
            };

            var resultado = moduloOperacao.CriaRegistroFatOperacao(registroOperacao);

            if (resultado == "Nenhum registro foi gravado")
            {
                return new FatOperacaoModel();
            }

            return registroOperacao;
        }

        /// <summary>
        /// Same pattern for GER_OPERACAO, also storing the description and the current usuario; a
        /// failed insert returns an empty model.
        /// </summary>
        public GerOperacaoModel GravarOperacaoGerNotaFiscal(string desContato)
        {
            var registroOperacao = new GerOperacaoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Operacao = funcoesGerais.BuscaProximoNumero(empresa, revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0),
                DtaOperacao = DateTime.Now,
                DesOperacao = desContato,
                Usuario = usuario
            };

            var resultado = moduloOperacaoGeral.CriaRegistroGerOperacao(registroOperacao);

            if (resultado == "Nenhum registro foi gravado")
            {
                return new GerOperacaoModel();
            }

            return registroOperacao;
        }

        /// <summary>
        /// Maps a transaction type to one of the fixed codes DEV, REM, NFF or RET by comparing it
        /// with the four fulfillment types configured for the branch; an unmatched type returns
        /// three spaces.
        /// </summary>
        public string TipoTransacaoFulfillment(string tipoTransacao)
        {
            var parametros = moduloPecas.ObterRegistroPecParametro(new PecParametroBaseModel { Empresa = empresa, Revenda = revenda });

            // The collection initializer calls Add, so it throws if two configured types are equal
            // or one of them is null.
            var valoresTipoTransacao = new Dictionary<string, string>
            {
                { parametros.TipoTransacaoDevfulfill, "DEV" },
                { parametros.TipoTransacaoRemfulfill, "REM" },
                { parametros.TipoTransacaoNffulfill, "NFF" },
                { parametros.TipoTransacaoRetfulfill, "RET" },
            };

            if (valoresTipoTransacao.TryGetValue(tipoTransacao, out var valorCorrespondente))
            {
                return valorCorrespondente;
            }
            return "   ";
        }
        /// <summary>
        /// Parameters must be loaded into the header importer before writing, because it takes
        /// empresa, revenda and usuario from that call rather than from this instance.
        /// </summary>
        public FatMovimentoCapaDadosModel GravaCapaNotaFiscal(TNfeProc notaFiscal, CapaNotaFiscalFulfillmentRequest registroCapaNotaFiscal, IDbTransaction transaction)
        {
            moduloImportarCapaNotaFiscal.CarregaParametros(empresa, revenda, usuario);
            return moduloImportarCapaNotaFiscal.GravarCapaNotaFiscal(notaFiscal, registroCapaNotaFiscal, transaction);
        }
        #endregion

        #region produtos e descricao livre
        /// <summary>
        /// Parses with the invariant culture, so "1234.56" is 1234.56 and "1,234.5" is 1234.5;
        /// anything unparseable, including null, becomes 0.
        /// </summary>
        private decimal ParseDecimal(string input)
        {
            return decimal.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)
                ? result
                : 0m;
        }

        /// <summary>
        /// Asks the accounting module for a cross reference using the fulfillment traffic origin
        /// and fixed literal codes for the branch and current user.
        /// </summary>
        public BuscaRefCruzadaResponse BuscarReferenciaCruzada(PecParametroModel parametrosPeca)
        {
            return new ContabilidadeModulo().BuscaCruzada(empresa, revenda, null, null, parametrosPeca.OrigemTrafegoFulfill, "ND", "LC", "C", null, usuario);
        }

        /// <summary>
        /// Looks the reference up by the header's origin only; the refCruzada argument does not
        /// take part in the query.
        /// </summary>
        public long ObterReferenciaCruzadaSeExistir(BuscaRefCruzadaResponse refCruzada, FatMovimentoCapaDadosModel capaNota)
        {
            return moduloMovimentoCapa.ObterReferenciaCruzada(empresa, revenda, capaNota.Origem);
        }

        /// <summary>
        /// Writes the reference onto the header identified by number, series, transaction type and
        /// counter; true when at least one row changed.
        /// </summary>
        public bool AtualizarReferenciaCruzada(long referencia, FatMovimentoCapaDadosModel capaNota)
        {
           return moduloMovimentoCapa.AtualizarRefCruzadaMovimentoCapa(referencia,
                                                                       empresa,
                                                                       revenda,
                                                                       capaNota.NumeroNotaFiscal,
                                                                       capaNota.SerieNotaFiscal,
                                                                       capaNota.TipoTransacao,
                                                                       capaNota.Contador) > 0;
        }

        public FatMovimentoNfeCapaBaseModel BuscarCapaNotaFiscalPorChave(string chaveNotaFiscal)
        {
            return moduloMovimentoCapa.BuscaCapaNotaFiscalPorChave(empresa, revenda, chaveNotaFiscal);
        }

        /// <summary>
        /// Writes each free-description item in order and passes running totals, so the header is
        /// updated after every item with the bases so far. With PIS bases 10 and 20, the first call
        /// sends 10 and the second 30, leaving the header with the full total after the last item.
        /// The first failed item returns false at once, and items already written stay as they are.
        /// </summary>
        public bool ImportarDescricaoLivreNotaFiscal(List<FatMovimentoDescLivreModel> produtosNotaFiscal, FatMovimentoCapaDadosModel capaNotaFiscal, IDbTransaction transaction = null)
        {
            decimal totalBasePisAliq = 0.00m;
            decimal totalBaseCofinsAliql = 0.00m;
            double quantidadeTotalDeItens = 0;

            foreach (var produto in produtosNotaFiscal)
            {
                totalBasePisAliq += produto.BasePis ?? 0.00m;
                totalBaseCofinsAliql += produto.BaseCofins ?? 0.00m;
                quantidadeTotalDeItens += produto.Quantidade;

                // The header's fiscal model code is converted to the operacaoFiscal value that
                // GravaDescLivreNotaFiscal switches on.
                if (GravaDescLivreNotaFiscal(produto, totalBasePisAliq, totalBaseCofinsAliql, quantidadeTotalDeItens, capaNotaFiscal.CodModeloNfUsofiscal.ToInt(), transaction) == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the full stock item for the branch's company; an unknown code throws with status
        /// 404.
        /// </summary>
        public PecItemEstoqueCompletoModel BuscaProdutoCompletoPorCodigo(string codigoProduto)
        {
            var registroProduto = moduloPecItemEstoque.GetPecItemEstoque(empresa, codigoProduto);

            if (registroProduto == null)
            {
                throw new BeltaroException($"Produto informado não cadastrado! Produto: {codigoProduto}", statusCode: 404);
            }

            return registroProduto;
        }

        /// <summary>
        /// Writes one free-description item unless the same header key and Ordem already exists.
        /// For a new item it also updates the header's PIS/COFINS bases and item quantity with the
        /// totals passed in. It returns true when the insert reports success or the item already
        /// existed.
        /// </summary>
        public bool GravaDescLivreNotaFiscal(FatMovimentoDescLivreModel registroMovimentoDescricaoLivre, decimal totalBasePisAliq, decimal totalBaseCofinsAliq, double quantidadeTotalDeItensDaNota, int operacaoFiscal, IDbTransaction transaction = null)
        {
            var retorno = string.Empty;
            // Code 2 copies the item total into ValIsento and code 3 into ValOutros; any other
            // value leaves both as they came.
            switch (operacaoFiscal)
            {
                case 2: //Isento
                    registroMovimentoDescricaoLivre.ValIsento = registroMovimentoDescricaoLivre.ValTotalNotaItem;
                    break;
                case 3: //Outros
                    registroMovimentoDescricaoLivre.ValOutros = registroMovimentoDescricaoLivre.ValTotalNotaItem;
                    break;
            }

            var itemJaIncluido = moduloMovimentoDescLivre.ItemJaIncluido(
                                           registroMovimentoDescricaoLivre.Empresa,
                                           registroMovimentoDescricaoLivre.Revenda,
                                           registroMovimentoDescricaoLivre.NumeroNotaFiscal,
                                           registroMovimentoDescricaoLivre.SerieNotaFiscal,
                                           registroMovimentoDescricaoLivre.TipoTransacao,
                                           registroMovimentoDescricaoLivre.Contador,
                                           registroMovimentoDescricaoLivre.Ordem);

            // An existing item skips the insert and both header updates, so a re-run does not
            // apply the totals twice.
            if (!itemJaIncluido)
            {
                retorno = moduloMovimentoDescLivre.CriaRegistroFatMovimentoDescLivre(registroMovimentoDescricaoLivre, transaction);
                // Zero or fewer updated header rows throw, which lets a caller's transaction roll
                // back instead of keeping an item without updated bases.
                if (moduloMovimentoCapa.AtualizarBasesDoPisCofinsCapaNota(
                                        registroMovimentoDescricaoLivre.Empresa, registroMovimentoDescricaoLivre.Revenda, registroMovimentoDescricaoLivre.TipoTransacao, registroMovimentoDescricaoLivre.Contador, registroMovimentoDescricaoLivre.NumeroNotaFiscal, registroMovimentoDescricaoLivre.SerieNotaFiscal, totalBasePisAliq, totalBaseCofinsAliq, (DbTransaction)transaction) <= 0)
                {
                    throw new BeltaroException($"Erro ao Atualizar Base Pis e Cofins da nota: [{registroMovimentoDescricaoLivre.NumeroNotaFiscal}-{registroMovimentoDescricaoLivre.SerieNotaFiscal}]");
                }

                moduloMovimentoCapa.AtualizaQuantidadeTotalDeItensNaCapa(quantidadeTotalDeItensDaNota, registroMovimentoDescricaoLivre.Empresa, registroMovimentoDescricaoLivre.Revenda, registroMovimentoDescricaoLivre.TipoTransacao,
                    registroMovimentoDescricaoLivre.Contador, registroMovimentoDescricaoLivre.NumeroNotaFiscal, registroMovimentoDescricaoLivre.SerieNotaFiscal, transaction);
            }

            // Any insert message other than the exact success text gives false for a new item.
            return (!string.IsNullOrWhiteSpace(retorno) && retorno.Equals("Registro gravado com sucesso")) || itemJaIncluido;
        }

        /// <summary>
        /// Uses a new customer module over the same context to read the customer by id.
        /// </summary>
        public FatClienteModel BuscaClientePorID(long idCliente)
        {
            return new FatClienteModulo(DbContext).GetFatCliente(idCliente);
        }

        /// <summary>
        /// Writes sale items with running PIS/COFINS totals as in ImportarDescricaoLivreNotaFiscal,
        /// stopping at the first false. These writes are not given a transaction.
        /// </summary>
        public bool ImportarNotaFiscalVenda(List<FatMovimentoItemModel> listaProdutos)
        {
            decimal totalBasePisAliq = 0.00m;
            decimal totalBaseCofinsAliql = 0.00m;
            double quantidadeTotalDeItens = 0;

            foreach (var produto in listaProdutos)
            {
                totalBasePisAliq += produto.BasePis ?? 0.00m;
                totalBaseCofinsAliql += produto.BaseCofins ?? 0.00m;
                quantidadeTotalDeItens += produto.Quantidade;

                if (GravaVendaItemNotaFiscal(produto, totalBasePisAliq, totalBaseCofinsAliql) == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sums quantity and the four cost fields over the items and stores them with the retained
        /// ICMS base and value from the XML totals in one header update. Every cost field must have
        /// a value, since .Value throws InvalidOperationException on null.
        /// </summary>
        public void AtualizaQuantidadeTotalItensCapaNotaFiscal(List<FatMovimentoItemModel> produtosNotaFiscal, FatMovimentoCapaDadosModel capaNotaFiscal, TNFeInfNFeTotalICMSTot icmsTotal, IDbTransaction transacaoEmUso = null)
        {
            var registroTotalizadoresCapa = new TotalizadoresFatMovimentoCapaModel
            {
                Empresa = capaNotaFiscal.Empresa,
                Revenda = capaNotaFiscal.Revenda,
                TipoTransacao = capaNotaFiscal.TipoTransacao,
                Contador = capaNotaFiscal.Contador,
                NumeroNotaFiscal = capaNotaFiscal.NumeroNotaFiscal,
                SerieNotaFiscal = capaNotaFiscal.SerieNotaFiscal,
            };

            decimal quantidadesTotal = 0;
            decimal custoMedioTotal = 0;
            decimal custoReposicaoTotal = 0;
            decimal ValCustoMedioSemIcmsret = 0;
            decimal ValCustoMedioTerceiros = 0;

            foreach (var produto in produtosNotaFiscal)
            {
                quantidadesTotal += (decimal)produto.Quantidade;
                custoMedioTotal += produto.ValCustoMedio.Value;
                custoReposicaoTotal += produto.ValCustoReposicao.Value;
                ValCustoMedioSemIcmsret += produto.ValCustoMedioSemIcmsret.Value;
                ValCustoMedioTerceiros += produto.ValCustoMedioTerceiros.Value;
            }

            registroTotalizadoresCapa.TotCustoMedio = custoMedioTotal;
            registroTotalizadoresCapa.TotQuantidades = quantidadesTotal;
            registroTotalizadoresCapa.TotCustoReposicao = custoReposicaoTotal;
            registroTotalizadoresCapa.ValCustoMedioSemIcmsret = ValCustoMedioSemIcmsret;
            registroTotalizadoresCapa.ValCustoMedioTerceiros = ValCustoMedioTerceiros;
            registroTotalizadoresCapa.ValBaseRetido = ParseDecimal(icmsTotal.vBCST);
            registroTotalizadoresCapa.ValRetido = ParseDecimal(icmsTotal.vST);

            moduloMovimentoCapa.AtualizarTotalizadoresItensCapa(registroTotalizadoresCapa, transacaoEmUso);
        }

        /// <summary>
        /// Moves stock for each sale item through the given quantity field and sector, stopping at
        /// the first negative result. An empty list returns false because result starts at -1.
        /// </summary>
        public bool MovimentaEstoqueItensNotaFiscalVenda(List<FatMovimentoItemModel> listaProdutos, string campoQuantidade, string opcaoSetorMovimetacao, IDbTransaction transacaoEmUso = null)
        {
            var result = -1d;

            foreach (var produto in listaProdutos)
            {
                result = moduloItem.MovimentaItem(empresa, revenda, produto.ItemEstoque.Value, campoQuantidade, opcaoSetorMovimetacao, produto.Quantidade, DateTime.Now.Date, transacaoEmUso);

                if (result < 0)
                    break;

                //Para atualizar o QTDEESTOQUE e o ValorEstoque tem que estar menor
                if (campoQuantidade == "CONTABIL")
                {
                    // "RETORNO" adds the item's cost back to the branch stock value; any other
                    // sector subtracts it.
                    var status = opcaoSetorMovimetacao == "RETORNO" ? "+" : "-";
                    pecItemRevendaModulo.AtualizaQtdeValEstoque(empresa, revenda, produto.ItemEstoque.Value, produto.ValCustoMedio.Value, produto.ValCustoMedioSemIcmsret.Value, status, transacaoEmUso);
                }
            }

            return result >= 0;
        }
        /// <summary>
        /// Reads the header's billing items; the transaction argument is not passed to the query.
        /// </summary>
        public List<FatMovimentoItemModel> ObterProdutosNotaFiscal(FatMovimentoNfeCapaBaseModel capaNotaFiscal, IDbTransaction transacaoEmUso = null)
        {
            return moduloMovimentoItem.ObterFatMovimentoItens<FatMovimentoItemModel>(capaNotaFiscal.Empresa, capaNotaFiscal.Revenda, capaNotaFiscal.NumeroNotaFiscal, capaNotaFiscal.SerieNotaFiscal, capaNotaFiscal.TipoTransacao, capaNotaFiscal.Contador);

        }


        /// <summary>
        /// Converts free-description items into item models carrying only ItemEstoque and
        /// Quantidade, resolved by looking up each code in stock. An unknown code makes
        /// GetPecItemEstoque's result null, and reading ItemEstoque then throws.
        /// </summary>
        public List<FatMovimentoItemModel> ObterProdutosDescricaoLivre(FatMovimentoNfeCapaBaseModel capaNotaFiscal, IDbTransaction transacaoEmUso = null)
        {
            var listaDeProdutosNotaFiscal = moduloMovimentoDescLivre.ObterListaItensNaNotaFiscal(new()
            {
                Contador = capaNotaFiscal.Contador,
                Empresa = capaNotaFiscal.Empresa,
                NumeroNotaFiscal = capaNotaFiscal.NumeroNotaFiscal,
                Revenda = capaNotaFiscal.Revenda,
                SerieNotaFiscal = capaNotaFiscal.SerieNotaFiscal,
                TipoTransacao = capaNotaFiscal.TipoTransacao
            });

            var listaProdutos = new List<FatMovimentoItemModel>();
            foreach (var produto in listaDeProdutosNotaFiscal)
            {
                var itemEstoque = moduloPecItemEstoque.GetPecItemEstoque(empresa, produto.CodigoItem).ItemEstoque;

                var registroProduto = new FatMovimentoItemModel
                {
                    ItemEstoque = itemEstoque,
                    Quantidade = produto.Quantidade
                };

                listaProdutos.Add(registroProduto);
            }

            return listaProdutos;
        }
        /// <summary>
        /// Stock movement for free-description items: each code is resolved to its stock item
        /// first. It stops at the first negative result, and an empty list returns false.
        /// </summary>
        public bool MovimentaEstoqueItensNotaFiscal(List<FatMovimentoDescLivreModel> listaProdutos, string campoQuantidade, string opcaoSetorMovimetacao, IDbTransaction transacaoEmUso = null)
        {
            var result = -1d;

            foreach (var produto in listaProdutos)
            {
                var item = moduloPecItemEstoque.GetPecItemEstoque(empresa, produto.CodigoItem).ItemEstoque;

                result = moduloItem.MovimentaItem(empresa, revenda, item, campoQuantidade, opcaoSetorMovimetacao, produto.Quantidade, DateTime.Now.Date, transacaoEmUso);

                if (result < 0)
                    break;
            }

            return result >= 0;
        }
        /// <summary>
        /// Writes one sale item unless the stock item is already on this note. Before inserting, it
        /// makes sure the branch holds a PecItemRevenda row for the item, creating one with first
        /// entry, last entry and stock change dates set to now. After the insert it updates the
        /// header's PIS/COFINS bases and throws when no row changed.
        /// </summary>
        public bool GravaVendaItemNotaFiscal(FatMovimentoItemModel registroMovimentoVendaItem, decimal totalBasePisAliq, decimal totalBaseCofinsAliql)
        {
            var retorno = string.Empty;

            var dadosNota = new NotaFiscalEntradaModel
            {
                NumeroNotaFiscal = registroMovimentoVendaItem.NumeroNotaFiscal,
                SerieNotaFiscal = registroMovimentoVendaItem.SerieNotaFiscal,
                TipoTransacaoNF = registroMovimentoVendaItem.TipoTransacao,
                Contador = registroMovimentoVendaItem.Contador
            };

            // The duplicate check is by stock item within the note's number, series, transaction
            // type and counter, so two lines with the same item write only the first.
            var itemAlreadySetted = moduloMovimentoItem.ObtemDadosItemNota(registroMovimentoVendaItem.Empresa, registroMovimentoVendaItem.Revenda, registroMovimentoVendaItem.ItemEstoque.Value, dadosNota) is not null;

            if (!itemAlreadySetted)
            {
                var pecItemRevendaModulo = new PecItemRevendaModulo();
                var pecItemRevendaModel = pecItemRevendaModulo.ObterRegistroPecItemRevenda(registroMovimentoVendaItem.Empresa, registroMovimentoVendaItem.Revenda, registroMovimentoVendaItem.ItemEstoque.Value);

                if (pecItemRevendaModel is null)
                {
                    pecItemRevendaModel = pecItemRevendaModulo.InicializaItemRevenda(registroMovimentoVendaItem.Empresa, registroMovimentoVendaItem.Revenda, registroMovimentoVendaItem.ItemEstoque.Value);

                    var dataAtual = DateTime.Now;
                    pecItemRevendaModel.DtaPrimEntrada = dataAtual;
                    pecItemRevendaModel.DtaUltEntrada = dataAtual;
                    pecItemRevendaModel.DtaEstoqueAlterado = dataAtual;
                    pecItemRevendaModulo.CriaRegistroPecItemRevenda(pecItemRevendaModel);
                }

                retorno = moduloMovimentoItem.CriaRegistroFatMovimentoItem(registroMovimentoVendaItem);

                if (moduloMovimentoCapa.AtualizarBasesDoPisCofinsCapaNota(
                                        registroMovimentoVendaItem.Empresa, registroMovimentoVendaItem.Revenda, registroMovimentoVendaItem.TipoTransacao, registroMovimentoVendaItem.Contador, registroMovimentoVendaItem.NumeroNotaFiscal, registroMovimentoVendaItem.SerieNotaFiscal, totalBasePisAliq, totalBaseCofinsAliql) <= 0)
                {
                    throw new BeltaroException($"Erro ao Atualizar Base Pis e Cofins da nota: [{registroMovimentoVendaItem.NumeroNotaFiscal}-{registroMovimentoVendaItem.SerieNotaFiscal}]");
                }
            }

            // True when the insert returned the success text or the item was already present.
            return (!string.IsNullOrWhiteSpace(retorno) && retorno.Equals("Registro gravado com sucesso")) || itemAlreadySetted;
        }

        /// <summary>
        /// Resolves the CFOP for the branch from transaction type, delivery UF, CST, ICMS rate and
        /// customer category.
        /// </summary>
        public int ObterCfoNotaFiscal(string tipoTransacaoProduto, string ufEntregaNotaFiscal, string cstProduto, double? aliquotaIcmsProduto, int? categoriaCliente)
        {
            return new FuncoesGerais(DbContext).ObterCfoViaIcmsNotaFiscal(empresa, revenda, tipoTransacaoProduto, ufEntregaNotaFiscal, cstProduto, aliquotaIcmsProduto, categoriaCliente);
        }

        /// <summary>
        /// Takes empresa as a parameter, so the caller's value is used instead of the field.
        /// </summary>
        public int ObterOperacaoFiscal(int empresa, int codigoTributacao)
        {
            return moduloMovimentoCapa.ObterOperacaoFiscal(empresa, codigoTributacao);
        }
        #endregion
        /// <summary>
        /// Ensures the header holds the exempt and other totals before posting, then runs the
        /// financial integration for the billing operation and the accounting integration for the
        /// general operation. Both are required: a null result or a nonzero status throws, and
        /// nothing here undoes the first when the second fails. Fatoperacao and Operacao must have
        /// values, or .Value throws.
        /// </summary>
        public void IntegrarFinanceiroContabil(FatMovimentoCapaDadosModel capaNotaFiscal, IDbTransaction transaction = null)
        {
            var result = moduloMovimentoCapa.ConfereTotalIsentoOutros(capaNotaFiscal.Empresa, capaNotaFiscal.Revenda, (long)capaNotaFiscal.NumeroNotaFiscal, capaNotaFiscal.SerieNotaFiscal, capaNotaFiscal.TipoTransacao, capaNotaFiscal.Contador);

            // The header is rewritten only when one of the totals is positive; a negative return
            // from the update throws.
            if (result.ValorIsento > 0 || result.ValorOutros > 0)
            {
                if (moduloMovimentoCapa.AtualizaImpostosFatMovimentoCapa(
                                    capaNotaFiscal,
                                    result.ValorIsento.HasValue ? (double)result.ValorIsento.Value : 0,
                                    result.ValorOutros.HasValue ? (double)result.ValorOutros.Value : 0,
                                    (DbTransaction)transaction) < 0)
                {
                    throw new BeltaroException($"Erro ao atualizar os valores de Isento e Outros na Capa da nota:{capaNotaFiscal.NumeroNotaFiscal}-{capaNotaFiscal.SerieNotaFiscal}");
                }
            }

            var resultIntegraFinanceiro = new ContabilidadeModulo().IntegraFinanceiro(empresa, revenda, capaNotaFiscal.Fatoperacao.Value, "S", "N", usuario);

            if (resultIntegraFinanceiro is null || resultIntegraFinanceiro.status != 0)
            {
                throw new BeltaroException("Erro na Integracao Financeira");
            }

            var resultIntegraContabil = new ContabilidadeModulo().IntegraContabilidade(empresa, revenda, usuario, capaNotaFiscal.Operacao.Value, "N");
            if (resultIntegraContabil is null || resultIntegraContabil.status != 0)
            {
                throw new BeltaroException("Erro na Integracao Contabil");
            }
        }

        /// <summary>
        /// Loads empresa, revenda and usuario into the payment importer before delegating, because
        /// it reads them from that call; operacaoGeral is not forwarded.
        /// </summary>
        public bool ImportarFormaPagamento(FatMovimentoCapaDadosModel capaNota, TNfeProc notaFiscal, GerOperacaoModel operacaoGeral, FatOperacaoModel operacaoFaturamento, PecParametroModel parametrosPeca, IDbTransaction transaction)
        {
            moduloFormasPagamento.CarregaParametros(empresa, revenda, usuario);
            return moduloFormasPagamento.ImportarFormaPagamento(capaNota, notaFiscal, operacaoFaturamento, parametrosPeca, transaction);
        }

        /// <summary>
        /// True when the note with this key is registered as canceled for the branch.
        /// </summary>
        public bool NotaFoiCancelada(string chave)
        {
            return moduloMovimentoCapa.VerificaNotaCancelada(empresa, revenda, chave);
        }

        public List<FinTituloModel> BuscarTipoDoTituloFiscal(int operacao)
        {
            return moduloFinTitulo.BuscarTipoDoTitulo(empresa, revenda, operacao);
        }

        public bool VerificarSeTituloFoiPagoTotalmentePorConta(int operacao)
        {
            return moduloFinTitulo.TituloPagoTotalmentePorConta(empresa, revenda, operacao);
        }

        /// <summary>
        /// Takes the first row returned by the payment query and checks whether that title,
        /// duplicate and type have payment records; no rows means false.
        /// </summary>
        public bool VerificarSeTemPagamento(int cliente, int operacao)
        {
            var result = moduloFinTitulo.RetornarSqlSeTemPagamento(empresa, revenda, cliente, operacao);

            if(result is null || result.Count == 0)
            {
                return false;
            }

            return moduloFinTitulo.ExecutarSqlFinTituloPagamento(empresa, revenda, cliente, result[0].Titulo, result[0].Duplicata, result[0].Tipo) > 0;
        }

        public bool VerificarSeTemDevolucao(int operacao)
        {
            return moduloFinTitulo.VerificarSeTemDevolucao(empresa, revenda, operacao);
        }


        /// <summary>
        /// Marks an authorized NF-e as canceled with the protocol, status, reason and date; true
        /// when at least one row was updated.
        /// </summary>
        public bool CancelarRegistroNfeAutorizada(FatMovimentoNfeCapaBaseModel notaCapa,
                                                  string procotolo,
                                                  char? statusEnvioDome,
                                                  char? tipoProcessoDome,
                                                  string motivo,
                                                  DateTime data,
                                                  IDbTransaction transaction = null)
        {
            return moduloMovimentoCapa.CancelarRegistroNfeAutorizada(notaCapa, procotolo,statusEnvioDome,tipoProcessoDome, motivo, data, transaction) > 0;
        }

        /// <summary>
        /// Reverses the postings of a note: the financial integration runs with "C" where the
        /// import passes "N", then the accounting one. Every failure, including a null Operacao or
        /// FatOperacao, is turned into false. Since the financial step is not undone here, false
        /// can follow a completed financial reversal.
        /// </summary>
        public bool GerarCancelamentoFinanceiroContabilizacao(FatMovimentoNfeCapaBaseModel notaCapa, string cnpjCpf)
        {
            try
            {
                ContabilidadeResponse resultIntegraFinanceiro = new ContabilidadeModulo().IntegraFinanceiro(empresa, revenda, notaCapa.FatOperacao.Value, "S", "C", usuario);

                if (resultIntegraFinanceiro is null || resultIntegraFinanceiro.status != 0)
                {
                    throw new BeltaroException("Erro na Integracao Financeira");
                }

                resultIntegraFinanceiro = new ContabilidadeModulo().IntegraContabilidade(empresa, revenda, usuario, (long)notaCapa.Operacao, "C");

                if (resultIntegraFinanceiro is null || resultIntegraFinanceiro.status != 0)
                {
                    throw new BeltaroException("Erro na Integracao Contabil");
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether the range was already voided for the branch, series, model and year.
        /// </summary>
        public bool VerificarSeNFeFoiInutilizada(long nroInicial, long nroFinal, string serie, int modelo, int ano)
        {
            return moduloInutilizacao.VerificarSeNfeJaFoiInutilizada(empresa, revenda, nroInicial, nroFinal, serie, modelo, ano);
        }

        /// <summary>
        /// Records a voided NF-e number from the authority's response. The year is "20" plus the
        /// two-digit year, so 24 becomes 2024 and an unparseable value becomes 0. The range covers
        /// one number, since NroFinal is NroInicial. The raw XML is stored as UTF-8 bytes.
        /// </summary>
        public bool InutilizaNotaFiscal(ProcessoInutilizacaoNotaFiscal notaFiscal, string arquivoNotaFiscal, IDbTransaction transaction)
        {
            var ano = int.TryParse($"20{notaFiscal.InutNFe.InfInut.Ano}".Trim(), out var anoConvertidoEmParametro) ? anoConvertidoEmParametro : 0;
            var serie = notaFiscal.InutNFe.InfInut.Serie.ToString();
            var nroInicial = notaFiscal.InutNFe.InfInut.NNFIni;
            //Mod
            var mod = int.TryParse(notaFiscal.InutNFe.InfInut.Mod.ToString().Equals("Item55") ? "55" : "65", out var modConvertidoEmParametro) ? modConvertidoEmParametro : 0;

            var nroFinal = nroInicial;

            var registroInutilizacao = new FatInutilizaNumerosNfeBelrorixModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Ano = ano,
                Serie = serie,
                NroInicial = nroInicial,
                NroFinal = nroFinal,
                Justificativa = notaFiscal.RetInutNFe.NfeResultMsg.RetInutNFeContent.InfInut.XMotivo,
                DataHoraProcessado = Convert.ToDateTime(notaFiscal.RetInutNFe.NfeResultMsg.RetInutNFeContent.InfInut.DhRecbto),
                StatusEnvioDome = 'P',
                Protocolo = notaFiscal.RetInutNFe.NfeResultMsg.RetInutNFeContent.InfInut.NProt,
                XmlNota = System.Text.Encoding.UTF8.GetBytes(arquivoNotaFiscal),
                Modelo = mod
            };
            // The request time is set to the processing time from the response, because no
            // separate request time is read.
            registroInutilizacao.DataHoraSolicitado = registroInutilizacao.DataHoraProcessado;

            return moduloInutilizacao.InutilizaNumeroNfe(registroInutilizacao, transaction);
        }

        /// <summary>
        /// Links the note to the given seller with seller type 'N'; the vendedor field is not used
        /// here.
        /// </summary>
        public void InserirNotasVendedor(FatMovimentoCapaDadosModel capaNotaFiscal, int vendedorFulfill, IDbTransaction transaction = null)
        {
            var novaNotaVendedor = new FatNotasVendedorModel
            {
                Empresa = capaNotaFiscal.Empresa,
                Revenda = capaNotaFiscal.Revenda,
                NumeroNotaFiscal = capaNotaFiscal.NumeroNotaFiscal,
                SerieNotaFiscal = capaNotaFiscal.SerieNotaFiscal,
                TipoTransacao = capaNotaFiscal.TipoTransacao,
                Contador = capaNotaFiscal.Contador,
                Vendedor = vendedorFulfill,
                TipoVendedor = 'N'
            };

            moduloNotasVendedor.CriaRegistroFatNotasVendedor(novaNotaVendedor, transaction);
        }

        /// <summary>
        /// Returns the note data for the header or throws with status 412 when nothing is found.
        /// </summary>
        public NotaFiscalEntradaModel BuscaDadosNfePorCapa(FatMovimentoNfeCapaBaseModel notaCapa)
        {
            var dadosNota = moduloMovimentoCapa.BuscaDadosNotaFiscal(notaCapa);

            if (dadosNota is not null)
            {
                return dadosNota;
            }

            throw new BeltaroException("Nota fiscal não encontrada de referencia não encontrada.", statusCode: 412);

        }

        /// <summary>
        /// Only brands matched by CNPMarcas.VerificaMarca against the listed codes get a montadora
        /// record; every path returns true, so failures surface only as exceptions.
        /// </summary>
        public bool InserirNotaFiscalMontadora(FatMovimentoCapaDadosModel capaNotaFiscal, IDbTransaction transaction = null)
        {
            if (!string.IsNullOrEmpty(marca))
            {
                if (CNPMarcas.VerificaMarca(marca, "RALRETOR") || CNPMarcas.VerificaMarca(marca, "CITR") || CNPMarcas.VerificaMarca(marca, "PEUG") || CNPMarcas.VerificaMarca(marca, "JEEP") || CNPMarcas.VerificaMarca(marca, "CHRY"))//RALRETOR, CITROEN, TORDAVIK, JEEP E CHRYSLER
                {
                    moduloNotaFiscalMontadora.GravaNotaFiscalMontadora(empresa, revenda, marca, capaNotaFiscal, transaction);
                }
            }
            return true;
        }

        /// <summary>
        /// Stores the XML as UTF-8 bytes against the note header.
        /// </summary>
        public bool GravarXmlFatMovimentoNfe(string xml, FatMovimentoCapaDadosModel capaNotaFiscal, IDbTransaction transaction = null)
        {
            var arquivoNotaFiscal = System.Text.Encoding.UTF8.GetBytes(xml);

            return moduloMovimentoNotaFiscal.GravarXmlFatMovimentoNfe(arquivoNotaFiscal, capaNotaFiscal, transaction);
        }

        /// <summary>
        /// Cuts value to at most maxLength characters; null and empty strings are returned as they
        /// are.
        /// </summary>
        public static string Truncate(string value, int maxLength)
        {
            if (!string.IsNullOrEmpty(value) && value.Length > maxLength)
            {
                return value.Substring(0, maxLength);
            }

            return value;
        }

        /// <summary>
        /// For each returned item it records the return linked to the sale note and its access key,
        /// moves "CONTABIL" stock through "BALCAO", and adds the item's cost back to the branch
        /// stock value. It returns true whenever no call throws; MovimentaItem's result is not
        /// checked here.
        /// </summary>
        public bool MovimentaDevolucaoItensFulfillment(FatMovimentoCapaDadosModel capaNotaFiscalDevolucao, FatMovimentoNfeCapaBaseModel capaNotaFiscalVenda, string chaveAcessoReferenciaNotaFiscal, List<FatMovimentoItemModel> listaProdutos, IDbTransaction transacaoEmUso = null)
        {
            foreach (var produto in listaProdutos)
            {
                moduloItem.InsertDevolucaoItem(capaNotaFiscalDevolucao, capaNotaFiscalVenda, produto, chaveAcessoReferenciaNotaFiscal, transacaoEmUso);
                moduloItem.MovimentaItem(capaNotaFiscalDevolucao.Empresa, capaNotaFiscalDevolucao.Revenda, produto.ItemEstoque.Value, "CONTABIL", "BALCAO", produto.Quantidade, DateTime.Now.Date, transacaoEmUso);

                //Para atualizar o QTDEESTOQUE e o ValorEstoque tem que estar menor
                pecItemRevendaModulo.AtualizaQtdeValEstoque(empresa, revenda, produto.ItemEstoque.Value, produto.ValCustoMedio.Value, produto.ValCustoMedioSemIcmsret.Value, "+", transacaoEmUso);
            }
            return true;
        }

        #region Atendimento Oficina
        /// <summary>
        /// Creates a workshop attendance for the contact only if none exists for the branch, using
        /// the current usuario and vendedor; any exception returns false.
        /// </summary>
        public bool CriaAtendimentoOficina(long idContatoNotaFiscal, int idClienteNotaFiscal, IDbTransaction transaction = null)
        {
            try
            {
                if (BuscaContatoAtendimentoOficina(idContatoNotaFiscal) == 0)
                {
                    InsereAtendimentoOficina(empresa, revenda, idContatoNotaFiscal, usuario, vendedor, idClienteNotaFiscal, transaction);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses bind parameters for the three keys; a result of 0 is treated as no existing
        /// attendance.
        /// </summary>
        private int BuscaContatoAtendimentoOficina(long idContatoNotaFiscal)
        {
            var sql = " SELECT CONTATO " +
                      " FROM OFI_ATENDIMENTO " +
                     $" WHERE EMPRESA = :empresa" +
                     $" and REVENDA = :revenda" +
                     $" and CONTATO = :idContatoNotaFiscal";

            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, idContatoNotaFiscal });
        }

        /// <summary>
        /// Builds the INSERT in pieces: bind parameters for the keys, then date literals appended
        /// in column order. The first literal is DTA_AGENDAMENTO set to now, and the second is
        /// DTA_VALIDADE or null, followed by the closing parenthesis. The appends must stay in this
        /// order to match the column list.
        /// </summary>
        private void InsereAtendimentoOficina(int empresa, int revenda, long contato, int usuarioLogado, int vendedorLogado, int cliente, IDbTransaction transaction = null)
        {
            // The same customer fills both the NF issue customer and the billing customer.
            var clienteFat = cliente;
            string sql = "INSERT INTO OFI_ATENDIMENTO " +
                           "(EMPRESA, REVENDA, CONTATO, ORIGEM, SITUACAO, USUARIO, VENDEDOR, BRIRAZO_SOLICITACAO, CLIENTE_EMISSAO_NF, CLIENTE_FATURAMENTO, DTA_AGENDAMENTO, DTA_VALIDADE) VALUES" +
                           "(:empresa, :revenda, :contato, 'P', 9, :usuarioLogado, :vendedorLogado, 1, :cliente, :clienteFat ";

            // Days of validity for a workshop attendance; null is read as 0, meaning no expiry
            // date.
            var diasValidadeAtendimento = PecParametroModulo.GetParametroDiaValidadeAtendimento(empresa, revenda).GetValueOrDefault(0);

            sql += $", {CNPUtils.PreparaSqlGravaData(DateTime.Now)}";

            if (diasValidadeAtendimento > 0)
            {
                // The expiry date is computed from now by the branch calendar, e.g. 5 days gives
                // the date GerCalendario returns for now plus 5 under its own rules.
                var dataValidade = GerCalendario.CalculaDataValidade(empresa, revenda, DateTime.Now, diasValidadeAtendimento);
                sql += $", {CNPUtils.DataPSql(dataValidade, ConexaoDat.BancoDados)} ";
            }
            else sql += $", null";

            sql += ")";

            // Runs on the caller's transaction when one is given, so the attendance commits or
            // rolls back with the rest of the import.
            DbContext.Execute(sql, new { empresa, revenda, contato, usuarioLogado, vendedorLogado, cliente, clienteFat }, transaction, true);
        }
        #endregion

    }
}
