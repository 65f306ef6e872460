/*
 * Serves the parts search screen and its detail tabs. It builds SelRegistro pickers, assembles the
 * large item search SQL, works out which price policy a customer or user gets, and gathers
 * per-item data such as substitutions, allocations, movements, warehouse stock, orders and lot
 * discounts. Most methods take empresa and revenda plus an item code, build SQL text and map the
 * rows into DTO models. Some queries bind parameters through DbContext, others interpolate values
 * and run through Conexao.GetInstance(). Behaviour branches on the request origin from
 * SelPecaPaiOrigemModulo.TestaOrigem, on the dealer brand from GerRevendaModulo and on user
 * function checks from UsuariosModulo.VerificaFuncao, which gate several queries by throwing
 * BeltaroException; OrigemPreco and the private SQL fragment builders are shared by several
 * queries.
 */
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Geral;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Faturamento;
using Dapper;
using MelveLin.Faturamento.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.CRM.Modulo;
using Microsoft.AspNetCore.Http;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using System.Data;
using static MelveLin.DTO.Models.Pecas.PecaAlocacoesRequestModel;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using MelveLin.GestaoMateriaisConsumo;
using MelveLin.DTO.Responses.Tordavo;
using System.Web;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Utils.Model;
using System.Text.RegularExpressions;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.Pecas.Model;
using MelveLin.Utils.Extensions;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Has no fields of its own beyond the two constants, so every public method can be called on
    /// its own in any order; each one opens its own queries through DbContext or
    /// Conexao.GetInstance().
    /// </summary>
    public class SelPecaPaiModulo : BaseModulo
    {

        #region STATUS CODE

        /// <summary>
        /// HTTP 412 is the status put on the BeltaroException that is thrown when a user lacks a
        /// required function, or when opening the balcão attendance is refused.
        /// </summary>
        public const int CodigoStatusWarning = StatusCodes.Status412PreconditionFailed;
        /// <summary>
        /// HTTP 503 is the status ObtemEncomendas puts on its exception for an invalid year or
        /// month.
        /// </summary>
        public const int CodigoErroDoFront = StatusCodes.Status503ServiceUnavailable;

        #endregion

        #region CONSULTA SERVIÇOS SELPECAS

        #region CONSULTAS SELREGISTRO

        /// <summary>
        /// Builds a multi-select picker over every row of PEC_GRUPO, with no filter. Keys are
        /// string-typed and made of the Marca and Grupo columns with "." between fields. This is
        /// the same key shape that SqlConsultaItens hands to SQLChaveCompostaCNPUtilsV2 when
        /// filtro.GruposPecas is filled. `selecionado` carries the keys that should appear as
        /// already chosen.
        /// </summary>
        public CNPComponentes.SelRegistro SelecionaGruposPecas(string selecionado)
        {
            CNPComponentes.SelRegistro selSeleciona = new CNPComponentes.SelRegistro();

            selSeleciona.fChaveTipoString = true;
            selSeleciona.fSeparadorCampo = ".";
            selSeleciona.fCampoChave = "Marca;Grupo";

            selSeleciona.Colunas = new string[] { "Marca", "Grupo", "Descrição", "Empresa" };
            selSeleciona.fCommandText = "SELECT MARCA, GRUPO, DES_GRUPO, EMPRESA FROM PEC_GRUPO ";

            selSeleciona.fIndice = 0;
            selSeleciona.fMultiplaEscolha = true;
            selSeleciona.fSelecionados = selecionado;
            selSeleciona.execute();

            return selSeleciona;
        }

        /// <summary>
        /// Multi-select brand picker that lists only brands whose INATIVA flag is not 'S'. COALESCE
        /// makes a null flag count as active. Rows are sorted by brand name, the key is the brand
        /// code alone, and the "Nome" column is named as the description column.
        /// </summary>
        public CNPComponentes.SelRegistro SelecionaMarca(string selecionado)
        {
            CNPComponentes.SelRegistro selSeleciona = new CNPComponentes.SelRegistro();

            selSeleciona.fChaveTipoString = true;
            selSeleciona.fSeparadorCampo = ".";
            selSeleciona.fCampoChave = "Marca";

            selSeleciona.Colunas = new string[] { "Marca", "Nome" };
            selSeleciona.fCommandText = "SELECT MARCA, NOME_MARCA FROM GER_MARCA WHERE COALESCE(INATIVA,'N') <> 'S' ORDER BY NOME_MARCA ";
            selSeleciona.fIndice = 0;
            selSeleciona.fMultiplaEscolha = true;
            selSeleciona.fSelecionados = selecionado;
            selSeleciona.fCampoDescricao= "Nome";
            selSeleciona.execute();

            return selSeleciona;
        }

        /// <summary>
        /// Calls VerificaFuncao once for each code in the fixed array, so the result holds exactly
        /// one RespostaFuncao per code, in the same order as the array. Inserting or removing a
        /// code shifts the position of every later answer.
        /// </summary>
        public List<RespostaFuncao> VerificaFuncoes(int codigoUsuario)
        {
            int[] funcoes = new int[] { 14, 15, 16, 17, 39, 51, 55, 71, 78, 82, 83, 131, 153, 189, 249, 503, 700, 715, 785, 871, 894, 990 };

            List<RespostaFuncao> respostas = new List<RespostaFuncao>();

            foreach (int funcao in funcoes)
            {
                respostas.Add(UsuariosModulo.VerificaFuncao(codigoUsuario, funcao));
            }

            return respostas;
        }

        /// <summary>
        /// Single-choice picker of customer categories with a numeric composite key
        /// "Código;Descrição"; no row is preselected.
        /// </summary>
        public CNPComponentes.SelRegistro SelRegistroCategoriaCliente(IdentificadorBaseAtendimentoModel filtro)
        {
            // When the origin does not allow item simulation (TestaSePermiteSimulacaoDeItens
            // returns 0 or less), the always-false " WHERE 1 = 2 " is appended. The picker then
            // runs but lists nothing; otherwise every category is listed.
            string filtroConsulta = SelPecaPaiOrigemModulo.TestaOrigem(filtro).TestaSePermiteSimulacaoDeItens() > 0 ? "" : " WHERE 1 = 2 ";

            CNPComponentes.SelRegistro selSeleciona = new CNPComponentes.SelRegistro();
            selSeleciona.fChaveTipoString = false;

            selSeleciona.fCampoChave = "Código;Descrição";
            selSeleciona.fSeparadorCampo = ".";
            selSeleciona.fSeparadorRegistro = ",";
            selSeleciona.Colunas = new string[] { "Código", "Descrição" };

            selSeleciona.fCommandText = "select CATEGORIA, DES_CATEGORIA_CLIENTE from FAT_CATEGORIA_CLIENTE " + filtroConsulta;
            selSeleciona.fIndice = 0;
            selSeleciona.fMultiplaEscolha = false;
            selSeleciona.fSelecionados = "";
            selSeleciona.execute();

            return selSeleciona;
        }

        /// <summary>
        /// Single-choice state picker that always preselects the store's own UF. When simulation is
        /// not allowed it also lists only that UF. Example: a store in state "SP" without
        /// simulation shows just the SP row, already selected.
        /// </summary>
        public CNPComponentes.SelRegistro SelRegistroEstado(IdentificadorBaseAtendimentoModel filtro, bool somenteCodigo)
        {

            string ufLoja = GerRevendaModulo.GetUF(filtro.Empresa, filtro.Revenda);
            // The UF from GetUF is pasted into the WHERE text as a quoted literal; with simulation
            // allowed the filter is empty and every state is listed, ordered by UF.
            string filtroConsulta = SelPecaPaiOrigemModulo.TestaOrigem(filtro).TestaSePermiteSimulacaoDeItens() > 0 ? "" : " WHERE UF = '" + ufLoja + "' ";

            CNPComponentes.SelRegistro selSeleciona = new CNPComponentes.SelRegistro();
            selSeleciona.fChaveTipoString = false;

            // With somenteCodigo the key is the code column alone, otherwise the key joins code
            // and description, so callers receive different key strings for the same selection.
            selSeleciona.fCampoChave = somenteCodigo ? "Código" : "Código;Descrição";
            selSeleciona.fSeparadorCampo = ".";
            selSeleciona.fSeparadorRegistro = ",";
            selSeleciona.Colunas = new string[] { "Código", "Descrição" };

            selSeleciona.fCommandText = @"select UF, 
                                            NOME as Nome
                                         from GER_ESTADO " + filtroConsulta + @"
                                         order by UF";
            selSeleciona.fIndice = 0;
            selSeleciona.fMultiplaEscolha = false;
            selSeleciona.fSelecionados = ufLoja;
            selSeleciona.execute();

            return selSeleciona;
        }

        public CNPComponentes.SelRegistro SelRegistroTipoTransacao(IdentificadorBaseAtendimentoModel filtro)
        {
            // The base query below already has a WHERE clause, so the always-false filter is
            // appended with AND instead of WHERE; the list is empty when simulation is not
            // allowed.
            string filtroConsulta = SelPecaPaiOrigemModulo.TestaOrigem(filtro).TestaSePermiteSimulacaoDeItens() > 0 ? "" : " AND 1 = 2 ";

            CNPComponentes.SelRegistro selSeleciona = new CNPComponentes.SelRegistro();
            selSeleciona.fChaveTipoString = false;

            selSeleciona.fCampoChave = "Código;Descrição";
            selSeleciona.fSeparadorCampo = ".";
            selSeleciona.fSeparadorRegistro = ",";
            selSeleciona.Colunas = new string[] { "Código", "Descrição" };

            // A null INATIVO_CONSULTAS counts as active, because the OR branch keeps rows where
            // the flag was never set.
            selSeleciona.fCommandText = "select TIPO_TRANSACAO, DES_TIPO_TRANSACAO from FAT_TIPO_TRANSACAO where ((INATIVO_CONSULTAS <> 'S') or (INATIVO_CONSULTAS is null)) " + filtroConsulta;
            selSeleciona.fIndice = 0;
            selSeleciona.fMultiplaEscolha = false;
            selSeleciona.fSelecionados = "";
            selSeleciona.execute();

            return selSeleciona;
        }

        /// <summary>
        /// Reads four columns of a single stock item through bound :Empresa and :ItemEstoque
        /// parameters and maps them by alias onto PecaAutoGiroModel.
        /// </summary>
        public PecaAutoGiroModel ConsultaAutoGiro(int empresa, int itemEstoque)
        {
            string sql = @"select
                            DEMANDA_DIARIA_GMB ZeraDemandaDiaria,
                            ITEM_DE_FABRICA ItemOriginal,
                            PRECO_GARANTIA_BALCAO GarantiaBalcao,
                            PRECO_BASE_GARANTIA BaseGarantia
                        from
                            PEC_ITEM_ESTOQUE
                        where
                            EMPRESA = :Empresa
                            and ITEM_ESTOQUE = :ItemEstoque";

            return DbContext.Obter<PecaAutoGiroModel>(sql, new { Empresa = empresa, ItemEstoque = itemEstoque });
        }

        /// <summary>
        /// Fills the tab in two steps. First it reads the supplier row of the item's own supplier,
        /// found through a subselect on PEC_ITEM_ESTOQUE.FORNECEDOR. Then it reads the item's
        /// classifieds row for this revenda. Both queries use bound parameters.
        /// </summary>
        public PecaFordModel ConsultaAbaFord(int empresa, int revenda, int itemEstoque)
        {
            var retorno = new PecaFordModel();

            var sql = @"select
                            DES_FORNECEDOR Descricao,  
                            VAL_MINIMO_PEDIDO ValorMinimoPedido,
                            COD_FORNECEDOR Codigo
                        from
	                        FOR_FORNECEDOR
                        where 
	                        EMPRESA = :Empresa
                        and COD_FORNECEDOR = (select 
                                                    FORNECEDOR
                                                from
                                                    PEC_ITEM_ESTOQUE
                                                where
                                                    EMPRESA = :Empresa
                                                    and ITEM_ESTOQUE = :ItemEstoque)";

            var parametros = new { Empresa = empresa, ItemEstoque = itemEstoque };

            retorno.FornecedorDsh = DbContext.Obter<PecaFornecedorDshModel>(sql,
                parametros);

            sql = @"select
                       TIPO_ANUNCIO TipoAnuncio,
                       TRANSMITIDO Transmitido,
                       QUANTIDADE_ANUNCIO QuantidadeAnuncio,
                       VAL_UNITARIO ValorUnitario,
                       PER_DESCONTO  PercentualDesconto      
                    from
                        FOR_BOLSA_ITEM
                    where
                        EMPRESA = :Empresa
                        and REVENDA = :Revenda  
                        and ITEM_ESTOQUE = :ItemEstoque";

            var classificados = DbContext.Obter<PecaClassificadosModel>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque });
            // Once an ad is transmitted ('S'), its stored TipoAnuncio is replaced by
            // EletronicaFiscal before it is returned. The null-conditional lets a missing
            // classifieds row pass through as null.
            if (classificados?.Transmitido == 'S')
            {
                classificados.TipoAnuncio = PecaClassificadosModel.Anuncio.EletronicaFiscal;
            }
            retorno.ClassificadosPecas = classificados;
            return retorno;
        }

        /// <summary>
        /// Department picker for the current empresa and revenda. The origin supplies a default
        /// department, derived from the contact where relevant. That default is preselected and,
        /// unless ObterFiltroConsultaSelRegistro lifts it, it is also the only department listed.
        /// </summary>
        public CNPComponentes.SelRegistro SelRegistroGerDepartamento(IdentificadorBaseAtendimentoModel filtro, long? contato)
        {
            int? departamentoPadrao = SelPecaPaiOrigemModulo.TestaOrigem(filtro).DepartamentoOrigem(contato);
            var filtroConsulta = ObterFiltroConsultaSelRegistro(filtro, departamentoPadrao);

            var selSeleciona = new CNPComponentes.SelRegistro();
            selSeleciona.fChaveTipoString = false;
            selSeleciona.fSeparadorCampo = ".";
            selSeleciona.fSeparadorRegistro = ",";
            selSeleciona.fCampoChave = "Depto.;Descrição";
            selSeleciona.Colunas = new string[] { "Depto.", "Descrição" };
            selSeleciona.fCommandText = " select DEPARTAMENTO, NOME "+
                "   from GER_DEPARTAMENTO "+
                "  where EMPRESA = " + filtro.Empresa.ToString() +
                "    and REVENDA = " + filtro.Revenda.ToString() + filtroConsulta +
                " ORDER BY DEPARTAMENTO";

            selSeleciona.fIndice = 0;
            selSeleciona.fMultiplaEscolha = false;
            // A null default turns into an empty string here, so nothing is preselected and the
            // list is not narrowed.
            selSeleciona.fSelecionados = departamentoPadrao.ToString();
            selSeleciona.execute();

            return selSeleciona;
        }

        /// <summary>
        /// Returns the extra WHERE fragment that narrows departments to the default. Example:
        /// default 12, simulation allowed, but the user lacks function 715, so the result is " and
        /// DEPARTAMENTO = 12 ". With both simulation and the function, or with no default, it
        /// returns "".
        /// </summary>
        private string ObterFiltroConsultaSelRegistro(IdentificadorBaseAtendimentoModel filtro, int? departamentoPadrao)
        {
            // Both conditions must hold to lift the restriction; clearing the parameter only
            // affects this local copy.
            if (SelPecaPaiOrigemModulo.TestaOrigem(filtro).TestaSePermiteSimulacaoDeItens() > 0 &&
                UsuariosModulo.VerificaFuncao(filtro.Usuario, 715).UsuarioPossuiFuncao == "S")
            {
                departamentoPadrao = null;
            }

            if (departamentoPadrao == null)
            {
                return "";
            }

            return " and DEPARTAMENTO = " + departamentoPadrao.Value + " ";
        }

        /// <summary>
        /// Paged version of the department list. It uses the same origin default and the same
        /// filter fragment as SelRegistroGerDepartamento, but leaves :Empresa and :Revenda as named
        /// parameters in the text and hands them, together with "NOME", to SQLPaginationExecute.
        /// </summary>
        public SQLPaginacaoResultado<GerDepartamentoFiltro> ObterGerDepartamentoPaginado(
            SQLPaginacaoRequest<GerDepartamentoFiltro, GerDepartamentoDadosAdicionais> request)
        {
            var commandoText = "Select DEPARTAMENTO, NOME " +
                    "From GER_DEPARTAMENTO Where EMPRESA = :Empresa and REVENDA = :Revenda " +
                    ObterFiltroConsultaSelRegistro(request.DadosAdicionais,
                        SelPecaPaiOrigemModulo.TestaOrigem(request.DadosAdicionais).DepartamentoOrigem(request.DadosAdicionais.Contato));

            return new CNPComponentes.SQLPaginacao().SQLPaginationExecute<
                GerDepartamentoFiltro,
                GerDepartamentoDadosAdicionais,
                GerDepartamentoFiltro>(request, commandoText.ToString(), true, "NOME");
        }
        #endregion
        /// <summary>
        /// Walks back through a chain of substitutions. It first finds the rows whose current
        /// public code is itemEstoquePublico, then calls itself for each previous code found.
        /// Example: C replaced B (internal code 20) and B replaced A (code 10). The call for C
        /// returns B's row, then recurses on B with "20" excluded and adds A's row. itensJaListados
        /// carries the internal codes already collected, so each relation is listed once.
        /// </summary>
        public List<ItensSubstituidosSelPecaPaiModel> ConsultaItensSubstituidos(int empresa, int revenda, string itemEstoquePublico, string itensJaListados = "")
        {
            List<ItensSubstituidosSelPecaPaiModel> listaConsulta = new();

            // Single quotes are doubled so that a public code containing an apostrophe stays
            // inside the quoted SQL literal.
            var itemEstoquePublicoSeguro = itemEstoquePublico?.Replace("'", "''");

            var query = @$" SELECT 
                    ITEM_ESTOQUE_ANT ItemSubstituido,
                    ITEM_ESTOQUE_PUB ItemSubstituto,
                    ITEM_ESTOQUE CodigoItemSubstituido,
                    USUARIO CodigoUsuario,
                    DTA_ALTERACAO DataUltimaAlteracao
                FROM PEC_ITEM_SUBSTITUIDO
                WHERE EMPRESA = {empresa} AND ITEM_ESTOQUE_PUB = '{itemEstoquePublicoSeguro}' ";

            // itensJaListados is a comma-separated list of numeric internal codes, pasted as is
            // into NOT IN. The default "" means a top-level call with nothing excluded.
            if (itensJaListados.Length > 0)
            {
                query += " AND ITEM_ESTOQUE NOT IN (" + itensJaListados + ") ";
            }

            var relacoesItens = Conexao.GetInstance().ObterLista<ItensSubstituidosSelPecaPaiModel>(query);

            listaConsulta.AddRange(relacoesItens);

            // Before recursing, the codes found at this level are appended to the exclusion list.
            // Sibling and deeper calls then skip them, which stops the recursion from looping on
            // circular substitutions.
            if (relacoesItens != null && relacoesItens.Count > 0)
            {
                var separadorVirgula = itensJaListados.Length > 0 ? ", " : "";
                var removedorReembolso = itensJaListados;

                foreach (var item in relacoesItens)
                {
                    removedorReembolso += separadorVirgula + item.CodigoItemSubstituido;

                    // After the first code, every later code needs a ", " prefix, whether or not
                    // the list was empty on entry.
                    separadorVirgula = ", ";
                }

                // Each recursive call receives the list as it has grown so far. Codes returned
                // from deeper levels are added too, so later siblings do not list them again.
                foreach (var item in relacoesItens)
                {
                    var itensBuscaSegundaInterecao = ConsultaItensSubstituidos(empresa, revenda,
                        item.ItemSubstituido, removedorReembolso);

                    if (itensBuscaSegundaInterecao != null && itensBuscaSegundaInterecao.Count > 0)
                    {
                        listaConsulta.AddRange(itensBuscaSegundaInterecao);

                        foreach (var consulta in itensBuscaSegundaInterecao)
                        {
                            removedorReembolso += $", {consulta.CodigoItemSubstituido}";
                        }
                    }
                }
            }

            // Only the outermost call, recognised by an empty exclusion list, enriches the rows.
            // By then listaConsulta holds the results of every level, so each row gets exactly one
            // BuscaUltimasMovimentacoes lookup.
            if (itensJaListados.Length == 0)
            {
                foreach (var item in listaConsulta)
                {
                    var auxString = BuscaUltimasMovimentacoes(empresa, revenda, item);

                    item.DataUltimaCompra = auxString.DataUltimaCompra;
                    item.DataUltimaSaida = auxString.DataUltimaSaida;
                    item.NotaFiscalUltimaCompra = auxString.NotaFiscalUltimaCompra;
                    item.NotaFiscalUltimaSaida = auxString.NotaFiscalUltimaSaida;
                }
            }

            return listaConsulta;
        }

        /// <summary>
        /// Returns a fresh model that carries only the last outgoing and last incoming invoice
        /// number and date of the substituted item. Both stay null when no matching movement
        /// exists.
        /// </summary>
        private ItensSubstituidosSelPecaPaiModel BuscaUltimasMovimentacoes(int empresa, int revenda, ItensSubstituidosSelPecaPaiModel item)
        {
            var itemConsulta = new ItensSubstituidosSelPecaPaiModel
            {
                DataUltimaCompra = null,
                DataUltimaSaida = null,
                NotaFiscalUltimaCompra = null,
                NotaFiscalUltimaSaida = null
            };

            // sql2 is the shared base: item movement lines joined to their invoice header and
            // transaction type for this empresa, revenda and item. The two queries below add their
            // own type filters to it.
            string sql2 = $@" SELECT 
                        FMC.NUMERO_NOTA_FISCAL NF, 
                        FMC.DTA_ENTRADA_SAIDA DTA
                    FROM FAT_MOVIMENTO_ITEM FMI
                    INNER JOIN FAT_MOVIMENTO_CAPA FMC ON 
                        (FMI.EMPRESA = FMC.EMPRESA 
                        AND FMI.REVENDA = FMC.REVENDA 
                        AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                        AND  FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                        AND  FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                        AND  FMI.CONTADOR = FMC.CONTADOR) 
                    INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                    WHERE FMC.EMPRESA = {empresa} AND FMC.REVENDA = {revenda}
                        AND FMI.ITEM_ESTOQUE = {item.CodigoItemSubstituido} ";

            // Last exit: a finalized ('F') movement of an outgoing type ('S') with subtype 'N'
            // whose OPERACAO is the highest among such movements of the item. When several lines
            // share that operation, the first row wins.
            string sql = $@" {sql2}
                        AND FTT.TIPO = 'S' 
                        AND FMC.STATUS = 'F'
                        AND FTT.SUBTIPO_TRANSACAO = 'N'
                        AND FMC.OPERACAO = (SELECT MAX(FMC2.OPERACAO) 
                            FROM FAT_MOVIMENTO_ITEM FMI2 INNER JOIN FAT_MOVIMENTO_CAPA FMC2 
                            ON  (FMI2.EMPRESA = FMC2.EMPRESA 
                                AND   FMI2.REVENDA = FMC2.REVENDA 
                                AND   FMI2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL 
                                AND   FMI2.SERIE_NOTA_FISCAL  = FMC2.SERIE_NOTA_FISCAL 
                                AND   FMI2.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO 
                                AND   FMI2.CONTADOR       = FMC2.CONTADOR) 
                            INNER JOIN FAT_TIPO_TRANSACAO FTT2 ON (FMI2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO) 
                            WHERE FMI2.EMPRESA = {empresa} 
                                AND FMI2.REVENDA = {revenda}
                                AND FMI2.ITEM_ESTOQUE = {item.CodigoItemSubstituido} 
                                AND FTT2.TIPO = 'S'
                                AND FMC2.STATUS = 'F'
                                AND FTT2.SUBTIPO_TRANSACAO = 'N')";

            var dtbUltimasMovimentacoes = Conexao.GetInstance().GetData(sql);

            // Fields are filled only if the first row has a non-empty date. An unparsable invoice
            // number becomes 0, and an unparsable date falls back to DateTime.Now.
            if (dtbUltimasMovimentacoes.Tables.Count > 0 &&
                dtbUltimasMovimentacoes.Tables[0].Rows.Count > 0 &&
                dtbUltimasMovimentacoes.Tables[0].Rows[0]["DTA"].ToString().Length > 0)
            {
                itemConsulta.NotaFiscalUltimaSaida =
                  long.TryParse(dtbUltimasMovimentacoes.Tables[0].Rows[0]["NF"].ToString(), out long auxInt) ? auxInt : 0;
                DateTime auxDate;
                itemConsulta.DataUltimaSaida = (DateTime.TryParse(
                  dtbUltimasMovimentacoes.Tables[0].Rows[0]["DTA"].ToString(), out auxDate)
                    ? auxDate : DateTime.Now);
            }

            // Last entry: the same base restricted to incoming ('E'), finalized, subtype 'N'
            // movements. Here it is ordered by date and then invoice number, both descending, and
            // only the first row is read.
            sql = $" {sql2}" + @"
                        AND FTT.TIPO = 'E' 
                        AND FMC.STATUS = 'F'
                        AND FTT.SUBTIPO_TRANSACAO = 'N'
                    ORDER BY FMC.DTA_ENTRADA_SAIDA DESC, FMC.NUMERO_NOTA_FISCAL DESC ";

            dtbUltimasMovimentacoes = Conexao.GetInstance().GetData(sql);

            if (dtbUltimasMovimentacoes.Tables.Count > 0 &&
                dtbUltimasMovimentacoes.Tables[0].Rows.Count > 0 &&
                dtbUltimasMovimentacoes.Tables[0].Rows[0]["DTA"].ToString().Length > 0)
            {
                itemConsulta.NotaFiscalUltimaCompra =
                  long.TryParse(dtbUltimasMovimentacoes.Tables[0].Rows[0]["NF"].ToString(), out long auxInt) ? auxInt : 0;
                DateTime auxDate;
                itemConsulta.DataUltimaCompra = (DateTime.TryParse(
                  dtbUltimasMovimentacoes.Tables[0].Rows[0]["DTA"].ToString(), out auxDate)
                    ? auxDate : DateTime.Now);
            }

            return itemConsulta;
        }

        /// <summary>
        /// Looks up the policy of the customer's default segment through the contact's customer.
        /// Only the first character of the value counts, and only '0' to '4' is accepted. Example:
        /// "3" gives 3; "7" or "A" gives null.
        /// </summary>
        private int? PoliticaPrecoSegmento(int empresa, int revenda, long codigoContato)
        {
            string sql = $@"select FS.POLITICA_VENDAPC aux from FAT_SEGMENTO FS, FAT_CLIENTE FC 
                INNER JOIN CAC_CONTATO CC ON 
                    CC.EMPRESA = {empresa} and CC.REVENDA = {revenda} and CC.CONTATO = {codigoContato}
                where FC.SEGMENTO_PADRAO = FS.SEGMENTO AND FC.CLIENTE = CC.CLIENTE";

            AuxModel aux = Conexao.GetInstance().Obter<AuxModel>(sql, true);

            if (aux != null &&
                aux.aux != null &&
                (aux.aux[0] >= '0' && aux.aux[0] <= '4'))
            {
                return aux.aux[0] - '0';
            }

            return null;
        }

        /// <summary>
        /// vColumn names the FAT_CLIENTE column to read and is pasted in as an identifier.
        /// SelecionaPoliticaPreco passes POLITICA_PECAS_OFICINA or POLITICA_PECAS_BALCAO. The first
        /// character is mapped to 0 to 4 just like the segment lookup.
        /// </summary>
        private int? PoliticaPrecoPecas(int empresa, int revenda, long codigoContato, string vColumn)
        {
            string sql = $@"select FC.{vColumn} aux from FAT_CLIENTE FC
                INNER JOIN CAC_CONTATO CC ON 
                    CC.EMPRESA = {empresa} and CC.REVENDA = {revenda} and CC.CONTATO = {codigoContato}
                WHERE FC.CLIENTE = CC.CLIENTE ";

            AuxModel aux = Conexao.GetInstance().Obter<AuxModel>(sql, true);

            if (aux != null &&
                aux.aux != null &&
                (aux.aux[0] >= '0' && aux.aux[0] <= '4'))
            {
                return aux.aux[0] - '0';
            }

            return null;
        }

        /// <summary>
        /// Reads the user's own policy with a bound parameter. Unlike the other lookups, any
        /// integer that parses is returned without a 0 to 4 range check; a null or non-numeric
        /// value gives null.
        /// </summary>
        private int? PoliticaPrecoUsuario(int codigoUsuario)
        {
            string sql = @"select POLITICA_VENDAPC from GER_USUARIO where 
                        USUARIO = :codigoUsuario";

            if (int.TryParse(DbContext.Obter<string>(sql, new { codigoUsuario }), out int politica))
            {
                return politica;
            }

            return null;
        }

        /// <summary>
        /// Policy stored on the balcão attendance rows of this contact (ATENDE_BALCAO); GetScalar
        /// converts the value to int? with typeof(int).
        /// </summary>
        private int? PoliticaPrecoPecPecBalcao(int empresa, int revenda, long contato)
        {
            string sql = $@"select POLITICA from PEC_PECA_BALCAO where 
                        EMPRESA = {empresa} AND REVENDA = {revenda} AND ATENDE_BALCAO = {contato}";

            return Conexao.GetInstance().GetScalar<int?>(sql, typeof(int));
        }

        /// <summary>
        /// Policy stored on the workshop request of this contact, mapped from its first character
        /// '0' to '4' like the other lookups.
        /// </summary>
        private int? PoliticaPrecoOficina(int empresa, int revenda, long codigoContato)
        {
            string sql = $@"select POLITICA_PRECO_PECA aux from OFI_SOLICITACAO where 
                        EMPRESA = {empresa} and REVENDA = {revenda} and CONTATO = {codigoContato}";

            AuxModel aux = Conexao.GetInstance().Obter<AuxModel>(sql, true);

            if (aux != null &&
                aux.aux != null &&
                (aux.aux[0] >= '0' && aux.aux[0] <= '4'))
            {
                return aux.aux[0] - '0';
            }

            return null;
        }

        /// <summary>
        /// Builds the list of price policies offered to the attendance, picks the selected one and
        /// decides whether the user may change it. Entry 0 is always present. Entries 1 to 4 come
        /// from PEC_PARAMETRO columns. The selected policy is searched for in contact, customer,
        /// segment, attendance and user data, in an order that depends on the origin.
        /// </summary>
        public FormacaoDePrecoModel SelecionaPoliticaPreco(IdentificadorBaseAtendimentoModel filtro, long? codigoContato, int? selecionados, bool atendimentobalcao = false)
        {
            bool permiteSelecao = false;
            int politicaSelecionada = 0;

            // These DMS parameters are used only at the end: PoliticaPrecosIndividualizada = 'S'
            // blocks policy choice whatever else is decided.
            var parametros = new PecParametrosDMSModulo().ObterParametrosPecasDMS(filtro.Empresa, filtro.Revenda);

            List<PoliticaPrecoModel> politicasPreco = new List<PoliticaPrecoModel>();
            PoliticaPrecoModel padrao = new PoliticaPrecoModel
            {
                CodigoPolitica = 0
            };
            // Only the label of entry 0 depends on atendimentobalcao; its code is always 0.
            if (atendimentobalcao)
            {
                padrao.DescricaoPoliticaPreco = "Política de Preço 0 (249)";
            }
            else
            {
                padrao.DescricaoPoliticaPreco = "Preço Público";
            }
            politicasPreco.Add(padrao);

            string sql;

            // The four policies live in numbered columns of a single PEC_PARAMETRO row, so the
            // column names are built from i. Example: i = 2 reads DES_POLITICA_2, PCT_POLITICA_2
            // and PCT_POLITICA2_GAR.
            for (int i = 1; i <= 4; i++)
            {
                sql = $@"SELECT 
                        {i} CodigoPolitica,
                        DES_POLITICA_{i} DescricaoPoliticaPreco,
                        PCT_POLITICA_{i} PercentualSobrePrecoPublico,
                        PCT_POLITICA{i}_GAR PercentualSobrePrecoGarantia
                    FROM PEC_PARAMETRO
                    WHERE EMPRESA = {filtro.Empresa} AND REVENDA = {filtro.Revenda}
                ";
                PoliticaPrecoModel politicaPrecoModel = Conexao.GetInstance().Obter<PoliticaPrecoModel>(sql, false);

                // A policy is skipped when both percentages are null or within ±0.00001 of zero. A
                // policy with a description but zero percentages is therefore not offered. The
                // Autoshop variant below uses a different test.
                if ((politicaPrecoModel.PercentualSobrePrecoPublico == null || 
                     politicaPrecoModel.PercentualSobrePrecoPublico <= 0.00001 && politicaPrecoModel.PercentualSobrePrecoPublico >= -0.00001) &&
                    (politicaPrecoModel.PercentualSobrePrecoGarantia == null ||
                     politicaPrecoModel.PercentualSobrePrecoGarantia <= 0.00001 && politicaPrecoModel.PercentualSobrePrecoGarantia >= -0.00001))
                {
                    continue;
                }

                // One usable policy is enough to enable the selection branch below; if none is
                // found, only entry 0 remains.
                permiteSelecao = true;

                // Only the public-price percentage is turned into a fraction, for example 12.5
                // becomes 0.125; the guarantee percentage is returned as stored, and a null public
                // percentage becomes 0.
                if (politicaPrecoModel.PercentualSobrePrecoPublico != null)
                {
                    politicaPrecoModel.PercentualSobrePrecoPublico =
                        politicaPrecoModel.PercentualSobrePrecoPublico.Value / 100;
                }
                else
                {
                    politicaPrecoModel.PercentualSobrePrecoPublico = 0;
                }

                // Blank descriptions get a generated label, for example "2 - POLÍTICA 2", or the
                // numbered balcão label when atendimentobalcao is set.
                if (politicaPrecoModel.DescricaoPoliticaPreco == null || politicaPrecoModel.DescricaoPoliticaPreco.Trim().Length == 0)
                {
                    if (atendimentobalcao)
                    {
                        politicaPrecoModel.DescricaoPoliticaPreco = $"Política de Preço {i} (249)";
                    }
                    else
                    {
                        politicaPrecoModel.DescricaoPoliticaPreco = $"{i} - POLÍTICA {i}";
                    }
                }

                politicasPreco.Add(politicaPrecoModel);
            }

            // With no usable policy, entry 0 is relabelled, the selected policy stays 0, and
            // permiteSelecao stays false, so no choice is offered.
            if (!permiteSelecao)
            {
                politicasPreco[0].DescricaoPoliticaPreco = "Não há política";
                politicasPreco[0].CodigoPolitica = 0;
            }
            else
            {
                int? politica = null;

                // Workshop origins need a contact. The workshop request policy is tried first,
                // then the customer's workshop column. Setting permiteSelecao to false here is
                // later overwritten by the function 249 check.
                if (SelPecaPaiOrigemModulo.TestaOrigem(filtro).ConsideraPoliticaDePrecoOficina())
                {
                    if (codigoContato != null)
                    {
                        permiteSelecao = false;

                        politica = PoliticaPrecoOficina(filtro.Empresa, filtro.Revenda, codigoContato.Value);

                        if (politica == null)
                        {
                            politica = PoliticaPrecoPecas(filtro.Empresa, filtro.Revenda, codigoContato.Value, "POLITICA_PECAS_OFICINA");
                        }
                    }
                    else
                    {
                        // A workshop origin without a contact is rejected with status 503 instead
                        // of falling back to the user policy.
                        throw new BeltaroException("Obrigatório informar o contato no atendimento de Oficina", "", null, StatusCodes.Status503ServiceUnavailable);
                    }
                }
                else if (codigoContato != null)
                {
                    // For other origins with a contact the order is: customer's balcão column,
                    // then the segment policy, then the policy stored on the balcão attendance
                    // rows. The first non-null value wins.
                    politica = PoliticaPrecoPecas(filtro.Empresa, filtro.Revenda, codigoContato.Value, "POLITICA_PECAS_BALCAO");

                    if (politica == null)
                    {
                        politica = PoliticaPrecoSegmento(filtro.Empresa, filtro.Revenda, codigoContato.Value);
                    }

                    if (politica == null)
                    {
                        politica = PoliticaPrecoPecPecBalcao(filtro.Empresa, filtro.Revenda, codigoContato.Value);
                    }
                }

                // The user's own policy applies only when nothing was found for the contact,
                // including when there is no contact at all.
                if (politica == null)
                {
                    politica = PoliticaPrecoUsuario(filtro.Usuario);

                    if (politica != null)
                    {
                        permiteSelecao = false;
                    }
                }

                // With no policy found anywhere, the selection stays 0 in either case;
                // UsaPoliticaPadrao only changes permiteSelecao, and that is overwritten again
                // just below.
                if (politica != null)
                {
                    politicaSelecionada = politica.Value;
                }
                else if (PecParametroModulo.UsaPoliticaPadrao(filtro.Empresa, filtro.Revenda))
                {
                    permiteSelecao = false;
                    politicaSelecionada = 0;
                }

                // permiteSelecao is reassigned here from function 249 alone, so the earlier
                // assignments in this branch do not reach the result.
                if (UsuariosModulo.VerificaFuncao(filtro.Usuario, 249).UsuarioPossuiFuncao == "S")
                {
                    permiteSelecao = true;
                }
                else
                {
                    permiteSelecao = false;
                }

                // Function 785 always allows selection. Without it, selection is blocked as soon
                // as parts are already selected. With a contact, the count comes from
                // GetPecasSelecionadas and replaces the `selecionados` argument.
                if (UsuariosModulo.VerificaFuncao(filtro.Usuario, 785).UsuarioPossuiFuncao == "S")
                {
                    permiteSelecao = true;
                }
                else
                {
                    if (codigoContato != null)
                    {
                        selecionados = AtendimentoBalcaoModulo.GetPecasSelecionadas(
                            filtro.Empresa, filtro.Revenda, codigoContato.Value, false, null).Count;
                    }

                    if (selecionados.HasValue && selecionados.Value > 0)
                    {
                        permiteSelecao = false;
                    }
                }
            }

            // AceitaEscolherPolitica needs both conditions. Example: individualized policies 'S'
            // gives false even for a user holding function 249.
            return new FormacaoDePrecoModel
            {
                AceitaEscolherPolitica = parametros.PoliticaPrecosIndividualizada != 'S' && permiteSelecao,
                PoliticasDePreco = politicasPreco,
                PoliticaSelecionada = politicaSelecionada
            };
        }

        /// <summary>
        /// Runs the alternative-items query from MontaSqlItensAlternativos, then asks
        /// PecItemRevendaModulo for the balcão available quantity of each row. Each row uses its
        /// own revenda, because the query returns one row per revenda that stocks the referenced
        /// item.
        /// </summary>
        public List<ItensAlternativosModel> ObtemItensAlternativos(SelPecaFiltroOutrasInformacoesModel filtro)
        {
            var sql = MontaSqlItensAlternativos(filtro);

            List<ItensAlternativosModel> lista = Conexao.GetInstance().ObterLista<ItensAlternativosModel>(sql);

            PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();

            foreach (ItensAlternativosModel item in lista)
            {
                item.Disponivel = pecItemRevendaModulo.MovimentaItem(
                    filtro.Empresa, item.Revenda, item.CodigoEstoque,
                    "DISPONIVEL", "BALCAO", 0, null, null);
            }

            return lista;
        }

        /// <summary>
        /// Lists the items of a kit. The kit row is linked to the stock item through
        /// PEC_ITEM_RELACAO (PK.ITEM_ESTOQUE = TBR.ITEM_PUBLICO), and the price column comes from
        /// OrigemPreco for the requested valuation.
        /// </summary>
        public List<ItensDoKitModel> ObtemItensDoKit(SelPecaFiltroOutrasInformacoesModel filtro, int kit)
        {
            var from = "";
            var origemPreco = OrigemPreco(filtro.Valorizacao);
            
            // Only valuation "U" needs PEC_ITEM_REVENDA, because OrigemPreco then reads
            // PIR.CUS_ULT_COMPRA. The join is an outer join restricted to the requested revenda,
            // so kit items with no revenda row keep a null price.
            if (filtro.Valorizacao == "U")
            {
                from = $" LEFT OUTER JOIN PEC_ITEM_REVENDA PIR on " +
                    $"(PIR.ITEM_ESTOQUE = PK.ITEM_ESTOQUE AND PIR.EMPRESA = PK.EMPRESA AND PIR.REVENDA = {filtro.Revenda}) ";
            }
            
            var sql = @$"SELECT 
                        PK.KIT Kit,
                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePublico,
                        PIE.ITEM_ESTOQUE CodigoEstoque,
                        PK.QUANTIDADE Quantidade,
                        {origemPreco} Preco
                    FROM PEC_ITEM_RELACAO TBR, PEC_ITEM_ESTOQUE PIE, PEC_PECAS_KIT PK {from}
                    WHERE PK.EMPRESA = TBR.EMPRESA
                        AND PK.ITEM_ESTOQUE = TBR.ITEM_PUBLICO
                        AND TBR.EMPRESA = PIE.EMPRESA
                        AND TBR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                        AND PK.EMPRESA = {filtro.Empresa}
                        AND PK.KIT = {kit}
                        ORDER BY PIE.ITEM_ESTOQUE_PUB";
                     
            
            List<ItensDoKitModel> lista = Conexao.GetInstance().ObterLista<ItensDoKitModel>(sql);

            // The rows are sorted again in memory with string.Compare on the public code, which
            // uses the current culture's comparison. The final order can therefore differ from the
            // database ORDER BY.
            lista.Sort((item1, item2) =>
            {
                return string.Compare(item1.ItemEstoquePublico, item2.ItemEstoquePublico);
            });

            PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();

            // Availability is computed for the request's revenda, unlike the alternative items,
            // which use each row's own revenda.
            foreach (ItensDoKitModel item in lista)
            {
                item.Disponivel = pecItemRevendaModulo.MovimentaItem(
                    filtro.Empresa, filtro.Revenda, item.CodigoEstoque,
                    "DISPONIVEL", "BALCAO", 0, null, null);
            }

            return lista;
        }

        /// <summary>
        /// Turns a search text into a comparison fragment. "I" means starts with, "M" contains, "F"
        /// ends with, and any other value means exact equality. Example: "ABC" with "M" gives "like
        /// '%ABC%' ". Quotes are doubled first. A null text gives "like '%' " for "I" and " = '' "
        /// for exact.
        /// </summary>
        private string AjustaConsulta(string texto, String tipoPesquisa)
        {
            texto = texto?.Replace("'", "''");

            if (tipoPesquisa == "I")
            {
                return "like '" + texto + "%' ";
            }
            else if (tipoPesquisa == "M")
            {
                return "like '%" + texto + "%' ";
            }
            else if (tipoPesquisa == "F")
            {
                return "like '%" + texto + "' ";
            }
            else
            {
                return " = '" + texto + "' ";
            }
        }

        /// <summary>
        /// Builds the complete item search SELECT for the parts screen. It reads price and discount
        /// parameters, then picks cost, availability, price and catalog expressions from the
        /// valuation, origin, database type and user functions. It then appends joins and WHERE
        /// filters from the search fields. The returned text has its CRLF pairs removed.
        /// valorizacao may be changed to "K" inside the method, and that letter is also returned as
        /// a literal Valorizacao column.
        /// </summary>
        public string SqlConsultaItens(FiltroSelPecaPaiModel filtro, string tipoBancoDados, DateTime? dataProcessamento, string valorizacao)
        {
            PecParametroSelPrecoModel pecParametroSelPreco = PecParametroModulo.GetParametrosConsultaItens(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda);

            // TipoVisualizacaoDesconto "C" shows PCT_DESCONTO, any other value shows
            // PCT_DESCONTO_VENDA. The column is dropped unless MostrarDesconto is "S", and the PGD
            // join added later uses the same test, so both must change together.
            string percentualDesconto = (pecParametroSelPreco.TipoVisualizacaoDesconto == "C" ? " PGD.PCT_DESCONTO PercentualDesconto, " : " PGD.PCT_DESCONTO_VENDA PercentualDesconto, ");
            if ((pecParametroSelPreco.MostrarDesconto == null) || (pecParametroSelPreco.MostrarDesconto.ToUpper() != "S"))
            {
                percentualDesconto = "";
            }

            string pecCustoMedio = " PIE.PRECO_CUSTO CustoMedio, ";
            // Average cost is returned as 0 for valuation "M" and for origin code 29; otherwise
            // PIE.PRECO_CUSTO is returned.
            if (valorizacao == "M" ||
                filtro.ConfiguracaoBase.CodigoOrigem == 29)
            {
                pecCustoMedio = " 0 CustoMedio, ";
            }

            string pecCustoReposicao = " null CustoReposicao, ";
            // Replacement cost is computed only for users with function 988; everyone else gets a
            // null column. SQL Server needs the dbo. schema prefix on the CUSTO_REPOS function,
            // the other branch calls it unqualified, and either result is cast to numeric(11,2)
            // with 0 for null.
            if (new FuncoesGerais().PermissaoFuncao(filtro.ConfiguracaoBase.Usuario, 988, null))
            {
                if (tipoBancoDados == "SQLSERVER")
                {
                    pecCustoReposicao = " cast (coalesce(dbo.CUSTO_REPOS(PIR.EMPRESA, PIR.REVENDA, PIE.ITEM_ESTOQUE), 0) as numeric (11,2)) CustoReposicao, ";
                }
                else
                {
                    pecCustoReposicao = " cast (coalesce(CUSTO_REPOS(PIR.EMPRESA, PIR.REVENDA, PIE.ITEM_ESTOQUE), 0) as numeric (11,2)) CustoReposicao, ";
                }
            }

            var columnQtdCws = " 0 qtdCws, ";
            var joinCws = "";
            var whereCws = "";
            // The CWS joins and filters apply only when both the operation location and the CWS
            // customer ids are positive. The joins are INNER, so only items linked to that CWS
            // customer remain. QtdCws is the standard stock minus the customer's quantity.
            // Example: 10 standard and 4 at the customer gives 6.
            if ((filtro.IdLocalOperacaoCws > 0) && (filtro.IdClienteCws > 0))
            {
                columnQtdCws = " SCIC.QTD_ESTOQUE_PADRAO - SCIC.QTD_CLIENTE QtdCws, ";
                joinCws = $@" INNER JOIN SCA_CLIENTE_ITENS_CWS SCIC ON (SCIC.EMPRESA = PIE.EMPRESA
					                                   AND SCIC.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                                 INNER JOIN SCA_CLIENTE_CWS SCC ON (SCC.ID_CLIENTE_CWS = SCIC.ID_CLIENTE_CWS
							                                    AND SCC.EMPRESA = SCIC.EMPRESA
							                                    AND SCC.REVENDA = SCIC.REVENDA)
                                 INNER JOIN SCA_LOCAL_OPERACAO_CWS SLOC ON (SLOC.ID_LOCAL_OPERACAO = SCC.ID_LOCAL_OPERACAO
						                                AND SLOC.EMPRESA = SCC.EMPRESA
						                                AND SLOC.REVENDA = SCC.REVENDA) ";
                whereCws = $@" AND SLOC.ID_LOCAL_OPERACAO = {filtro.IdLocalOperacaoCws}
                                AND SCC.ID_CLIENTE_CWS = {filtro.IdClienteCws} ";
            }

            string departamentoOrigem = "0";
            // The third-party quantity expression is used instead of the formula only when
            // RecallLANRERIA is set further down.
            string qtdDisponivel = " CAST ( coalesce(PIR.QTD_PERTENCE_TERCEIROS, 0) AS NUMERIC(12,2) ) ";
            string FormulaQtdDisponivel;
            // The origin decides between the workshop and the balcão availability formula from
            // FormulasGerais; that expression becomes QuantidadeDisponivel and also drives the
            // catalog and SomenteDisponiveis filters.
            if (SelPecaPaiOrigemModulo.TestaOrigem(filtro.ConfiguracaoBase).CalcularDisponivelComFormulaOficina())
            {
                FormulaQtdDisponivel = FormulasGerais.FormulaDisponivelOficina;
            }
            else
            {
                FormulaQtdDisponivel = FormulasGerais.FormulaDisponivelBalcao;
            }
            // departamentoOrigem starts as the origin's default department for the contact. When
            // no default exists, the nullable ToString gives an empty string here.
            departamentoOrigem = SelPecaPaiOrigemModulo.TestaOrigem(filtro.ConfiguracaoBase).DepartamentoOrigem(filtro.Contato).ToString();
            AuxModel aux = null;
            // When markup departments are configured, the default department is checked against
            // that list in GER_DEPARTAMENTO. A match is kept as a " DepartamentoOrigem," select
            // column. Otherwise the variable becomes "", and this emptiness is tested again in the
            // markup decision below.
            if (!string.IsNullOrEmpty(pecParametroSelPreco.DepartamentosComPrecoMarkup))
            {
                aux = Conexao.GetInstance().Obter<AuxModel>(
                    @$"select DEPARTAMENTO aux FROM GER_DEPARTAMENTO WHERE 
                        EMPRESA = {filtro.ConfiguracaoBase.Empresa}
                        AND REVENDA = {filtro.ConfiguracaoBase.Revenda}
                        AND DEPARTAMENTO = {departamentoOrigem}
                        AND DEPARTAMENTO IN ( {pecParametroSelPreco.DepartamentosComPrecoMarkup} )
                    ", true);
            }
            if (aux != null && aux.aux != null && aux.aux.Trim().Length > 0)
            {
                departamentoOrigem = aux.aux + " DepartamentoOrigem,";
            }
            else
            {
                departamentoOrigem = "";
            }
            //SE ORCAMENTO ou Oficina - VALORIZO COM PREÇO 
            //SE ATENDIMENTO BALCÃO - VALORIZO COM MARKUP CASO ESTEJA LIGADO O PARAMETRO 
                //JÁ QUE A ENTRADA E SAIDA NO ESTOQUE É VALORIZADO COM PREÇO

            string precoValorizacao = " CAST( coalesce((" +
                                            @$" SELECT
		                                            PRECO
	                                            FROM
		                                            PEC_TABELA_PRECO_ITEM ZZY
	                                            INNER JOIN PEC_PARAMETRO PPZ ON
		                                            (PPZ.EMPRESA = ZZY.EMPRESA
			                                            AND PPZ.REVENDA = {filtro.ConfiguracaoBase.Revenda}
			                                            AND PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA)
	                                            WHERE
		                                            ZZY.EMPRESA = PIE.EMPRESA
		                                            AND ZZY.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE),
	                                            PIE.PRECO_PUBLICO_ATUAL) AS numeric (15,
	                                            2) ) ";
            // The default price is the item's price in the current public price table named by
            // PEC_PARAMETRO.PRECO_PUBLICO_ATUAL, falling back to PIE.PRECO_PUBLICO_ATUAL; the
            // branches below replace it for valuations G, M, R, U and F, or for markup.
            if (valorizacao == "G")
            {
                precoValorizacao = " CAST ( PIE.PRECO_GARANTIA as numeric (15,2) ) ";
            }
            else
                if (valorizacao == "M" ||
                    valorizacao == "R")
            {
                // "R" uses cost when cost is positive, otherwise the public price. "M" first tries
                // the accounting average VAL_ESTOQUE / QTD_CONTABIL when both are positive.
                // Example: 500 in stock value over 4 units gives 125.00; otherwise it falls back
                // to the "R" rule.
                precoValorizacao = " CASE WHEN PIE.PRECO_CUSTO > 0 THEN CAST( PIE.PRECO_CUSTO as numeric (15,2) ) ELSE CAST( PIE.PRECO_PUBLICO_ATUAL as numeric (15,2) ) END ";
                if (valorizacao == "M")
                {
                    precoValorizacao = @$" CASE 
                                        WHEN COALESCE(PIR.QTD_CONTABIL, 0) > 0 AND COALESCE(PIR.VAL_ESTOQUE, 0) > 0 
                                          THEN ROUND((PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL), 2)
                                        ELSE {precoValorizacao}
                                      END ";
                }
             }
            else
                if (valorizacao == "U")
            {
                // "U" reads last purchase cost from PEC_ITEM_REVENDA, which is why the revenda
                // join becomes INNER below for this valuation.
                precoValorizacao = " CAST ( PIR.CUS_ULT_COMPRA as numeric (15,2) ) ";
            }
            else
                if (valorizacao == "F")
            {
                // "F" hands the default public-price expression to
                // MontaPrecoComExclusaoICMSPisCofins. That expression comes back unchanged unless
                // the contact's customer is a group company.
                precoValorizacao = MontaPrecoComExclusaoICMSPisCofins(precoValorizacao, tipoBancoDados, 1, filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda, filtro.Contato, filtro.TipoTransacao);
            }
            else
            {
                // Markup pricing applies only when the filter does not remove it, the parameter
                // enables it, and either the origin department matched the markup list or no list
                // is configured. Valuation then becomes "K" and markup is used when positive,
                // otherwise the public price.
                if (!filtro.RetiraPrecoMarkup && pecParametroSelPreco.UsaPrecoMarkup == 'S')
                {
                    if (!string.IsNullOrEmpty(departamentoOrigem) || string.IsNullOrEmpty(pecParametroSelPreco.DepartamentosComPrecoMarkup))
                    {
                        valorizacao = "K";

                        precoValorizacao = " CASE WHEN PIE.PRECO_MARKUP > 0 THEN CAST( PIE.PRECO_MARKUP as numeric (15,2) ) ELSE CAST( PIE.PRECO_PUBLICO_ATUAL as numeric (15,2) ) END ";
                    }
                }
            }

            string quantidadeDisponivel = @$" CAST ( COALESCE( {FormulaQtdDisponivel} , 0 ) as numeric (15,2) ) ";

            // RecallLANRERIA swaps the availability formula for the third-party quantity alone,
            // wrapped in the same COALESCE and cast.
            if (filtro.RecallLANRERIA)
            {
                quantidadeDisponivel = @$" CAST ( COALESCE( {qtdDisponivel} , 0 ) as numeric (15,2) ) ";
            }

            string precoAlternativo = "";

            // The suggested (alternative) price column is added only for users with function 189.
            if (UsuariosModulo.VerificaFuncao(filtro.ConfiguracaoBase.Usuario, 189).UsuarioPossuiFuncao.ToUpper() == "S")
            {
                precoAlternativo = " CAST ( PIE.PRECO_ALTERNATIVO as numeric (15,2) ) PrecoSugerido, ";
            }


            // Correlated subquery: the earliest emission date among the item's open order lines
            // for this revenda. Lines qualify when the ordered quantity exceeds the received
            // quantity, and neither the line nor the order has situation '9'.
            string ultimaAquisicao = @$" (select min (coalesce(PED.DTA_EMISSAO, PIP.DTA_EMISSAO)) 
                from PEC_ITEM_PEDIDO PIP, PEC_PEDIDO PED
                where PIP.EMPRESA = PIE.EMPRESA
                    and   PIP.EMPRESA = PED.EMPRESA
                    and   PIP.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                    and   PED.REVENDA = PIP.REVENDA
                    and   PED.PEDIDO = PIP.PEDIDO
                    and   PIE.EMPRESA = PIE.EMPRESA
                    and   PIP.REVENDA = {filtro.ConfiguracaoBase.Revenda}
                    and   PIP.SITUACAO <> '9'
                    and   PIP.QTDE_PEDIDA > PIP.QTDE_BAIXADA 
                    and   PED.SITUACAO <> '9') ";

            string retornaDias = "";
            // Days open are counted from that earliest date to dataProcessamento, or to the
            // database clock when it is null. On Oracle the date is truncated to the day through
            // to_char/to_date and the difference is floored. Other databases use DATEDIFF(day,
            // ...). Either way no open order gives null.
            if (tipoBancoDados == "ORACLE")
            {
                if (dataProcessamento != null)
                {
                    retornaDias = $" floor((" + (CNPUtils.DataHoraPSql((DateTime)dataProcessamento, tipoBancoDados)) +
                        @$" - to_date(to_char({ultimaAquisicao},'DD/MM/YYYY'),'DD/MM/YYYY'))) ";
                }
                else
                {
                    retornaDias = $" floor((SYSDATE - to_date(to_char({ultimaAquisicao},'DD/MM/YYYY'),'DD/MM/YYYY'))) ";
                }
            }
            else
            {
                if (dataProcessamento != null)
                {
                    retornaDias = $" DATEDIFF(day, {ultimaAquisicao}, " + (CNPUtils.DataHoraPSql((DateTime)dataProcessamento, tipoBancoDados)) + ") ";
                }
                else
                {
                    retornaDias = $" DATEDIFF(day, {ultimaAquisicao}, GETDATE()) ";
                }
            }
            string pecaPaiItemRevenda = " LEFT OUTER ";

            // The revenda join becomes INNER when only moved items, valuation "U" or only
            // available items are wanted. Items without a revenda row are then dropped instead of
            // returned with null stock data.
            if (filtro.Movimentados || valorizacao == "U" ||
                filtro.SomenteDisponiveis)
            {
                pecaPaiItemRevenda = " INNER ";
            }

            string localizacao = "(PIR.LOCACAO_ZONA || '.' || PIR.LOCACAO_RUA || '.' || PIR.LOCACAO_ESTANTE || '.' || PIR.LOCACAO_PRATELEIRA || '.' || PIR.LOCACAO_NUMERO)";
            // Oracle concatenates the five location parts with ||, other databases use concat().
            // Example: zone A, street 1, shelf 2, level 3, number 4 gives "A.1.2.3.4".
            if (tipoBancoDados != "ORACLE")
            {
                localizacao = "concat(PIR.LOCACAO_ZONA, '.', PIR.LOCACAO_RUA, '.', PIR.LOCACAO_ESTANTE, '.', PIR.LOCACAO_PRATELEIRA, '.', PIR.LOCACAO_NUMERO)";
            }

            string sqlPesquisaGenerica = MontaPesquisaGenerica(filtro.TextoPesquisa, filtro.TipoPesquisa);
            // A generic search text turns PIE into a derived table that is filtered before the
            // joins. With no text the base table is used directly, and the rest of the query keeps
            // the alias PIE either way.
            string sqlInternoTabelaPecItemEstoque = string.IsNullOrWhiteSpace(filtro.TextoPesquisa) ? "PEC_ITEM_ESTOQUE PIE" : $"( SELECT * FROM PEC_ITEM_ESTOQUE WHERE {sqlPesquisaGenerica} ) PIE";

            string consultaItens = $@" SELECT
	                DIS.DisponibilidadeCatalogo,
                    CASE WHEN (PIE.DRT_RENNOTIA = '' or PIE.DRT_RENNOTIA = ' ') THEN 'Não' 
                               ELSE COALESCE(PIE.DRT_RENNOTIA,'Não') END DesDrtRennotia,
                    PIE.DRT_RENNOTIA DrtRennotia,
                    PIE.ITEM_EDICAO ItemEstoque,
                    PIE.COD_EAN_GTIN CodigoEanGtin,
                    PIE.DES_ITEM_ESTOQUE DescricaoItemEstoque,
                    PIE.UTILIZACAO_ITEM UtilizacaoItem,
                    PIR.CLASS_ABC ClassificacaoABC,
                    PIR.CLASS_XYZ ClassificacaoXYZ,
                    PIRS.CLASS_ABC ClassificacaoABCSubstituto,
                    PIRS.CLASS_XYZ ClassificacaoXYZSubstituto,
                    PIE.UNIDADE_MEDIDA UnidadeMedida,
                    PIE.GRUPO_DESCONTO GrupoDesconto,
                    {percentualDesconto}
                    PIE.PER_DESCONTO_MAXIMO_PERMITIDO PerDescontoMaximoPermitido,
                    PIE.ITEM_ESTOQUE_SUBSTITUTO ItemEstoqueSubstituto,
                    PIE.QTD_EMBALAGEM QuantidadeEmbalagem,
                    {precoValorizacao} Preco,
                    {pecCustoMedio}
                    {quantidadeDisponivel} QuantidadeDisponivel,
                    {precoAlternativo}
                    PIE.ITEM_ESTOQUE_PUB ItemEstoquePublico,
                    PALT.ITEM_ESTOQUE_REFERENCIADO CodigoItemAlternativo,
                    PIEA.ITEM_ESTOQUE_PUB ItemEstoquePubAlternativo,
                    PIE.BASE_DA_TROCA BaseTroca,
                    PIE.CODIGO_TRIBUTACAO_S CodigoTributacao,
                    PIE.SUBSTITUIDO_VNR_RALRETOR SubstituidoRalretor,
                    PIE.SUBSTITUIDO_CITROEN_TORDAVIK SubstituidoCitroenTordavik,
                    PIR.PCT_MARGEM_LUCRO MvaPercentual,
                    CASE WHEN PIR.QTD_CONTABIL > 0
                         THEN ROUND ((PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL), 2)
                         ELSE -1
                    END PrecoMedioContabil,
                    CAST ( PIE.BASE_PIS as numeric (4,0) ) BasePis,
                    CAST ( PIE.BASE_COFINS as numeric (4,0) ) BaseCofins,
                    {retornaDias} NumeroDiasEmAberto,
                    PIE.IPI_VENDA TributaIPI,
                    PIE.ALIQUOTA_IPI AliquotaIPI,
                    PGR.GRUPO_DA_MONTADORA GrupoDaMontadora,
                    {departamentoOrigem}
                    '{valorizacao}' Valorizacao,
                    PIE.ITEM_ESTOQUE CodigoEstoque,
                    PIE.MARCA Marca,
                    GM.NOME_MARCA NomeMarca,
                    PIE.GRUPO GrupoPeca,
                    PGR.DES_GRUPO DescricaoGrupoPeca,
                    0 CodigoCor,
                    {localizacao} Localizacao,
                    PIE.LOTE_ECONOMICO LoteEconomico,
                    PIE.FORNECEDOR Fornecedor,
                    COALESCE( PIE.ITEM_CORINGA, 'N' ) as ItemCoringa,
                    PIE.POSICAO_FISCAL as PosicaoFiscal,
                    {columnQtdCws}
                    PIE.CODIGO_REFERENCIA_FABRICA AS CodigoReferenciaFabrica,
                    {pecCustoReposicao}
                    FP.ID TordavoIdProduto                    
                    FROM {sqlInternoTabelaPecItemEstoque}
                        {pecaPaiItemRevenda} JOIN PEC_ITEM_REVENDA PIR ON 
                            PIR.EMPRESA = PIE.EMPRESA
                            AND PIR.REVENDA = {filtro.ConfiguracaoBase.Revenda}
                            AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE 
                        LEFT JOIN PEC_ITEM_REVENDA PIRS ON 
                            PIRS.EMPRESA = PIE.EMPRESA
                            AND PIRS.REVENDA = {filtro.ConfiguracaoBase.Revenda}
                            AND PIRS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE_SUBSTITUTO 
                        LEFT JOIN (SELECT PIA.EMPRESA, PIA.ITEM_ESTOQUE, MIN(PIA.ITEM_ESTOQUE_REFERENCIADO) ITEM_ESTOQUE_REFERENCIADO
                                           FROM PEC_ITEM_ALTERNATIVO PIA 
                                          GROUP BY PIA.EMPRESA, PIA.ITEM_ESTOQUE) PALT ON 
                            PALT.EMPRESA = PIE.EMPRESA 
                            AND PALT.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                        LEFT JOIN PEC_ITEM_ESTOQUE PIEA ON
                            PIEA.EMPRESA = PALT.EMPRESA
                            AND PIEA.ITEM_ESTOQUE = PALT.ITEM_ESTOQUE_REFERENCIADO ";


            // Catalog integration: ItensIntegrados true makes FRA_ITEM_ESTOQUE an INNER join, so
            // only integrated items remain; null or false keeps it LEFT. False additionally adds a
            // NOT EXISTS filter later, which leaves only non-integrated items.
            consultaItens += $@"{(filtro?.VinculoCatalogo?.ItensIntegrados == null ||
		                             !filtro.VinculoCatalogo.ItensIntegrados.Value ? " LEFT " : " INNER ")} JOIN FRA_ITEM_ESTOQUE FIE ON
		                    PIE.EMPRESA = FIE.EMPRESA AND
		                    PIE.ITEM_ESTOQUE = FIE.ITEM_ESTOQUE
	                    LEFT JOIN FRA_PRODUTO FP ON
		                    FIE.ID_FRA_PRODUTO = FP.ID_FRA_PRODUTO 
                        {joinCws} ";


            // The catalog availability code is computed over every item and revenda and then
            // joined back on item and revenda. 1 means available and integrated, 2 available but
            // not integrated, 3 not available but integrated, and 4 anything else.
            if (filtro.DisponibilidadeCatalogo)
            {
                consultaItens += $@" INNER JOIN (SELECT A.disponibilidadeCatalogo, A.EMPRESA, A.ITEM_ESTOQUE, A.REVENDA
                         FROM (
                             SELECT case when ( {quantidadeDisponivel} > 0 and FIE.ITEM_ESTOQUE > 0
                                ) then 1
                            when ( {quantidadeDisponivel} > 0 and COALESCE(FIE.ITEM_ESTOQUE, 0) =0
                                )then 2
                            when ( {quantidadeDisponivel} <= 0 and FIE.ITEM_ESTOQUE > 0
                                ) then 3
                                else 4
                                end disponibilidadeCatalogo,
                                pie.EMPRESA,
                                pie.ITEM_ESTOQUE,
                                pir.REVENDA
                         FROM PEC_ITEM_ESTOQUE pie
                            INNER JOIN PEC_ITEM_REVENDA pir on (PIR.EMPRESA = PIE.EMPRESA and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                            LEFT JOIN FRA_ITEM_ESTOQUE fie on (FIE.EMPRESA = PIE.EMPRESA and FIE.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                            ) A) DIS on (DIS.EMPRESA = PIR.EMPRESA and DIS.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE and DIS.REVENDA = PIR.REVENDA)";
            }
            else
            {
                // Without the catalog join the DIS column has to be removed by exact text
                // replacement. The string here must match the select text character for character,
                // or the query would reference the missing DIS alias.
                consultaItens = consultaItens.Replace("DIS.DisponibilidadeCatalogo,", "");
            }

            if (pecParametroSelPreco.MostrarDesconto != null && pecParametroSelPreco.MostrarDesconto.ToUpper() == "S")
            {
                consultaItens += " LEFT OUTER JOIN PEC_GRUPO_DESCONTO PGD ON " +
                    "\r\n" + "    PGD.GRUPO_DESCONTO = PIE.GRUPO_DESCONTO AND PGD.EMPRESA = PIE.EMPRESA ";
            }

            // Group and brand names come from LEFT joins, so items without a registered group or
            // brand still appear with null names.
            consultaItens +=
                "\r\n" + "                    LEFT OUTER JOIN PEC_GRUPO PGR ON " +
                "\r\n" + "                        (PIE.MARCA = PGR.MARCA AND PIE.GRUPO = PGR.GRUPO) " +
                "\r\n" + "                    LEFT OUTER JOIN GER_MARCA GM ON GM.MARCA = PIE.MARCA";

            // Items with situation 'E' are always excluded. The CWS filter text is empty unless
            // both CWS ids were given.
            consultaItens +=
                "\r\n" + "                 WHERE" +
                "\r\n" + "                    PIE.EMPRESA = " + filtro.ConfiguracaoBase.Empresa +
                "\r\n" + "                    AND PIE.SITUACAO <> 'E'" +
                "\r\n" + "                    " + whereCws +
                "\r\n" + "                    ";

            // Only one code-type filter applies: a partial item code wins over EAN/GTIN.
            // Description and utilization are used only when neither is given, and then both can
            // apply together. All of them use the same match mode through AjustaConsulta.
            if (!string.IsNullOrWhiteSpace(filtro.CodigoItemParcial))
            {
                consultaItens += " AND PIE.ITEM_ESTOQUE_PUB " + AjustaConsulta(filtro.CodigoItemParcial, filtro.TipoPesquisa) + " ";
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(filtro.CodigoEanGtin))
                {
                    consultaItens += " AND PIE.COD_EAN_GTIN " + AjustaConsulta(filtro.CodigoEanGtin, filtro.TipoPesquisa) + " ";


                }
                else
                {
                    if ((filtro.DescricaoItemParcial != null) && (filtro.DescricaoItemParcial.Trim().Length > 0))
                    {
                        consultaItens += " AND PIE.DES_ITEM_ESTOQUE " + AjustaConsulta(filtro.DescricaoItemParcial, filtro.TipoPesquisa) + " ";
                    }

                    if ((filtro.UtilizacaoItemParcial != null) && (filtro.UtilizacaoItemParcial.Trim().Length > 0))
                    {
                        consultaItens += " AND PIE.UTILIZACAO_ITEM " + AjustaConsulta(filtro.UtilizacaoItemParcial, filtro.TipoPesquisa) + " ";
                    }
                }
            }

            // The DSH supplier list is space-separated. FormataListaValoresSql leaves all-digit
            // entries bare and quotes the rest. Example: "12 AB" gives FORNECEDOR IN ( 12,'AB' ).
            if ((filtro.ListaFornecedoresDSH != null) && (filtro.ListaFornecedoresDSH.Trim().Length > 0))
            {
                string auxFornecedores = filtro.ListaFornecedoresDSH.Trim();
                consultaItens += " AND PIE.FORNECEDOR IN ( " + FormataListaValoresSql(auxFornecedores.Split(' ', StringSplitOptions.RemoveEmptyEntries)) + " ) ";
            }

            // Group keys from the picker are turned into the filter by SQLChaveCompostaCNPUtilsV2,
            // with "." between fields and "," between records. For origin codes 27 and 28 only
            // PIE.GRUPO is matched; otherwise the MARCA and GRUPO pair is matched.
            if ((filtro.GruposPecas != null) && (filtro.GruposPecas.Trim().Length > 0))
            {
                FuncoesGerais funcoesGerais = new FuncoesGerais();
                consultaItens += " AND " + funcoesGerais.SQLChaveCompostaCNPUtilsV2(filtro.GruposPecas.Trim(), (filtro.ConfiguracaoBase.CodigoOrigem == 27 || filtro.ConfiguracaoBase.CodigoOrigem == 28 ? "PIE.GRUPO" : "PIE.MARCA;PIE.GRUPO"), ".", ",", "S")
                    + " ";
            }
            else
            if (!string.IsNullOrEmpty(filtro.Marcas))
            {
                // The brand filter is used only when no group filter is given. The comma-separated
                // brands are quoted one by one with apostrophes doubled. Example: "AB,CD" gives
                // PIE.MARCA IN ('AB','CD').
                consultaItens += @$" AND PIE.MARCA IN ({string.Join(',', filtro.Marcas.Split(',').Select(x => '\'' + x.Replace("'", "''") + '\''))}) ";
            }

            if ((filtro.ClasseFabrica != null) && (filtro.ClasseFabrica.Trim().Length > 0))
            {
                // Factory classes are comma-separated and pass through FormataListaValoresSql, so
                // numeric classes stay bare and the others are quoted.
                consultaItens += " AND PIE.CLASSE_FABRICA in ( " + FormataListaValoresSql(filtro.ClasseFabrica.Trim().Split(',')) + " ) ";
            }

            if (filtro.CodigoEstoque != null)
            {
                consultaItens += " AND PIE.ITEM_ESTOQUE = " + filtro.CodigoEstoque + " ";
            }

            // The same availability expression used in the select is repeated as a WHERE
            // condition, so only items with a positive quantity remain.
            if (filtro.SomenteDisponiveis)
            {
                consultaItens += " AND " + quantidadeDisponivel + " > 0 ";
            }

            // When new products need approval, items still pending are hidden; a null
            // PENDENTE_APROVACAO counts as 'N'.
            if (pecParametroSelPreco.AprovacaoNovoProduto == 'S')
            {
                consultaItens +=
                    " AND COALESCE(PIE.PENDENTE_APROVACAO, 'N') = 'N' ";
            }

            // Catalog product ids are converted to strings, apostrophes are doubled, and each id
            // is quoted inside IN; FP comes from the LEFT join on FRA_PRODUTO.
            if (filtro.ListaIdProdutosTordavo?.Count > 0)
            {
                consultaItens +=
                    $@" AND FP.ID IN('{string.Join("', '", filtro.ListaIdProdutosTordavo.Select(id => Convert.ToString(id)?.Replace("'", "''")))}') ";
            }

            if (filtro?.VinculoCatalogo?.ItensIntegrados != null)
            {
                if (!filtro.VinculoCatalogo.ItensIntegrados.Value)
                {
                    consultaItens +=
                        @" AND NOT EXISTS(
                             SELECT 1 FROM FRA_ITEM_ESTOQUE FRIE
                             WHERE PIE.EMPRESA = FRIE.EMPRESA 
                               AND PIE.ITEM_ESTOQUE = FRIE.ITEM_ESTOQUE)";
                }
            }

            if (!string.IsNullOrWhiteSpace(filtro.CodigoReferenciaFabrica))
            {
                consultaItens += " AND PIE.CODIGO_REFERENCIA_FABRICA " + AjustaConsulta(filtro.CodigoReferenciaFabrica, filtro.TipoPesquisa) + " ";
            }

            // Every CRLF pair is removed, both those inserted above and any inside the literals.
            // The fragments already carry their own leading spaces, so the tokens stay separated.
            consultaItens = consultaItens.Replace("\r\n", "");

            return consultaItens;
        }

        /// <summary>
        /// Builds the inside of an SQL IN list. Each value is trimmed. A value wrapped in single
        /// quotes is unwrapped and unescaped, then quoted again. A value made only of digits stays
        /// bare, and anything else is quoted with apostrophes doubled. Example: 12, 'AB', O'K gives
        /// 12,'AB','O''K'. An empty entry becomes ''.
        /// </summary>
        private static string FormataListaValoresSql(IEnumerable<string> valores)
        {
            var itens = new List<string>();

            foreach (var valor in valores)
            {
                var texto = valor.Trim();

                // Unwrapping first means a value the caller already quoted, for example 'AB', is
                // not quoted a second time into '''AB'''.
                if (texto.Length >= 2 && texto[0] == '\'' && texto[texto.Length - 1] == '\'')
                {
                    texto = texto.Substring(1, texto.Length - 2).Replace("''", "'");
                }
                else if (texto.Length > 0 && texto.All(c => c >= '0' && c <= '9'))
                {
                    itens.Add(texto);
                    continue;
                }

                // An unwrapped value also ends here, even if it is numeric. Example: '12' stays
                // quoted as '12', not bare.
                itens.Add("'" + texto.Replace("'", "''") + "'");
            }

            return string.Join(",", itens);
        }

        /// <summary>
        /// Builds the generic search filter used in the PIE derived table. Each comma-separated
        /// term must match at least one of six columns, including the internal code cast to text,
        /// and all terms must match. Example: "FILTRO, 12" with "I" gives (... like 'FILTRO%' OR
        /// ...) AND (... like '12%' OR ...).
        /// </summary>
        private string MontaPesquisaGenerica(string textoPesquisa, string tipoPesquisa)
        {
            if (String.IsNullOrEmpty(textoPesquisa))
            {
                return "";
            }

            // A trailing comma leaves an empty term. With "I" it becomes like '%', which matches
            // every row for that term.
            string[] valoresPesquisados = textoPesquisa.Split(',');

            List<String> pesquisasIndividuais = new List<string>();

            foreach (string valorPesquisado in valoresPesquisados)
            {
                string novaPesquisaIndividual = valorPesquisado.Trim();
                pesquisasIndividuais.Add($@" (ITEM_ESTOQUE_PUB {AjustaConsulta(novaPesquisaIndividual, tipoPesquisa)} " +
                    $@"OR COD_EAN_GTIN {AjustaConsulta(novaPesquisaIndividual, tipoPesquisa)} " +
                    $@"OR UTILIZACAO_ITEM {AjustaConsulta(novaPesquisaIndividual, tipoPesquisa)} " +
                    $@"OR DES_ITEM_ESTOQUE {AjustaConsulta(novaPesquisaIndividual, tipoPesquisa)} " +
                    $@"OR cast(ITEM_ESTOQUE as varchar(1000)) {AjustaConsulta(novaPesquisaIndividual, tipoPesquisa)} " +
                    $@"OR CODIGO_REFERENCIA_FABRICA {AjustaConsulta(novaPesquisaIndividual, tipoPesquisa)}) ");
            }

            return String.Join(" AND ", pesquisasIndividuais);
        }

        /// <summary>
        /// Gives the price column for the kit, associated and alternative item queries. "G" maps to
        /// the guarantee price, "M" and "R" to plain cost, "U" to last purchase cost on PIR, and
        /// "K" to markup when positive. Anything else, including "F", gives
        /// PIE.PRECO_PUBLICO_ATUAL, so these queries never apply the tax-exclusion price or the
        /// average-cost rule.
        /// </summary>
        private string OrigemPreco(string valorizacao)
        {
            string origemPreco = "PIE.PRECO_PUBLICO_ATUAL";

            if (valorizacao == "G")
            {
                origemPreco = "PIE.PRECO_GARANTIA";
            }
            else
                if (valorizacao == "M" ||
                    valorizacao == "R")
            {
                origemPreco = "PIE.PRECO_CUSTO";
            }
            else
                if (valorizacao == "U")
            {
                origemPreco = "PIR.CUS_ULT_COMPRA";
            }
            else
                if (valorizacao == "K")
            {
                origemPreco =
@"CASE WHEN PIE.PRECO_MARKUP > 0 
                                THEN PIE.PRECO_MARKUP 
                                ELSE PIE.PRECO_PUBLICO_ATUAL
                                END";
            }

            return origemPreco;
        }

        /// <summary>
        /// Turns space-separated codes into a comma-separated list of quoted codes, taking each
        /// piece in turn with CNPUtils.Copy. Only CampoEdt "FORNECEDOR" is handled; any other value
        /// returns an empty string.
        /// </summary>
        public string SeparaCodigos(string TextoEdt, String CampoEdt)
        {
            string SeparaAux = "";

            string cCodigo;
            string strConsNoPedido = TextoEdt.Trim();
            string result = "";

            if (CampoEdt == ("FORNECEDOR"))
            {
                // Each pass removes one code from the front of the remaining text and trims it.
                // The loop ends when nothing is left, so runs of spaces do not produce empty
                // codes.
                while (strConsNoPedido.Length > 0)
                {
                    if (strConsNoPedido.IndexOf(" ") > -1)
                    {
                        cCodigo = CNPUtils.Copy(strConsNoPedido, 0, strConsNoPedido.IndexOf(" ") - 1);
                        strConsNoPedido = CNPUtils.Copy(strConsNoPedido, strConsNoPedido.IndexOf(" ") + 1, strConsNoPedido.Length).Trim();
                    }
                    else
                    {
                        cCodigo = CNPUtils.Copy(strConsNoPedido, 0, strConsNoPedido.Length);
                        strConsNoPedido = "";
                    }
                    if (SeparaAux.Length > 0)
                    {
                        SeparaAux = SeparaAux + ",'" + cCodigo + "'";
                    }
                    else
                    {
                        SeparaAux = "'" + cCodigo + "'";
                    }
                }
                result = SeparaAux;
            }
            return result;
        }

        /// <summary>
        /// Quantities the item has in customer warehouses for one year and month, with the customer
        /// name from a LEFT join. All values are named parameters that ObtemPecasPorArmazem binds
        /// from the model.
        /// </summary>
        private string QueryPecasPorArmazem()
        {
            return $@"select 
                PIA.CLIENTE_ARMAZEM CodigoArmazem,
                FC.NOME Nome,
                PIA.QUANTIDADE Quantidade       
            from
                PEC_ITEM_ARMAZEM PIA   
                left outer join FAT_CLIENTE FC on (FC.CLIENTE = PIA.CLIENTE_ARMAZEM)  
            where
                PIA.EMPRESA = :Empresa
                and PIA.REVENDA = :Revenda
                and PIA.ITEM_ESTOQUE = :ItemEstoque
                and PIA.ANO = :Ano
                and PIA.MES = :Mes";
        }

        /// <summary>
        /// Union of warehouse movements in a date range. The first part takes lines that carry a
        /// warehouse customer. The second takes lines of transactions with subtype 'Z', using the
        /// invoice header's customer. Both need uncalculated lines (CALCULADO = 'F'), a header that
        /// is not cancelled, and a quantity above 0.009.
        /// </summary>
        private string QueryMovimentacaoArmazem(int empresa, int revenda)
        {
            string transactions = PecParametroModulo.GetParametroTransacoesNaoMovimenta(empresa, revenda);
            // Transactions configured as "não movimenta" are excluded from both parts. Their
            // space-separated codes are quoted by SeparaCodigos; with no parameter the clause is
            // empty.
            transactions = (!string.IsNullOrEmpty(transactions) ? "and MI.TIPO_TRANSACAO NOT IN (" + SeparaCodigos(transactions, "FORNECEDOR") + ")" : string.Empty);

            return $@"select
                        MI.TIPO_TRANSACAO Transacao,
                        MC.DTA_ENTRADA_SAIDA Data,
                        MI.NUMERO_NOTA_FISCAL NotaFiscal,
                        MI.SERIE_NOTA_FISCAL Serie,
                        MI.QUANTIDADE * 1 Quantidade,
                        MI.CLIENTE_ARMAZEM CodigoArmazem,
                        FC.NOME Nome
                    from
                        FAT_MOVIMENTO_ITEM MI,
                        FAT_MOVIMENTO_CAPA MC,
                        FAT_TIPO_TRANSACAO TT,
                        FAT_CLIENTE FC
                    where
                        MI.EMPRESA = MC.EMPRESA
                        and MI.REVENDA = MC.REVENDA
                        and MI.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                        and MI.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL
                        and MI.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL
                        and MI.QUANTIDADE > 0
                        and MI.CONTADOR = MC.CONTADOR
                        and FC.CLIENTE = MI.CLIENTE_ARMAZEM
                        and MI.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                        and coalesce(MI.CLIENTE_ARMAZEM, 0) > 0
                        and MI.EMPRESA = :Empresa
                        and MI.REVENDA = :Revenda
                        and MI.CALCULADO = 'F'
                        and MI.ITEM_ESTOQUE = :ItemEstoque
                        and DTA_ENTRADA_SAIDA BETWEEN :DataInicial
                        and :DataFinal
                        and MC.STATUS <> 'C'
                        and MI.QUANTIDADE > 0.009
                        {transactions}
                    union select
                        MI.TIPO_TRANSACAO Transacao,
                        MC.DTA_ENTRADA_SAIDA Data,
                        MI.NUMERO_NOTA_FISCAL NotaFiscal,
                        MI.SERIE_NOTA_FISCAL Serie,
                        MI.QUANTIDADE Quantidade,
                        MC.CLIENTE CodigoArmazem,
                        FC.NOME Nome
                    from
                        FAT_MOVIMENTO_ITEM MI,
                        FAT_MOVIMENTO_CAPA MC,
                        FAT_TIPO_TRANSACAO TT,
                        FAT_CLIENTE FC
                    where
                        MI.EMPRESA = MC.EMPRESA
                        and MI.REVENDA = MC.REVENDA
                        and MI.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                        and MI.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL
                        and MI.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL
                        and MI.CONTADOR = MC.CONTADOR
                        and FC.CLIENTE = MC.CLIENTE
                        and MI.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                        and MI.EMPRESA = :Empresa
                        and MI.REVENDA = :Revenda
                        and MI.CALCULADO = 'F'
                        and MI.ITEM_ESTOQUE = :ItemEstoque
                        and DTA_ENTRADA_SAIDA BETWEEN :DataInicial
                        and :DataFinal
                        and MC.STATUS <> 'C'
                        and TT.SUBTIPO_TRANSACAO = 'Z'
                        and MI.QUANTIDADE > 0.009
                        {transactions}";
        }

        /// <summary>
        /// Returns the warehouse balances for the month plus the movements between the first day of
        /// that month and the bound that the UltimoDia extension gives for that date.
        /// </summary>
        public AbaPecasPorArmazemModel ObtemPecasPorArmazem(PecaArmazemModel model)
        {
            var sqlPecasArmazem = QueryPecasPorArmazem();

            List<PecaPorArmazemModel> pecasCliente = DbContext
                .ObterLista<PecaPorArmazemModel>(sqlPecasArmazem, model);

            var sqlMovimentacoes = QueryMovimentacaoArmazem(model.Empresa, model.Revenda);
            // The DateTime constructor throws for a month outside 1 to 12 or an invalid year;
            // nothing here validates them first.
            DateTime dataInicial = new DateTime(model.Ano, model.Mes, 1);

            var movimentacoes = DbContext
                .ObterLista<MovimentacaoArmazemModel>(sqlMovimentacoes, new
                {
                    model.Empresa,
                    model.Revenda,
                    model.ItemEstoque,
                    DataInicial = dataInicial,
                    DataFinal = dataInicial.UltimoDia()
                });

            return new AbaPecasPorArmazemModel
            {
                PecasArmazem = pecasCliente,
                Movimentacoes = movimentacoes
            };
        }

        /// <summary>
        /// Delegates to PecItemAssociadoModulo.ListaAssociados, handing it the OrigemPreco column
        /// for the filter's valuation.
        /// </summary>
        public List<PecItemAssociadoModel> ObtemItensAssociados(SelPecaFiltroOutrasInformacoesModel filtro)
        {
            return PecItemAssociadoModulo.ListaAssociados(filtro, OrigemPreco(filtro.Valorizacao));
        }

        /// <summary>
        /// Suppliers registered for the item in PEC_ITEM_FORNECEDOR with their customer names. The
        /// INNER joins drop suppliers without a FAT_CLIENTE row and items missing from
        /// PEC_ITEM_ESTOQUE.
        /// </summary>
        public List<PecItemFornecedorModel> ObtemFornecedores(SelPecaFiltroOutrasInformacoesModel filtro)
        {
            var sql = @"select
                                PIF.FORNECEDOR as Fornecedor,
                                FCL.NOME as NomeFornecedor
                            from
                                PEC_ITEM_FORNECEDOR PIF
                            inner join
                                FAT_CLIENTE FCL on (FCL.CLIENTE = PIF.FORNECEDOR)
                            inner join
                                PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PIF.EMPRESA and PIE.ITEM_ESTOQUE = PIF.ITEM_ESTOQUE)
                            where
                                PIF.EMPRESA = :Empresa and 
                                PIF.ITEM_ESTOQUE = :CodigoEstoque
                            order by
                                PIF.ITEM_ESTOQUE";

            return DbContext.ObterLista<PecItemFornecedorModel>(sql, new { Empresa = filtro.Empresa, CodigoEstoque = filtro.CodigoEstoque });
        }

        /// <summary>
        /// Gathers the "other information" tab: alternative items, kit items of filtro.Kit and
        /// stock locations are always loaded, while suppliers and the section label depend on the
        /// dealer's brand.
        /// </summary>
        public PecaOutrasInformacoesModel ObtemOutrasInformacoes(SelPecaFiltroOutrasInformacoesModel filtro)
        {
            PecaOutrasInformacoesModel retorno = new PecaOutrasInformacoesModel
            {
                ItensAlternativos = ObtemItensAlternativos(filtro),
                ItensKit = ObtemItensDoKit(filtro, filtro.Kit),
                Localizacoes = new PecItemRevendaModulo().ObtemLocalizacoes(
                    filtro.Empresa, filtro.Revenda, filtro.CodigoEstoque)
            };

            // The supplier list is filled only for the brand tested by CNPMarcas.VerificaMarca.
            // Other brands get an empty list and the flag that hides it.
            if (CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(filtro.Empresa, filtro.Revenda), "TOYO"))
            {
                retorno.FornecedoresInvisivel = false;
                retorno.Fornecedores = ObtemFornecedores(filtro);
            }
            else
            {
                retorno.FornecedoresInvisivel = true;
                retorno.Fornecedores = new List<PecItemFornecedorModel>();
            }

            // The label switches to "Itens em Substituição" only for an exact match on one brand
            // code; every other brand shows "Itens Alternativos".
            if (GerMarcaModulo.ObterMarca(filtro.Empresa, filtro.Revenda) == "VOLV")
            {
                retorno.TextoItens = "Itens em Substituição";
            }
            else
            {
                retorno.TextoItens = "Itens Alternativos";
            }

            return retorno;
        }

        /// <summary>
        /// Without an item code only the Partnet allocations are fetched, and that call receives a
        /// null item. With an item code, four more lookups run, and each of the function-checked
        /// ones can throw a 412 warning.
        /// </summary>
        public AlocacoesModel ConsultaAlocacoes(PecaAlocacoesRequestModel dados)
        {
            var retorno = new AlocacoesModel();

            if (dados.ItemEstoque.HasValue)
            {
                retorno.OrdensDeServico = ObtemAlocacoesOrdemServicoItem(dados.Empresa, dados.Revenda, dados.Usuario,
                    dados.ItemEstoque.Value, dados.CheckBoxOSCanceladas.GetValueOrDefault(false));
                retorno.Orcamentos = ObtemAlocacoesOrcamentos(dados.Empresa, dados.Revenda, dados.Usuario, dados.ItemEstoque.Value);
                retorno.Comprometidas = ObtemAlocacoesComprometidas(dados.Empresa, dados.Revenda, dados.Usuario, dados.ItemEstoque.Value);
                retorno.ReservaPreOs = ObtemReservaPreOS(dados.Empresa, dados.Revenda, dados.ItemEstoque.Value);
            }

            // ObtemAlocacoesPartnet returns null for brands other than the one it checks, so
            // Partnet is null rather than empty for most dealers.
            retorno.Partnet = ObtemAlocacoesPartnet(dados.Empresa, dados.Revenda, dados.Usuario, dados.ItemEstoque);

            return retorno;
        }

        /// <summary>
        /// Selected open lines of the Partnet order table for this item, restricted to the listed
        /// item situations and a positive selection quantity.
        /// </summary>
        public List<PecaAlocacoesPartnetModel> ObtemAlocacoesPartnet(int empresa, int revenda, int usuario, int? itemEstoque)
        {
            GerRevendaModulo revendasModulo = new GerRevendaModulo(empresa, revenda);
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(usuario, 16);

            // The brand check comes before the function check, so dealers of other brands get null
            // without any permission error.
            if (revendasModulo.Marca != "CUMI")
            {
                return null;
            }

            if (respostaFuncao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 16 - " + respostaFuncao.DescricaoFuncao + " para consultar esse serviço.", "", null, CodigoStatusWarning);
            }

            string sql = @"select
	                        PEDIDO Pedido,
	                        SEQUENCIA Sequencia,
	                        NUMERO_DN NumeroDn,
	                        QUANTIDADE_PEDIDA QuantidadePedida,
	                        QUANTIDADE_BO QuantidadeBo,
	                        QTD_ATENDIDA QuantidadeAtendida,
	                        QTD_SELECAO QuantidadeSelecao 
                        from
	                        CUM_PARTNET
                        where
	                        EMPRESA = :Empresa
	                        and REVENDA = :Revenda
	                        and ITEM_ESTOQUE_CUMMINS = :ItemEstoque
	                        and SELECIONADO = 'S'
	                        and SITUACAO_ITEM IN ('B', 'C', 'I', 'L', 'M', 'S')
                            and QTD_SELECAO > 0 ";

            return DbContext.ObterLista<PecaAlocacoesPartnetModel>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque });
        }

        /// <summary>
        /// Parts requisitioned (situation 'R', launch types 1 and 2) on work orders for the item,
        /// with value = unit value × quantity − discount. Example: 3 × 50 − 10 gives 140. Function
        /// 16 is required.
        /// </summary>
        public List<AlocacoesItensOrdemServicoModel> ObtemAlocacoesOrdemServicoItem(int empresa, int revenda, int codigoUsuario, int codigoItem, bool checkBoxOSCanceladas)
        {
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(codigoUsuario, 16);

            if (respostaFuncao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 16 - " + respostaFuncao.DescricaoFuncao + " para consultar esse serviço.", "", null, CodigoStatusWarning);
            }

            string consulta =
$@"SELECT 
                        PO.NRO_OS NumeroOrdemServico, 
                        PO.DTA_REQUISICAO DataRequisicao,
                        OS.CONTATO Contato,
                        PO.QUANTIDADE Quantidade,
                        (PO.VAL_UNITARIO * PO.QUANTIDADE) - PO.VAL_DESCONTO Valor
                    FROM OFI_PECA_OS PO, OFI_ORDEM_SERVICO OS
                    WHERE OS.EMPRESA = PO.EMPRESA
                        AND OS.REVENDA = PO.REVENDA
                        AND OS.NRO_OS  = PO.NRO_OS
                        AND PO.SITUACAO = 'R'
                        AND PO.TIPO_LANCAMENTO in (1,2)
                        AND OS.EMPRESA = {empresa}
                        AND OS.REVENDA = {revenda}
                        AND ITEM_ESTOQUE = {codigoItem}";

            // The checkbox switches to cancelled orders only (situation 7) with positive quantity.
            // Otherwise situations 7 and 9 are excluded, plus 8 for one brand code. Both forms end
            // with ORDER BY 1, the order number.
            if (checkBoxOSCanceladas)
            {
                consulta += " AND OS.SITUACAO_OS IN (7) AND QUANTIDADE > 0 ORDER BY 1 ";
            }
            else
            {
                var marcaRevenda = new GerRevendaModulo(empresa, revenda).Marca;

                consulta += " AND OS.SITUACAO_OS NOT IN (7,9" +
                        (marcaRevenda == "SCA" ? ",8" : "") +
                            ") ORDER BY 1 ";
            }

            return Conexao.GetInstance().ObterLista<AlocacoesItensOrdemServicoModel>(consulta);
        }

        /// <summary>
        /// Quotation lines (situations 2 and 4) with allocated quantity for the item. Value uses
        /// the allocated quantity, not the requested one. Example: unit 20, 5 allocated, discount
        /// 10 gives 90. Function 16 is required.
        /// </summary>
        public List<AlocacoesItensOrcamentosModel> ObtemAlocacoesOrcamentos(int empresa, int revenda, int codigoUsuario, int codigoItem)
        {
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(codigoUsuario, 16);

            if (respostaFuncao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 16 - " + respostaFuncao.DescricaoFuncao + " para consultar esse serviço.", "", null, CodigoStatusWarning);
            }

            string consulta = $@"SELECT 
                        SOL.NRO_ORCAMENTO NumeroOrcamento, 
                        PS.CONTATO Contato,
                        PS.QUANTIDADE Quantidade,
                        PS.QTD_ALOCADA QuantidadeAlocada,
                        ((PS.VAL_UNITARIO * PS.QTD_ALOCADA) - PS.VAL_DESCONTO) Valor
                    FROM OFI_PECA_SOLICITADA PS, OFI_SOLICITACAO SOL
                    WHERE PS.EMPRESA = SOL.EMPRESA
                        AND PS.REVENDA = SOL.REVENDA
                        AND PS.CONTATO = SOL.CONTATO
                        AND PS.NRO_SOLICITACAO  = SOL.NRO_SOLICITACAO
                        AND PS.SITUACAO in (2,4)
                        AND PS.QTD_ALOCADA > 0
                        AND PS.EMPRESA = {empresa}
                        AND PS.REVENDA = {revenda}
                        AND PS.ITEM_ESTOQUE = {codigoItem}
                    ORDER by PS.CONTATO ";

            return Conexao.GetInstance().ObterLista<AlocacoesItensOrcamentosModel>(consulta);
        }
     
        /// <summary>
        /// Parts pending for pre-work-order reservations. These are pending rows with no work order
        /// (NRO_OS null or 0), of the listed providence statuses, on orders of SELROZO types '2'
        /// and '3'. Movement value and purchased quantity come from an optional LEFT join, so they
        /// may be null.
        /// </summary>
        public List<ReservaPreOsModel> ObtemReservaPreOS(int empresa, int revenda, int itemEstoque)
        {
            string sql = @"SELECT	PP.CONTATO Contato, 
                   		PP.QUANTIDADE QtNeg, 
                   		FMI.VAL_CUSTO_MEDIO Valor, 
                   		FMI.QUANTIDADE QtComprada 
                     FROM PEC_ITEM_PEDIDO IP 
                     INNER JOIN PEC_PEDIDO P ON (P.EMPRESA = IP.EMPRESA 
                     			   AND P.REVENDA = IP.REVENDA 
                     			   AND P.PEDIDO = IP.PEDIDO) 
                     INNER JOIN OFI_PECA_PENDENTE PP on (PP.EMPRESA = IP.EMPRESA 
                     					   AND PP.REVENDA_PEDIDO = IP.REVENDA 
                     					   AND PP.PEDIDO = IP.PEDIDO 
                     					   AND PP.ITEM_ESTOQUE = IP.ITEM_ESTOQUE) 
                     LEFT JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = P.EMPRESA 
                     						AND FMI.REVENDA_PEDIDO = P.REVENDA 
                     						AND FMI.PEDIDO = P.PEDIDO) 
                     WHERE IP.EMPRESA = :empresa
                       AND IP.REVENDA = :revenda
                       AND IP.ITEM_ESTOQUE = :itemEstoque
                       AND P.TIPO_PEDIDO_SELROZO IN ('2','3')
                       AND PP.STATUS_PROVIDENCIA IN ('3','5','6') 
                       AND COALESCE(PP.NRO_OS,0) = 0 
                     ORDER BY PP.CONTATO ";

            return DbContext.ObterLista<ReservaPreOsModel>(sql, new { empresa, revenda, itemEstoque });
        }

        /// <summary>
        /// Merges up to three sources of committed stock into one list: committed balcão lines,
        /// pending balcão parts linked to orders, and, for one brand code only, workshop quotation
        /// allocations. A query that returns null is skipped instead of failing the merge.
        /// </summary>
        public List<AlocacoesItensComprometidosModel> ObtemAlocacoesComprometidas(int empresa, int revenda, int codigoUsuario, int codigoItem)
        {
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(codigoUsuario, 16);
            string marcaRevenda = new GerRevendaModulo(empresa, revenda).Marca;

            if (respostaFuncao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 16 - " + respostaFuncao.DescricaoFuncao + " para consultar esse serviço.", "", null, CodigoStatusWarning);
            }

            // Committed balcão quantities are summed per contact and per VAL_TOTAL. A contact with
            // lines of different totals therefore appears in several rows.
            string consulta =
$@"SELECT 
                        ATENDE_BALCAO Contato,
                        SUM(QTDE_COMPROMETIDA) QuantidadeNegociada,
                        NULL QuantidadeComprometida,
                        SUM(VAL_TOTAL) Valor,
                        'N' Oficina
                    FROM PEC_PECA_BALCAO
                    where COMPROMETIDO = 'S'
                        AND EMPRESA = {empresa}
                        AND REVENDA = {revenda}
                        AND ITEM_ESTOQUE = {codigoItem}
                    group by ATENDE_BALCAO, VAL_TOTAL";

            List<AlocacoesItensComprometidosModel> resultado = Conexao.GetInstance().ObterLista<AlocacoesItensComprometidosModel>(consulta);

            List<AlocacoesItensComprometidosModel> listaRetorno = new List<AlocacoesItensComprometidosModel>();

            if (resultado != null)
            {
                listaRetorno.AddRange(resultado);
            }

            // Pending parts are matched to their balcão line through the contact and the launch
            // number (NRO_LANCAMENTO = ORDEM). The row shows the pending quantity as committed and
            // leaves the negotiated quantity null.
            consulta = @$"SELECT 
                        PP.CONTATO Contato,
                        NULL QuantidadeNegociada,
                        PP.QUANTIDADE QuantidadeComprometida,
                        PB.VAL_TOTAL Valor,
                        'N' Oficina
                    FROM PEC_PECA_BALCAO PB, PEC_ITEM_PEDIDO IP, OFI_PECA_PENDENTE PP
                    where PP.EMPRESA = {empresa}
                        AND PP.REVENDA = {revenda}
                        AND PP.ITEM_ESTOQUE = {codigoItem}
                        AND PP.PEDIDO = IP.PEDIDO
                        AND IP.EMPRESA = PP.EMPRESA
                        AND IP.REVENDA = PP.REVENDA_PEDIDO
                        AND IP.ITEM_ESTOQUE = PP.ITEM_ESTOQUE
                        AND PP.ITEM_ESTOQUE = PB.ITEM_ESTOQUE
                        AND PP.EMPRESA = PB.EMPRESA
                        AND PP.REVENDA = PB.REVENDA
                        AND PP.CONTATO = PB.ATENDE_BALCAO
                        AND PP.NRO_LANCAMENTO = PB.ORDEM
                        AND PP.STATUS_PROVIDENCIA IN ('0', '2', '3', '5')
                    order by 1";

            resultado = Conexao.GetInstance().ObterLista<AlocacoesItensComprometidosModel>(consulta);

            if (resultado != null)
            {
                listaRetorno.AddRange(resultado);
            }

            // Workshop quotation allocations are added only for one brand code, excluding requests
            // in situations 8 and 9, and marked Oficina = 'S'.
            if (marcaRevenda == "RENA")
            {
                consulta =
$@"SELECT 
                        OPS.CONTATO Contato,
                        OPS.QUANTIDADE QuantidadeNegociada,
                        OPS.QTD_ALOCADA QuantidadeComprometida,
                        (OPS.VAL_UNITARIO * OPS.QUANTIDADE) Valor,
                        'S' Oficina
                    FROM OFI_PECA_SOLICITADA OPS
                    inner join OFI_SOLICITACAO OFS on (OPS.EMPRESA = OFS.EMPRESA 
                                                     and OPS.REVENDA = OFS.REVENDA 
                                                     and OPS.CONTATO = OFS.CONTATO 
                                                     and OPS.NRO_SOLICITACAO = OFS.NRO_SOLICITACAO) 
                      where OPS.EMPRESA = {empresa}
                        and OPS.REVENDA = {revenda}
                        and OPS.ITEM_ESTOQUE = {codigoItem}
                        and OPS.QTD_ALOCADA > 0 
                        AND OFS.SITUACAO NOT IN (8, 9) 
                      order by 1 ";

                resultado = Conexao.GetInstance().ObterLista<AlocacoesItensComprometidosModel>(consulta);

                if (resultado != null)
                {
                    listaRetorno.AddRange(resultado);
                }
            }

            return listaRetorno;
        }

        /// <summary>
        /// Works out the item's available quantity with the workshop or balcão formula chosen by
        /// the origin. It then asks PecVendaPerdidaModulo for the lost-sale reasons that apply,
        /// passing that quantity, the constant 1, the reason type and the lost-sale parameters.
        /// </summary>
        public List<MotivoVendaPerdidaModel> ListaMotivosVendaPerdida(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, string tipoMotivo)
        {
            double estoqueMovimentado = 0;

            var pecaItemRevendaModulo = new PecItemRevendaModulo();

            if (SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem).CalcularDisponivelComFormulaOficina())
            {
                estoqueMovimentado =
                    pecaItemRevendaModulo.MovimentaItem(
                        dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem,
                        "DISPONIVEL", "OFICINA", 0, null, null);
            }
            else
            {
                estoqueMovimentado =
                    pecaItemRevendaModulo.MovimentaItem(
                        dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem,
                        "DISPONIVEL", "BALCAO", 0, null, null);
            }

            var pecVendaPerdidaParametroModel = PecParametroModulo
                .GetParametroVendaPerdida(
                    dadosOrigem.Empresa,
                    dadosOrigem.Revenda);

            return PecVendaPerdidaModulo.ListaMotivosPerda(
                dadosOrigem.Empresa,
                dadosOrigem.Revenda,
                estoqueMovimentado,
                1,
                tipoMotivo,
                pecVendaPerdidaParametroModel);
        }

        /// <summary>
        /// Returns the item's last purchase or entry: quantity and cost from PEC_ITEM_REVENDA, plus
        /// invoice data, average cost per unit and a "última aquisição" unit cost from the movement
        /// with the highest OPERACAO. Function 14 is required. Falls back to revenda data only,
        /// then to an empty model.
        /// </summary>
        public UltimoMovimentoItensModel ObtemUltimoMovimentoItem(int empresa, int revenda, int codigoItem, int codigoUsuario, bool movimentoCompra)
        {
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(codigoUsuario, 14);

            if (respostaFuncao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 14 - " + respostaFuncao.DescricaoFuncao + " para consultar esse serviço.", "", null, CodigoStatusWarning);
            }

            // Default acquisition cost per unit = (item total + IPI) / quantity, cast to two
            // decimals, or 0 when the quantity is not positive. Example: (100 + 5) / 2 gives
            // 52.50.
            string consistirCustoEmpresaDoGrupo =
                "CASE when FMI.QUANTIDADE > 0 \n" +
                "                                             then cast (((coalesce(FMI.VAL_TOTAL_NOTA_ITEM, 0) + coalesce(FMI.VAL_IPI, 0)) / FMI.QUANTIDADE) as numeric (11,2)) else 0 end UltimaAquisicao";

            // Reads the automatic pricing mode and the profit percentage, where the item's own
            // percentage wins when positive, plus three PEC_PARAMETRO flags that change the
            // acquisition cost formula.
            var ConsultaCalculoPrecoAutomatico = @$"SELECT PG.CALCULO_PRECO_AUTOMATICO CalculoPrecoAutomatico,
                                             CASE 
                                                WHEN 
                                                   coalesce(PIE.PCT_LUCRO_ITEM, 0) > 0 
                                                      THEN PIE.PCT_LUCRO_ITEM 
                                                ELSE
                                                   coalesce(PG.PCT_LUCRO, 0) 
                                                END PorcentagemLucro,
                                             PP.CON_ICMS_RET_REC_ULT_AQUISICAO ConsideraICMSRetidoARecolher, 
                                             PP.CON_FRET_POR_FOR_ULT_AQUISICAO ConsideraFretePorFora,
                                             PP.CON_TEL_CON_VAL_ULT_AQUISICAO ConsideraTelaConsultaValor
                                        FROM PEC_GRUPO PG INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PG.EMPRESA = PIE.EMPRESA AND
                                                                                              PG.MARCA   = PIE.MARCA AND
                                                                                              PG.GRUPO   = PIE.GRUPO) 
                                                          INNER JOIN PEC_PARAMETRO PP ON (PP.EMPRESA = PG.EMPRESA)
                                       WHERE PP.EMPRESA = {empresa}
                                         AND PP.REVENDA = {revenda}
                                         AND PIE.ITEM_ESTOQUE = {codigoItem}";

            PecParametrosDMSModelUltimaAquisicao objetoConsultaUltimaAquisicao =
                DbContext.Obter<PecParametrosDMSModelUltimaAquisicao>(ConsultaCalculoPrecoAutomatico);

            // The formula is replaced only when the consultation-value flag is 'S' and automatic
            // pricing is 'U'. The discount is then subtracted, and the optional retained ICMS
            // amounts and the external freight are added. Example: (100 − 10 + 5 + 0 + 0 + 0) / 2
            // gives 47.50.
            if (objetoConsultaUltimaAquisicao.ConsideraTelaConsultaValor == 'S')
            {
                if (objetoConsultaUltimaAquisicao.CalculoPrecoAutomatico == 'U')
                {
                    string impostoUltimaAquisicao = " 0 ";
                    string icmsRetidoARecolher = " 0 ";
                    string freteUltimaAquisicao = " 0 ";

                    if (objetoConsultaUltimaAquisicao.ConsideraICMSRetidoARecolher == 'S')
                    {
                        impostoUltimaAquisicao = " FMI.VAL_ICMS_RETIDO ";
                        icmsRetidoARecolher = " FMI.VALOR_ICMSRET_ARECOLHER ";
                    }

                    if (objetoConsultaUltimaAquisicao.ConsideraFretePorFora == 'S')
                    {
                        freteUltimaAquisicao = " FMI.VAL_FRETE_PF ";
                    }

                    consistirCustoEmpresaDoGrupo =
                           $@"CASE WHEN FMI.QUANTIDADE > 0
                                            THEN cast(
                                                        (
                                                            (
                                                                coalesce(FMI.VAL_TOTAL_NOTA_ITEM, 0) -
                                                                coalesce(FMI.VAL_DESCONTO, 0) +
                                                                coalesce(FMI.VAL_IPI, 0) +
                                                                coalesce({impostoUltimaAquisicao}, 0) +
                                                                coalesce({icmsRetidoARecolher}, 0) +
                                                                coalesce({freteUltimaAquisicao}, 0)
                                                            ) / FMI.QUANTIDADE
                                                        )                                                         
                                                        as numeric (11, 2)
                                                    )
                                            ELSE 0 end UltimaAquisicao ";

                }
            }

            string consulta;

            string auxQtd;
            string auxCus;
            string whereUltimaComprar;
            string whereUltimaMovimentacao;

            // movimentoCompra picks the QTD_ULT_COMPRA/CUS_ULT_COMPRA columns and limits the
            // movement to finalized normal entries. Otherwise the ENTRADA columns are used and any
            // finalized entry subtype counts.
            auxQtd = movimentoCompra ? "COMPRA" : "ENTRADA";
            auxCus = movimentoCompra ? "COMPRA" : "ENTRADA";
            whereUltimaComprar = movimentoCompra ? " AND FTT.TIPO = 'E' AND FMC.STATUS = 'F' AND FTT.SUBTIPO_TRANSACAO = 'N' " : "";
            whereUltimaMovimentacao = movimentoCompra ? " AND FTT2.SUBTIPO_TRANSACAO = 'N' " : "";

            consulta =
                $@"SELECT 
                        PIR.QTD_ULT_{auxQtd} Quantidade,
                        PIR.CUS_ULT_{auxCus} Preco,
                        FMC.DTA_ENTRADA_SAIDA DataEntradaSaida,
                        FMC.DTA_DOCUMENTO DataDocumento,
                        FMC.NUMERO_NOTA_FISCAL NotaFiscal,
                        CASE when FMI.QUANTIDADE > 0 
                            then cast ((coalesce(FMI.VAL_CUSTO_MEDIO, 0) / FMI.QUANTIDADE) as numeric (11,2)) else 0 end Custo,
                         {consistirCustoEmpresaDoGrupo}
                    FROM PEC_ITEM_REVENDA PIR, FAT_MOVIMENTO_ITEM FMI
                    INNER JOIN FAT_MOVIMENTO_CAPA FMC
                       ON (FMI.EMPRESA = FMC.EMPRESA)
                      AND (FMI.REVENDA = FMC.REVENDA)
                      AND (FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL)
                      AND (FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL)
                      AND (FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                      AND (FMI.CONTADOR = FMC.CONTADOR)
                    INNER JOIN FAT_TIPO_TRANSACAO FTT
                       ON (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                    INNER JOIN PEC_ITEM_ESTOQUE PIE 
                       ON (FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE 
                      AND  FMI.EMPRESA = PIE.EMPRESA )
                    WHERE 
                        PIR.EMPRESA = {empresa}
                        AND PIR.REVENDA = {revenda}
                        AND PIR.ITEM_ESTOQUE = {codigoItem}
                        AND PIR.EMPRESA = FMI.EMPRESA
                        AND PIR.REVENDA = FMI.REVENDA
                        AND PIR.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE
                        {whereUltimaComprar}
                        AND FMC.OPERACAO = (SELECT MAX(FMC2.OPERACAO)
                                FROM FAT_MOVIMENTO_ITEM FMI2 
                                    INNER JOIN FAT_MOVIMENTO_CAPA FMC2 
                                        ON (FMI2.EMPRESA = FMC2.EMPRESA) 
                                        AND (FMI2.REVENDA = FMC2.REVENDA) 
                                        AND (FMI2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL) 
                                        AND (FMI2.SERIE_NOTA_FISCAL  = FMC2.SERIE_NOTA_FISCAL) 
                                        AND (FMI2.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO) 
                                        AND (FMI2.CONTADOR       = FMC2.CONTADOR) 
                                    INNER JOIN FAT_TIPO_TRANSACAO FTT2 
                                        ON (FMI2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO) 
                                WHERE FMI2.EMPRESA = {empresa}
                                    AND FMI2.REVENDA = {revenda}
                                    AND FMI2.ITEM_ESTOQUE = {codigoItem}
                                    AND FTT2.TIPO = 'E'
                                    AND FMC2.STATUS = 'F'
                                    {whereUltimaMovimentacao}) ";

            UltimoMovimentoItensModel resultado = DbContext.Obter<UltimoMovimentoItensModel>(consulta);

            // With no movement row, only the revenda's last quantity and cost are read. If that is
            // missing too, an empty model is returned instead of null.
            if (resultado == null)
            {
                consulta =
                    $@"SELECT 
                        PIR.QTD_ULT_{auxQtd} Quantidade,
                        PIR.CUS_ULT_{auxCus} Preco
                    FROM PEC_ITEM_REVENDA PIR
                    WHERE 
                        PIR.EMPRESA = {empresa}
                        AND PIR.REVENDA = {revenda}
                        AND PIR.ITEM_ESTOQUE = {codigoItem} ";

                resultado = DbContext.Obter<UltimoMovimentoItensModel>(consulta);

                if (resultado == null)
                {
                    resultado = new UltimoMovimentoItensModel();
                }
            }

            return resultado;
        }

        /// <summary>
        /// Returns the days since the last normal entry and since the last normal exit. Users with
        /// function 14 also get the first entry date and the last exit invoice. Having either
        /// function 14 or 503 is enough to call it.
        /// </summary>
        public DadosMovimentoItensModel ObtemDadosMovimentoItem(int empresa, int revenda, int codigoItem, int codigoUsuario, DateTime?
            dataProcessamento)
        {
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(codigoUsuario, 14);
            RespostaFuncao respostaFuncao2 = UsuariosModulo.VerificaFuncao(codigoUsuario, 503);

            if (respostaFuncao.UsuarioPossuiFuncao != "S" &&
                respostaFuncao2.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException($@"Você não tem a função 14 - {respostaFuncao.DescricaoFuncao} nem a função 503 - {respostaFuncao2.DescricaoFuncao} para consultar esse serviço.", "", null, CodigoStatusWarning);
            }

            // The day count is built once and reused by both queries. On Oracle it is the
            // reference date minus the latest DTA_ENTRADA_SAIDA, floored; elsewhere it is DATEDIFF
            // in days. The reference is dataProcessamento when given, otherwise the database
            // clock.
            string retornarNumDias = "";
            string auxString = Conexao.BancoDados();
            if (auxString == "ORACLE")
            {
                if (dataProcessamento != null)
                {
                    retornarNumDias = " floor(" + CNPUtils.DataHoraPSql((DateTime)dataProcessamento, auxString) + " - max(FMC.DTA_ENTRADA_SAIDA)) ";
                }
                else
                {
                    retornarNumDias = " floor(SYSDATE - max(FMC.DTA_ENTRADA_SAIDA)) ";
                }
            }
            else
            {
                if (dataProcessamento != null)
                {
                    retornarNumDias = " DATEDIFF(day, max(FMC.DTA_ENTRADA_SAIDA), " + CNPUtils.DataHoraPSql((DateTime)dataProcessamento, auxString) + ") ";
                }
                else
                {
                    retornarNumDias = " DATEDIFF(day, max(FMC.DTA_ENTRADA_SAIDA), GETDATE()) ";
                }
            }

            DadosMovimentoItensModel retorno = new DadosMovimentoItensModel();
            string sql = $@"SELECT {retornarNumDias} NumeroDias
                         FROM FAT_MOVIMENTO_ITEM FMI
                         INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FMI.EMPRESA = FMC.EMPRESA)
                                                          AND (FMI.REVENDA = FMC.REVENDA)
                                                          AND (FMI.NUMERO_NOTA_FISCAL =
                                                              FMC.NUMERO_NOTA_FISCAL)
                                                          AND (FMI.SERIE_NOTA_FISCAL =
                                                              FMC.SERIE_NOTA_FISCAL)
                                                          AND (FMI.TIPO_TRANSACAO =
                                                              FMC.TIPO_TRANSACAO)
                                                          AND (FMI.CONTADOR = FMC.CONTADOR)
                         INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMI.TIPO_TRANSACAO =
                                                              FTT.TIPO_TRANSACAO)
                         WHERE FMI.EMPRESA = {empresa}
                           AND FMI.REVENDA = {revenda}
                           AND FMI.ITEM_ESTOQUE = {codigoItem}
                           AND FTT.TIPO = 'E'
                           AND FMC.STATUS = 'F'
                           AND FTT.SUBTIPO_TRANSACAO = 'N' ";

            var dtbNumeroDias = Conexao.GetInstance().GetData(sql);

            // MAX over no rows gives null, so DiasSemEntrada stays unset when the item never had
            // an entry. A value that does not parse as int becomes 0.
            if (dtbNumeroDias.Tables.Count > 0 && dtbNumeroDias.Tables[0].Rows.Count > 0 && dtbNumeroDias.Tables[0].Rows[0]["NumeroDias"].ToString().Length > 0)
            {
                retorno.DiasSemEntrada =
                    (int?)(int.TryParse(dtbNumeroDias.Tables[0].Rows[0]["NumeroDias"].ToString(), out int auxInt) ? auxInt : 0);
            }

            sql = $@"SELECT {retornarNumDias} NumeroDias
                         FROM FAT_MOVIMENTO_ITEM FMI
                         INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FMI.EMPRESA = FMC.EMPRESA)
                                                          AND (FMI.REVENDA = FMC.REVENDA)
                                                          AND (FMI.NUMERO_NOTA_FISCAL =
                                                              FMC.NUMERO_NOTA_FISCAL)
                                                          AND (FMI.SERIE_NOTA_FISCAL =
                                                              FMC.SERIE_NOTA_FISCAL)
                                                          AND (FMI.TIPO_TRANSACAO =
                                                              FMC.TIPO_TRANSACAO)
                                                          AND (FMI.CONTADOR = FMC.CONTADOR)
                         INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMI.TIPO_TRANSACAO =
                                                              FTT.TIPO_TRANSACAO)
                         WHERE FMI.EMPRESA = {empresa}
                           AND FMI.REVENDA = {revenda}
                           AND FMI.ITEM_ESTOQUE = {codigoItem}
                           AND FTT.TIPO = 'S'
                           AND FMC.STATUS = 'F'
                           AND FTT.SUBTIPO_TRANSACAO = 'N' ";

            dtbNumeroDias = Conexao.GetInstance().GetData(sql);

            if (dtbNumeroDias.Tables.Count > 0 && dtbNumeroDias.Tables[0].Rows.Count > 0 && dtbNumeroDias.Tables[0].Rows[0]["NumeroDias"].ToString().Length > 0)
            {
                retorno.DiasSemSaida =
                    (int?)(int.TryParse(dtbNumeroDias.Tables[0].Rows[0]["NumeroDias"].ToString(), out int auxInt) ? auxInt : 0);
            }

            // Holders of only function 503 stop here and receive just the two day counts.
            if (respostaFuncao.UsuarioPossuiFuncao != "S")  //Nao retorna o campo DataPrimeiraEntrada
            {
                return retorno;
            }

            sql = $@" SELECT 
                        PIR.DTA_PRIM_ENTRADA DataPrimeiraEntrada
                    FROM PEC_ITEM_REVENDA PIR 
                    WHERE 
                        PIR.EMPRESA = {empresa}
                        AND PIR.REVENDA = {revenda}
                        AND PIR.ITEM_ESTOQUE = {codigoItem} ";

            DadosMovimentoItensModel auxString2 = Conexao.GetInstance().Obter<DadosMovimentoItensModel>(sql);

            if (auxString2 != null)
            {
                retorno.DataPrimeiraEntrada = auxString2.DataPrimeiraEntrada;
            }

            // The last exit is the finalized normal exit with the highest OPERACAO, the same rule
            // BuscaUltimasMovimentacoes uses; only its date and invoice number are copied.
            sql =
                $@"SELECT 
                        FMC.DTA_ENTRADA_SAIDA DataUltimaSaida,
                        FMC.NUMERO_NOTA_FISCAL NotaFiscal
                    FROM FAT_MOVIMENTO_ITEM FMI
                    INNER JOIN FAT_MOVIMENTO_CAPA FMC
                        ON (FMI.EMPRESA = FMC.EMPRESA)
                        AND (FMI.REVENDA = FMC.REVENDA)
                        AND (FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL)
                        AND (FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL)
                        AND (FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                        AND (FMI.CONTADOR = FMC.CONTADOR)
                    INNER JOIN FAT_TIPO_TRANSACAO FTT
                        ON (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                    WHERE 
                        FMI.EMPRESA = {empresa}
                        AND FMI.REVENDA = {revenda}
                        AND FMI.ITEM_ESTOQUE = {codigoItem}
                        AND FTT.TIPO = 'S'
                        AND FMC.STATUS = 'F'
                        AND FTT.SUBTIPO_TRANSACAO = 'N' 
                        AND FMC.OPERACAO = (SELECT MAX(FMC2.OPERACAO)
                                FROM FAT_MOVIMENTO_ITEM FMI2 
                                    INNER JOIN FAT_MOVIMENTO_CAPA FMC2 
                                        ON (FMI2.EMPRESA = FMC2.EMPRESA) 
                                        AND (FMI2.REVENDA = FMC2.REVENDA) 
                                        AND (FMI2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL) 
                                        AND (FMI2.SERIE_NOTA_FISCAL  = FMC2.SERIE_NOTA_FISCAL) 
                                        AND (FMI2.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO) 
                                        AND (FMI2.CONTADOR       = FMC2.CONTADOR) 
                                    INNER JOIN FAT_TIPO_TRANSACAO FTT2 
                                        ON (FMI2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO) 
                                WHERE FMI2.EMPRESA = {empresa}
                                    AND FMI2.REVENDA = {revenda}
                                    AND FMI2.ITEM_ESTOQUE = {codigoItem}
                                    AND FTT2.TIPO = 'S'
                                    AND FMC2.STATUS = 'F'
                                    AND FTT2.SUBTIPO_TRANSACAO = 'N' ) ";

            auxString2 = Conexao.GetInstance().Obter<DadosMovimentoItensModel>(sql);

            if (auxString2 != null)
            {
                retorno.DataUltimaSaida = auxString2.DataUltimaSaida;
                retorno.NotaFiscal = auxString2.NotaFiscal;
            }

            return retorno;
        }

        /// <summary>
        /// Demand history for management info, requiring function 14. When the parameter allows
        /// other branches, a null revenda is passed so the demand covers every revenda of the
        /// empresa.
        /// </summary>
        public List<PecDemandaHistoricaInfoGerencialModel> ObtemDemandaHistoricaInfoGerencial(int empresa, int revenda,
            int codigoItem, int codigoUsuario)
        {
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(codigoUsuario, 14);

            if (respostaFuncao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 14 - " + respostaFuncao.DescricaoFuncao + " para consultar esse serviço.", "", null, CodigoStatusWarning);
            }

            var demandaModulo = new DemandaModulo();

            if (PecParametroModulo.GetParametroMostraDemandaOutrasFiliais(empresa, revenda))
            {
                return demandaModulo.GetDemandaHistoricaInfoGerencial(empresa, null, codigoItem);
            }

            return demandaModulo.GetDemandaHistoricaInfoGerencial(empresa, revenda, codigoItem);
        }

        /// <summary>
        /// Builds one history row per revenda returned by ObtemInfoHistoricoDemandaItem, each with
        /// its last twelve months of demand counted up to dataProcessamento. Function 14 is
        /// required. The revenda stays null, covering all branches, when the parameter allows other
        /// branches.
        /// </summary>
        public List<InfoGerencialHistoricoDemandaModel> ObtemDemandaHistoricaMensalInfoGerencial(
            IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, DateTime? dataProcessamento)
        {
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(dadosOrigem.Usuario, 14);

            if (respostaFuncao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 14 - " + respostaFuncao.DescricaoFuncao + " para consultar esse serviço.", "", null, CodigoStatusWarning);
            }

            DemandaModulo demandaModulo = new DemandaModulo();
            bool mostraDemandaOutrasFiliais = PecParametroModulo.GetParametroMostraDemandaOutrasFiliais(
                dadosOrigem.Empresa,
                dadosOrigem.Revenda);

            PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();

            int? revenda = null;
            if (mostraDemandaOutrasFiliais == false)
            {
                revenda = dadosOrigem.Revenda;
            }

            // The origin's workshop-or-balcão availability choice is passed through, so the
            // availability in each history row matches the formula used on the search grid.
            var dados = pecItemRevendaModulo.ObtemInfoHistoricoDemandaItem(dadosOrigem.Empresa, revenda, codigoItem, dadosOrigem.Usuario, SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem).CalcularDisponivelComFormulaOficina());

            var retorno = new List<InfoGerencialHistoricoDemandaModel>();

            foreach (var item in dados)
            {
                var itemRetorno = new InfoGerencialHistoricoDemandaModel(item)
                {
                    DemandaMensal = demandaModulo.ObtemDemandaUltimosDozeMeses(
                        dadosOrigem.Empresa,
                        item.Revenda,
                        codigoItem,
                        dataProcessamento)
                };

                retorno.Add(itemRetorno);
            }

            return retorno;
        }

        /// <summary>
        /// Kit codes that contain the given stock item, read from PEC_PECAS_KIT.
        /// </summary>
        public List<KitsBaseModel> ObtemKitsDoItem(int empresa, int codigoItem)
        {
            string sql = $@"SELECT 
                        KIT Kit
                    FROM PEC_PECAS_KIT
                    WHERE EMPRESA = {empresa}
                        AND ITEM_ESTOQUE = {codigoItem}";

            return Conexao.GetInstance().ObterLista<KitsBaseModel>(sql);
        }

        /// <summary>
        /// Pending part requests for the item in this revenda, with the requesting user's name from
        /// a LEFT join. Grouping by every selected column removes duplicate rows.
        /// </summary>
        public SolicitacoesCompraModel ObtemSolicitacoesDeCompra(int empresa, int revenda, int itemEstoque)
        {
            string sql = @"select
	                            PEND.CONTATO Contato,
	                            PEND.NRO_OS NumeroOs,
	                            PEND.QUANTIDADE Quantidade,
	                            PEND.PEDIDO Pedido, 
	                            PEND.STATUS_PROVIDENCIA Status,
	                            PEND.DTA_ULT_ALT UltimaAlteracao,
	                            PEND.OBSERVACAO Observacao,
	                            PEND.CONTADOR Contador,
	                            GEU.USUARIO Usuario,
	                            GEU.NOME Nome
                            from
	                            OFI_PECA_PENDENTE PEND
                            inner join
	                            PEC_ITEM_ESTOQUE IE on (IE.EMPRESA = PEND.EMPRESA and IE.ITEM_ESTOQUE = PEND.ITEM_ESTOQUE)
                            left outer join
	                            GER_USUARIO GEU on (GEU.USUARIO = PEND.USUARIO_SOLICITANTE) 
                            where
	                            PEND.EMPRESA = :Empresa
	                            and PEND.REVENDA = :Revenda
	                            and IE.ITEM_ESTOQUE = :ItemEstoque
                            group by
	                            PEND.CONTATO,
	                            PEND.NRO_OS,
	                            PEND.QUANTIDADE,
	                            PEND.PEDIDO, 
	                            PEND.STATUS_PROVIDENCIA,
	                            PEND.DTA_ULT_ALT,
	                            PEND.OBSERVACAO,
	                            PEND.CONTADOR,
	                            GEU.USUARIO, 
	                            GEU.NOME";

            var solicitacoes = DbContext.ObterLista<SolicitacaoPecaModel>(sql,
                new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque });

            return new SolicitacoesCompraModel
            {
                Solicitacoes = solicitacoes
            };
        }

        /// <summary>
        /// Union for future-receipt orders. Part one takes free-description invoice lines whose
        /// header is flagged simple invoice and whose item code equals the item's public code. Part
        /// two takes stock movement lines of headers flagged for future delivery. The unit and
        /// total values of part two are negated.
        /// </summary>
        private string QueryEncomendaRecebimentoFuturo()
        {
            return @"select
                FMDL.TIPO_TRANSACAO Transacao,
                MC.DTA_ENTRADA_SAIDA Data,
                FMDL.NUMERO_NOTA_FISCAL NotaFiscal,
                FMDL.SERIE_NOTA_FISCAL Serie,
                FMDL.QUANTIDADE Quantidade,
                case 
                    when
                        FMDL.QUANTIDADE > 0.001 
                    then 
                        cast(FMDL.VAL_TOTAL_NOTA_ITEM / FMDL.QUANTIDADE as numeric (17,2)) 
                    else
                        cast (0 as numeric (17,2))
                 end ValorUnitario,
                FMDL.VAL_TOTAL_NOTA_ITEM ValorTotal,
                MC.CLIENTE CodigoCliente,
                FC.NOME Nome,
                MC.NF_SIMPLES_FATURA NfSimplesFatura
            from
                FAT_MOVIMENTO_DESC_LIVRE FMDL,
                FAT_MOVIMENTO_CAPA MC,
                FAT_TIPO_TRANSACAO TT,
                FAT_CLIENTE FC
            where
                FMDL.EMPRESA = MC.EMPRESA
                and FMDL.REVENDA = MC.REVENDA
                and FMDL.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                and FMDL.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL
                and FMDL.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL
                and FMDL.CONTADOR = MC.CONTADOR
                and MC.NF_SIMPLES_FATURA = 'S'
                and FC.CLIENTE = MC.CLIENTE
                and FMDL.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                and FMDL.EMPRESA = :Empresa
                and FMDL.REVENDA = :Revenda
                and FMDL.CODIGO_ITEM = (select
                                            PIE.ITEM_ESTOQUE_PUB
                                        from
                                            PEC_ITEM_ESTOQUE PIE
                                        where
                                            PIE.EMPRESA = FMDL.EMPRESA
                                            and PIE.ITEM_ESTOQUE = :ItemEstoque)
                and MC.DTA_ENTRADA_SAIDA BETWEEN :DataInicial
                and :DataFinal
                and MC.STATUS <> 'C'
                and FMDL.QUANTIDADE > 0.009 
        union
            select
                MI.TIPO_TRANSACAO Transacao,
                MC.DTA_ENTRADA_SAIDA Data,
                MI.NUMERO_NOTA_FISCAL NotaFiscal,
                MI.SERIE_NOTA_FISCAL Serie,
                MI.QUANTIDADE Quantidade,
                case 
                    when
                        MI.QUANTIDADE > 0.001 
                    then 
                        cast(MI.VAL_CUSTO_MEDIO / MI.QUANTIDADE * -1 as numeric (17,2)) 
                    else
                        cast (0 as numeric (17,2))
                 end ValorUnitario,
                MI.VAL_CUSTO_MEDIO * -1 ValorTotal,
                MC.CLIENTE CodigoCliente,
                FC.NOME Nome,
                'N' NfSimplesFatura
            from
                FAT_MOVIMENTO_ITEM MI,
                FAT_MOVIMENTO_CAPA MC,
                FAT_TIPO_TRANSACAO TT,
                FAT_CLIENTE FC
            where
                 MI.EMPRESA = MC.EMPRESA
                 and MI.REVENDA = MC.REVENDA
                 and MI.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                 and MI.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL
                 and MI.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL
                 and MI.CONTADOR = MC.CONTADOR
                 and FC.CLIENTE = MC.CLIENTE
                 and MI.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                 and MI.EMPRESA = :Empresa
                 and MI.REVENDA = :Revenda
                 and MI.CALCULADO = 'F'
                 and MI.ITEM_ESTOQUE = :ItemEstoque
                 and MC.DTA_ENTRADA_SAIDA BETWEEN :DataInicial
                 and :DataFinal
                 and MC.STATUS <> 'C'
                 and MC.ENCOMENDA_ENTREGA_FUTURA = 'S'
                 and MI.QUANTIDADE > 0.009";
        }

        /// <summary>
        /// Sales-side twin of the receipt query. It uses the simple-invoice-of-sale flag and
        /// future-sale headers, negates the item total rather than the average cost in part two,
        /// and orders the union by date.
        /// </summary>
        private string QueryEncomendaVendasFuturas()
        {
            return @"select
                FMDL.TIPO_TRANSACAO Transacao,
                MC.DTA_ENTRADA_SAIDA Data,
                FMDL.NUMERO_NOTA_FISCAL NotaFiscal,
                FMDL.SERIE_NOTA_FISCAL Serie,
                FMDL.QUANTIDADE Quantidade,
                case 
                    when FMDL.QUANTIDADE > 0.001 
                then
                    cast (FMDL.VAL_TOTAL_NOTA_ITEM  / FMDL.QUANTIDADE as numeric (17,2)) 
                else
                    cast (0 as numeric (17,2))
                end ValorUnitario,
                FMDL.VAL_TOTAL_NOTA_ITEM ValorTotal,
                MC.CLIENTE CodigoCliente,
                FC.NOME Nome,
                MC.NF_SIMPLES_FAT_SAI NfSimplesFatura
            from
                FAT_MOVIMENTO_DESC_LIVRE FMDL,
                FAT_MOVIMENTO_CAPA MC,
                FAT_TIPO_TRANSACAO TT,
                FAT_CLIENTE FC
            where
                FMDL.EMPRESA = MC.EMPRESA
                and FMDL.REVENDA = MC.REVENDA
                and FMDL.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                and FMDL.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL
                and FMDL.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL
                and FMDL.CONTADOR = MC.CONTADOR
                and MC.NF_SIMPLES_FAT_SAI = 'S'
                and FC.CLIENTE = MC.CLIENTE
                and FMDL.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                and FMDL.EMPRESA = :Empresa
                and FMDL.REVENDA = :Revenda
                and FMDL.CODIGO_ITEM = (select
            		                        PIE.ITEM_ESTOQUE_PUB
            	                        from
            		                        PEC_ITEM_ESTOQUE PIE
            	                        where 
            		                        PIE.EMPRESA = FMDL.EMPRESA
            		                        and PIE.ITEM_ESTOQUE = :ItemEstoque)
                and MC.DTA_ENTRADA_SAIDA BETWEEN :DataInicial
                and :DataFinal
                and MC.STATUS <> 'C'
                and FMDL.QUANTIDADE > 0.009
        union
            select
                MI.TIPO_TRANSACAO Transacao,
                MC.DTA_ENTRADA_SAIDA Data,
                MI.NUMERO_NOTA_FISCAL NotaFiscal,
                MI.SERIE_NOTA_FISCAL Serie,
                MI.QUANTIDADE Quantidade,
                case 
                    when MI.QUANTIDADE > 0.001 
                then
                    cast (MI.VAL_TOTAL_NOTA_ITEM / MI.QUANTIDADE * -1 as numeric (17,2)) 
                else
                    cast (0 as numeric (17,2))
                end ValorUnitario,
                MI.VAL_TOTAL_NOTA_ITEM * -1 ValorTotal,
                MC.CLIENTE CodigoCliente,
                FC.NOME Nome,
                'N' NfSimplesFatura
            from
                FAT_MOVIMENTO_ITEM MI,
                FAT_MOVIMENTO_CAPA MC,
                FAT_TIPO_TRANSACAO TT,
                FAT_CLIENTE FC
            where
                MI.EMPRESA = MC.EMPRESA
                and MI.REVENDA = MC.REVENDA
                and MI.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                and MI.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL
                and MI.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL
                and MI.CONTADOR = MC.CONTADOR
                and FC.CLIENTE = MC.CLIENTE
                and MI.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                and MI.EMPRESA = :Empresa
                and MI.REVENDA = :Revenda
                and MI.CALCULADO = 'F'
                and MI.ITEM_ESTOQUE = :ItemEstoque
                and MC.DTA_ENTRADA_SAIDA BETWEEN :DataInicial
                and :DataFinal
                and MC.STATUS <> 'C'
                and MC.ENCOMENDA_VENDA_FUTURA = 'S'
                and MI.QUANTIDADE > 0.009
            order by
                Data";
        }

        /// <summary>
        /// Opening balance for the month. The encomenda type picks QTD_ENTREGA_FUTURA or
        /// QTD_VENDA_FUTURA, and a missing row or null value gives 0.
        /// </summary>
        private double ConsultaQuantidadeEstoqueInicial(EncomendaModel dados)
        {
            string coluna = dados.TipoEncomenda == EncomendaModel.Origem.RecebimentoFuturo ? "QTD_ENTREGA_FUTURA" : "QTD_VENDA_FUTURA";

            string sql = @"select
                            " + coluna + @" Quantidade
                        from
                            PEC_ESTOQUEINICIAL
                        where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and ITEM_ESTOQUE = :ItemEstoque
                           and ANO = :Ano
                           and MES = :Mes";

            return DbContext.ObterScalar<double?>(sql, new
            {
                dados.Empresa,
                dados.Revenda,
                dados.ItemEstoque,
                dados.Ano,
                dados.Mes
            }).GetValueOrDefault(0);
        }

        /// <summary>
        /// Picks the receipt or sales query by TipoEncomenda and binds the month's first day and
        /// the bound that UltimoDia gives as the date range.
        /// </summary>
        private IEnumerable<EncomendaItemModel> ConsultaEncomendas(EncomendaModel dados)
        {
            string sql = dados.TipoEncomenda == EncomendaModel.Origem.RecebimentoFuturo
                ? QueryEncomendaRecebimentoFuturo()
                : QueryEncomendaVendasFuturas();

            DateTime dataInicial = new DateTime(dados.Ano, dados.Mes, 1);

            return DbContext.ObterLista<EncomendaItemModel>(sql, new
            {
                dados.Empresa,
                dados.Revenda,
                dados.ItemEstoque,
                DataInicial = dataInicial,
                DataFinal = dataInicial.UltimoDia()
            });
        }

        /// <summary>
        /// Returns the month's order lines with opening and closing balances. Rows flagged
        /// NfSimplesFatura 'S' add their quantity and the other rows subtract it. Example: opening
        /// 10, simple-invoice rows 5, other rows 3 gives closing 12.
        /// </summary>
        public PecaEncomendaModel ObtemEncomendas(EncomendaModel dados)
        {
            // Rejects a year of 0 or less, a year after the current one, and a month outside 1 to
            // 12 (for example 13) with status 503, before any query runs.
            if (dados.Ano <= 0 || dados.Mes <= 0 || dados.Mes > 12 || dados.Ano > DateTime.Now.Year)
            {
                throw new BeltaroException("Campos Ano/Mês inválidos.", "", null, CodigoErroDoFront);
            }

            var encomendas = ConsultaEncomendas(dados);
            double saldoInicial = ConsultaQuantidadeEstoqueInicial(dados);
            double saldoFinal = saldoInicial;

            foreach (var encomenda in encomendas)
            {
                if (encomenda.NfSimplesFatura == 'S')
                {
                    saldoFinal += encomenda.Quantidade;
                }
                else
                {
                    saldoFinal -= encomenda.Quantidade;
                }
            }

            return new PecaEncomendaModel
            {
                Encomendas = encomendas as List<EncomendaItemModel>,
                SaldoInicial = saldoInicial,
                SaldoFinal = saldoFinal
            };
        }

        /// <summary>
        /// Lot tab field flags: the multibrand quantity is enabled for one brand code only, and the
        /// purchase lot for another.
        /// </summary>
        public LotesDSHMostrarCamposModel ValidaCamposAbaLotesDSH(int empresa, int revenda)
        {
            string marca = new GerRevendaModulo(empresa, revenda).Marca;

            return new LotesDSHMostrarCamposModel
            {
                DesabilitarQuantidadeMultimarcas = marca != "GM",
                DesabilitarLoteCompras = marca != "TOYO"
            };
        }

        /// <summary>
        /// Loads the economic lot named on the item, or an empty model when the item has no lot.
        /// The supplier name is filled only when the item has a supplier code.
        /// </summary>
        public LotesDSHModel ObterDadosAbaLotesDSH(int empresa, int codigoItem)
        {
            var pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
            var dadosItem = pecItemEstoqueModulo.ObtemDadosIdentificacaoDoItem(empresa, codigoItem, null);

            if (dadosItem != null && !string.IsNullOrEmpty(dadosItem.LoteEconomico))
            {
                string sql = $@"SELECT COD_LOTE AS CodigoLote,
                                        DES_LOTE AS DescricaoLote,
                                        DESCONTO_1 AS Desconto1,
                                        QUANTIDADE_1 AS Quantidade1,
                                        DESCONTO_2 AS Desconto2,
                                        QUANTIDADE_2 AS Quantidade2,
                                        DESCONTO_3 AS Desconto3,
                                        QUANTIDADE_3 AS Quantidade3,
                                        DESCONTO_4 AS Desconto4,
                                        QUANTIDADE_4 AS Quantidade4,
                                        DESCONTO_5 AS Desconto5,
                                        QUANTIDADE_5 AS Quantidade5,
                                        QUANTIDADE_MULTIMARCAS AS QuantidadeMultimarcas from PEC_LOTE_ECONOMICO WHERE EMPRESA = {empresa} and COD_LOTE = '{dadosItem.LoteEconomico.Replace("'", "''")}'";

                // A lot code with no PEC_LOTE_ECONOMICO row still gives an empty model, so the
                // supplier data below can be attached to it.
                LotesDSHModel lote = Conexao.GetInstance().Obter<LotesDSHModel>(sql, true);

                if (lote == null)
                {
                    lote = new LotesDSHModel();
                }

                if (!string.IsNullOrEmpty(dadosItem.Fornecedor))
                {
                    // The supplier name is found by matching PIE.FORNECEDOR to
                    // FAT_PESSOA_JURIDICA.CODIGO_DSH; the item is not filtered by empresa here.
                    sql = @"select FC.NOME from PEC_ITEM_ESTOQUE PIE inner join FAT_PESSOA_JURIDICA FPJ on (PIE.FORNECEDOR = FPJ.CODIGO_DSH)
                                 inner join FAT_CLIENTE FC on (FC.CLIENTE = FPJ.CLIENTE) where PIE.FORNECEDOR = '" + dadosItem.Fornecedor.Replace("'", "''") + "'";

                    lote.CodigoFornecedor = dadosItem.Fornecedor;
                    lote.NomeFornecedor = Conexao.GetInstance().GetScalar<string>(sql, null);
                }

                return lote;
            }

            return new LotesDSHModel();
        }

        /// <summary>
        /// Maps the lot tab data into the response, builds the discount tiers for the dealer's
        /// brand, and reads the item's purchase lot, where a null lot becomes 0.
        /// </summary>
        public PecLotesEconomicoResponse ObterDadosLotesDSH(int empresa, int revenda, int codigoItem)
        {
            LotesDSHModel dadosLote = ObterDadosAbaLotesDSH(empresa, codigoItem);
            string marca = new GerRevendaModulo(empresa, revenda).Marca;

            var retorno = new PecLotesEconomicoResponse
            {
                Empresa = empresa,
                CodLote = dadosLote.CodigoLote,
                DesLote = dadosLote.DescricaoLote,
                QuantidadeMultimarcas = dadosLote.QuantidadeMultimarcas,
                NomeFornecedor = dadosLote.NomeFornecedor,
                CodigoFornecedor = dadosLote.CodigoFornecedor,
                ListaLotes = ObterListaLotes(dadosLote, marca)
            };

            string sql = "SELECT cast(coalesce(LOTE_COMPRA,0) as numeric(8)) LoteCompra FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = :empresa AND ITEM_ESTOQUE = :codigoItem";

            retorno.LoteCompra = DbContext.ObterScalar<int?>(sql, new { empresa, codigoItem });

            return retorno;
        }

        /// <summary>
        /// Turns the lot's numbered columns into a list of tiers with codes 1 to 4, plus tier 5 for
        /// every brand except one.
        /// </summary>
        private List<LotesEconomicosDescontoModel> ObterListaLotes(LotesDSHModel dadosLote, string marca)
        {
            var lotes = new List<LotesEconomicosDescontoModel>
            {
                new LotesEconomicosDescontoModel { Codigo = 1, Desconto = dadosLote.Desconto1, Quantidade = dadosLote.Quantidade1 },
                new LotesEconomicosDescontoModel { Codigo = 2, Desconto = dadosLote.Desconto2, Quantidade = dadosLote.Quantidade2 },
                new LotesEconomicosDescontoModel { Codigo = 3, Desconto = dadosLote.Desconto3, Quantidade = dadosLote.Quantidade3 },
                new LotesEconomicosDescontoModel { Codigo = 4, Desconto = dadosLote.Desconto4, Quantidade = dadosLote.Quantidade4 }
            };

            if (marca != "FORD")
            {
                lotes.Add(new LotesEconomicosDescontoModel { Codigo = 5, Desconto = dadosLote.Desconto5, Quantidade = dadosLote.Quantidade5 });
            }

            return lotes;
        }

        /// <summary>
        /// Multi-select picker of DSH suppliers for the empresa, with "-" between fields and three
        /// spaces between records. For every brand except one it returns null, not an empty picker.
        /// </summary>
        public CNPComponentes.SelRegistro SelecionaFornecedoresDsh(int empresa, int revenda, string selecionados = "")
        {
            var revendaModulo = new GerRevendaModulo(empresa, revenda);

            if (revendaModulo.Marca != "FORD")
            {
                return null;
            }

            CNPComponentes.SelRegistro selSeleciona = new CNPComponentes.SelRegistro();

            selSeleciona.fChaveTipoString = false;
            selSeleciona.fSeparadorCampo = "-";
            selSeleciona.fSeparadorRegistro = "   ";

            selSeleciona.fCampoChave = "Código";
            selSeleciona.fCampoDescricao = "Descrição";
            selSeleciona.Colunas = new string[] { "Código", "Descrição" };
            selSeleciona.fCommandText =
                $"select COD_FORNECEDOR, DES_FORNECEDOR from FOR_FORNECEDOR where EMPRESA = {empresa} order by COD_FORNECEDOR";
            selSeleciona.fIndice = 0;
            selSeleciona.fMultiplaEscolha = true;
            selSeleciona.fSelecionados = selecionados;

            selSeleciona.execute();

            return selSeleciona;
        }

        /// <summary>
        /// Multi-select picker of the distinct factory classes. For brands other than the one
        /// checked it returns a picker that was created but never executed, instead of null.
        /// </summary>
        public CNPComponentes.SelRegistro SelClasseFabrica(int empresa, int revenda, string selecionados)
        {
            var revendaModulo = new GerRevendaModulo(empresa, revenda);
            var selSeleciona = new CNPComponentes.SelRegistro();

            if (revendaModulo.Marca != "GM")
            {
                return selSeleciona;
            }

            selSeleciona.fChaveTipoString = true;

            selSeleciona.fCampoChave = "Classe Fábrica";
            selSeleciona.fSeparadorCampo = ".";
            selSeleciona.fSeparadorRegistro = ",";
            selSeleciona.Colunas = new string[] { "Classe Fábrica" };
            selSeleciona.fCommandText = $"select distinct CLASSE_FABRICA from PEC_ITEM_ESTOQUE where EMPRESA = {empresa} and CLASSE_FABRICA is not null";
            selSeleciona.fIndice = 0;
            selSeleciona.fMultiplaEscolha = true;
            selSeleciona.fSelecionados = selecionados;
            selSeleciona.execute();

            return selSeleciona;
        }

        /// <summary>
        /// Reads the item's edition code and keeps the text between the first and second "/".
        /// Example: "AB/123 /X" gives "123". With no "/" the whole text is kept. That value is the
        /// basic number used to list the linked technical assistance codes.
        /// </summary>
        public List<PecAssistenciaTecnicaVwModel> ObtemGridAtVw(int empresa, int itemEstoque)
        {
            var consulta = @"select
                            ITEM_EDICAO
                        from
                            PEC_ITEM_ESTOQUE
                        where
                            Empresa = :Empresa 
                            and ITEM_ESTOQUE = :ItemEstoque";

            string itemEdicao = DbContext.ObterScalar<string>(consulta,
                new { Empresa = empresa, ItemEstoque = itemEstoque });

            itemEdicao=itemEdicao.Substring(itemEdicao.IndexOf('/') + 1);
            if (itemEdicao.IndexOf('/') > 0)
            {
                itemEdicao = itemEdicao.Substring(0, itemEdicao.IndexOf('/')).Trim(' ');
            }

            consulta = @"select
                        A.ASSIST_TECNICA Codigo,
                        B.DES_ASSIST_TECNICA Descricao
                    from
                        VWB_CODIGO_AT_REL_ITEM A,
                        VWB_MONTADORA_ASSIST_TECNICA B
                    where
                        A.ASSIST_TECNICA = B.ASSIST_TECNICA
                        and A.NUMERO_BASICO = :NumeroBasico";

            var result = DbContext.ObterLista<PecAssistenciaTecnicaVwModel>(consulta,
                new { NumeroBasico = itemEdicao });

            return result;
        }

        public PecaAbaVwModel ObtemAbaVw(int empresa, int revenda, int itemEstoque)
        {
            var consulta = @"select 
	                        PIE.QTDE_REPOS_AUTOPART_VW QuantidadeDemandaAutopart,
	                        PIR.QTDE_REPOS_ATUAL_AUTOPART_VW QuantidadeAcumuladaConsumida
                        from
	                        PEC_ITEM_ESTOQUE PIE
                        left outer join 
	                        PEC_ITEM_REVENDA PIR on (PIE.EMPRESA = PIR.EMPRESA and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) 
                        where
	                        PIE.EMPRESA = :Empresa
	                        and PIR.REVENDA = :Revenda
	                        and PIE.ITEM_ESTOQUE = :ItemEstoque";

            var gridVw = DbContext.Obter<PecaAbaVwModel>(consulta, new
            {
                Empresa = empresa,
                Revenda = revenda,
                ItemEstoque = itemEstoque
            });

            // Technical assistance rows are read even when the VW tab row is missing; a missing
            // row becomes an empty model so the list can still be attached.
            var ATs = ObtemGridAtVw(empresa, itemEstoque);

            if (gridVw == null)
            {
                gridVw = new PecaAbaVwModel();
            }

            gridVw.AssistenciasTecnicas = ATs;

            return gridVw;
        }

        /// <summary>
        /// Reads the item's emergency price and status columns with bound parameters.
        /// </summary>
        public PecaIxvivanModel ObtemAbaIxvivan(int empresa, int itemEstoque)
        {
            var consulta = @"select
                           PRECO_EMERGENCIAL_IXVIVAN PrecoEmergencialIxvivan,
	                       STATUS_IXVIVAN StatusIxvivan
                        from
	                        PEC_ITEM_ESTOQUE
                        where
	                        EMPRESA = :Empresa
	                        and ITEM_ESTOQUE = :ItemEstoque";

            return DbContext.Obter<PecaIxvivanModel>(consulta,
                new { Empresa = empresa, ItemEstoque = itemEstoque });
        }

        /// <summary>
        /// Collects the parameters the search screen needs. Rentability display needs function 51.
        /// The DMS price flags are copied only when the DMS parameters exist. Two column visibility
        /// flags depend on the brand.
        /// </summary>
        public PecParametrosDMSPrecoModel ObterParametrosSelPecaPai(int empresa, int revenda, int usuario)
        {
            string marca = new GerRevendaModulo(empresa, revenda).Marca;

            var parametrosDMS = new PecParametrosDMSModulo().ObterParametrosPecasDMS(empresa, revenda);

            int ModeloLayoutOrcamento =
                new PecParametrosDMSModulo().ObterParametrosPecasOrcamentoDMS(empresa, revenda);

            var perfilPreco = new PecParametrosDMSPrecoModel
            {
                exibeRentabilidade = UsuariosModulo.VerificaFuncao(usuario, 51).UsuarioPossuiFuncao == "S",
            };

            if (parametrosDMS != null)
            {
                perfilPreco.PoliticaPrecosIndividualizada = parametrosDMS.PoliticaPrecosIndividualizada;
                perfilPreco.TriggerPecas = parametrosDMS.TriggerPecas;
                perfilPreco.ColunasValoresIPIConsulta = parametrosDMS.ColunasValoresIPIConsulta;
                perfilPreco.EmpresaDuplicarPecas = parametrosDMS.EmpresaDuplicarPecas;
                perfilPreco.ModeloLayoutOrcamento = ModeloLayoutOrcamento;

                // With individualized policies the price to consider is fixed at 1; otherwise the
                // user's default value comes from GerUsuario.ObterQualValorDefault.
                if (parametrosDMS.PoliticaPrecosIndividualizada == 'S')
                {
                    perfilPreco.PrecoAConsiderar = 1;
                }
                else
                {
                    perfilPreco.PrecoAConsiderar = new GerUsuario().ObterQualValorDefault(usuario);
                }
            }

            perfilPreco.ColunaDrtRennotiaVisible = marca == "RENNOTIA";
            perfilPreco.ColunaOficinaAlocacaoAtendimento = marca == "RENA";

            return perfilPreco;
        }

        /// <summary>
        /// Policy list for the Autoshop attendance. It reads the same four PEC_PARAMETRO policies,
        /// but selects the customer's FAT_CLIENTE.POLITICA_PRECO first and the user's policy
        /// second. Choice is allowed only when neither exists.
        /// </summary>
        public FormacaoDePrecoModel RetornaPoliticasPrecoAutoshop(DadosCriaAtendimentoModel filtro)
        {
            List<PoliticaPrecoModel> politicasPreco = new List<PoliticaPrecoModel>
            {
                new PoliticaPrecoModel
                {
                    CodigoPolitica = 0,
                    DescricaoPoliticaPreco = "Preço Público"
                }
            };

            string sql;

            for (int i = 1; i <= 4; i++)
            {
                sql = $@"SELECT 
                        {i} CodigoPolitica,
                        DES_POLITICA_{i} DescricaoPoliticaPreco,
                        PCT_POLITICA_{i} PercentualSobrePrecoPublico,
                        PCT_POLITICA{i}_GAR PercentualSobrePrecoGarantia
                    FROM PEC_PARAMETRO
                    WHERE EMPRESA = {filtro.Empresa} AND REVENDA = {filtro.Revenda}
                ";
                PoliticaPrecoModel politicaPrecoModel = Conexao.GetInstance().Obter<PoliticaPrecoModel>(sql, false);

                // A policy is skipped only when both percentages are null and the description is
                // blank. Unlike SelecionaPoliticaPreco, a zero percentage or a described policy
                // without percentages is still offered.
                if (politicaPrecoModel.PercentualSobrePrecoPublico == null &&
                    politicaPrecoModel.PercentualSobrePrecoGarantia == null &&
                    (politicaPrecoModel.DescricaoPoliticaPreco == null || politicaPrecoModel.DescricaoPoliticaPreco.Trim().Length <= 0))
                {
                    continue;
                }

                if (politicaPrecoModel.PercentualSobrePrecoPublico != null)
                {
                    politicaPrecoModel.PercentualSobrePrecoPublico =
                        politicaPrecoModel.PercentualSobrePrecoPublico.Value / 100;
                }
                else
                {
                    politicaPrecoModel.PercentualSobrePrecoPublico = 0;
                }

                if (politicaPrecoModel.DescricaoPoliticaPreco == null || politicaPrecoModel.DescricaoPoliticaPreco.Trim().Length == 0)
                {
                    politicaPrecoModel.DescricaoPoliticaPreco = $"{i} - POLÍTICA {i}";
                }

                politicasPreco.Add(politicaPrecoModel);
            }

            // The customer is found by origin empresa and revenda and by the customer code, not by
            // the contact.
            sql = $@"SELECT FC.POLITICA_PRECO  FROM FAT_CLIENTE FC 
                         WHERE EMPRESA_ORIGEM = {filtro.Empresa} AND 
                         REVENDA_ORIGEM = {filtro.Revenda} AND CLIENTE = {filtro.Cliente} ";

            int? politicaSelecionada = Conexao.GetInstance().GetScalar<int?>(sql, typeof(int));

            if (politicaSelecionada == null)
            {
                politicaSelecionada = PoliticaPrecoUsuario(filtro.Usuario);
            }

            // With no policy found, the selected policy is reported as 0 and choice is allowed.
            // Example: no customer policy and user policy 2 means policy 2 is selected and choice
            // is not allowed.
            return new FormacaoDePrecoModel
            {
                AceitaEscolherPolitica = politicaSelecionada == null,
                PoliticasDePreco = politicasPreco,
                PoliticaSelecionada = politicaSelecionada.GetValueOrDefault(0)
            };
        }

        /// <summary>
        /// Paged alternative items. The valuation comes from the contact's transaction type, and
        /// any Valorizacao sent by the caller is overwritten. Available quantities are computed
        /// only for the rows of the returned page.
        /// </summary>
        public SQLPaginacaoResultado<ItensAlternativosModel> ObtemItensAlternativosPaginado(
            SQLPaginacaoRequest<SelPecaFiltroPaginadoOutrasInformacoesModel, SelPecaFiltroItensAlternativosModel> filtro)
        {
            string tipoTransacao = CacContatoModulo.ObterTipoTransacao(filtro.DadosAdicionais.Empresa,
               filtro.DadosAdicionais.Revenda, filtro.DadosAdicionais.Contato);

            FatTipoTransacaoPecModel dadosTransacao = new FatTipoTransacaoModulo().CarregaDadosTransacao(tipoTransacao, true);

            // "P" is the default when the transaction has no valuation. The trimmed, upper-cased
            // value is stored back into the request's DadosAdicionais, so the caller sees the
            // change.
            filtro.DadosAdicionais.Valorizacao = "P";
            if (dadosTransacao?.Valorizacao != null)
            {
                filtro.DadosAdicionais.Valorizacao = dadosTransacao.Valorizacao.ToUpper().Trim();
            }

            string consulta = MontaSqlItensAlternativos(filtro.DadosAdicionais);

            var resultado = new SQLPaginacao().SQLPaginationExecute
                <SelPecaFiltroPaginadoOutrasInformacoesModel, SelPecaFiltroItensAlternativosModel,
                 ItensAlternativosModel>(
                filtro,
                consulta,
                true,
                "PIE.ITEM_ESTOQUE");

            PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();

            foreach (ItensAlternativosModel item in resultado.Registros)
            {
                item.Disponivel = pecItemRevendaModulo.MovimentaItem(
                    filtro.DadosAdicionais.Empresa,
                    item.Revenda,
                    item.CodigoEstoque,
                    "DISPONIVEL", "BALCAO", 0, null, null);
            }

            return resultado;
        }

        /// <summary>
        /// Alternative items of filtro.CodigoEstoque with the OrigemPreco price column.
        /// PEC_ITEM_REVENDA is outer-joined on the referenced item without a revenda filter, so
        /// each revenda stocking it gives its own row, and items stocked nowhere give one row with
        /// a null revenda.
        /// </summary>
        private string MontaSqlItensAlternativos(SelPecaFiltroOutrasInformacoesModel filtro)
        {
            var origemPreco = OrigemPreco(filtro.Valorizacao);

            var consulta = "SELECT " +
                        "PIR.REVENDA Revenda," +
                        "PIE.ITEM_ESTOQUE_PUB ItemEstoquePublico," +
                        "PIE.ITEM_ESTOQUE CodigoEstoque," +
                        "PIA.COD_REFERENCIA_RENNOTIA Referencia," +
                        "PIE.DES_ITEM_ESTOQUE DesItemEstoque," +
                        "PIE.MARCA Marca," +
                        "PIE.UTILIZACAO_ITEM UtilizacaoItem," +
                        origemPreco + " Preco" +
                        "  FROM PEC_ITEM_ESTOQUE PIE, PEC_ITEM_ALTERNATIVO PIA";

            // Se for oracle utilizar a antiga junção que é mais rápida,
            // pois ele não tem o problema do Select Foltante do SqlServer
            // quando existem mais de uma condição do Join
            if (Conexao.BancoDados() == "ORACLE")
            {
                // The Oracle form puts the outer-join conditions in the WHERE with (+) and ends
                // with "AND ", so the shared conditions appended below follow on directly; the
                // other form ends with "WHERE ".
                consulta += ", PEC_ITEM_REVENDA PIR\n" +
                        "                        WHERE PIA.EMPRESA = PIR.EMPRESA (+)\n" +
                        "                        AND PIA.ITEM_ESTOQUE_REFERENCIADO = PIR.ITEM_ESTOQUE (+)\n" +
                        "                        AND ";
            }
            else
            {
                consulta += " LEFT JOIN PEC_ITEM_REVENDA PIR ON \n" +
                        "                        (PIA.EMPRESA = PIR.EMPRESA AND PIA.ITEM_ESTOQUE_REFERENCIADO = PIR.ITEM_ESTOQUE)\n" +
                        "                        WHERE ";
            }

            consulta +=
                $@" PIA.EMPRESA = PIE.EMPRESA
                        AND PIA.ITEM_ESTOQUE_REFERENCIADO = PIE.ITEM_ESTOQUE
                        AND PIA.EMPRESA = {filtro.Empresa}
                        AND PIA.ITEM_ESTOQUE = {filtro.CodigoEstoque} ";

            return consulta;
        }

        /// <summary>
        /// Returns a price expression without ICMS and PIS/COFINS, used for valuation "F". It
        /// changes the expression only when the contact's customer is a legal-entity group company.
        /// The result depends on the transaction: outgoing 'S' with subtype 'N' or 'T'. Otherwise
        /// origemPreco comes back unchanged, apart from CRLF removal.
        /// </summary>
        private string MontaPrecoComExclusaoICMSPisCofins(string origemPreco, string tipoBancoDados, int quantidade,
            int empresa, int revenda, long? contato, string tipoTransacao)
        {
            string auxUF = GerRevendaModulo.GetUF(empresa, revenda);

            // Reads the group flag, delivery UF and category of the contact's customer. Only legal
            // entities (FISJUR 'J') match, and a null contact becomes the literal NULL, which
            // matches no row.
            var sqlEmpresaGrupoUfCategoria = $@"SELECT fpj.EH_EMPRESA_DO_GRUPO EmpresaDoGrupo, FC.UF_ENTREGA UF, fc.CATEGORIA Categoria
                    FROM FAT_PESSOA_JURIDICA fpj INNER JOIN FAT_CLIENTE fc ON (fpj.CLIENTE = fc.CLIENTE)
                                                 INNER JOIN CAC_CONTATO cc ON (fc.CLIENTE  = cc.CLIENTE)
                   WHERE CC.EMPRESA = {empresa} 
                     AND CC.REVENDA = {revenda}
                     AND CC.CONTATO = {(contato.HasValue ? contato.Value.ToString() : "NULL")}
                     AND FC.FISJUR  = 'J'";
            sqlEmpresaGrupoUfCategoria = sqlEmpresaGrupoUfCategoria.Replace("\r\n", "");


            var respostaSqlEmpresaGrupoUfCategoria = DbContext.Obter<PecItemEmpresaDoGrupoModel>(sqlEmpresaGrupoUfCategoria);


            // The null-conditional treats a missing customer row as not a group company, so the
            // default public-price expression is returned.
            if (respostaSqlEmpresaGrupoUfCategoria?.EmpresaDoGrupo == 'S')
            {
                TipoTransacaoDetalhe dadosTipoTransacao = AtendimentoBalcaoModulo.BuscaDadosTransacao(tipoTransacao);

                var auxValorUnitario = "";
                var auxIcmsRetidoUnitario = "";
                var auxPorcentagemIcmsTransacao = "";
                var auxDividendoPorcentagemIcms = "";
                var auxBaseBcPisCofinsQuandoExisteNfMovimetacao = "";

                // Every piece below is a correlated SQL fragment that refers to PIE and is
                // evaluated per item row. They are defined only for outgoing transactions with
                // subtype 'N' or 'T'.
                if (dadosTipoTransacao.TipoTransacao == 'S' &&
                   (dadosTipoTransacao.SubTipoTransacao == 'N' || dadosTipoTransacao.SubTipoTransacao == 'T'))
                {
                    auxValorUnitario = @" CASE 
                                                WHEN PIE.PRECO_CUSTO > 0 
                                                THEN CAST( PIE.PRECO_CUSTO as numeric (15,2) ) 
                                                ELSE CAST( PIE.PRECO_PUBLICO_ATUAL as numeric (15,2) ) 
                                                END ";

                    // The unit value is the accounting average (stock value / accounting quantity)
                    // when both are positive, else cost when positive, else the public price; the
                    // second assignment wraps the first as its fallback.
                    auxValorUnitario = @$" (CASE 
                                                WHEN COALESCE(PIR.QTD_CONTABIL, 0) > 0 AND COALESCE(PIR.VAL_ESTOQUE, 0) > 0 
                                                THEN ROUND((PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL), 2)
                                                ELSE {auxValorUnitario}
                                                END) 
                    ";


                    // Retained ICMS per unit from the item's latest finalized normal entry: (other
                    // ICMS + retained ICMS) / (entry quantity × quantidade), or 0 when the item
                    // has no entry.
                    auxIcmsRetidoUnitario = $@" COALESCE((SELECT (FMI.VALOR_ICMS_AUX_OUTROS + FMI.VAL_ICMS_RETIDO) / (FMI.QUANTIDADE * {quantidade})
                                                             FROM FAT_MOVIMENTO_ITEM FMI 
                                                            INNER JOIN FAT_MOVIMENTO_CAPA FMC 
                                                               ON (FMI.EMPRESA = FMC.EMPRESA) 
                                                              AND (FMI.REVENDA = FMC.REVENDA) 
                                                              AND (FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL) 
                                                              AND (FMI.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL) 
                                                              AND (FMI.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO) 
                                                              AND (FMI.CONTADOR = FMC.CONTADOR) 
                                                            INNER JOIN FAT_TIPO_TRANSACAO FTT 
                                                               ON (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO) 
                                                            WHERE FMI.EMPRESA = PIE.EMPRESA
                                                              AND FMI.REVENDA = {revenda}
                                                              AND FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                                              AND FTT.TIPO   = 'E'
                                                              AND FMC.STATUS = 'F'
                                                              AND FTT.SUBTIPO_TRANSACAO = 'N'                                                                   
                                                              AND FMC.OPERACAO = (SELECT MAX(FMC2.OPERACAO) 
                                                                                    FROM FAT_MOVIMENTO_ITEM FMI2 
                                                                                   INNER JOIN FAT_MOVIMENTO_CAPA FMC2 
                                                                                      ON (FMI2.EMPRESA      = FMC2.EMPRESA) 
                                                                                          AND (FMI2.REVENDA = FMC2.REVENDA) 
                                                                                          AND (FMI2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL) 
                                                              			      AND (FMI2.SERIE_NOTA_FISCAL  = FMC2.SERIE_NOTA_FISCAL) 
                                                              				  AND (FMI2.TIPO_TRANSACAO     = FMC2.TIPO_TRANSACAO) 
                                                               				  AND (FMI2.CONTADOR = FMC2.CONTADOR) 
                                                               			       INNER JOIN FAT_TIPO_TRANSACAO FTT2
                                                              				  ON (FMI2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO)
                                                               			   WHERE FMI2.EMPRESA = PIE.EMPRESA
                                                               				 AND FMI2.REVENDA = {revenda}
                                                               						 AND FMI2.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                                               						 AND FTT2.TIPO   = 'E'
                                                               						 AND FMC2.STATUS = 'F'
                                                               					     AND FTT2.SUBTIPO_TRANSACAO = 'N')), 0) ";


                    // The fiscal operation code comes from FAT_REF_CODIGO_FISCAL for this
                    // transaction, the customer's UF and category, and the item's outgoing tax
                    // code.
                    auxPorcentagemIcmsTransacao = $@" (SELECT CODFISCAL_OPERACAO
                                          FROM FAT_REF_CODIGO_FISCAL 
                                         WHERE EMPRESA =  PIE.EMPRESA
                                           AND REVENDA =  {revenda} 
                                           AND TIPO_TRANSACAO = '{tipoTransacao}'
                                           AND UF = '{respostaSqlEmpresaGrupoUfCategoria?.UF}'
                                           AND CATEGORIA = {respostaSqlEmpresaGrupoUfCategoria?.Categoria}
                                           AND CODIGO_TRIBUTACAO_ORI = PIE.CODIGO_TRIBUTACAO_S)";

                    // ICMS rate of that operation. When the deferral flag is 'S' the deferred
                    // share is removed. Example: rate 18 with 50% deferral gives 18 − 9 = 9.
                    auxDividendoPorcentagemIcms = $@"(SELECT CASE
                                                    WHEN COALESCE(CALC_ICMS_DIFER_NT201305, 'N') = 'S'
                                                      THEN ALIQUOTA_ICMS - (ALIQUOTA_ICMS * (ALIQ_DIFERIMENTO_ICMS / 100))
                                                    ELSE
                                                      ALIQUOTA_ICMS
                                                  END ALIQUOTA_ICMS
                                             FROM FAT_CODFISCAL_OPERACAO 
                                            WHERE EMPRESA = PIE.EMPRESA 
                                              AND REVENDA = {revenda}
                                              AND CODFISCAL_OPERACAO = {auxPorcentagemIcmsTransacao})";

                }

                if (dadosTipoTransacao.TipoTransacao == 'S' && dadosTipoTransacao.SubTipoTransacao == 'N')
                {

                    // Finds the latest finalized normal entry of the item in which both PIS and
                    // COFINS are positive. A value above 0 selects the movement-based PIS/COFINS
                    // below.
                    var auxUltimoMovimentoMenorComSubstituicao =
                       @$"(SELECT MAX(FMC2.OPERACAO) 
                                                                      FROM FAT_MOVIMENTO_ITEM FMI2 
                                                                     INNER JOIN FAT_MOVIMENTO_CAPA FMC2 
                                                                        ON (FMI2.EMPRESA      = FMC2.EMPRESA) 
                                                                       AND (FMI2.REVENDA = FMC2.REVENDA) 
                                                                       AND (FMI2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL) 
                                                    				   AND (FMI2.SERIE_NOTA_FISCAL  = FMC2.SERIE_NOTA_FISCAL) 
                                                               		   AND (FMI2.TIPO_TRANSACAO     = FMC2.TIPO_TRANSACAO) 
                                                                 	   AND (FMI2.CONTADOR = FMC2.CONTADOR) 
                                                                 	 INNER JOIN FAT_TIPO_TRANSACAO FTT2
                                                                		ON (FMI2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO)
                                                                 	 WHERE FMI2.EMPRESA = PIE.EMPRESA
                                                                	   AND FMI2.REVENDA = {revenda}
                                                                	   AND FMI2.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                                                	   AND FTT2.TIPO   = 'E'
                                                                	   AND FMC2.STATUS = 'F'
                                                                       AND COALESCE(FMI2.VAL_PIS, 0) > 0
                                                                       AND COALESCE(FMI2.VAL_COFINS, 0) > 0
                                                                	   AND FTT2.SUBTIPO_TRANSACAO = 'N')";

                    // Net PIS/COFINS from that entry: the combined percentage minus its ICMS
                    // share. Example: 9.25 with ICMS 18 gives 9.25 − 0.18 × 9.25 = 7.585.
                    var auxPisCofinsQuandoExisteNfMovimentacao =
                        @$" (SELECT FMI.PCT_PIS + FMI.PCT_COFINS - ((CAST({auxDividendoPorcentagemIcms} AS numeric (4, 2) ) / 100) * (FMI.PCT_PIS + FMI.PCT_COFINS))                                                       
                                                                        FROM FAT_MOVIMENTO_ITEM FMI 
                                                                       INNER JOIN FAT_MOVIMENTO_CAPA FMC 
                                                                          ON (FMI.EMPRESA = FMC.EMPRESA) 
                                                                         AND (FMI.REVENDA = FMC.REVENDA) 
                                                                         AND (FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL) 
                                                                         AND (FMI.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL) 
                                                                         AND (FMI.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO) 
                                                                         AND (FMI.CONTADOR = FMC.CONTADOR) 
                                                                       INNER JOIN FAT_TIPO_TRANSACAO FTT 
                                                                          ON (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO) 
                                                                       WHERE FMI.EMPRESA = PIE.EMPRESA
                                                                         AND FMI.REVENDA = {revenda}
                                                                         AND FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                                                         AND FTT.TIPO   = 'E'
                                                                         AND FMC.STATUS = 'F'
                                                                         AND FTT.SUBTIPO_TRANSACAO = 'N'
                                                                         AND COALESCE(FMI.VAL_PIS, 0) > 0
                                                                         AND COALESCE(FMI.VAL_COFINS, 0) > 0
                                                                         AND FMC.OPERACAO = {auxUltimoMovimentoMenorComSubstituicao})";

                    var auxPisCofinsNormalFatEntrada =
                        @$"(SELECT COALESCE(GR.PCT_PIS, 0) + COALESCE(GR.PCT_COFINS, 0)
                                                                                        FROM GER_REVENDA GR
                                                                                       WHERE GR.EMPRESA = PIE.EMPRESA
                                                                                         AND GR.REVENDA = {revenda})";

                    // Without such an entry, the revenda's PIS + COFINS is used, scaled by (100 −
                    // ICMS) / 100, but only when the item has a PIS or COFINS base; otherwise it
                    // is 0. Example: 9.25 × 0.82 = 7.585.
                    var auxColunasBasePisCofinsUltima =
                         $@"(CASE
                                                                               WHEN (COALESCE(PIE.BASE_PIS, 0) > 0 OR COALESCE(PIE.BASE_COFINS, 0) > 0) THEN
                                                                                   (({auxPisCofinsNormalFatEntrada}) * ((100 - {auxDividendoPorcentagemIcms}) / 100 ))
                                                                               ELSE
                           	                                                       0
                                                                           END)";

                    var auxPorcentagemPisCofins =
                        $@"(CASE 
                                                                     WHEN ({auxUltimoMovimentoMenorComSubstituicao} > 0) THEN
                                                                         {auxPisCofinsQuandoExisteNfMovimentacao}
                                                                     ELSE
                                                                         {auxColunasBasePisCofinsUltima}
                                                                 END)";

                    // Subtype 'N' divisor = (100 − ICMS − net PIS/COFINS) / 100 after the numeric
                    // casts. Example: ICMS 18 and 7.59 gives (100 − 18 − 7.59) / 100 = 0.7441.
                    auxBaseBcPisCofinsQuandoExisteNfMovimetacao =
                        $"((100 - (CAST({auxDividendoPorcentagemIcms} AS numeric (4, 2) )) - (COALESCE(CAST({auxPorcentagemPisCofins} AS numeric (5, 2) ), 0))) / 100)";
                }

                // Subtype 'T' removes only ICMS. Example: ICMS 18 gives a divisor of 0.82.
                if (dadosTipoTransacao.TipoTransacao == 'S' && dadosTipoTransacao.SubTipoTransacao == 'T')
                {
                    auxBaseBcPisCofinsQuandoExisteNfMovimetacao =
                        $"((100 - (CAST({auxDividendoPorcentagemIcms} AS numeric (4, 2) )) ) / 100)";
                }

                // Gross-up: (quantidade × unit value − retained ICMS per unit) / divisor, cast to
                // two decimals. Example: 1 × 100 with no retained ICMS over 0.7441 gives about
                // 134.39.
                var auxValorTotal =
                  $"(CAST(((CAST( {quantidade} * {auxValorUnitario} AS numeric (15, 2)) - CAST({auxIcmsRetidoUnitario} AS numeric (15, 2) ))) / {auxBaseBcPisCofinsQuandoExisteNfMovimetacao} AS numeric (15, 2)))";

                // Substitution flag ('S' or 'N') of the tax code that FAT_REF_CODIGO_FISCAL gives
                // for this transaction, UF, category and item tax code.
                string auxTratarTributado =
                    $@"(SELECT COALESCE(SUBSTITUICAO, 'N') SUBSTITUICAO
                                                           FROM GER_CODIGO_TRIBUTACAO
                                                          WHERE EMPRESA = PIE.EMPRESA
                                                            AND CODIGO_TRIBUTACAO = (SELECT CODIGO_TRIBUTACAO
                                                                                       FROM FAT_REF_CODIGO_FISCAL 
                                                                                      WHERE EMPRESA = PIE.EMPRESA
                                                                                        AND REVENDA =  {revenda}
                                                                                        AND TIPO_TRANSACAO = '{tipoTransacao}'
                                                                                        AND UF = '{respostaSqlEmpresaGrupoUfCategoria?.UF}'
                                                                                        AND CATEGORIA = {respostaSqlEmpresaGrupoUfCategoria?.Categoria}
                                                                                        AND CODIGO_TRIBUTACAO_ORI = PIE.CODIGO_TRIBUTACAO_S))";

                // Substituted items sold within the store's own UF are not grossed up in full.
                // With subtype 'T' the unit value is returned as is, and with 'N' it is divided by
                // the divisor with no retained ICMS deduction. Every other case uses the full
                // gross-up.
                var auxFinalPreco = @$"CASE
                                        WHEN ({auxTratarTributado} = 'S') AND ('{auxUF}' = '{respostaSqlEmpresaGrupoUfCategoria?.UF}') AND ('{dadosTipoTransacao.SubTipoTransacao}' = 'T') THEN
                                            {auxValorUnitario}
                                        WHEN ({auxTratarTributado} = 'S') AND ('{auxUF}' = '{respostaSqlEmpresaGrupoUfCategoria.UF}') AND ('{dadosTipoTransacao.SubTipoTransacao}' = 'N') THEN
                                            CAST({auxValorUnitario} / {auxBaseBcPisCofinsQuandoExisteNfMovimetacao} AS numeric (15, 2))
                                        ELSE
                                            {auxValorTotal}
                                    END";

                origemPreco = auxFinalPreco;
                origemPreco = origemPreco.Replace("\r\n", "");
                if (tipoBancoDados == "ORACLE")
                {
                    origemPreco = Regex.Replace(origemPreco, "[numeric]+", "number");
                }
            }

            return origemPreco;
        }

        /// <summary>
        /// Checks whether the current screen may jump into the balcão attendance. Being already in
        /// menu 81000, being a workshop attendance, or lacking the menu permission throws a 412
        /// warning. Otherwise it returns the contact's pre-sale, customer, UF and ICMS-retained
        /// flag.
        /// </summary>
        public VerificaAbrirAtendimentoBalcaoResult VerificaAbrirAtendimentoBalcao(
            VerificaAbrirAtendimentoBalcaoRequest request)
        {
            var retorno = new VerificaAbrirAtendimentoBalcaoResult();

            if (request.UltimoMenuChamado == 81000)
            {
                throw new BeltaroException("Não é permitido realizar um mergulho para o atendimento balcão estando com o mesmo aberto.",
                    null, CodigoStatusWarning);
            }
            else if(request.Oficina == 'S')
            {
                throw new BeltaroException("Este é um atendimento de oficina, o mergulho só é permitido para atendimento balcão.",
                    null, CodigoStatusWarning);
            }

            var validacaoMenu = new FuncoesGerais().PermissaoMenu(
                81000, request.Empresa, request.Revenda, request.Usuario);

            if (!validacaoMenu)
            {
                throw new BeltaroException("Usuário não possui permissão no menu 81000-Atendimento Balcão.", null,
                    CodigoStatusWarning);
            }

            // The contact is joined to its customer with an INNER join, so a contact without a
            // customer leaves the result with its default values.
            var sql = @"Select CO.CONTATO Contato, CO.PRE_VENDA PreVenda, CL.CLIENTE Cliente, 
		                CL.UF_ENTREGA UfEntrega, CL.CALCULA_ICMRET_VENDA_DE CalculaIcmretVendaDe
                    from CAC_CONTATO CO
                    inner join FAT_CLIENTE CL
                      ON (CL.CLIENTE = CO.CLIENTE)
                    where CO.EMPRESA = :Empresa
                      and CO.REVENDA = :Revenda
                      and CO.CONTATO = :Contato ";

            var resultado = DbContext.Obter<InfoClienteContatoModel>(sql, new
            {
                request.Empresa,
                request.Revenda,
                request.Contato
            });

            if (resultado != null)
            {
                // A pre-sale number above 0 marks the contact as pre-sale; null or 0 gives false
                // with number 0, and a null ICMS flag becomes 'N'.
                if (resultado.PreVenda.GetValueOrDefault(0) > 0)
                {
                    retorno.EhPreVenda = true;
                    retorno.NroPreVenda = resultado.PreVenda.GetValueOrDefault(0);
                }
                else
                {
                    retorno.EhPreVenda = false;
                    retorno.NroPreVenda = 0;
                }

                retorno.Contato = resultado.Contato;
                retorno.Cliente = resultado.Cliente;
                retorno.UfCliente = resultado.UfEntrega;
                retorno.CalculaIcmretVendaDe = resultado.CalculaIcmretVendaDe.GetValueOrDefault('N');
            }

            return retorno;
        }

        /// <summary>
        /// A non-empty Dn takes precedence and looks the customer up by it. Otherwise the contact's
        /// customer is used, and a null contact becomes 0.
        /// </summary>
        public ClienteNomeModel BuscaClienteAtendimento(BuscaClienteAtendimentoRequest request)
        {
            var modulo = new FatClienteModulo();

            if (!string.IsNullOrEmpty(request.Dn))
            {
                return modulo.ConsultaClienteDn(request.Dn);
            }

            return modulo.ConsultaContatoClienteNome(
                request.Empresa, request.Revenda, request.Contato.GetValueOrDefault());
        }

        #endregion
    }
}
