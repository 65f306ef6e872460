/*
 * Reads and maintains the VEI_MODELO rows of an empresa, joining VEI_FAMILIA for family and brand,
 * and builds the SelRegistro selection lists that let a model be picked. Two data paths coexist:
 * some methods splice values into SQL text and run it through Conexao.GetInstance(), while others
 * bind named :parameters through the inherited DbContext and accept an optional transaction owned
 * by the caller. Saving runs SalvarVeiModelo, then MontaResponse, which reads the row first and
 * picks InserirVeiModelo or AlteraVeiModelo inside one transaction. The Empresa, Selecionados and
 * MultiplaEscolha properties let an instance serve as the filter of SelRegistroVeiModelo and
 * SelRegistroModeloAnaliseEstoque, and several list methods forward to helper modules held in
 * fields.
 */
using Dapper;
using MelveLin.DTO;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.Veiculos.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Utils.Geral;
using MelveLin.DTO.Models;
using MelveLin.DTO.Results.Veiculo;
using System.Data.Common;
using MelveLin.DTO.Models.Veiculo;
using System.Data;
using Microsoft.IdentityModel.Tokens;
using System.Linq;
using System;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiModeloModulo : BaseModulo
    {
        /// <summary>
        /// These properties act as filter values when an instance is passed as pFiltro to
        /// SelRegistroVeiModelo or SelRegistroModeloAnaliseEstoque. Empresa feeds the WHERE clause,
        /// Selecionados is handed to the selection list, and a non-null MultiplaEscolha overrides
        /// the method's own multiplaEscolha argument.
        /// </summary>
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
        public bool? MultiplaEscolha { get; set; }

        /// <summary>
        /// The parameterless constructor chains to the context constructor with null, so BaseModulo
        /// receives no context object from here.
        /// </summary>
        public VeiModeloModulo() : this(null) { }
        /// <summary>
        /// Helper modules used by the forwarding SelRegistro methods, by ObterVeiModeloEdicao and
        /// by ObtemCamposMarcasModelo. Each is built with its own parameterless constructor when
        /// this instance is created, so none of them is given the dbContext passed to this class.
        /// </summary>
        private readonly RenMolicarModulo renMolicarModulo = new RenMolicarModulo();
        private readonly LanreriaTabelasApiModulo lanreriaTabelasApiModulo = new LanreriaTabelasApiModulo();
        private readonly VeiFormulaCusteioModulo veiFormulaCusteioModulo = new VeiFormulaCusteioModulo();
        private readonly VeiSubsidioModulo veiSubsidioModulo = new VeiSubsidioModulo();
        private readonly VeiDescricaoPadraoModulo veiDescricaoPadraoModulo = new VeiDescricaoPadraoModulo();
        private readonly GerCodigoTributacaoModulo gerCodigoTributacaoModulo = new GerCodigoTributacaoModulo();
        private readonly IISVeiculoModulo iisVeiculoModulo = new IISVeiculoModulo();
        private readonly GerEmpresaModulo gerEmpresaModulo = new GerEmpresaModulo();
        private readonly VeiModeloEdicaoModulo veiModeloEdicaoModulo = new VeiModeloEdicaoModulo();
        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        /// <summary>
        /// Main constructor; the context goes to BaseModulo and is reached afterwards through
        /// DbContext by the parameterized queries of this class.
        /// </summary>
        public VeiModeloModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Buscando os modelos de acordo com a marca, família e se é multimarca (novo/usado) ou é selrozo.
        /// Caso marca não seja informada, o método traz que é selrozo
        /// </summary>
        /// <param name="Marca">Marca do modelo</param>
        /// <param name="Familia">Família do modelo de veículo</param>
        /// <param name="selrozo">Quando não informado o sistema filtra sempre de acordo com multimarca</param>
        /// <param name="InclusaoSelecione">Traz no início dos resultados o valor 'Selecione'</param>
        /// <param name="testaCBU">Não traz modelos que são CBU (importado)</param>
        /// <param name="testaFamilia">Não traz modelos que a família é Lexus</param>
        /// <returns>Lista de modelos agrupado pelo nome do segmento</returns>
        public List<VeiModeloModel> SelecionarModelo(int empresa, string marca, int familia, string modelo = "", bool selrozo = true, bool inclusaoSelecione = true, bool testaCBU = false, bool testaFamilia = true, bool consultaFamilia = false)
        {
            #region Validações iniciais
            // This check runs only for the Selrozo path with no brand given and family testing on.
            // It can return null instead of a list, so callers of SelecionarModelo must handle
            // null as well as an empty list.
            if (marca == "" && selrozo && testaFamilia)
            {

                // Reads the family row for the requested empresa and family to learn its Selrozo
                // series code and its description; only the first returned row is inspected below.
                string sql = " select FAMILIA, " +
                             "        DES_FAMILIA, " +
                             "        SERIE_CODE_SELROZO, " +
                             "        LINE_CODE_SELROZO " +
                             "     from VEI_FAMILIA" +
                             "    where EMPRESA = " + empresa.ToString() +
                             "      and FAMILIA = " + familia.ToString();

                var registros = Conexao.GetInstance().GetData(sql);

                if (registros != null && registros.Tables[0].Rows.Count > 0)
                {
                    // With testaCBU set, null is returned when the family's Selrozo series code is
                    // "CB", or when the family description is LEXUS.
                    if ((registros.Tables[0].Rows[0]["SERIE_CODE_SELROZO"].ToString() == "CB" ||
                         registros.Tables[0].Rows[0]["DES_FAMILIA"].ToString() == "LEXUS") &&
                         testaCBU)
                    {
                        return null;
                    }
                }

                // A family of -1 means no family was chosen, and in this branch it ends the call
                // with null before any model query runs. Outside this branch, -1 simply leaves the
                // family condition out in MontaSql.
                if (familia == -1)
                {
                    return null;
                }
            }
            #endregion

            // Base query that joins each model to its family by EMPRESA and FAMILIA. MontaSql
            // appends the remaining AND conditions and the final ORDER BY, so nothing else may be
            // appended after it. Only code, description and public price are read, matching the
            // fields of VeiModeloModel used by callers.
            string sqlModelos = " select VM.MODELO modelo, " +
                                "        VM.DES_MODELO desModelo, " +
                                "        VM.PRECO_PUBLICO precoPublico " +
                                "   from VEI_MODELO VM, " +
                                "        VEI_FAMILIA VF " +
                                "  where VM.EMPRESA = VF.EMPRESA " +
                                "    and VM.FAMILIA = VF.FAMILIA ";

            // Example: empresa 1, marca "B", familia 4, no modelo and selrozo true append the
            // hidden-record filter, the sales-inactive filter, VF.MARCA = 'B', VF.FAMILIA = 4 and
            // the ordering by description.
            sqlModelos += MontaSql(empresa, marca, familia, modelo, selrozo, consultaFamilia);

            var respostaModelos = Conexao.GetInstance().ObterLista<VeiModeloModel>(sqlModelos);
            // The raw list is passed through SelecionarModeloResultado, which prepends the
            // SELECIONE entry when asked and turns a null list into an empty one.
            return SelecionarModeloResultado(respostaModelos, inclusaoSelecione);
        }

        /// <summary>
        /// Builds the WHERE tail for SelecionarModelo, starting with a space so it can follow the
        /// base join condition directly. A given modelo either filters by code or, when
        /// consultaFamilia is set, is turned into its family so that all models of that family are
        /// listed. The familia parameter is a local copy, so reassigning it does not reach the
        /// caller.
        /// </summary>
        private string MontaSql(int empresa, string marca, int familia, string modelo = "", bool selrozo = true, bool consultaFamilia = false)
        {
            string SQL = " ";

            if (!string.IsNullOrEmpty(modelo))
            {
                if (!consultaFamilia)
                {
                    // Single quotes inside the code are doubled so the value stays one SQL
                    // literal; for example O'K becomes 'O''K'.
                    SQL += "    and VM.MODELO = '" + modelo.Replace("'", "''") + "'";
                }
                else
                {
                    // Example: modelo X1 whose VEI_MODELO row has FAMILIA 7 makes familia 7, so
                    // the family condition below lists every model of family 7 rather than X1
                    // alone, and any familia argument is discarded.
                    familia = GetModeloFamilia(empresa, modelo);
                }
            }

            // Hidden records are excluded, with a null OCULTAR_REGISTRO treated as visible.
            SQL += "    and VM.EMPRESA = " + empresa.ToString() + "    and (VM.OCULTAR_REGISTRO = 'N' "
            + "    or  VM.OCULTAR_REGISTRO IS NULL)";

            // The selrozo flag also controls this sales-inactive filter. Null counts as active here
            // too.
            if (selrozo)
            {
                SQL += " and (VM.INATIVO_VENDAS_SELROZO = 'N' or VM.INATIVO_VENDAS_SELROZO is null)";
            }
            // The test is against the empty string, not null. A null marca still enters here, and
            // because null?.Replace yields null and concatenation renders it as nothing, the
            // clause becomes VF.MARCA = ''.
            if (marca != "")
            {
                SQL += " and VF.MARCA = '" + marca?.Replace("'", "''") + "'";
            }

            // Any non-negative family becomes a condition, including 0; -1 or any other negative
            // value leaves it out.
            if (familia > -1)
            {
                SQL += " and VF.FAMILIA = " + familia.ToString();
            }

            // The ordering is appended last, so the returned text must stay at the end of the
            // query it is added to.
            SQL += " order by VM.DES_MODELO";

            return SQL;
        }

        /// <summary>
        /// Returns a new list, never null. A null or empty input gives an empty list even when
        /// inclusaoSelecione is true, so SELECIONE never appears alone. Example: two models with
        /// inclusaoSelecione true give three items, the first with modelo "-1" and desModelo
        /// SELECIONE.
        /// </summary>
        private List<VeiModeloModel> SelecionarModeloResultado(List<VeiModeloModel> listaModelos, bool inclusaoSelecione = true)
        {
            var result = new List<VeiModeloModel>();
            if (listaModelos != null && listaModelos.Count() > 0)
            {
                if (inclusaoSelecione)
                {
                    result.Add(new VeiModeloModel
                    {
                        modelo = "-1",
                        desModelo = "SELECIONE"
                    });
                }

                result.AddRange(listaModelos);
            }


            return result;
        }
        #region "VEIMODELO - ObterModeloFicha"
        /// <summary>
        /// Retorna modelo ficha de atendimento
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Ficha"></param>
        /// <returns></returns>
        public List<VeiModeloModel> ObterModeloFicha(int Empresa, int Revenda, long Ficha)
        {
            #region sql
            // The model comes from the first non-null of the proposal's vehicle, the proposal's
            // order and the contact's interest, in that order. The final inner join drops a ficha
            // for which none of these resolves to a VEI_MODELO row, giving an empty list. A
            // contact with several proposals or interests can produce several rows, including
            // repeats of one model.
            string sql = $@"select VM.MODELO modelo,
                                   VM.DES_MODELO desModelo,
                                   VM.PRECO_PUBLICO precoPublico
                              from CAC_FICHA CF
                              left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
                              left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                              left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left join CAC_INTERESSE CI on (CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join VEI_MODELO VM on (VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                             where CF.EMPRESA = {Empresa}
                               and CF.REVENDA = {Revenda}
                               and CF.FICHA = {Ficha}";
            #endregion
            return Conexao.GetInstance().ObterLista<VeiModeloModel>(sql);
        }
        #endregion

        /// <summary>
        /// Lists every model of the empresa, code and description only, with no filter on hidden or
        /// inactive records, ordered by description and returned as an array.
        /// </summary>
        public VeiModeloModel[] GetModelo(int empresa)
        {
            var select = "select   MODELO as modelo,\n" +
                                    "DES_MODELO as desModelo from VEI_MODELO where EMPRESA = " + empresa.ToString() + " order by DES_MODELO";
            var lista = Conexao.GetInstance().ObterLista<VeiModeloModel>(select, true);

            return lista.ToArray();
        }

        /// <summary>
        /// Accepts the selected codes as a comma list in several shapes and reduces it to bare
        /// codes before binding them to the IN list.
        /// </summary>
        public List<VeiModeloModel> GetModeloList(int Empresa, string ModelosSelecionados, IDbTransaction transaction = null)
        {
            // Example: A,B contains no ',' sequence, so it becomes 'A','B'. A value already shaped
            // as 'A','B' is left as it is.
            if (!ModelosSelecionados.Contains(@"','")) { ModelosSelecionados = "'" + ModelosSelecionados.Replace(",", "','") + "'"; }
            // A single code such as A, or a quoted list missing an outer quote, is wrapped again
            // so that the next step sees a quote at both ends.
            if (!ModelosSelecionados.StartsWith(@"'") || !ModelosSelecionados.EndsWith(@"'")) { ModelosSelecionados = "'" + ModelosSelecionados + "'"; }

            // Trim removes the outer quotes and splitting on ',' leaves the bare codes: 'A','B'
            // gives A and B, and 'A' gives A. A null argument fails at the Contains call before
            // any query runs.
            var modelos = ModelosSelecionados.Trim('\'').Split("','");

            var sql = @" select MODELO modelo
                             from VEI_MODELO
                             where EMPRESA = :Empresa
                             and MODELO in :Modelos";

            // Only MODELO is read, so the result tells which of the requested codes exist for the
            // empresa; codes not found are absent from the list. The optional transaction lets the
            // check run inside the caller's transaction.
            var result = DbContext.ObterLista<VeiModeloModel>(sql, new { Empresa, Modelos = modelos }, transaction);

            return result;
        }
        /// <summary>
        /// Reads the family number of one model, used by MontaSql in its consultaFamilia case; the
        /// code is spliced in as a literal with doubled single quotes.
        /// </summary>
        public int GetModeloFamilia(int empresa, string modelo)
        {
            var select = $"select FAMILIA from VEI_MODELO where EMPRESA = {empresa} and MODELO = '{modelo?.Replace("'", "''")}'";
            var familia = Conexao.GetInstance().GetScalar<int>(select);

            return familia;
        }

        /// <summary>
        /// Builds only the base SELECT; paging, the FiltroVeiModelo conditions and the sort by
        /// VM.DES_MODELO are handed to SQLPaginacao. The :Marca placeholder is added only when
        /// DadosAdicionais carries a non-blank brand, so a request without it lists models of all
        /// brands.
        /// </summary>
        public SQLPaginacaoResultado<VeiModeloResult> SelRegistroVeiModeloPaginado(SQLPaginacaoRequest<FiltroVeiModelo, VeiModeloDadosAdicionais> request)
        {
            var sql = @"select VM.MODELO, VM.DES_MODELO DesModelo, VF.MARCA
                           from VEI_MODELO VM
                          inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = VM.FAMILIA)
                          where VM.EMPRESA = :Empresa ";

            if (!string.IsNullOrWhiteSpace(request?.DadosAdicionais?.Marca))
                sql += " and VF.MARCA = :Marca";

            return new SQLPaginacao().SQLPaginationExecute<FiltroVeiModelo, VeiModeloDadosAdicionais, VeiModeloResult>(request, sql, true, "VM.DES_MODELO");
        }

        /// <summary>
        /// Selection list of the models of pFiltro.Empresa, optionally limited to active and to
        /// visible records; through coalesce a null INATIVO or OCULTAR_REGISTRO counts as 'N'.
        /// </summary>
        public SelRegistro SelRegistroVeiModelo(VeiModeloModulo pFiltro, bool inputDescricao = false, string orderBy = "", bool multiplaEscolha = false, bool filtroInativo = false, bool filtroOcultarRegistro = false)
        {
            #region sql e carregando os parâmetros do select registro
            // orderBy is spliced into the ORDER BY text, so it is kept only when made of letters,
            // digits, underscore, dot, comma and space. Example: "MODELO, DES_MODELO" passes;
            // "MODELO;" holds a semicolon, is cleared, and DES_MODELO is used instead.
            if (!string.IsNullOrEmpty(orderBy) && !orderBy.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == ',' || c == ' '))
                orderBy = "";

            string sql = $" select MODELO," +
                         "        DES_MODELO" +
                         "   from VEI_MODELO" +
                         $"  where EMPRESA = {pFiltro.Empresa}" +
                       $"{(filtroInativo ? " and coalesce(INATIVO, 'N') = 'N' " : "")}" +
                       $"{(filtroOcultarRegistro ? " and coalesce(OCULTAR_REGISTRO, 'N') = 'N' " : "")}" +
                       $" order by {(string.IsNullOrEmpty(orderBy) ? "DES_MODELO" : orderBy)}";

            // With inputDescricao the key setting names both captions, code and description,
            // joined by a semicolon; otherwise it names the code caption alone.
            string chaveRetorno;
            if (inputDescricao) chaveRetorno = "Modelo;Descrição";
            else chaveRetorno = "Modelo";

            #endregion

            // A MultiplaEscolha set on the filter instance wins over the multiplaEscolha argument;
            // the argument applies only when the property is null.
            SelRegistro selRegistro_Execute = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = chaveRetorno,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Modelo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = pFiltro.MultiplaEscolha ?? multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            selRegistro_Execute.execute();
            return selRegistro_Execute;
        }

        /// <summary>
        /// Multi-choice list over one or more empresas, keyed by the empresa and model captions
        /// together.
        /// </summary>
        public SelRegistro SelRegistroVeiModelo(FiltroSelRegVeiModelo pFiltro)
        {
            #region sql e carregando os parâmetros do select registro
            // The WHERE clause is present only when Empresa is given; an empty filter lists the
            // models of every empresa, and the empty array bound below is then not referenced by
            // the text.
            string sql = " SELECT EMPRESA, MODELO, DES_MODELO FROM VEI_MODELO " +
                                (string.IsNullOrEmpty(pFiltro.Empresa) ? "" : " where EMPRESA in :Empresas") +
                         "  order by DES_MODELO";

            // Example: Empresa "1, 3" is split on commas and trimmed to 1 and 3, which fill the
            // :Empresas IN list.
            var empresas = string.IsNullOrEmpty(pFiltro.Empresa)
                ? Array.Empty<string>()
                : pFiltro.Empresa.Split(',').Select(item => item.Trim()).ToArray();
            #endregion


            SelRegistro selRegistro_Execute = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Emp.;Modelo",
                fCaption = "Seleção de Modelo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Emp.", "Modelo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
                Parameters = new { Empresas = empresas }
            };
            selRegistro_Execute.execute();
            return selRegistro_Execute;
        }


        /// <summary>
        /// max over the matching rows plus coalesce makes the query return exactly one row: the
        /// description, or '' when the model does not exist, so an unknown code gives an empty
        /// string rather than no row.
        /// </summary>
        public string ObterDescricaoModelo(int empresa, string modelo)
        {
            try
            {
                string sql = "select coalesce(max(VM.DES_MODELO),'') " +
                             "  from VEI_MODELO VM " +
                             " where VM.EMPRESA = :empresa and " +
                             " VM.MODELO     = :modelo ";

                return DbContext.ExecuteScalar<string>(sql, new { empresa, modelo });
            }
            catch (Exception e)
            {
                // Any failure is rethrown as ArgumentException carrying only the original message
                // text after a fixed prefix; the original exception is not attached as
                // InnerException.
                throw new ArgumentException("Falha ao buscar a descrição do modelo. " + e.Message);
            }
        }

        /// <summary>
        /// Reads the build-identification columns of one model; the code is spliced in as a quoted
        /// literal with doubled single quotes, and failures are rethrown as ArgumentException with
        /// the original message appended.
        /// </summary>
        public VeiModeloKatashikiModel ObterVeiModeloKatashiki(int Empresa, string Modelo)
        {
            try
            {
                string sql = $@"select VM.EMPRESA,
                                       VM.MODELO,
                                       VM.MODELO_KATASHIKI ModeloKatashiki,
                                       VM.MODELO_SUFIXO ModeloSufixo,
                                       VM.BUILD_YEAR BuildYear,
                                       VM.MODEL_YEAR ModelYear
                                  from VEI_MODELO VM
                                 where VM.EMPRESA = {Empresa}
                                   and VM.MODELO = '{Modelo?.Replace("'", "''")}'";

                return Conexao.GetInstance().Obter<VeiModeloKatashikiModel>(sql);
            }
            catch (Exception e)
            {
                throw new ArgumentException("Falha ao buscar Katashiki do modelo. " + e.Message);
            }
        }

        /// <summary>
        /// Public price as stored on VEI_MODELO itself, with no revenda-specific price;
        /// ObterVeiModeloFAA is the method that applies VEI_MODELO_PRECO values.
        /// </summary>
        public decimal ObterPrecoPublico(int Empresa, string Modelo)
        {
            string sql = $@"select PRECO_PUBLICO
                              from VEI_MODELO
                             where EMPRESA = {Empresa}
                               and MODELO = '{Modelo?.Replace("'", "''")}'";

            return Conexao.GetInstance().GetScalar<decimal>(sql);
        }

        /// <summary>
        /// Returns the full model row plus four revenda-specific values. Each *Revenda column takes
        /// the VEI_MODELO_PRECO value for that revenda and falls back to the model's own value
        /// through coalesce. Example: model price 95000 and revenda price 99000 give
        /// PrecoPublicoRevenda 99000; with no price row for the revenda the left join yields nulls
        /// and PrecoPublicoRevenda is 95000.
        /// </summary>
        public VeiModeloFAAModel ObterVeiModeloFAA(int empresa, int revenda, string modelo)
        {
            var select = @"SELECT 
                    M.EMPRESA Empresa,
					M.MODELO Modelo,
					M.MODELO_SERVICO ModeloServico,
					M.FAMILIA Familia,
					M.FORMULA Formula,
					M.DES_MODELO DesModelo,
					M.COTA_ATRIBUICAO CotaAtribuicao,
					M.PERCENTUAL_LUCRO PercentualLucro,
					M.PRECO_PUBLICO PrecoPublico,
					M.PRECO_REPOSICAO PrecoReposicao,
					M.VAL_SEGURO ValSeguro,
					M.CUSTO Custo,
					M.FRETE_VENDA FreteVenda,
					M.PRECO_INDEXADO PrecoIndexado,
					M.MODELO_SIGA ModeloSiga,
					M.VALOR_REVISAO ValorRevisao,
					M.VAL_WEB ValWeb,
					M.CATEGORIA_VEICULO CategoriaVeiculo,
					M.TRIBUTA_VEICULO TributaVeiculo,
					M.TRIBUTA_OPCIONAIS TributaOpcionais,
					M.TRIBUTA_FRETE TributaFrete,
					M.TRIBUTA_SEGURO TributaSeguro,
					M.OCULTAR_REGISTRO OcultarRegistro,
					M.DESCONTO_MAXIMO DescontoMaximo,
					M.SUBSIDIO Subsidio,
					M.PRAZO_GARANTIA PrazoGarantia,
					M.MODELO_WEBMOTORS ModeloWebmotors,
					M.MOLICAR Molicar,
					M.POSICAO_FISCAL PosicaoFiscal,
					M.VERSAO_WEBMOTORS VersaoWebmotors,
					M.TIPO_RENAVAM TipoRenavam,
					M.ESPECIE_RENAVAM EspecieRenavam,
					M.MODELO_RENAVAM ModeloRenavam,
					M.RENAVAM Renavam,
					M.DESCRICAO_PADRAO DescricaoPadrao,
					M.CODIGO_ENGENHARIA_H3S CodigoEngenhariaH3s,
					M.CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
					M.ID_VERSAO_H3S IdVersaoH3s,
					M.VAL_PINTURA_M ValPinturaM,
					M.VAL_PINTURA_P ValPinturaP,
					M.VAL_PINTURA_E ValPinturaE,
					M.ESPECIE_RENAVAM_IMPORT EspecieRenavamImport,
					M.TIPO_RENAVAM_IMPORT TipoRenavamImport,
					M.MODELO_RENAVAM_IMPORT ModeloRenavamImport,
					M.GERA_DETALHE_NFE GeraDetalheNfe,
					M.MARCA_VEICULO MarcaVeiculo,
					M.MODELO_VEICULO ModeloVeiculo,
					M.VERSAO_VEICULO VersaoVeiculo,
					M.VAL_PREVISTO_MANUTENCAO ValPrevistoManutencao,
					M.MODELO_FVA_VW ModeloFvaVw,
					M.INATIVO Inativo,
					M.LOTACAO Lotacao,
					M.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
					M.CODIGO_GSA CodigoGsa,
					M.PRECO_DEFICIENTE PrecoDeficiente,
					M.PESO_LIQUIDO PesoLiquido,
					M.PESO_BRUTO PesoBruto,
					M.CMKG Cmkg,
					M.DIST_EIXO DistEixo,
					M.COND_VIN CondVin,
					M.CM3 Cm3,
					M.MODELO_MONTADORA ModeloMontadora,
					M.CODIGO_FINAME CodigoFiname,
					M.VERSAO_MONTADORA VersaoMontadora,
					M.PER_PRECO_MINIMO PerPrecoMinimo,
					M.DTA_VIGENCIA_PRECOS DtaVigenciaPrecos,
					M.MODELO_RENNOTIA ModeloRennotia,
					M.CODIGO_MODELO_MYHONDA CodigoModeloMyhonda,
					M.CODIGO_VERSAO_MYHONDA CodigoVersaoMyhonda,
					M.ID_ICARROS IdIcarros,
					M.ID_PRODUTO_LANRERIA IdProdutoLanreria,
					M.MODELO_SEMI_CLARO ModeloSemiClaro,
					M.ID_TIPO_VEICULO_DRARORO IdTipoVeiculoDraroro,
					M.COD_FIPE CodFipe,
					M.COD_MODELO_DRABETIX CodModeloDrabetix,
					M.COD_MOTOR CodMotor,
					M.DES_MOTOR DesMotor,
					M.COMBUSTIVEL Combustivel,
					M.MODELO_KATASHIKI ModeloKatashiki,
					M.MODELO_SUFIXO ModeloSufixo,
					M.SERIE_CODE SerieCode,
					M.SERIE_NAME SerieName,
					M.LINE_CODE LineCode,
					M.LINE_NAME LineName,
					M.LEGACY_COMMERCIAL_SUFFIX LegacyCommercialSuffix,
					M.ALIAS Alias,
					M.BUILD_YEAR BuildYear,
					M.MODEL_YEAR ModelYear,
					M.VEHICLE_TYPE VehicleType,
					M.DOORS_NUMBER DoorsNumber,
					M.CYLINDERS Cylinders,
					M.PASSENGERS_NUMBER PassengersNumber,
					M.CNPJ_BILLING CnpjBilling,
					M.IPI_RATE IpiRate,
					M.POWER Power,
					M.ENGINE_DISPLACEMENT EngineDisplacement,
					M.ORIGIN Origin,
					M.FIRST_REVIEW_TERM FirstReviewTerm,
					M.FIRSTREVIEWKM Firstreviewkm,
					M.MODELO_SELROZO ModeloSelrozo,
					M.INATIVO_VENDAS_SELROZO InativoVendasSelrozo,
					M.CHECKLISTID Checklistid,
					M.MODELO_PSA ModeloPsa,
                    coalesce(P.PRECO_PUBLICO, M.PRECO_PUBLICO) PrecoPublicoRevenda,
                    coalesce(P.VAL_PINTURA_M, M.VAL_PINTURA_M) ValPinturaMRevenda,
                    coalesce(P.VAL_PINTURA_P, M.VAL_PINTURA_P) ValPinturaPRevenda,
                    coalesce(P.VAL_PINTURA_E, M.VAL_PINTURA_E) ValPinturaERevenda
                from VEI_MODELO M
                  left outer join VEI_MODELO_PRECO P
                   on (P.EMPRESA = M.EMPRESA and
                       P.MODELO = M.MODELO and
                       P.REVENDA = :revenda)
                 where M.EMPRESA = :empresa 
                       AND M.MODELO = :modelo 
                order by M.DES_MODELO ";

            return DbContext.Obter<VeiModeloFAAModel>(select, new { empresa, revenda, modelo });
        }

        /// <summary>
        /// Shared SQL builder for the two InfoFamilia readers. With buscaPorLike the code is
        /// matched anywhere in MODELO, otherwise exactly: pModelo AB gives like '%AB%', which also
        /// matches XAB1, while false gives = 'AB'. An empty pModelo drops the condition and lists
        /// every model of the empresa. The inner joins leave out models whose family or brand row
        /// is missing.
        /// </summary>
        private string ObterConsultaModeloInfoFamilia(int pEmpresa, string pModelo = null, bool buscaPorLike = true)
        {
            string whereModelo = string.Empty;
            if (!string.IsNullOrEmpty(pModelo))
                whereModelo = " and VM.MODELO " + (buscaPorLike ? "like '%" + pModelo.Replace("'", "''") + "%'" : "= '" + pModelo.Replace("'", "''") + "'");

            return $@" Select   VM.EMPRESA Empresa,
                                VM.MODELO Modelo,
                                VM.DES_MODELO Descricao,
                                VF.FAMILIA Familia,
                                VF.DES_FAMILIA DescricaoFamilia,
                                GM.NOME_MARCA DescricaoMarca
                       From VEI_MODELO VM 
                        inner join VEI_FAMILIA VF on (VM.EMPRESA = VF.EMPRESA and VM.FAMILIA = VF.FAMILIA)
                        inner join GER_MARCA GM on (VF.MARCA = GM.MARCA)
                       Where VM.EMPRESA = {pEmpresa}
                        {whereModelo}
                       Order by VM.MODELO";
        }

        /// <summary>
        /// Substring search through the builder's default, ordered by model code.
        /// </summary>
        public List<VeiModeloInfoFamiliaModel> ObterListaModeloInfoFamilia(int pEmpresa, string pModelo = null)
        {
            return Conexao.GetInstance().ObterLista<VeiModeloInfoFamiliaModel>(ObterConsultaModeloInfoFamilia(pEmpresa, pModelo), true);
        }

        /// <summary>
        /// Exact match on the model code, read as a single object.
        /// </summary>
        public VeiModeloInfoFamiliaModel ObterModeloInfoFamilia(int pEmpresa, string pModelo)
        {
            return Conexao.GetInstance().Obter<VeiModeloInfoFamiliaModel>(ObterConsultaModeloInfoFamilia(pEmpresa, pModelo, false), true);
        }

        /// <summary>
        /// Lists active models (INATIVO 'N' or null) with their brand for one empresa, for a comma
        /// list of empresas, or for all empresas.
        /// </summary>
        public List<VeiModeloSimplesModel> ObterListaSimples(int? pEmpresa = null, string pEmpresaIn = null)
        {
            var whereEmpresa = string.Empty;
            var empresasIn = Array.Empty<string>();
            // A positive pEmpresa takes priority and pEmpresaIn is then ignored; a null or
            // non-positive pEmpresa falls through to the list. Example: pEmpresaIn "2, 5" binds 2
            // and 5 to the IN list. With neither given, no empresa condition is added.
            if (pEmpresa > 0) whereEmpresa = " and VM.EMPRESA = :Empresa ";
            else if (!string.IsNullOrEmpty(pEmpresaIn))
            {
                whereEmpresa = " and VM.EMPRESA in :EmpresaIn";
                empresasIn = pEmpresaIn.Split(',').Select(item => item.Trim()).ToArray();
            }

            string sql = $@"Select  VM.EMPRESA Empresa,
                                    VM.MODELO Modelo,
                                    DES_MODELO Descricao,
                                    VF.MARCA Marca
                            From VEI_MODELO VM
                                inner join VEI_FAMILIA VF on 
                                    (VM.EMPRESA = VF.EMPRESA and VM.FAMILIA = VF.FAMILIA)
                            Where (VM.INATIVO = 'N' or VM.INATIVO is null)
                            {whereEmpresa}";

            // Both parameters are bound on every call, even when the text references only one of
            // them or neither.
            var result = DbContext.ObterLista<VeiModeloSimplesModel>(sql, new { Empresa = pEmpresa, EmpresaIn = empresasIn });

            return result;
        }
        /// <summary>
        /// Hands the table name and a parameterized key condition to the general ExisteRegistro
        /// overload, inside the caller's transaction when one is given.
        /// </summary>
        public bool ExisteRegistro(int pEmpresa, string pModelo, System.Data.IDbTransaction transaction = null)
        {
            return ExisteRegistro("VEI_MODELO", "EMPRESA = :Empresa and MODELO = :Modelo", new { Empresa = pEmpresa, Modelo = pModelo }, transaction);
        }

        /// <summary>
        /// Returns the service model code stored on the model row, read as a string scalar.
        /// </summary>
        public string ObterModeloServico(int pEmpresa, string pModelo)
        {
            var sql = "Select MODELO_SERVICO From VEI_MODELO Where EMPRESA = :Empresa and MODELO = :Modelo";
            return DbContext.ObterScalar<string>(sql, new { Empresa = pEmpresa, Modelo = pModelo });
        }

        /// <summary>
        /// Selection list of all models of the empresa in two layouts chosen by indice. Any value
        /// other than 1 keys by the caption Cód. and orders by description; 1 keys by the caption
        /// Modelo and orders by code. The indice value is not copied into fIndice, which stays 0 in
        /// both layouts.
        /// </summary>
        public SelRegistro SelRegistroModelo(SelRegistroModeloRequest pFiltro, int indice = 0, bool multiplaEscolha = false)
        {
            #region sql e carregando os parâmetros do select registro
            string sql = $" select MODELO, DES_MODELO " +
                         $"   from VEI_MODELO " +
                         $"  where EMPRESA = {pFiltro.Empresa}" +
                         $"  order by DES_MODELO  ";
            SelRegistro selRegistro_Execute = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Cód.", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            if (indice == 1)
            {
                selRegistro_Execute.fCampoChave = "Modelo";
                selRegistro_Execute.fCampoDescricao = "Descrição";
                selRegistro_Execute.Colunas = new string[] { "Modelo", "Descrição" };
                selRegistro_Execute.fCommandText = $" select MODELO, DES_MODELO " +
                                                   $"   from VEI_MODELO " +
                                                   $"  where EMPRESA = {pFiltro.Empresa}" +
                                                   $"  order by MODELO  ";
            }
            #endregion

            selRegistro_Execute.execute();
            return selRegistro_Execute;
        }

        /// <summary>
        /// Lists the optional items for a model by linking VEI_MODELO.MODELO_FVA_VW to the FVA
        /// model table and then to the optional items of the same segment. The model condition has
        /// no EMPRESA filter, so a code registered in several empresas contributes the items of
        /// each, possibly repeated. A model with no FVA code yields no rows.
        /// </summary>
        public SelRegistro SelRegistroOpcionalModeloVW(SelRegistroOpcionalModeloVWRequest pFiltro, bool multiplaEscolha = false)
        {
            #region sql e carregando os parâmetros do select registro
            string sql = " select VWB.COD_OPCIONAL, " +
                         "        VWB.DES_OPCIONAL," +
                         "        VWB.SEGUIMENTO" +
                         "   from VWB_FVA_OPCIONAL VWB," +
                         "        VWB_FVA_MODELO VWM," +
                         "        VEI_MODELO VM" +
                         "  where VM.MODELO = '" + pFiltro.Modelo?.Replace("'", "''") + "'" +
                         "    and VM.MODELO_FVA_VW = VWM.COD_MODELO" +
                         "    and VWM.SEGUIMENTO = VWB.SEGUIMENTO  ";
            #endregion 
            SelRegistro selRegistro_Execute = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Cód.", "Descrição", "Seguimento" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            selRegistro_Execute.execute();
            return selRegistro_Execute;
        }

        #region VeiModeloScania
        /// <summary>
        /// Lists every model of an empresa with the segment-descriptive columns; the aliases are
        /// the property names of the returned model type.
        /// </summary>
        public List<VeiModeloScaniaModel> ObterListaVeiModeloScania(int Empresa, IDbTransaction transaction = null)
        {
            #region SQL
            string sql = @"SELECT 
						EMPRESA Empresa,
						MODELO Modelo,															
						DES_MODELO Descricao,
						MARCA_VEICULO Marca,
						DES_MARCA_SCANIA DesMarcaScania, 
						MOD_RESUMIDO_SCANIA  ModResumidoScania,
						POT_SCANIA  PotScania,
						TRACAO_SCANIA  TracaoScania, 
						CMKG Cmkg, 
						PESO_BRUTO PesoBruto, 
						DES_CHASSI_SCANIA DesChassiScania, 
						CLAS_MODELO_SCANIA ClasModeloScania
					FROM VEI_MODELO
						 WHERE EMPRESA = :Empresa ";
            #endregion
            return DbContext.ObterLista<VeiModeloScaniaModel>(sql, new { Empresa }, transaction);
        }

        /// <summary>
        /// Reads one model, binding the Empresa and Modelo properties of the filter object to the
        /// two placeholders.
        /// </summary>
        public VeiModeloScaniaModel ObterRegistroVeiModeloScania(VeiModeloScaniaBaseModel filtro, IDbTransaction transaction = null)
        {
            #region SQL

            string sql = @"SELECT 
						EMPRESA Empresa,
						MODELO Modelo,															
						DES_MODELO Descricao,
						MARCA_VEICULO Marca,
						DES_MARCA_SCANIA DesMarcaScania, 
						MOD_RESUMIDO_SCANIA  ModResumidoScania,
						POT_SCANIA  PotScania,
						TRACAO_SCANIA  TracaoScania, 
						CMKG Cmkg, 
						PESO_BRUTO PesoBruto, 
						DES_CHASSI_SCANIA DesChassiScania, 
						CLAS_MODELO_SCANIA ClasModeloScania
					FROM vei_modelo 
					WHERE 
						EMPRESA = :Empresa
					AND MODELO = :Modelo";
            #endregion
            return DbContext.Obter<VeiModeloScaniaModel>(sql, filtro, transaction);
        }

        /// <summary>
        /// Inserts a model with only the key, service model, family, formula, quota, profit
        /// percentage and the segment-descriptive columns; every other column is left to the
        /// table's default or null. Zero affected rows is reported as a message string, while a
        /// database error becomes BeltaroException with status 500 and the SQL and record attached.
        /// </summary>
        public string CriaRegistroVeiModeloScania(ScaSegmentoEbaModel registro, IDbTransaction transaction = null)
        {
            #region SQL
            string sql = @"INSERT INTO VEI_MODELO (
		                        EMPRESA, 			
		                        MODELO,
                                MODELO_SERVICO,
                                FAMILIA,
                                FORMULA,
                                COTA_ATRIBUICAO,
                                PERCENTUAL_LUCRO,
		                        DES_MODELO, 			
		                        DES_MARCA_SCANIA,	
		                        MOD_RESUMIDO_SCANIA, 
		                        POT_SCANIA,  		
		                        TRACAO_SCANIA,  		
		                        CMKG, 				
		                        PESO_BRUTO, 			
		                        DES_CHASSI_SCANIA, 	
		                        CLAS_MODELO_SCANIA)
					    VALUES (
							    :Empresa,
							    :Modelo,
                                :ModeloServico,
                                :Familia,
                                :Formula,
                                :CotaAtribuicao,
                                :PercentualLucro,
							    :DesModelo,
							    :DesMarcaScania, 
							    :ModResumidoScania,
							    :PotScania,
							    :TracaoScania, 
							    :Cmkg, 
							    :PesoBruto, 
							    :DesChassiScania, 
							    :ClasModeloScania)";
            #endregion
            try
            {
                if (DbContext.Execute(sql, registro, transaction, true) > 0)
                    return "Registro gravado com sucesso";
                else return "Nenhum registro foi gravado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao inserir novo registro na tabela 'vei_modelo'.", e.ToString(), new System.Diagnostics.StackTrace(true), 500, sql, registro);
            }
        }

        /// <summary>
        /// Updates the descriptive columns plus MODELO_SERVICO and FAMILIA for one key; formula,
        /// quota and profit percentage written at insert are not touched. When no row has the key,
        /// the returned message says that nothing was updated.
        /// </summary>
        public string AlteraRegistroVeiModeloScania(ScaSegmentoEbaModel registro, IDbTransaction transaction = null)
        {
            #region SQL
            string sql = @"UPDATE VEI_MODELO SET 
								DES_MODELO = :DesModelo,
								DES_MARCA_SCANIA = :DesMarcaScania,  
								MOD_RESUMIDO_SCANIA = :ModResumidoScania,
								POT_SCANIA = :PotScania,
								TRACAO_SCANIA = :TracaoScania, 
								CMKG = :Cmkg, 
								PESO_BRUTO = :PesoBruto, 
								DES_CHASSI_SCANIA = :DesChassiScania, 
								CLAS_MODELO_SCANIA = :ClasModeloScania,
                                MODELO_SERVICO = :ModeloServico,
                                FAMILIA = :Familia
						WHERE EMPRESA = :Empresa
						  AND MODELO = :Modelo";
            #endregion
            try
            {
                if (DbContext.Execute(sql, registro, transaction, true) > 0)
                    return "Registro atualizado com sucesso";
                else return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'vei_modelo'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.", e.ToString(), new System.Diagnostics.StackTrace(true), 500, sql, registro);
            }
        }

        /// <summary>
        /// Deletes one model by key; the success message embeds the number of rows removed.
        /// </summary>
        public string ExcluiRegistroVeiModeloScania(VeiModeloScaniaBaseModel filtro, IDbTransaction transaction = null)
        {
            #region SQL
            string sql = @"DELETE FROM VEI_MODELO 
						 WHERE EMPRESA = :Empresa
						   AND MODELO = :Modelo";
            #endregion
            try
            {
                // The delete takes part in the caller's transaction when one is given.
                int qtdLinhas = DbContext.Execute(sql, filtro, transaction);
                if (qtdLinhas > 0)
                    return $"{qtdLinhas} registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'vei_modelo'.", e.ToString(), new System.Diagnostics.StackTrace(true), 500, sql, filtro);
            }
        }
        #endregion

        /// <summary>
        /// Selection list of the models of the empresa, ordered by code by default. The brand of
        /// the revenda, read through a GerRevendaModulo built for that empresa and revenda, decides
        /// whether a third Ano Modelo column and a different query are used.
        /// </summary>
        public SelRegistro SelRegistroModeloAnoModelo(SelRegistroModeloAnoModeloRequest pFiltro, bool multiplaEscolha = true)
        {
            var montadora = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda).Marca;

            #region sql e carregando os parâmetros do select registro
            string sql = $" select MODELO, DES_MODELO from VEI_MODELO " +
                         $"                      where EMPRESA = {pFiltro.Empresa}" +
                         $"                      order by MODELO ";
            SelRegistro selRegistro_Execute = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Modelo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Modelo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
                fCampoDescricao = "Descrição"
            };

            // For Drabetix revendas the model year comes from the first VEI_MODELO_COR row found for
            // the model. No order is given, so which row comes first is up to the database.
            if (montadora == "NISS")
            {
                selRegistro_Execute.Colunas = new string[] { "Modelo", "Descrição", "Ano Modelo" };
                // The two branches differ only in how one row is taken from the correlated
                // subquery: the IsOracle branch limits it with rownum = 1, the other with top 1.
                if (DbContext.IsOracle())
                {
                    sql = $@"select VM.MODELO, VM.DES_MODELO, 
                        (select 
                          VMC.ANO_MODELO 
                        from VEI_MODELO VMV 
                        inner join VEI_MODELO_COR VMC on (VMC.EMPRESA = VMV.EMPRESA AND VMC.MODELO = VMV.MODELO) 
                        where rownum = 1 
                        and VMC.EMPRESA = VM.EMPRESA AND VMC.MODELO = VM.MODELO) ANO_MODELO 
                        from VEI_MODELO VM 
                        where VM.EMPRESA = {pFiltro.Empresa}";
                }
                else
                {
                    sql = $@"select VM.MODELO, VM.DES_MODELO, 
                        (select top 1 
                          VMC.ANO_MODELO 
                        from VEI_MODELO VMV 
                        inner join VEI_MODELO_COR VMC on (VMC.EMPRESA = VMV.EMPRESA AND VMC.MODELO = VMV.MODELO) 
                        where VMC.EMPRESA = VM.EMPRESA AND VMC.MODELO = VM.MODELO) ANO_MODELO 
                        from VEI_MODELO VM 
                        where VM.EMPRESA = {pFiltro.Empresa}";
                }
                // The Drabetix query replaces the default one and has no ORDER BY.
                selRegistro_Execute.fCommandText = sql;
            }

            #endregion

            selRegistro_Execute.execute();
            return selRegistro_Execute;
        }

        /// <summary>
        /// Reads every mapped column of one model. MontaResponse treats a null result as a missing
        /// model, so this read runs inside the same transaction as the save.
        /// </summary>
        public VeiModeloCompletoModel ObterRegistroVeiModelo(int empresa, string modelo, IDbTransaction transaction = null)
        {
            #region SQL
            string sql = @"SELECT 
						EMPRESA Empresa,
						MODELO Modelo,
						MODELO_SERVICO ModeloServico,
						FAMILIA Familia,
						FORMULA Formula,
						DES_MODELO DesModelo,
						COTA_ATRIBUICAO CotaAtribuicao,
						PERCENTUAL_LUCRO PercentualLucro,
						PRECO_PUBLICO PrecoPublico,
						PRECO_REPOSICAO PrecoReposicao,
						VAL_SEGURO ValSeguro,
						CUSTO Custo,
						FRETE_VENDA FreteVenda,
						PRECO_INDEXADO PrecoIndexado,
						MODELO_SIGA ModeloSiga,
						VALOR_REVISAO ValorRevisao,
						VAL_WEB ValWeb,
						CATEGORIA_VEICULO CategoriaVeiculo,
						TRIBUTA_VEICULO TributaVeiculo,
						TRIBUTA_OPCIONAIS TributaOpcionais,
						TRIBUTA_FRETE TributaFrete,
						TRIBUTA_SEGURO TributaSeguro,
						OCULTAR_REGISTRO OcultarRegistro,
						DESCONTO_MAXIMO DescontoMaximo,
						SUBSIDIO Subsidio,
						PRAZO_GARANTIA PrazoGarantia,
						MODELO_WEBMOTORS ModeloWebmotors,
						MOLICAR Molicar,
						POSICAO_FISCAL PosicaoFiscal,
						VERSAO_WEBMOTORS VersaoWebmotors,
						TIPO_RENAVAM TipoRenavam,
						ESPECIE_RENAVAM EspecieRenavam,
						MODELO_RENAVAM ModeloRenavam,
						RENAVAM Renavam,
						DESCRICAO_PADRAO DescricaoPadrao,
						CODIGO_ENGENHARIA_H3S CodigoEngenhariaH3s,
						CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
						ID_VERSAO_H3S IdVersaoH3s,
						VAL_PINTURA_M ValPinturaM,
						VAL_PINTURA_P ValPinturaP,
						VAL_PINTURA_E ValPinturaE,
						ESPECIE_RENAVAM_IMPORT EspecieRenavamImport,
						TIPO_RENAVAM_IMPORT TipoRenavamImport,
						MODELO_RENAVAM_IMPORT ModeloRenavamImport,
						GERA_DETALHE_NFE GeraDetalheNfe,
						MARCA_VEICULO MarcaVeiculo,
						MODELO_VEICULO ModeloVeiculo,
						VERSAO_VEICULO VersaoVeiculo,
						VAL_PREVISTO_MANUTENCAO ValPrevistoManutencao,
						MODELO_FVA_VW ModeloFvaVw,
						INATIVO Inativo,
						LOTACAO Lotacao,
						PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
						CODIGO_GSA CodigoGsa,
						PRECO_DEFICIENTE PrecoDeficiente,
						PESO_LIQUIDO PesoLiquido,
						PESO_BRUTO PesoBruto,
						CMKG Cmkg,
						DIST_EIXO DistEixo,
						COND_VIN CondVin,
						CM3 Cm3,
						MODELO_MONTADORA ModeloMontadora,
						CODIGO_FINAME CodigoFiname,
						VERSAO_MONTADORA VersaoMontadora,
						PER_PRECO_MINIMO PerPrecoMinimo,
						DTA_VIGENCIA_PRECOS DtaVigenciaPrecos,
						MODELO_RENNOTIA ModeloRennotia,
						CODIGO_MODELO_MYHONDA CodigoModeloMyhonda,
						CODIGO_VERSAO_MYHONDA CodigoVersaoMyhonda,
						ID_ICARROS IdIcarros,
						ID_PRODUTO_LANRERIA IdProdutoLanreria,
						MODELO_SEMI_CLARO ModeloSemiClaro,
						ID_TIPO_VEICULO_DRARORO IdTipoVeiculoDraroro,
						COD_FIPE CodFipe,
						COD_MODELO_DRABETIX CodModeloDrabetix,
						COD_MOTOR CodMotor,
						DES_MOTOR DesMotor,
						COMBUSTIVEL Combustivel,
						MODELO_KATASHIKI ModeloKatashiki,
						MODELO_SUFIXO ModeloSufixo,
						SERIE_CODE SerieCode,
						SERIE_NAME SerieName,
						LINE_CODE LineCode,
						LINE_NAME LineName,
						LEGACY_COMMERCIAL_SUFFIX LegacyCommercialSuffix,
						ALIAS Alias,
						BUILD_YEAR BuildYear,
						MODEL_YEAR ModelYear,
						VEHICLE_TYPE VehicleType,
						DOORS_NUMBER DoorsNumber,
						CYLINDERS Cylinders,
						PASSENGERS_NUMBER PassengersNumber,
						CNPJ_BILLING CnpjBilling,
						IPI_RATE IpiRate,
						POWER Power,
						ENGINE_DISPLACEMENT EngineDisplacement,
						ORIGIN Origin,
						FIRST_REVIEW_TERM FirstReviewTerm,
						FIRSTREVIEWKM Firstreviewkm,
						MODELO_SELROZO ModeloSelrozo,
						INATIVO_VENDAS_SELROZO InativoVendasSelrozo,
						CHECKLISTID Checklistid,
						MODELO_PSA ModeloPsa,
						DES_MARCA_SCANIA DesMarcaScania,
						MOD_RESUMIDO_SCANIA ModResumidoScania,
						POT_SCANIA PotScania,
						TRACAO_SCANIA TracaoScania,
						DES_CHASSI_SCANIA DesChassiScania,
						CLAS_MODELO_SCANIA ClasModeloScania,
						CD_FIPE_RIM_DRABETIX CdFipeRimDrabetix,
						ANO_MODELO_RIM_DRABETIX AnoModeloRimDrabetix,
						PRECO_MEDIO_RIM_DRABETIX PrecoMedioRimDrabetix
					FROM VEI_MODELO 
					WHERE 
						EMPRESA = :empresa
					AND MODELO = :modelo ";
            #endregion
            return DbContext.Obter<VeiModeloCompletoModel>(sql, new { empresa, modelo }, transaction);
        }

        /// <summary>
        /// Reads the capacity value by model code alone, with no EMPRESA condition, so when the
        /// code exists in several empresas the scalar comes from whichever row the database returns
        /// first; the nullable type carries a null LOTACAO through.
        /// </summary>
        public int? Lotacao(string modelo)
        {
            string sql = @"SELECT LOTACAO    
                    FROM VEI_MODELO 
                        WHERE MODELO = :modelo ";

            return DbContext.ExecuteScalar<int?>(sql, new { modelo });
        }

        /// <summary>
        /// Multi-choice list over all empresas with EMPRESA &gt; 0, or only those extracted from
        /// EmpresasRevendas by BuscaSomenteEmpresa, whose output is placed directly inside IN ( ).
        /// The key combines the empresa and code captions, with ':' as the field separator.
        /// </summary>
        public SelRegistro SelRegistroModeloAnaliseEstoque(VeiModeloModulo pFiltro, string EmpresasRevendas)
        {
            string sql = "SELECT MODELO, DES_MODELO, EMPRESA FROM VEI_MODELO WHERE EMPRESA > 0";

            if (!string.IsNullOrEmpty(EmpresasRevendas))
                sql += " AND EMPRESA IN (" + new FuncoesGeraisUtils().BuscaSomenteEmpresa(EmpresasRevendas) + ")";

            SelRegistro selRegistro_Execute = new SelRegistro()
            {
                fChaveTipoString = true,
                fCampoChave = "Empresa;Código",
                fSeparadorCampo = ":",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Código", "Descrição", "Empresa" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };
            selRegistro_Execute.execute();
            return selRegistro_Execute;
        }

        /// <summary>
        /// Returns the price policy configured for the model at one revenda, read as an int scalar.
        /// </summary>
        public int ObterPoliticaPreco(int empresa, int revenda, string modelo, IDbTransaction transaction = null)
        {
            string sql = @"select POLITICA_PRECO
                             from VEI_MODELO_POLITICA_PRECO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and MODELO  = :modelo";

            return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, modelo }, transaction);
        }

        /// <summary>
        /// Warranty term of the model in the given empresa; ObterPrazoGarantiaPorModelo is the
        /// variant that searches by description.
        /// </summary>
        public int ObterPrazoGarantiaModelo(int empresa, string modelo, IDbTransaction transaction = null)
        {
            string sql = @"Select PRAZO_GARANTIA 
					      from VEI_MODELO
					     where EMPRESA = :empresa
					       and MODELO = :modelo";

            return DbContext.ObterScalar<int>(sql, new { empresa, modelo }, transaction);
        }

        /// <summary>
        /// Binds Empresa and Modelo from the identifier object, so its property names must match
        /// the placeholders.
        /// </summary>
        public string ObterDesModelo(VeiModeloBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						DES_MODELO DesModelo 
					FROM VEI_MODELO 
					WHERE 
						EMPRESA = :Empresa
					AND MODELO = :Modelo";

            return DbContext.ObterScalar<string>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Brand of the model through its family row; this variant accepts a DbTransaction, while
        /// RetornaMarcaModelo runs an equivalent join without one.
        /// </summary>
        public string ObtemMarcaDoModelo(int empresa, string modelo, DbTransaction transaction = null)
        {
            string sql = @"select VF.MARCA from VEI_FAMILIA VF
                                  inner join VEI_MODELO VM on (VM.EMPRESA = VF.EMPRESA and
                                                                VM.FAMILIA = VF.FAMILIA)
                            where VM.MODELO  = :modelo
                              and VM.EMPRESA = :empresa";

            return DbContext.ExecuteScalar<string>(sql, new { modelo, empresa }, transaction);
        }

        /// <summary>
        /// Translates the link stored on the model, ID_TIPO_VEICULO_DRARORO, which points at
        /// MOB_TIPO_VEICULO.ID, into that table's ID_TIPO_VEICULO value.
        /// </summary>
        public int? ObterCodigoTipoVeiculoDRARORO(int empresa, string codModelo, IDbTransaction transaction = null)
        {
            // The inner join gives no row when the model has no DRARORO vehicle type or the id has no
            // MOB_TIPO_VEICULO row, so the result can be null.
            string sql = @"
                      select MTV.ID_TIPO_VEICULO
                      from VEI_MODELO VM
                      inner join MOB_TIPO_VEICULO MTV on
                      MTV.ID = VM.ID_TIPO_VEICULO_DRARORO
                      where VM.MODELO = :CodModelo 
                      and VM.EMPRESA = :Empresa
            ";

            return DbContext.ObterScalar<int?>(sql, new { CodModelo = codModelo, Empresa = empresa }, transaction);
        }

        /// <summary>
        /// Without NovoUsado every model of the empresa is listed, hidden ones included. With it,
        /// only visible models whose family accepts that condition are listed; a family accepts it
        /// when its NOVO_USADO is null, 'T', or equal to the requested value.
        /// </summary>
        public SelRegistro SelRegistroVeiModeloComNovoUsado(FiltroSelRegVeiModeloComNovoUsado pFiltro)
        {
            string sql;
            if (pFiltro.NovoUsado == null)
            {
                sql = @" Select MODELO, DES_MODELO from VEI_MODELO
                        where EMPRESA = :Empresa";
            }
            else
            {
                sql = @" SELECT MOD.MODELO, MOD.DES_MODELO
                    FROM VEI_MODELO MOD, VEI_FAMILIA FAM
                    WHERE MOD.EMPRESA = :Empresa
                      AND FAM.EMPRESA = MOD.EMPRESA
                      AND FAM.FAMILIA = MOD.FAMILIA
                      AND (FAM.NOVO_USADO IS NULL OR FAM.NOVO_USADO = 'T' OR FAM.NOVO_USADO = :NovoUsado)
                      AND (OCULTAR_REGISTRO = 'N' OR OCULTAR_REGISTRO IS NULL)";
            }

            SelRegistro selRegistro_Execute = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Modelo",
                fCaption = "Seleção de Modelo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Modelo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
                Parameters = new { pFiltro.Empresa, NovoUsado = Convert.ToString(pFiltro.NovoUsado) }
            };
            selRegistro_Execute.execute();
            return selRegistro_Execute;
        }

        /// <summary>
        /// These forwarding methods hand the request to the helper module fields declared at the
        /// top of the class, each passing false as the second argument, so those selection lists
        /// can be reached through this class.
        /// </summary>
        public SelRegistro SelRegistroRenMolicar(BuscaSelRegistro pFiltro)
        {
            return renMolicarModulo.SelRegistroRenMolicar(pFiltro, false);
        }

        public SelRegistro SelRegistroCRMFCA(BuscaSelRegistro pFiltro)
        {
            return lanreriaTabelasApiModulo.SelRegistroCRMFCA(pFiltro, false);
        }

        public SelRegistro SelRegistroFormulaCusteio(MelveLin.DTO.Models.Veiculos.SelRegistroFormulaCusteioRequest pFiltro)
        {
            return veiFormulaCusteioModulo.SelRegistroFormulaCusteio(pFiltro, false);
        }

        public SelRegistro SelRegistroVeiculoSubsidio(SelRegistroVeiculoSubsidioRequest pFiltro)
        {
            return veiSubsidioModulo.SelRegistroVeiculoSubsidio(pFiltro, false);
        }

        public SelRegistro SelRegistroVeiculoDescricaoPadrao(MelveLin.DTO.Models.Veiculos.SelRegistroVeiculoDescricaoPadraoRequest pFiltro)
        {
            return veiDescricaoPadraoModulo.SelRegistroVeiculoDescricaoPadrao(pFiltro, false);
        }

        public SelRegistro SelRegistroGerCodigoTributacao(MelveLin.DTO.Models.Geral.SelRegistroGerCodigoTributacaoModel pFiltro)
        {
            return gerCodigoTributacaoModulo.SelRegistroGerCodigoTributacao(pFiltro, false);
        }

        public SelRegistro SelRegistroIISVeiculo(BuscaSelRegistro pFiltro)
        {
            return iisVeiculoModulo.SelRegistroIISVeiculo(pFiltro, false);
        }

        public SelRegistro SelRegistroTipoModeloGSA(BuscaSelRegistro pFiltro)
        {
            return gerEmpresaModulo.SelRegistroTipoModeloGSA(pFiltro, false);
        }

        /// <summary>
        /// Lists every model of the empresa except pFiltro.Modelo, ordered by description, with ';'
        /// between selected records instead of ','. A null Modelo yields MODELO &lt;&gt; '', so no
        /// real code is excluded.
        /// </summary>
        public SelRegistro SelRegistroTipoModeloLancamento(SelRegistroTipoModeloLancamentoRequest pFiltro, bool multiplaEscolha = false)
        {
            string sql = $@"SELECT MODELO
	                        ,DES_MODELO
                        FROM VEI_MODELO
                        WHERE EMPRESA = {pFiltro.Empresa}
	                        AND MODELO <> '{pFiltro.Modelo?.Replace("'", "''")}'
                        ORDER BY DES_MODELO";

            SelRegistro selRegistro_Execute = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Modelo",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ";",
                fCommandText = sql,
                Colunas = new string[] { "Modelo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            selRegistro_Execute.execute();
            return selRegistro_Execute;
        }

        /// <summary>
        /// Searches the models of one empresa. With blnFiltrarTodos set, every optional filter is
        /// skipped and the whole empresa is returned ordered by code. Otherwise each filter is
        /// added only when its value is present, and pFiltro itself is the parameter object, so
        /// each placeholder name matches a request property.
        /// </summary>
        public List<VeiModeloCompletoModel> BuscarModelos(BuscaModeloRequest pFiltro, IDbTransaction transaction = null)
        {
            if (pFiltro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!");

            #region SQL
            string sql = @" SELECT EMPRESA Empresa,
						MODELO Modelo,
						MODELO_SERVICO ModeloServico,
						FAMILIA Familia,
						FORMULA Formula,
						DES_MODELO DesModelo,
						COTA_ATRIBUICAO CotaAtribuicao,
						PERCENTUAL_LUCRO PercentualLucro,
						PRECO_PUBLICO PrecoPublico,
						PRECO_REPOSICAO PrecoReposicao,
						VAL_SEGURO ValSeguro,
						CUSTO Custo,
						FRETE_VENDA FreteVenda,
						PRECO_INDEXADO PrecoIndexado,
						MODELO_SIGA ModeloSiga,
						VALOR_REVISAO ValorRevisao,
						VAL_WEB ValWeb,
						CATEGORIA_VEICULO CategoriaVeiculo,
						TRIBUTA_VEICULO TributaVeiculo,
						TRIBUTA_OPCIONAIS TributaOpcionais,
						TRIBUTA_FRETE TributaFrete,
						TRIBUTA_SEGURO TributaSeguro,
						OCULTAR_REGISTRO OcultarRegistro,
						DESCONTO_MAXIMO DescontoMaximo,
						SUBSIDIO Subsidio,
						PRAZO_GARANTIA PrazoGarantia,
						MODELO_WEBMOTORS ModeloWebmotors,
						MOLICAR Molicar,
						POSICAO_FISCAL PosicaoFiscal,
						VERSAO_WEBMOTORS VersaoWebmotors,
						TIPO_RENAVAM TipoRenavam,
						ESPECIE_RENAVAM EspecieRenavam,
						MODELO_RENAVAM ModeloRenavam,
						RENAVAM Renavam,
						DESCRICAO_PADRAO DescricaoPadrao,
						CODIGO_ENGENHARIA_H3S CodigoEngenhariaH3s,
						CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
						ID_VERSAO_H3S IdVersaoH3s,
						VAL_PINTURA_M ValPinturaM,
						VAL_PINTURA_P ValPinturaP,
						VAL_PINTURA_E ValPinturaE,
						ESPECIE_RENAVAM_IMPORT EspecieRenavamImport,
						TIPO_RENAVAM_IMPORT TipoRenavamImport,
						MODELO_RENAVAM_IMPORT ModeloRenavamImport,
						GERA_DETALHE_NFE GeraDetalheNfe,
						MARCA_VEICULO MarcaVeiculo,
						MODELO_VEICULO ModeloVeiculo,
						VERSAO_VEICULO VersaoVeiculo,
						VAL_PREVISTO_MANUTENCAO ValPrevistoManutencao,
						MODELO_FVA_VW ModeloFvaVw,
						INATIVO Inativo,
						LOTACAO Lotacao,
						PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
						CODIGO_GSA CodigoGsa,
						PRECO_DEFICIENTE PrecoDeficiente,
						PESO_LIQUIDO PesoLiquido,
						PESO_BRUTO PesoBruto,
						CMKG Cmkg,
						DIST_EIXO DistEixo,
						COND_VIN CondVin,
						CM3 Cm3,
						MODELO_MONTADORA ModeloMontadora,
						CODIGO_FINAME CodigoFiname,
						VERSAO_MONTADORA VersaoMontadora,
						PER_PRECO_MINIMO PerPrecoMinimo,
						DTA_VIGENCIA_PRECOS DtaVigenciaPrecos,
						MODELO_RENNOTIA ModeloRennotia,
						CODIGO_MODELO_MYHONDA CodigoModeloMyhonda,
						CODIGO_VERSAO_MYHONDA CodigoVersaoMyhonda,
						ID_ICARROS IdIcarros,
						ID_PRODUTO_LANRERIA IdProdutoLanreria,
						MODELO_SEMI_CLARO ModeloSemiClaro,
						ID_TIPO_VEICULO_DRARORO IdTipoVeiculoDraroro,
						COD_FIPE CodFipe,
						COD_MODELO_DRABETIX CodModeloDrabetix,
						COD_MOTOR CodMotor,
						DES_MOTOR DesMotor,
						COMBUSTIVEL Combustivel,
						MODELO_KATASHIKI ModeloKatashiki,
						MODELO_SUFIXO ModeloSufixo,
						SERIE_CODE SerieCode,
						SERIE_NAME SerieName,
						LINE_CODE LineCode,
						LINE_NAME LineName,
						LEGACY_COMMERCIAL_SUFFIX LegacyCommercialSuffix,
						ALIAS Alias,
						BUILD_YEAR BuildYear,
						MODEL_YEAR ModelYear,
						VEHICLE_TYPE VehicleType,
						DOORS_NUMBER DoorsNumber,
						CYLINDERS Cylinders,
						PASSENGERS_NUMBER PassengersNumber,
						CNPJ_BILLING CnpjBilling,
						IPI_RATE IpiRate,
						POWER Power,
						ENGINE_DISPLACEMENT EngineDisplacement,
						ORIGIN Origin,
						FIRST_REVIEW_TERM FirstReviewTerm,
						FIRSTREVIEWKM Firstreviewkm,
						MODELO_SELROZO ModeloSelrozo,
						INATIVO_VENDAS_SELROZO InativoVendasSelrozo,
						CHECKLISTID Checklistid,
						MODELO_PSA ModeloPsa,
						DES_MARCA_SCANIA DesMarcaScania,
						MOD_RESUMIDO_SCANIA ModResumidoScania,
						POT_SCANIA PotScania,
						TRACAO_SCANIA TracaoScania,
						DES_CHASSI_SCANIA DesChassiScania,
						CLAS_MODELO_SCANIA ClasModeloScania,
						CD_FIPE_RIM_DRABETIX CdFipeRimDrabetix,
						ANO_MODELO_RIM_DRABETIX AnoModeloRimDrabetix,
						PRECO_MEDIO_RIM_DRABETIX PrecoMedioRimDrabetix
                                FROM VEI_MODELO VEM
                                WHERE VEM.EMPRESA = :Empresa";
            #endregion

            if (!pFiltro.blnFiltrarTodos)
            {
                if (!string.IsNullOrWhiteSpace(pFiltro.CodigoModelo))
                    sql += " AND VEM.MODELO= :CodigoModelo";

                // The description filter is an exact equality, unlike the prefix LIKE used in
                // FiltraSelrozo for the Selrozo and katashiki codes.
                if (!string.IsNullOrWhiteSpace(pFiltro.DescricaoModelo))
                    sql += " AND VEM.DES_MODELO= :DescricaoModelo";

                if (!string.IsNullOrWhiteSpace(pFiltro.ModeloServico))
                    sql += " AND VEM.MODELO_SERVICO= :ModeloServico";

                // For a non-null number the text is never blank, so the > 0 test decides: a family
                // of 0 or less adds no condition. CategoriaVeiculo below follows the same rule.
                if (!string.IsNullOrWhiteSpace(pFiltro.Familia.ToString()) && pFiltro.Familia > 0)
                    sql += " AND VEM.FAMILIA= :Familia";

                if (!string.IsNullOrWhiteSpace(pFiltro.CategoriaVeiculo.ToString()) && pFiltro.CategoriaVeiculo > 0)
                    sql += " AND VEM.CATEGORIA_VEICULO= :CategoriaVeiculo";

                // FiltraSelrozo changes pFiltro in place, and pFiltro is the parameter object bound
                // below. So the suffixed values are the ones the LIKE clauses receive.
                sql += FiltraSelrozo(pFiltro);
            }

            sql += " ORDER BY VEM.MODELO";

            return DbContext.ObterLista<VeiModeloCompletoModel>(sql, pFiltro, transaction);
        }

        /// <summary>
        /// Adds the Selrozo-related filters for BuscarModelos and, as a side effect, rewrites two
        /// request properties into LIKE prefix patterns before they are bound.
        /// </summary>
        private string FiltraSelrozo(BuscaModeloRequest pFiltro)
        {
            string sql = " ";

            if (!string.IsNullOrWhiteSpace(pFiltro.ModeloVeiculoSelrozo))
            {
                // Example: ModeloVeiculoSelrozo ABC becomes ABC%, which matches ABC and ABC123 but
                // not XABC. The caller's request object keeps the changed value after the call.
                pFiltro.ModeloVeiculoSelrozo = pFiltro.ModeloVeiculoSelrozo + "%";
                sql += " AND VEM.MODELO_SELROZO LIKE :ModeloVeiculoSelrozo";
            }

            if (!string.IsNullOrWhiteSpace(pFiltro.ModeloKatashiki))
            {
                pFiltro.ModeloKatashiki = pFiltro.ModeloKatashiki + "%";
                sql += " AND VEM.MODELO_KATASHIKI LIKE :ModeloKatashiki";
            }

            // Build and model years filter by equality and only when greater than zero.
            if (!string.IsNullOrWhiteSpace(pFiltro.AnoFabricacao.ToString()) && pFiltro.AnoFabricacao > 0)
                sql += " AND VEM.BUILD_YEAR= :AnoFabricacao";

            if (!string.IsNullOrWhiteSpace(pFiltro.AnoModelo.ToString()) && pFiltro.AnoModelo > 0)
                sql += " AND VEM.MODEL_YEAR= :AnoModelo";

            // This requires exactly 'N', so models with a null INATIVO_VENDAS_SELROZO are excluded
            // here.
            if (pFiltro.blnFiltrarAtivosLDV)
                sql += " AND VEM.INATIVO_VENDAS_SELROZO= 'N'";

            return sql;
        }

        /// <summary>
        /// Copies each edition of the model into a description model and adds DesTipoFaturamento
        /// from ObterDescricaoLANRERIA. The revenda's brand is read once before the loop and reused
        /// for every edition, while the description lookup is made once per edition.
        /// </summary>
        public List<VeiModeloEdicaoDescricaoModel> ObterVeiModeloEdicao(ObterVeiModeloEdicaoRequestModel pFiltro)
        {
            var result = new List<VeiModeloEdicaoDescricaoModel>();
            var listaEdicoes = veiModeloEdicaoModulo.ObterVeiModeloEdicao(pFiltro.Empresa, pFiltro.Modelo);
            var marca = new GerRevendaModulo().ObterMarca(pFiltro.Empresa, pFiltro.Revenda, null);

            foreach (var edicao in listaEdicoes)
            {
                result.Add(new VeiModeloEdicaoDescricaoModel
                {
                    AnoModelo = edicao.AnoModelo,
                    CodFipe = edicao.CodFipe,
                    Descricao = edicao.Descricao,
                    DesTipoFaturamento = veiModeloEdicaoModulo.ObterDescricaoLANRERIA(marca, edicao.Edicao),
                    DtaValidadeListaVw = edicao.DtaValidadeListaVw,
                    Edicao = edicao.Edicao,
                    Empresa = edicao.Empresa,
                    Modelo = edicao.Modelo,
                    PrecoPublico = edicao.PrecoPublico,
                    ValPinturaE = edicao.ValPinturaE,
                    ValPinturaM = edicao.ValPinturaM,
                    ValPinturaP = edicao.ValPinturaP
                });
            }

            return result;
        }

        /// <summary>
        /// Requires empresa and model, then lists each revenda's price policy for the model with
        /// its description. The join to OFI_POLITICA_PRECO is an inner join, so a policy with no
        /// description row at that revenda is left out.
        /// </summary>
        public List<ObterModeloPoliticaPrecoResponse> ObterModeloPoliticaPreco(ObterModeloPoliticaPrecoRequest pFiltro)
        {
            if (pFiltro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!");

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
                throw new BeltaroException("Nenhum modelo informado!");

            string sql = @"SELECT MPP.EMPRESA Empresa
	                            ,MPP.MODELO Modelo
	                            ,MPP.REVENDA Revenda
	                            ,MPP.POLITICA_PRECO PoliticaPreco
	                            ,OPP.DES_POLITICA DescricaoPolitica
                            FROM VEI_MODELO_POLITICA_PRECO MPP
	                            ,OFI_POLITICA_PRECO OPP
                            WHERE MPP.EMPRESA = :Empresa
	                            AND MPP.MODELO = :Modelo
	                            AND OPP.EMPRESA = MPP.EMPRESA
	                            AND OPP.REVENDA = MPP.REVENDA
	                            AND OPP.POLITICA_PRECO = MPP.POLITICA_PRECO
                            ORDER BY MPP.EMPRESA
	                            ,MPP.REVENDA
	                            ,MPP.POLITICA_PRECO";

            return DbContext.ObterLista<ObterModeloPoliticaPrecoResponse>(sql, pFiltro);
        }

        /// <summary>
        /// Validates the request and bundles two results: the permissions for a fixed set of
        /// function ids and the brand-dependent field switches from ObtemCamposMarcasModelo.
        /// Usuario is rejected only when negative, so 0 passes.
        /// </summary>
        public ObtemPermissoesModeloResponseModel ObtemPermissoesModelo(ObtemPermissoesModeloRequestModel filtro, IDbTransaction transaction = null)
        {
            if (filtro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!");

            if (filtro.Revenda == 0)
                throw new BeltaroException("Nenhuma revenda informada!");

            if (filtro.Usuario < 0)
                throw new BeltaroException("Nenhum usuário informado!");

            return new ObtemPermissoesModeloResponseModel
            {
                FuncoesUsuario = UsuariosModulo.ObterListaFuncoes(0, new int[] { 163, 550, 758, 759, 760, 761, 762, 763, 764 }),
                CamposMarcas = ObtemCamposMarcasModelo(filtro.Empresa, filtro.Revenda, transaction)
            };
        }

        /// <summary>
        /// Each switch compares the revenda's brand code with a different fixed code, so at most
        /// one switch is true for a given revenda.
        /// </summary>
        public ObtemCamposMarcasModel ObtemCamposMarcasModelo(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var camposMarcas = new ObtemCamposMarcasModel();
            var dadosMarca = gerRevendaModulo.ObterDadosMarca(empresa, revenda, transaction);

            camposMarcas.HabilitaSelrozo = dadosMarca.Marca == "TOYO";
            camposMarcas.HabilitaLorneren = dadosMarca.Marca == "HOND";
            camposMarcas.HabilitaGM = dadosMarca.Marca == "GM";
            // Drabetix fields are enabled only when the revenda's brand is NISS and the Drabetix
            // parameter module also confirms them. The other brands depend only on the brand code.
            camposMarcas.HabilitaDrabetix = dadosMarca.Marca == "NISS" && new NisParametroModulo().UtilizaDrabetixDi(empresa, revenda, null);

            return camposMarcas;
        }

        /// <summary>
        /// Lists the revendas of the empresa that have the given price policy, as a multi-choice
        /// list keyed by revenda. EXISTS only tests presence, so each revenda appears once however
        /// many policy rows match.
        /// </summary>
        public SelRegistro SelRegistroPoliticaPrecoMO(SelRegistroPoliticaPrecoMORequestModel pFiltro)
        {
            string sql = $@"SELECT REVENDA Revenda
	                        ,NOME_FANTASIA Nome
                        FROM GER_REVENDA
                        WHERE EMPRESA = {pFiltro.Empresa}
	                        AND EXISTS (
		                        SELECT REVENDA
		                        FROM OFI_POLITICA_PRECO
		                        WHERE EMPRESA = GER_REVENDA.EMPRESA
			                        AND REVENDA = GER_REVENDA.REVENDA
			                        AND POLITICA_PRECO = {pFiltro.PoliticaPreco}
		                        )
                        ORDER BY REVENDA";

            SelRegistro selRegistro_Execute = new SelRegistro()
            {
                fChaveTipoString = true,
                fCampoChave = "Revenda",
                fCaption = "Selecione um Registro",
                fSeparadorCampo = "'':''",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Revenda", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };
            selRegistro_Execute.execute();
            return selRegistro_Execute;
        }

        /// <summary>
        /// Inserts or updates a model. When the caller passes a transaction the caller owns it, and
        /// this method neither commits nor rolls back. Otherwise it opens its own, commits on
        /// success, and rolls back on any failure before rethrowing.
        /// </summary>
        public string SalvarVeiModelo(SalvarVeiModeloRequestModel pFiltro, IDbTransaction transac = null)
        {
            if (pFiltro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!");

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
                throw new BeltaroException("Nenhum modelo informado!");

            // transac is kept apart from transaction so the ownership tests below can tell the two
            // cases apart.
            var transaction = transac ?? DbContext.BeginTrasaction();
            var resposta = "";

            try
            {
                resposta = MontaResponse(pFiltro, transaction);

                if (transac == null)
                    DbContext.CommitTransaction(transaction);
            }
            catch (Exception e)
            {
                if (transac == null)
                    DbContext.RollbackTransaction(transaction);

                // BeltaroException is rethrown unchanged so that its message reaches the caller.
                // Any other exception is wrapped with a shortened message.
                if (e is BeltaroException)
                    throw;

                // Other exceptions are wrapped with a shortened message, the full text and a new
                // stack trace, under status 500.
                throw new BeltaroException(e, BeltaroException.MensagemResumida(e.ToString()), e.ToString(), new System.Diagnostics.StackTrace(true), 500, "", null);
            }

            return resposta;
        }

        /// <summary>
        /// Chooses insert or update by reading the row inside the same transaction; both branches
        /// bind the same request object.
        /// </summary>
        private string MontaResponse(SalvarVeiModeloRequestModel pFiltro, IDbTransaction transaction = null)
        {
            if (ObterRegistroVeiModelo(pFiltro.Empresa, pFiltro.Modelo, transaction) == null)
                return InserirVeiModelo(pFiltro, transaction);

            return AlteraVeiModelo(pFiltro, transaction);
        }

        /// <summary>
        /// Inserts the full column set from the request, each placeholder bound to the request
        /// property of the same name, so a property left null inserts a null. Zero affected rows is
        /// reported as a message, and a database error propagates unwrapped to SalvarVeiModelo,
        /// which rolls back its own transaction.
        /// </summary>
        private string InserirVeiModelo(SalvarVeiModeloRequestModel pFiltro, IDbTransaction transaction = null)
        {
            #region SQL
            string sql = @"INSERT INTO VEI_MODELO (
					EMPRESA,
					MODELO,
					MODELO_SERVICO,
					FAMILIA,
					FORMULA,
					DES_MODELO,
					COTA_ATRIBUICAO,
					PERCENTUAL_LUCRO,
					PRECO_PUBLICO,
					PRECO_REPOSICAO,
					VAL_SEGURO,
					CUSTO,
					FRETE_VENDA,
					PRECO_INDEXADO,
					MODELO_SIGA,
					VALOR_REVISAO,
					VAL_WEB,
					CATEGORIA_VEICULO,
					TRIBUTA_VEICULO,
					TRIBUTA_OPCIONAIS,
					TRIBUTA_FRETE,
					TRIBUTA_SEGURO,
					OCULTAR_REGISTRO,
					DESCONTO_MAXIMO,
					SUBSIDIO,
					PRAZO_GARANTIA,
					MODELO_WEBMOTORS,
					MOLICAR,
					POSICAO_FISCAL,
					VERSAO_WEBMOTORS,
					TIPO_RENAVAM,
					ESPECIE_RENAVAM,
					MODELO_RENAVAM,
					RENAVAM,
					DESCRICAO_PADRAO,
					CODIGO_ENGENHARIA_H3S,
					CODIGO_ESTOQUEVEIC_MMC,
					ID_VERSAO_H3S,
					VAL_PINTURA_M,
					VAL_PINTURA_P,
					VAL_PINTURA_E,
					ESPECIE_RENAVAM_IMPORT,
					TIPO_RENAVAM_IMPORT,
					MODELO_RENAVAM_IMPORT,
					GERA_DETALHE_NFE,
					MARCA_VEICULO,
					MODELO_VEICULO,
					VERSAO_VEICULO,
					VAL_PREVISTO_MANUTENCAO,
					MODELO_FVA_VW,
					INATIVO,
					LOTACAO,
					PRECO_MINIMO_COMERCIALIZACAO,
					CODIGO_GSA,
					PRECO_DEFICIENTE,
					PESO_LIQUIDO,
					PESO_BRUTO,
					CMKG,
					DIST_EIXO,
					COND_VIN,
					CM3,
					MODELO_MONTADORA,
					CODIGO_FINAME,
					VERSAO_MONTADORA,
					PER_PRECO_MINIMO,
					DTA_VIGENCIA_PRECOS,
					MODELO_RENNOTIA,
					CODIGO_MODELO_MYHONDA,
					CODIGO_VERSAO_MYHONDA,
					ID_ICARROS,
					ID_PRODUTO_LANRERIA,
					MODELO_SEMI_CLARO,
					ID_TIPO_VEICULO_DRARORO,
					COD_FIPE,
					COD_MODELO_DRABETIX,
					COD_MOTOR,
					DES_MOTOR,
					COMBUSTIVEL,
					MODELO_KATASHIKI,
					MODELO_SUFIXO,
					SERIE_CODE,
					SERIE_NAME,
					LINE_CODE,
					LINE_NAME,
					LEGACY_COMMERCIAL_SUFFIX,
					ALIAS,
					BUILD_YEAR,
					MODEL_YEAR,
					VEHICLE_TYPE,
					DOORS_NUMBER,
					CYLINDERS,
					PASSENGERS_NUMBER,
					CNPJ_BILLING,
					IPI_RATE,
					POWER,
					ENGINE_DISPLACEMENT,
					ORIGIN,
					FIRST_REVIEW_TERM,
					FIRSTREVIEWKM,
					MODELO_SELROZO,
					INATIVO_VENDAS_SELROZO,
					CHECKLISTID,
					MODELO_PSA,
					DES_MARCA_SCANIA,
					MOD_RESUMIDO_SCANIA,
					POT_SCANIA,
					TRACAO_SCANIA,
					DES_CHASSI_SCANIA,
					CLAS_MODELO_SCANIA,
					CD_FIPE_RIM_DRABETIX,
					ANO_MODELO_RIM_DRABETIX,
					PRECO_MEDIO_RIM_DRABETIX)
					VALUES (
					:Empresa,
					:Modelo,
					:ModeloServico,
					:Familia,
					:Formula,
					:DesModelo,
					:CotaAtribuicao,
					:PercentualLucro,
					:PrecoPublico,
					:PrecoReposicao,
					:ValSeguro,
					:Custo,
					:FreteVenda,
					:PrecoIndexado,
					:ModeloSiga,
					:ValorRevisao,
					:ValWeb,
					:CategoriaVeiculo,
					:TributaVeiculo,
					:TributaOpcionais,
					:TributaFrete,
					:TributaSeguro,
					:OcultarRegistro,
					:DescontoMaximo,
					:Subsidio,
					:PrazoGarantia,
					:ModeloWebmotors,
					:Molicar,
					:PosicaoFiscal,
					:VersaoWebmotors,
					:TipoRenavam,
					:EspecieRenavam,
					:ModeloRenavam,
					:Renavam,
					:DescricaoPadrao,
					:CodigoEngenhariaH3s,
					:CodigoEstoqueveicMmc,
					:IdVersaoH3s,
					:ValPinturaM,
					:ValPinturaP,
					:ValPinturaE,
					:EspecieRenavamImport,
					:TipoRenavamImport,
					:ModeloRenavamImport,
					:GeraDetalheNfe,
					:MarcaVeiculo,
					:ModeloVeiculo,
					:VersaoVeiculo,
					:ValPrevistoManutencao,
					:ModeloFvaVw,
					:Inativo,
					:Lotacao,
					:PrecoMinimoComercializacao,
					:CodigoGsa,
					:PrecoDeficiente,
					:PesoLiquido,
					:PesoBruto,
					:Cmkg,
					:DistEixo,
					:CondVin,
					:Cm3,
					:ModeloMontadora,
					:CodigoFiname,
					:VersaoMontadora,
					:PerPrecoMinimo,
					:DtaVigenciaPrecos,
					:ModeloRennotia,
					:CodigoModeloMyhonda,
					:CodigoVersaoMyhonda,
					:IdIcarros,
					:IdProdutoLanreria,
					:ModeloSemiClaro,
					:IdTipoVeiculoDraroro,
					:CodFipe,
					:CodModeloDrabetix,
					:CodMotor,
					:DesMotor,
					:Combustivel,
					:ModeloKatashiki,
					:ModeloSufixo,
					:SerieCode,
					:SerieName,
					:LineCode,
					:LineName,
					:LegacyCommercialSuffix,
					:Alias,
					:BuildYear,
					:ModelYear,
					:VehicleType,
					:DoorsNumber,
					:Cylinders,
					:PassengersNumber,
					:CnpjBilling,
					:IpiRate,
					:Power,
					:EngineDisplacement,
					:Origin,
					:FirstReviewTerm,
					:Firstreviewkm,
					:ModeloSelrozo,
					:InativoVendasSelrozo,
					:Checklistid,
					:ModeloPsa,
					:DesMarcaScania,
					:ModResumidoScania,
					:PotScania,
					:TracaoScania,
					:DesChassiScania,
					:ClasModeloScania,
					:CdFipeRimDrabetix,
					:AnoModeloRimDrabetix,
					:PrecoMedioRimDrabetix)";
            #endregion

            if (DbContext.Execute(sql, pFiltro, transaction, true) > 0)
                return "Registro gravado com sucesso";
            else return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Overwrites every column of the row, so the request must carry the complete record: a
        /// property left null clears the stored value. EMPRESA and MODELO are set to the same
        /// values used in the WHERE clause, so the key itself does not change. Errors become
        /// BeltaroException, which SalvarVeiModelo rethrows unchanged after its rollback.
        /// </summary>
        private string AlteraVeiModelo(SalvarVeiModeloRequestModel pFiltro, IDbTransaction transaction = null)
        {
            #region SQL
            string sql = @"UPDATE VEI_MODELO SET 
						EMPRESA = :Empresa,
						MODELO = :Modelo,
						MODELO_SERVICO = :ModeloServico,
						FAMILIA = :Familia,
						FORMULA = :Formula,
						DES_MODELO = :DesModelo,
						COTA_ATRIBUICAO = :CotaAtribuicao,
						PERCENTUAL_LUCRO = :PercentualLucro,
						PRECO_PUBLICO = :PrecoPublico,
						PRECO_REPOSICAO = :PrecoReposicao,
						VAL_SEGURO = :ValSeguro,
						CUSTO = :Custo,
						FRETE_VENDA = :FreteVenda,
						PRECO_INDEXADO = :PrecoIndexado,
						MODELO_SIGA = :ModeloSiga,
						VALOR_REVISAO = :ValorRevisao,
						VAL_WEB = :ValWeb,
						CATEGORIA_VEICULO = :CategoriaVeiculo,
						TRIBUTA_VEICULO = :TributaVeiculo,
						TRIBUTA_OPCIONAIS = :TributaOpcionais,
						TRIBUTA_FRETE = :TributaFrete,
						TRIBUTA_SEGURO = :TributaSeguro,
						OCULTAR_REGISTRO = :OcultarRegistro,
						DESCONTO_MAXIMO = :DescontoMaximo,
						SUBSIDIO = :Subsidio,
						PRAZO_GARANTIA = :PrazoGarantia,
						MODELO_WEBMOTORS = :ModeloWebmotors,
						MOLICAR = :Molicar,
						POSICAO_FISCAL = :PosicaoFiscal,
						VERSAO_WEBMOTORS = :VersaoWebmotors,
						TIPO_RENAVAM = :TipoRenavam,
						ESPECIE_RENAVAM = :EspecieRenavam,
						MODELO_RENAVAM = :ModeloRenavam,
						RENAVAM = :Renavam,
						DESCRICAO_PADRAO = :DescricaoPadrao,
						CODIGO_ENGENHARIA_H3S = :CodigoEngenhariaH3s,
						CODIGO_ESTOQUEVEIC_MMC = :CodigoEstoqueveicMmc,
						ID_VERSAO_H3S = :IdVersaoH3s,
						VAL_PINTURA_M = :ValPinturaM,
						VAL_PINTURA_P = :ValPinturaP,
						VAL_PINTURA_E = :ValPinturaE,
						ESPECIE_RENAVAM_IMPORT = :EspecieRenavamImport,
						TIPO_RENAVAM_IMPORT = :TipoRenavamImport,
						MODELO_RENAVAM_IMPORT = :ModeloRenavamImport,
						GERA_DETALHE_NFE = :GeraDetalheNfe,
						MARCA_VEICULO = :MarcaVeiculo,
						MODELO_VEICULO = :ModeloVeiculo,
						VERSAO_VEICULO = :VersaoVeiculo,
						VAL_PREVISTO_MANUTENCAO = :ValPrevistoManutencao,
						MODELO_FVA_VW = :ModeloFvaVw,
						INATIVO = :Inativo,
						LOTACAO = :Lotacao,
						PRECO_MINIMO_COMERCIALIZACAO = :PrecoMinimoComercializacao,
						CODIGO_GSA = :CodigoGsa,
						PRECO_DEFICIENTE = :PrecoDeficiente,
						PESO_LIQUIDO = :PesoLiquido,
						PESO_BRUTO = :PesoBruto,
						CMKG = :Cmkg,
						DIST_EIXO = :DistEixo,
						COND_VIN = :CondVin,
						CM3 = :Cm3,
						MODELO_MONTADORA = :ModeloMontadora,
						CODIGO_FINAME = :CodigoFiname,
						VERSAO_MONTADORA = :VersaoMontadora,
						PER_PRECO_MINIMO = :PerPrecoMinimo,
						DTA_VIGENCIA_PRECOS = :DtaVigenciaPrecos,
						MODELO_RENNOTIA = :ModeloRennotia,
						CODIGO_MODELO_MYHONDA = :CodigoModeloMyhonda,
						CODIGO_VERSAO_MYHONDA = :CodigoVersaoMyhonda,
						ID_ICARROS = :IdIcarros,
						ID_PRODUTO_LANRERIA = :IdProdutoLanreria,
						MODELO_SEMI_CLARO = :ModeloSemiClaro,
						ID_TIPO_VEICULO_DRARORO = :IdTipoVeiculoDraroro,
						COD_FIPE = :CodFipe,
						COD_MODELO_DRABETIX = :CodModeloDrabetix,
						COD_MOTOR = :CodMotor,
						DES_MOTOR = :DesMotor,
						COMBUSTIVEL = :Combustivel,
						MODELO_KATASHIKI = :ModeloKatashiki,
						MODELO_SUFIXO = :ModeloSufixo,
						SERIE_CODE = :SerieCode,
						SERIE_NAME = :SerieName,
						LINE_CODE = :LineCode,
						LINE_NAME = :LineName,
						LEGACY_COMMERCIAL_SUFFIX = :LegacyCommercialSuffix,
						ALIAS = :Alias,
						BUILD_YEAR = :BuildYear,
						MODEL_YEAR = :ModelYear,
						VEHICLE_TYPE = :VehicleType,
						DOORS_NUMBER = :DoorsNumber,
						CYLINDERS = :Cylinders,
						PASSENGERS_NUMBER = :PassengersNumber,
						CNPJ_BILLING = :CnpjBilling,
						IPI_RATE = :IpiRate,
						POWER = :Power,
						ENGINE_DISPLACEMENT = :EngineDisplacement,
						ORIGIN = :Origin,
						FIRST_REVIEW_TERM = :FirstReviewTerm,
						FIRSTREVIEWKM = :Firstreviewkm,
						MODELO_SELROZO = :ModeloSelrozo,
						INATIVO_VENDAS_SELROZO = :InativoVendasSelrozo,
						CHECKLISTID = :Checklistid,
						MODELO_PSA = :ModeloPsa,
						DES_MARCA_SCANIA = :DesMarcaScania,
						MOD_RESUMIDO_SCANIA = :ModResumidoScania,
						POT_SCANIA = :PotScania,
						TRACAO_SCANIA = :TracaoScania,
						DES_CHASSI_SCANIA = :DesChassiScania,
						CLAS_MODELO_SCANIA = :ClasModeloScania,
						CD_FIPE_RIM_DRABETIX = :CdFipeRimDrabetix,
						ANO_MODELO_RIM_DRABETIX = :AnoModeloRimDrabetix,
						PRECO_MEDIO_RIM_DRABETIX = :PrecoMedioRimDrabetix
					WHERE
						EMPRESA = :Empresa
					AND MODELO = :Modelo";
            #endregion
            try
            {
                if (DbContext.Execute(sql, pFiltro, transaction, true) > 0)
                    return "Registro atualizado com sucesso";
                else return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_MODELO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.", e.ToString(), new System.Diagnostics.StackTrace(true), 500, sql, pFiltro);
            }
        }

        /// <summary>
        /// Validates the key, then deletes; a missing row is reported only through the returned
        /// message, not an exception.
        /// </summary>
        public string ExcluirVeiModelo(ExcluirModeloRequestModel pFiltro, IDbTransaction transaction = null)
        {
            if (pFiltro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!");

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
                throw new BeltaroException("Nenhum modelo informado!");

            string sql = @"DELETE FROM VEI_MODELO WHERE EMPRESA = :Empresa
					AND MODELO = :Modelo";
            try
            {
                if (DbContext.Execute(sql, pFiltro, transaction, true) > 0)
                    return "Registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_MODELO'.", e.ToString(), new System.Diagnostics.StackTrace(true), 500, sql, pFiltro);
            }
        }

        #region AtualizaPrecoMinimo

        #region Summary

        // Parâmetros	: 
        // - Filtro de seleção: Empresa, Modelo e querys
        //
        // Variáveis	:
        // - result : Resultado
        //
        // Tabelas		: VEI_MODELO

        #endregion

        public string AtualizaPrecoMinimo(AtualizaPrecoMinimoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Empresa 0 and a blank model are rejected before any SQL runs.
            if (pFiltro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!");

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
                throw new BeltaroException("Nenhum modelo informado!");

            string sql = @"UPDATE VEI_MODELO
							SET PRECO_MINIMO_COMERCIALIZACAO = :PrecoMinimoComercializacao
							WHERE EMPRESA = :Empresa
								AND MODELO = :Modelo
								AND EXISTS (
									SELECT VS.SITUACAO
									FROM VEI_SITUACAO VS
									WHERE VS.EMPRESA = EMPRESA
										AND VS.SITUACAO = SITUACAO
										AND VS.LOCALIZACAO = 'E')";
            try
            {
                // No updated row is not an exception: the method returns a message starting with
                // NOK|, so callers must test that prefix to detect it.
                if (DbContext.Execute(sql, pFiltro, transaction, true) > 0)
                    return "Preço mínimo de comercialização atualizado com sucesso.";
                else
                    return "NOK|Erro na atualização do preço mínimo de comercialização.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualiza preço mínimo registro na tabela 'VEI_MODELO'.", e.ToString(), new System.Diagnostics.StackTrace(true), 500, sql, pFiltro);
            }
        }

        #endregion

        /// <summary>
        /// Despite the parameter name, the value is matched against DES_MODELO, so the argument is
        /// a model description, and EMPRESA is not filtered. The scalar is read as int? and .Value
        /// is taken, so a missing row or a null PRAZO_GARANTIA ends in InvalidOperationException.
        /// </summary>
        public Int32 ObterPrazoGarantiaPorModelo(string Modelo, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<int?>(@"
				select VEM.PRAZO_GARANTIA 
				from VEI_MODELO VEM 
				 where VEM.DES_MODELO = :Modelo", new { Modelo }, transaction).Value;
        }

        public List<VeiModeloTipoVeiculoModel> ObterListaTipoVeiculo(IDbTransaction transaction = null)
        {
            // The left join keeps models with no DRARORO vehicle type, and the montadora columns then
            // come back null.
            string sql = $@"Select  VM.EMPRESA Empresa,
                                    VM.MODELO Modelo,
                                    VM.DES_MODELO DescricaoModelo,
                                    MTV.ID IdMontadora,
                                    MTV.ID_TIPO_VEICULO IdTipoVeiculo
                            From VEI_MODELO VM 
                                Left join MOB_TIPO_VEICULO MTV on
                                    (VM.ID_TIPO_VEICULO_DRARORO = MTV.ID)
                            Order by VM.EMPRESA, VM.MODELO";

            return DbContext.ObterLista<VeiModeloTipoVeiculoModel>(sql, null, transaction);
        }

        /// <summary>
        /// Sets or clears the model's link to MOB_TIPO_VEICULO; a null pIdTipoVeiculo writes null.
        /// The affected-row count is discarded, so an unknown model leaves no trace.
        /// </summary>
        public void AlteraTipoVeiculo(int pEmpresa, string pModelo, int? pIdTipoVeiculo, IDbTransaction transaction = null)
        {
            var sql = $@"Update VEI_MODELO Set 
                                ID_TIPO_VEICULO_DRARORO = :IdTipoVeiculo
                            Where EMPRESA = :Empresa
                                and MODELO = :Modelo";
            DbContext.Execute(sql, new { Empresa = pEmpresa, Modelo = pModelo, IdTipoVeiculo = pIdTipoVeiculo }, transaction);
        }

        /// <summary>
        /// Composes three independent reads for one model, each through its own module: the detail
        /// row, the semi-clear list and the color list.
        /// </summary>
        public FichaEvtanixDrabetixModel ObterFichaEvtanixDrabetixPorModelo(int empresa, string modelo)
            => new FichaEvtanixDrabetixModel()
            {
                DetalhesFichaEvtanixDrabetix = ObterDetalhesFichaEvtanixDrabetixPorModelo(empresa, modelo),
                ListaSemiClaro = new VeiModeloSemiClaroModelo().ObterListaVeiModeloSemiClaro(empresa, modelo),
                ListaCores = new VeiCorModulo().ObterListaCoresFichaEvtanixDrabetix(empresa, modelo)
            };

        /// <summary>
        /// The CASE turns the numeric COMBUSTIVEL code into a label, and a code outside 1 to 5 and
        /// 99 gives null. The years come from VEI_MODELO_COR through a left join, so a model
        /// without color rows still returns with null years, while one with several color rows
        /// yields several rows although the method returns a single object.
        /// </summary>
        public DetalhesFichaEvtanixDrabetixPorModeloModel ObterDetalhesFichaEvtanixDrabetixPorModelo(int empresa, string modelo)
        {
            var SQL = $@"SELECT
	                        VM.COD_MODELO_DRABETIX CodModeloDrabetix,
	                        CASE
		                        VM.COMBUSTIVEL WHEN 1 THEN 'GASOLINA'
		                        WHEN 2 THEN 'ÁLCOOL'
		                        WHEN 3 THEN 'ÁLCOOL/GASOLINA'
		                        WHEN 4 THEN 'DIESEL'
		                        WHEN 5 THEN 'ELÉTRICO'
		                        WHEN 99 THEN 'NÃO IDENTIFICADO'
	                        END AS Combustivel,
	                        VMC.ANO_FABRICACAO AnoFabricacao,
	                        VMC.ANO_MODELO AnoModelo,
	                        VM.COD_MOTOR CodMotor,
	                        VM.DES_MOTOR DesMotor
                        FROM
	                        VEI_MODELO VM
                        LEFT OUTER JOIN VEI_MODELO_COR VMC 
                                ON
	                        (VMC.EMPRESA = VM.EMPRESA
		                        AND VMC.MODELO = VM.MODELO)
                        LEFT OUTER JOIN VEI_FAMILIA VF ON
	                        (VF.EMPRESA = VM.EMPRESA
		                        AND VF.FAMILIA = VM.FAMILIA)
                        WHERE
	                        VM.EMPRESA = :empresa
	                        AND VM.MODELO = :modelo";

            return DbContext.Obter<DetalhesFichaEvtanixDrabetixPorModeloModel>(SQL, new { empresa, modelo });
        }

        /// <summary>
        /// Model list optionally narrowed by comma lists of families and brands; each list adds its
        /// IN clause only when given, and the parsed values are bound as parameters.
        /// </summary>
        public SelRegistro SelRegistroVeiModeloFamiliaMarca(SelRegistroModeloFamiliaMarcaModel pFiltro, bool multiplaEscolha = false)
        {
            var succe = "";

            var validaFamilia = (List<int>)null;
            if (!pFiltro.Familia.IsNullOrEmpty())
            {
                succe = " AND VMO.FAMILIA IN :validaFamilia ";
                // Every item must be an integer: "3,7" gives 3 and 7, while "3,x" throws
                // FormatException. int.Parse accepts surrounding spaces, so "3, 7" also works.
                validaFamilia = pFiltro.Familia.Split(',').Select(item => int.Parse(item)).ToList();
            }

            var senna = "";
            var validaMarca = (string[])null;
            if (!pFiltro.Marca.IsNullOrEmpty())
            {
                senna = " AND VFA.MARCA IN :validaMarca ";
                // Brands are split but not trimmed, so "A, B" binds A and " B".
                validaMarca = pFiltro.Marca.Split(',');
            }

            // Parameters carries both lists on every call, null when unused; the text references
            // only the clauses added above.
            var gilles = new SelRegistro
            {
                fChaveTipoString = true,
                fCaption = "Seleção do Modelo",
                fCampoChave = "Modelo",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new[] { "Modelo", "Descrição" },
                Parameters = new
                {
                    pFiltro.Empresa,
                    validaFamilia,
                    validaMarca
                }, fCommandText = $@" SELECT VMO.MODELO, 
                                          VMO.DES_MODELO
                                   FROM VEI_MODELO VMO
                                   INNER JOIN VEI_FAMILIA VFA ON (VFA.EMPRESA = VMO.EMPRESA
                                                              AND VFA.FAMILIA = VMO.FAMILIA)
                                   WHERE VMO.EMPRESA = {pFiltro.Empresa} 
                                   {succe}
                                   {senna} ",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            gilles.execute();
            return gilles;
        }

        /// <summary>
        /// Static builder that does not touch DbContext. For indice 0 it lists codes and
        /// descriptions ordered by code, with an empty field separator and ", " between records,
        /// and keeps only rows whose OCULTAR_REGISTRO is exactly 'N', so a null there hides the
        /// model, unlike the null-tolerant tests elsewhere in this class.
        /// </summary>
        public static SelRegistro SelRegistroVeiModelo(VeiModeloSelRegistroModel pFiltro, bool multiplaEscolha = false, int indice = 0)
        {
            SelRegistro veiModelo = new SelRegistro()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };

            if (indice == 0)
            {
                veiModelo.fCampoChave = "Código";
                veiModelo.fCampoDescricao = "Descrição";
                veiModelo.fSeparadorCampo = "";
                veiModelo.fSeparadorRegistro = ", ";
                veiModelo.Colunas = new string[] { "Código", "Descrição" };
                veiModelo.fCommandText = $@"  SELECT
	                                                    MODELO,
	                                                    DES_MODELO
                                                    FROM
	                                                    VEI_MODELO
                                                    WHERE
	                                                    EMPRESA = {pFiltro.Empresa}
	                                                    AND OCULTAR_REGISTRO = 'N'
                                                    ORDER BY
	                                                    MODELO";
            }
            veiModelo.execute();

            return veiModelo;
        }

        /// <summary>
        /// Visible models of the empresa, optionally of one brand; the whole request is passed as
        /// Parameters, so :Empresa and :Marca are read from its properties.
        /// </summary>
        public SelRegistro SelRegistroModeloMarca(SelRegistroModeloMarcaRequest pFiltro, bool multiplaEscolha = false)
        {
            #region sql e carregando os parâmetros do select registro
            string sql = " select VM.MODELO, VM.DES_MODELO " +
                         "   from VEI_MODELO VM, VEI_FAMILIA VF " +
                         "  where VM.EMPRESA = VF.EMPRESA " +
                         "    and VM.FAMILIA = VF.FAMILIA " +
                         "    and VM.EMPRESA = :Empresa" +
                         "    and (VM.OCULTAR_REGISTRO = 'N'" +
                         "     or  VM.OCULTAR_REGISTRO IS NULL)  ";

            if (!string.IsNullOrEmpty(pFiltro.Marca))
                sql += " and VF.MARCA = :Marca ";

            SelRegistro selRegistro_Execute = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Modelo",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Modelo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
                Parameters = pFiltro
            };
            #endregion 

            selRegistro_Execute.execute();
            return selRegistro_Execute;
        }

        /// <summary>
        /// Same family-brand join as ObtemMarcaDoModelo, read through Obter and without a
        /// transaction.
        /// </summary>
        public string RetornaMarcaModelo(int empresa, string codModelo)
        {
            return DbContext.Obter<string>(" select VF.MARCA " +
                                           "   from VEI_MODELO VM, VEI_FAMILIA VF " +
                                           "  where VM.EMPRESA = VF.EMPRESA " +
                                           "    and VM.FAMILIA = VF.FAMILIA " +
                                           "    and VM.EMPRESA = :empresa" +
                                           "    and VM.MODELO = :codModelo ", new { empresa, codModelo });
        }

        /// <summary>
        /// Reads back the model code for the key, which tells whether the row exists as seen inside
        /// the given transaction.
        /// </summary>
        public string RetornaSomenteModelo(int empresa, string modelo, IDbTransaction transaction = null)
        {
            return DbContext.Obter<string>(@"SELECT MODELO
                                               from VEI_MODELO
                                              where EMPRESA = :empresa
                                                and MODELO = :modelo", new { empresa, modelo }, transaction);
        }

        /// <summary>
        /// Resolves, for a chassis, the family of the target empresa that its model should use,
        /// inserting that family into the empresa when a number below 999 is chosen.
        /// </summary>
        public int PesquisaCadastroModelo(int empresa, string chassi, int? familiaSelRegistro = null)
        {
            #region [+++++++VARIAVEIS+++++++]
            VeiFamiliaModulo veiFamiliaModulo = new VeiFamiliaModulo();
            int? empresaOrigem = null;
            int? familia = null;
            int? familiaSelecionada = null;
            string marcaEmpresa = "";
            string marcaEmpresaOrigem = "";
            string LAND = "";

            // Finds the chassis's workshop record and, through its model and family, the empresa,
            // family, brand and family description where the vehicle is registered. The chassis
            // must have such a record for the lines below to run.
            var modeloPesquisaChassi = DbContext.Obter<VeiModeloPesquisaChassi>(
                                                           @"SELECT OFS.EMPRESA Empresa,
                                                                  VMO.FAMILIA Familia,
                                                                  VFA.MARCA Marca,
                                                                  VFA.DES_FAMILIA DesFamilia
                                                             from OFI_FICHA_SEGUIMENTO OFS,
                                                                  VEI_MODELO VMO,
                                                                  VEI_FAMILIA VFA
                                                            where OFS.CHASSI = :chassi
                                                              and VMO.EMPRESA = OFS.EMPRESA
                                                              and VMO.MODELO = OFS.MODELO
                                                              and VFA.EMPRESA = VMO.EMPRESA
                                                              and VFA.FAMILIA = VMO.FAMILIA",
                                                           new { chassi });

            familia = modeloPesquisaChassi.Familia;
            empresaOrigem = modeloPesquisaChassi.Empresa;
            marcaEmpresaOrigem = modeloPesquisaChassi.Marca;
            LAND = modeloPesquisaChassi.DesFamilia;
            #endregion

            // The family returned by PossuiVeiFamilia for the origin empresa and family must match
            // the chassis lookup in description and brand; otherwise the exception's message asks
            // the user to select a family from a list.
            var modelVeiFamiliaVerifica = veiFamiliaModulo.PossuiVeiFamilia(empresaOrigem ?? 0, familia ?? 0);
            marcaEmpresa = modelVeiFamiliaVerifica.Marca;

            if (modelVeiFamiliaVerifica.DesFamilia != LAND || marcaEmpresa != marcaEmpresaOrigem)
                throw new BeltaroException("A Família do veículo selecionado não esta cadastrada\r\nnessa empresa. Selecione uma família na lista a seguir\r\nou cancele, se desejar que a família seja cadastrada\r\nautomaticamente nessa empresa.");

            // An explicitly selected family wins; without it the number comes from
            // RetornaMaximoFamilia for the target empresa.
            if (familiaSelRegistro.HasValue)
                familiaSelecionada = familiaSelRegistro;

            if (!familiaSelecionada.HasValue)
                familiaSelecionada = veiFamiliaModulo.RetornaMaximoFamilia(empresa);

            // Example: a first value of 1004 is above 999, so the lookup is repeated with 999 as
            // its second argument; if it then yields 412, family 412 is inserted from the origin's
            // family. A value of exactly 999 is returned without inserting.
            if (familiaSelecionada > 999) familiaSelecionada = veiFamiliaModulo.RetornaMaximoFamilia(empresa, 999);

            if (familiaSelecionada < 999)
                veiFamiliaModulo.InsereVeiFamiliaAtendimento(empresa, familiaSelecionada ?? 0, empresaOrigem ?? 0, familia ?? 0);

            // Returns the family number used, or 0 when none was determined.
            return familiaSelecionada ?? 0;
        }

        /// <summary>
        /// Looks the model up by code across all empresas; with several matches the row mapped
        /// depends on database order, and the returned Empresa shows where it came from.
        /// </summary>
        public RetornaModeloPorModelo RetornaVeiModeloPorModelo(string modeloVeiculo, IDbTransaction transaction = null)
        {
            return DbContext.Obter<RetornaModeloPorModelo>(
                                              @"select EMPRESA Empresa,
                                              MODELO_SERVICO ModeloServico,
                                              FAMILIA Familia,
                                              FORMULA Formula
                                         from VEI_MODELO
                                        where MODELO = :modeloVeiculo",
                                              new { modeloVeiculo }, transaction);
        }

        /// <summary>
        /// Copies a model row from empresaModeloVeiculo into empresa with INSERT ... SELECT,
        /// keeping the code and the listed price and flag columns; columns not listed are not
        /// copied. A non-empty familia replaces the source FAMILIA, while an empty or null one
        /// keeps the source value.
        /// </summary>
        public void InsereVeiModeloAgendamento(int empresa, int empresaModeloVeiculo, string modeloVeiculo, string familia, IDbTransaction transaction = null)
        {
            #region SQL

            string sql = @"insert into VEI_MODELO 
                                (EMPRESA, MODELO, MODELO_SERVICO, FAMILIA, FORMULA, DES_MODELO, COTA_ATRIBUICAO, PERCENTUAL_LUCRO,
                                 PRECO_PUBLICO, PRECO_REPOSICAO, VAL_SEGURO, CUSTO, FRETE_VENDA, PRECO_INDEXADO, MODELO_SIGA, 
                                 VALOR_REVISAO, VAL_WEB, OCULTAR_REGISTRO, DESCONTO_MAXIMO, PRAZO_GARANTIA)
                        select :empresa, MODELO, MODELO_SERVICO, ";
            if (String.IsNullOrEmpty(familia))
            {
                sql += " FAMILIA, ";
            }
            else
            {
                sql += " :familia, ";
            }

            sql += @" FORMULA, DES_MODELO, COTA_ATRIBUICAO, PERCENTUAL_LUCRO, PRECO_PUBLICO, PRECO_REPOSICAO, VAL_SEGURO, CUSTO,
                      FRETE_VENDA, PRECO_INDEXADO, MODELO_SIGA, VALOR_REVISAO, VAL_WEB, OCULTAR_REGISTRO, DESCONTO_MAXIMO, PRAZO_GARANTIA
                 FROM VEI_MODELO
                where EMPRESA = :empresaModeloVeiculo
                  and MODELO = :modeloVeiculo";
            #endregion
            // familia is bound even when the text has no :familia placeholder. If the source model
            // is missing, the SELECT returns no row and nothing is inserted.
            DbContext.Execute(sql,
                         new
                         {
                             empresa,
                             familia,
                             empresaModeloVeiculo,
                             modeloVeiculo
                         }, transaction);
        }

        /// <summary>
        /// A blank code returns false without a query. The query yields 'S' for an existing row and
        /// no row otherwise, and ?? "N" turns the missing scalar into false.
        /// </summary>
        public Boolean ModeloExiste(String modelo, Int32 empresa)
        {
            if (string.IsNullOrWhiteSpace(modelo)) return false;

            String sql = @"   SELECT  'S' Existe
                                                        FROM    VEI_MODELO
                                                        WHERE   EMPRESA = :Empresa
                                                        AND     MODELO = :Modelo";

            return (DbContext.ObterScalar<String>(sql, new { Modelo = modelo, Empresa = empresa}) ?? "N").Equals("S");
        }

        /// <summary>
        /// Lists models with their brand, optionally limited to a comma list of brands. The split
        /// values are not trimmed, so "A,B" works but "A, B" binds " B".
        /// </summary>
        public List<VeiModeloResult> ObterListaVeiModeloPorMarca(int empresa, string marcas)
        {
            var inMarca = string.Empty;
            var paramMarca = Array.Empty<string>();

            if (!string.IsNullOrEmpty(marcas))
            {
                inMarca = " AND VFA.MARCA IN (:InMarca)";
                paramMarca = marcas.Split(',');
            }

            var sql =
                $@"   SELECT
                                        VMO.MODELO Modelo,
                                        VMO.DES_MODELO DesModelo,
                                        VFA.MARCA Marca
                                    FROM
                                        VEI_MODELO  VMO,
                                        VEI_FAMILIA VFA
                                    WHERE
                                        VMO.EMPRESA = :Empresa
                                        AND VFA.EMPRESA = VMO.EMPRESA
                                        AND VFA.FAMILIA = VMO.FAMILIA
                                        {inMarca}
                                    ORDER BY
                                        VMO.DES_MODELO";

            var listaModelo = DbContext.ObterLista<VeiModeloResult>(sql, new { Empresa = empresa, InMarca = paramMarca });

            // The list is sorted again in memory by DesModelo after the SQL ORDER BY, using the
            // default string comparer of LINQ OrderBy.
            return listaModelo.OrderBy(x => x.DesModelo).ToList();
        }

        public SelRegistroListaFixa<VeiModeloResult> SelRegistroVeiModeloPorMarca(VeiModeloSelRegistroPorMarca pFiltro)
        {
            var selRegistroListaFixa = new SelRegistroListaFixa<VeiModeloResult>
            {
                fIndice = 0,
                fChaveTipoString = false,
                fCaption = "Seleção de modelos",
                fCampoChave = "Modelo",
                Colunas = new string[] { "Modelo", "Descrição" },
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            var listaModelo = ObterListaVeiModeloPorMarca(pFiltro.Empresa, pFiltro.Marcas);
            // Builds the list from memory instead of SQL; listaColunas names the result properties
            // in the same order as the captions Modelo and Descrição.
            var listaColunas = new List<string>() { "Modelo", "DesModelo" };

            return selRegistroListaFixa.SelRegistroDadosMocados(listaModelo, listaColunas, selRegistroListaFixa);
        }

        public DadosPreAvaliacao RetornaDadosPreAvaliacao(int cliente, IDbTransaction transaction = null)
        {
            string sql = @"SELECT CC.CLIENTE Cliente,
                                                               INTE.INTERESSE Interesse,
                                                               INTE.EMPRESA Empresa,
                                                               INTE.REVENDA Revenda,
                                                               INTE.CONTATO Contato,
                                                               INTE.MODELO Modelo,
                                                               INTE.ANO Ano,
                                                               INTE.POSSIBILIDADE_FECHAR PossibilidadeFechar,
                                                               INTE.COMBUSTIVEL Combustivel,
                                                               INTE.PRETENDIDO_NU PretendidoNu,
                                                               MOD.DES_MODELO DesModelo,
                                                               FAM.MARCA Marca,
                                                               FAM.DES_FAMILIA DesFamilia
                                                          from CAC_INTERESSE INTE
                                                          left join VEI_MODELO MOD on (MOD.EMPRESA = INTE.EMPRESA and MOD.MODELO = INTE.MODELO)
                                                          left join VEI_FAMILIA FAM on (FAM.EMPRESA = MOD.EMPRESA and FAM.FAMILIA = MOD.FAMILIA)
                                                          left join CAC_CONTATO CC on (CC.EMPRESA = FAM.EMPRESA and CC.CONTATO = INTE.CONTATO)
                                                         where INTE.CONTATO in
                                                                               (select CC.CONTATO
                                                                                  from CAC_CONTATO CC
                                                                                 where CC.EMPRESA = INTE.EMPRESA
                                                                                   and CC.REVENDA = INTE.REVENDA
                                                                                   and CC.CONTATO = INTE.CONTATO
                                                                                   and CC.CLIENTE = :cliente)
                                                         order by INTE.INTERESSE desc";

            // Rows are ordered by INTERESSE descending and the method returns one
            // DadosPreAvaliacao. The left joins keep an interest whose model or family is missing,
            // with null description and brand; because the contact join uses FAM.EMPRESA, Cliente
            // also comes back null when the family is missing.
            return DbContext.Obter<DadosPreAvaliacao>(sql, new { cliente }, transaction);
        }
    }
}
