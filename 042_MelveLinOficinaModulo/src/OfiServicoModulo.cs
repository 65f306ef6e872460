/*
 * Reads and writes the workshop service catalogue in OFI_SERVICO, together with labor codes in
 * OFI_MAODEOBRA, price policies, promotions and model tables. Most methods run one parameterised
 * SQL statement through the inherited DbContext. The search methods instead build SQL text step by
 * step, and SqlConsultaServicos and MontaFiltroConsultaServicos supply shared query and LIKE
 * fragments to several callers. Before searching, ProcurarServicosAtendimentoOficina may copy rows
 * from the TTR source tables into the catalogue through InsereRegistroTTR and GravaRegistroTTR, so
 * the search that follows can find them. Methods that accept a transaction pass it to DbContext.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico;
using MelveLin.DTO.Models.Oficina.FichaSeguimento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using Microsoft.IdentityModel.Tokens;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using MelveLin.Utils.Enums;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Inherits DbContext and ExisteRegistro from BaseModulo. The class has no fields of its own,
    /// so no state carries over between calls. Every method builds its own statement, and sibling
    /// modules are created with new wherever they are needed.
    /// </summary>
    public class OfiServicoModulo : BaseModulo
    {
        /// <summary>
        /// Parameterless constructor, used wherever this module is created with new; DbContext is
        /// left to BaseModulo's own initialisation.
        /// </summary>
        public OfiServicoModulo()
        {

        }

        /// <summary>
        /// Hands the given context to BaseModulo, so every DbContext call in this class runs
        /// through it.
        /// </summary>
        public OfiServicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns TIPO_REQUISICAO for one service. The join to OFI_MAODEOBRA on company and labor
        /// code means the service only counts when its labor record also exists. Elsewhere in this
        /// class the value 2 is the one tested for third-party services (see ServicoTerceiro and
        /// the search filter).
        /// </summary>
        public int ObterTipoRequisicaoPorEmpresaEServico(int empresa, int servico, IDbTransaction transaction = null)
        {
            string sql = @"SELECT
                              SERV.TIPO_REQUISICAO 
                          FROM OFI_SERVICO SERV, OFI_MAODEOBRA MO 
                          WHERE SERV.EMPRESA = :empresa AND 
                                SERV.SERVICO = :servico AND 
                                MO.EMPRESA = SERV.EMPRESA AND 
                                MO.MAODEOBRA = SERV.MAODEOBRA";
            return DbContext.ObterScalar<int>(sql, new { empresa, servico }, transaction);
        }

      /// <summary>
      /// Builds a display label from the service's labor code and service model; for example,
      /// MAODEOBRA A10 and MODELO_SERVICO M5 give "A10 - M5". Null is returned when no row is found
      /// or when either part is null or empty, so callers never get a half label such as "A10 - ".
      /// </summary>
      public string BuscaMaoDeObra(int Empresa, int Servico, IDbTransaction transaction = null)
        {
            string sql = @"Select MAODEOBRA as MaoDeObra, MODELO_SERVICO as ModeloServico from OFI_SERVICO
                             where EMPRESA = :Empresa and
                                   SERVICO = :Servico ";

            var rows = DbContext.Obter<BuscaMaoDeObraModel>(sql, new { Empresa, Servico }, transaction);

            // Both parts must be non-empty; a row with only one of them still yields null.
            if (rows != null && !string.IsNullOrEmpty(rows.MaoDeObra) && !string.IsNullOrEmpty(rows.ModeloServico))
            {
                return rows.MaoDeObra + " - " + rows.ModeloServico;
            }

            return null;
        }

        /// <summary>
        /// Fetches the labor's short description through the shared Conexao instance rather than
        /// DbContext, reading the first row of the first table in the returned data set. The two
        /// integer keys are written straight into the SQL text. Returns null when the service or
        /// its labor record is missing.
        /// </summary>
        public string BuscaDescricaoMO(int Empresa, int Servico)
        {
            var sql = $@"Select MO.DES_RESUMIDA from OFI_SERVICO SE, OFI_MAODEOBRA MO
                                     where SE.EMPRESA = {Empresa}
                                       and SE.SERVICO = {Servico}
                                       and MO.EMPRESA   = SE.EMPRESA
                                       and MO.MAODEOBRA = SE.MAODEOBRA";

            var dados = Conexao.GetInstance().GetData(sql);

            // An empty first table means no matching service row or labor row exists.
            if (dados.Tables[0].Rows.Count > 0)
            {
                return dados.Tables[0].Rows[0]["DES_RESUMIDA"].ToString();
            }

            return null;
        }

        /// <summary>
        /// Finds the price policy of the customer behind a contact by joining CAC_CONTATO to
        /// FAT_CLIENTE on the client code. The result is nullable. SqlConsultaServicos treats null,
        /// zero and negative values alike and then falls back to the workshop's default policy.
        /// </summary>
        public int? BuscaPoliticaPrecoCliente(int empresa, int revenda, long? contato, IDbTransaction transaction = null)
        {
            var sql = $@"SELECT FC.POLITICA_PRECO
                           FROM CAC_CONTATO CC, 
                                FAT_CLIENTE FC 
                          WHERE CC.CLIENTE = FC.CLIENTE 
                            AND CC.CONTATO = :contato
                            AND CC.EMPRESA = :empresa
                            AND CC.REVENDA = :revenda";

            return DbContext.ObterScalar<int?>(sql, new { contato, empresa, revenda }, transaction);
        }

        /// <summary>
        /// Runs the shared service query built by SqlConsultaServicos, sorted by short description.
        /// The anonymous parameter object is built after SqlConsultaServicos returns, and that
        /// order matters: the call may fill filtro.Modelo from the attendance or the workshop
        /// parameters, and only then does :Modelo carry the resolved model. ScaDesSerieVeiculo is
        /// bound the same way.
        /// </summary>
        public List<MelveLin.DTO.Models.Oficina.ServicosAtendimentoOficinaModel> ConsultaServicosAtendimentoOficina(MelveLin.DTO.Requests.Oficina.ConsultaServicosAtendimentoOficinaModel filtro, IDbTransaction transaction = null)
        {

            var sqlquery = SqlConsultaServicos(filtro, transaction);

            // The sort is added here rather than inside SqlConsultaServicos, because
            // ConsultaServicosAutoShop wraps that same text in a subselect and lets the pager
            // order it.
            sqlquery = sqlquery + " order by OM.DES_RESUMIDA";

            return DbContext.ObterLista<MelveLin.DTO.Models.Oficina.ServicosAtendimentoOficinaModel>(
                                                                    sqlquery,
                                                                    new { empresa = filtro.Empresa,
                                                                          revenda = filtro.Revenda,
                                                                          filtro.Modelo,
                                                                          filtro.ScaDesSerieVeiculo },
                                                                    transaction);
        }

        /// <summary>
        /// Searches the service catalogue for the attendance screen, and the order of steps
        /// matters. Brand data is loaded first and the filter is validated. The service model may
        /// then be filled from the vehicle or from ModeloGm, and TTR rows may be copied into the
        /// catalogue. Only then is the SQL chosen among three shapes by brand type and brand name.
        /// The filtro object itself is the parameter source, so :Empresa, :Servico and
        /// :ModeloServico bind to its properties by name.
        /// </summary>
        public List<ResultadoServicosAtendimentoOficina> ProcurarServicosAtendimentoOficina(ProcurarServicosAtendimentoOficinaModel filtro, IDbTransaction transaction = null)
        {            
            var dadosMarca = new GerRevendaModulo().ObterDadosMarca(filtro.Empresa, filtro.Revenda);

            // At least one of labor code, short description or service number must be given.
            // Otherwise a BeltaroException stops the search before any brand-specific work runs.
            if (string.IsNullOrEmpty(filtro.MaoDeObra) && string.IsNullOrEmpty(filtro.DesResumida) && !filtro.Servico.HasValue)
            {
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            // The auto-fill only runs when no service model was supplied and the vehicle has a
            // model. An empty result from VeiModeloModulo leaves the search without a model
            // restriction.
            if (filtro.RealizaConsultaServicoAutomatico)
            {
                if (!string.IsNullOrWhiteSpace(filtro.DadosVeiculo?.Modelo) && string.IsNullOrEmpty(filtro.ModeloServico))
                {
                    // The lookup is keyed by company and the vehicle's model code.
                    var modeloServico = new VeiModeloModulo().ObterModeloServico(filtro.Empresa, filtro.DadosVeiculo.Modelo);
                    if (!string.IsNullOrEmpty(modeloServico))
                    {
                        filtro.ModeloServico = modeloServico;
                    }
                }
            }

            // For origin code 92 on brand types G and N, a non-empty ModeloGm replaces the service
            // model, overriding even a value filled in by the auto-fill step.
            if (filtro.CodigoOrigem != null && filtro.CodigoOrigem == 92)
            {
                if (dadosMarca.TipoMarca == "G" || dadosMarca.TipoMarca == "N")
                {
                    if (!string.IsNullOrEmpty(filtro.ModeloGm))
                    {
                        // An empty ModeloGm keeps whatever service model the filter already has.
                        filtro.ModeloServico = filtro.ModeloGm;
                    }
                }
            }

            // For the RENNOTIA brand of type C, matching TTR rows are copied into OFI_SERVICO
            // before the search, so the query below can return them. This step needs a chassis:
            // InsereRegistroTTR reads part of it and fails on a short one.
            if (dadosMarca.Marca == "RENNOTIA" && dadosMarca.TipoMarca == "C")
            {
                if (!string.IsNullOrEmpty(filtro.DadosVeiculo?.Chassi))
                {
                    InsereRegistroTTR(filtro);
                }
            }

            // Starts from an empty string so the LIKE fragments can be placed into any of the
            // three query shapes. Every condition added below starts with AND, so it follows the
            // WHERE of whichever template is chosen.
            var filter = MontaFiltroConsultaServicos("", filtro.ProcurarPelo, filtro.DesResumida, filtro.MaoDeObra);
            if (filtro.Servico != null)
            {
                // Bound from filtro.Servico by name.
                filter += "AND SE.SERVICO = :Servico";
            }

            if (filtro.ChkListarSomenteServicoTerceiro)
            {
                // Restricts the list to requisition type 2, the same value ServicoTerceiro tests.
                filter += " and SE.TIPO_REQUISICAO = 2";
            }

            if (!string.IsNullOrEmpty(filtro.ModeloServico))
            {
                // Exact match on service model, whether it was typed, auto-filled or taken from
                // ModeloGm.
                filter += " and SE.MODELO_SERVICO = :ModeloServico";
            }

            // Model-year filter for the one brand name checked here. A model year Y yields a
            // condition matching rows whose ANO_MODELO is Y or 0, so year-neutral services still
            // appear. Leaving this string empty also means that brand's dedicated query shape is
            // not used.
            var filterAnoModelo = "";
            if (filtro.DadosVeiculo?.AnoModelo > 0 && dadosMarca.Marca == "FORD")
            {
                filterAnoModelo = $" and (( SE.ANO_MODELO = '{filtro.DadosVeiculo.AnoModelo}' ) or ( SE.ANO_MODELO = 0 ))";
            }

            // May add an engineering-detail condition; see ValidaChassiGM for when.
            filter = ValidaChassiGM(filtro, dadosMarca, filter);

            var sqlQuery = "";
            // Brand types G and N get the widest column list. Engineering detail comes through a
            // left join, so services without detail are kept. Rows that have ADICIONAL_SERVICO set
            // are excluded.
            if (dadosMarca.TipoMarca == "G" || dadosMarca.TipoMarca == "N")
            {
                sqlQuery = @$"SELECT SE.EMPRESA Empresa,
                              SE.SERVICO Servico,
                              SE.MAODEOBRA MaoDeObra,
                              SE.MODELO_SERVICO ModeloServico,
                              ROUND(SE.UNIDADE_TEMPO, 2) UnidadeTempo,
                              SE.MONTADORA Montadora,
                              SE.ANO_MODELO AnoModelo,
                              SE.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                              SE.VAL_SERVICO_UNITARIO ValServicoUnitario,
                              SE.COD_SERV_GM CodServGm,
                              SE.ADICIONAL_SERVICO AdicionalServico,
                              OM.DES_RESUMIDA DesResumida,
                              OM.DES_MAODEOBRA DesMaoDeObra,
                              OM.AUTORIZACAO Autorizacao,
                              SE.TIPO_REQUISICAO TipoRequisicao,
                              DE.DES_DETALHAMENTO_RESUMIDA DesDetalhamentoResumida
                       FROM OFI_SERVICO SE
                       LEFT OUTER JOIN OFI_DETALHAMENTO_ENGENHARIA DE ON DE.EMPRESA = SE.EMPRESA AND DE.DETALHAMENTO_ENGENHARIA = SE.DETALHAMENTO_ENGENHARIA,
                       OFI_MAODEOBRA OM
                       WHERE SE.EMPRESA = :Empresa
                       AND SE.ADICIONAL_SERVICO IS NULL
                       AND OM.EMPRESA = SE.EMPRESA
                       AND OM.MAODEOBRA = SE.MAODEOBRA
                       AND (SE.ATIVO = 'S'
                            OR SE.ATIVO IS NULL)
                       {filter}
                       ORDER BY OM.DES_RESUMIDA, SE.UNIDADE_TEMPO";
            }
            else if (dadosMarca.Marca == "FORD" && !string.IsNullOrEmpty(filterAnoModelo))
            {
                // Used only when the model-year filter was built. As in the other shapes, rows
                // with ATIVO null count as active.
                sqlQuery = $@"SELECT SE.EMPRESA Empresa,
                             SE.SERVICO Servico,
                             SE.MAODEOBRA MaoDeObra,
                             SE.MODELO_SERVICO ModeloServico,
                             ROUND(SE.UNIDADE_TEMPO, 2) UnidadeTempo,
                             SE.ANO_MODELO AnoModelo,
                             SE.VAL_SERVICO_UNITARIO ValServicoUnitario,
                             OM.DES_MAODEOBRA DesMaoDeObra,
                             OM.DES_RESUMIDA DesResumida,
                             SE.TIPO_REQUISICAO TipoRequisicao
                        FROM OFI_SERVICO SE, OFI_MAODEOBRA OM
                       WHERE SE.EMPRESA = :Empresa
                             AND OM.EMPRESA = SE.EMPRESA
                             AND OM.MAODEOBRA = SE.MAODEOBRA
                             AND (SE.ATIVO = 'S'
                                  OR SE.ATIVO IS NULL)
                             {filterAnoModelo}
                             {filter}
                       ORDER BY OM.DES_RESUMIDA, SE.UNIDADE_TEMPO";
            }
            else
            {
                // Default shape. Brand-specific joins and conditions are appended to it below
                // before the common filters.
                sqlQuery = @$"SELECT SE.EMPRESA Empresa,
                             SE.SERVICO Servico,
                             SE.MAODEOBRA MaoDeObra,
                             SE.MODELO_SERVICO ModeloServico,
                             ROUND(SE.UNIDADE_TEMPO, 2) UnidadeTempo,
                             SE.COD_SERV_GM CodServGm,
                             SE.ANO_MODELO AnoModelo,
                             SE.VAL_SERVICO_UNITARIO ValServicoUnitario,
                             OM.DES_MAODEOBRA DesMaoDeObra,
                             OM.DES_RESUMIDA DesResumida,
                             SE.TIPO_REQUISICAO TipoRequisicao
                        FROM OFI_SERVICO SE
                        INNER JOIN OFI_MAODEOBRA OM ON(OM.EMPRESA = SE.EMPRESA
                                                        AND OM.MAODEOBRA = SE.MAODEOBRA)";

                // The extra join for the RENNOTIA brand of type C keeps only services whose
                // service model exists in OFI_MODELO_SERVICO. It is appended before WHERE, so it
                // becomes part of the FROM clause.
                if (dadosMarca.Marca == "RENNOTIA" && dadosMarca.TipoMarca == "C")
                {
                    sqlQuery += @"INNER JOIN OFI_MODELO_SERVICO MS ON(MS.EMPRESA = SE.EMPRESA
                                                               AND MS.MODELO_SERVICO = SE.MODELO_SERVICO)";
                }

                // Starts the WHERE clause after any brand join.
                sqlQuery += "WHERE SE.EMPRESA = :Empresa";

                // Only this brand name drops rows with ADICIONAL_SERVICO set in the default shape.
                if (dadosMarca.Marca == "VW")
                {
                    sqlQuery += " AND SE.ADICIONAL_SERVICO is null";
                }

                // filter holds the LIKE, number, type and model conditions, plus the
                // engineering-detail condition when ValidaChassiGM added one.
                sqlQuery = sqlQuery + @$" AND (SE.ATIVO = 'S' OR SE.ATIVO IS NULL)
                                 {filter}
                                 ORDER BY OM.DES_RESUMIDA, SE.UNIDADE_TEMPO";
            }

            // filtro supplies every bound parameter, so its property names must match the
            // placeholders used in the chosen shape.
            return DbContext.ObterLista<ResultadoServicosAtendimentoOficina>(
                    sqlQuery,
                    filtro);
        }

        /// <summary>
        /// Returns filtroSql unchanged unless five conditions all hold: a chassis is present, the
        /// revenda brand is the one named here, the follow-up record for that chassis has
        /// engineering detail that is not an empty string, the vehicle model's brand passes
        /// CNPMarcas.VerificaMarca, and VerificaServicoDetalhamentoEngenharia returns S for the
        /// revenda. Only then is an exact, upper-cased comparison on DETALHAMENTO_ENGENHARIA added.
        /// </summary>
        private string ValidaChassiGM(ProcurarServicosAtendimentoOficinaModel filtro, GerRevendaDadosMarcaModel dadosMarca, string filtroSql)
        {
            if (!string.IsNullOrEmpty(filtro.DadosVeiculo?.Chassi) && dadosMarca.Marca == "GM")
            {
                var dadosFichaSeguimento = new OfiFichaSeguimentoModulo().ObterFichaSeguimento(new ObterFichaSeguimentoRequest { Chassi = filtro.DadosVeiculo.Chassi });

                // Only an empty string stops the check here; any other value goes on to the model
                // brand check.
                if (dadosFichaSeguimento.DetalhamentoEngenharia != "")
                {
                    var detalhamentoEngenhariaGM = dadosFichaSeguimento.DetalhamentoEngenharia;

                    // The brand of the vehicle model is checked separately from the revenda brand
                    // that was already compared.
                    var retModWMI = new VeiModeloModulo().ObtemMarcaDoModelo(filtro.Empresa, filtro.DadosVeiculo?.Modelo);

                    if (CNPMarcas.VerificaMarca(retModWMI, "GM"))
                    {
                        // Per-revenda switch that decides whether services are filtered by
                        // engineering detail.
                        var apontaDetalhEng = new MelveLin.Fabrica.GM.Modulo.GmcParametroModulo().VerificaServicoDetalhamentoEngenharia(filtro.Empresa, filtro.Revenda);

                        if (apontaDetalhEng == "S")
                        {
                            // Single quotes are doubled so the text stays one SQL literal; for
                            // example, detail O'X becomes 'O''X'. The column is upper-cased but
                            // the value is not, so the stored detail must already be upper case to
                            // match.
                            filtroSql = filtroSql + " AND UPPER(SE.DETALHAMENTO_ENGENHARIA) = '" + detalhamentoEngenhariaGM?.Replace("'", "''") + "'";
                        }
                    }
                }                
            }

            return filtroSql;
        }

        /// <summary>
        /// Pulls labor operations and times for the vehicle from the four OFI_RENNOTIA_TTR tables
        /// and upserts each row into the catalogue via GravaRegistroTTR. The subquery shapes TTR
        /// rows like catalogue rows: the labor code is GRUPO||NRO_OPERACAO and the service model is
        /// LIVRO||CAPITULO||MODELO. These are the strings GravaRegistroTTR writes and the later
        /// search matches.
        /// </summary>
        public void InsereRegistroTTR(ProcurarServicosAtendimentoOficinaModel filtro)
        {
            // Takes six characters starting at index 3 of the chassis; for ABC123456XYZ that is
            // 123456. A chassis shorter than nine characters makes Substring throw
            // ArgumentOutOfRangeException.
            var baumuster = filtro.DadosVeiculo.Chassi.Substring(3, 6);

            var filter = "";
            // Uses the same LIKE rules as the main search, but against the TTR alias, so the labor
            // and description filters also limit what gets copied.
            filter = MontaFiltroConsultaServicos(filter, filtro.ProcurarPelo, filtro.DesResumida, filtro.MaoDeObra, "TTR");

            // Empresa and Revenda are written into the text as constant columns, so each row
            // carries the keys GravaRegistroTTR needs. DISTINCT drops duplicate rows produced by
            // the joins.
            var sqlQueryTTR = @$"SELECT DISTINCT 
	                            TTR.EMPRESA Empresa,
	                            TTR.REVENDA Revenda,
	                            TTR.TIPO Tipo,
	                            TTR.MAODEOBRA MaoDeObra,
	                            TTR.MODELO_SERVICO ModeloServico,
	                            TTR.UNIDADE_TEMPO UnidadeTempo,
	                            TTR.ANO_MODELO AnoModelo,
	                            TTR.VAL_SERVICO_UNITARIO ValServicoUnitario,
	                            TTR.COD_SERV_GM CodServGm,
	                            TTR.DES_MAODEOBRA DesMaoDeObra,
	                            TTR.DES_RESUMIDA DesResumida,
	                            TTR.TIPO_REQUISICAO TipoRequisicao,
	                            TTR.COD_SERVICO_RENNOTIA CodServRENNOTIA,
	                            TTR.LIVRO Livro,
	                            TTR.CAPITULO Capitulo,
	                            TTR.GRUPO Grupo,
	                            TTR.NRO_OPERACAO NroOperacao,
	                            TTR.LINHA Linha,
	                            TTR.MODELO Modelo,
	                            TTR.FAMILIA_ASRA Familia
                            FROM
	                            (
	                            SELECT
		                            {filtro.Empresa} AS EMPRESA,
		                            {filtro.Revenda} AS REVENDA,
		                            T406.BAUMUSTER,
		                            trim(T406.TIPO) AS TIPO,
		                            T40210.GRUPO || T40210.NRO_OPERACAO AS MAODEOBRA,
		                            T404.LIVRO || T404.CAPITULO || T406.MODELO AS MODELO_SERVICO,
		                            T40230.TEMPO AS UNIDADE_TEMPO,
		                            NULL AS ANO_MODELO,
		                            NULL AS VAL_SERVICO_UNITARIO,
		                            NULL AS COD_SERV_GM,
		                            trim(upper(T40210.TEXTO)) AS DES_MAODEOBRA,
		                            trim(upper(T40210.TEXTO)) AS DES_RESUMIDA,
		                            NULL AS TIPO_REQUISICAO,
		                            T404.LIVRO || T404.CAPITULO || T40210.GRUPO || T40210.NRO_OPERACAO || T40210.LINHA AS COD_SERVICO_RENNOTIA,
		                            T404.LIVRO,
		                            T404.CAPITULO,
		                            T40210.GRUPO,
		                            T40210.NRO_OPERACAO,
		                            T40210.LINHA,
		                            T406.MODELO,
		                            T406.FAMILIA_ASRA
	                            FROM
		                            OFI_RENNOTIA_TTR_VZ402A10 T40210
	                            INNER JOIN OFI_RENNOTIA_TTR_VZ402A30 T40230 ON
		                            (T40210.PKWNFZ = T40230.PKWNFZ
			                            AND T40210.GRUPO = T40230.GRUPO
			                            AND T40210.NRO_OPERACAO = T40230.NRO_OPERACAO
			                            AND T40210.LINHA = T40230.LINHA)
	                            INNER JOIN OFI_RENNOTIA_TTR_VZ404A T404 ON
		                            (T404.FAMILIA_ASRA = T40230.FAMILIA_ASRA
			                            AND T404.PKWNFZ = T40210.PKWNFZ)
	                            INNER JOIN OFI_RENNOTIA_TTR_VZ406A T406 ON
		                            (T406.FAMILIA_ASRA = T40230.FAMILIA_ASRA
			                            AND T406.PKWNFZ = T40230.PKWNFZ)) TTR
                            WHERE
	                            TTR.BAUMUSTER = :baumuster
	                            AND TTR.TIPO = :Tipo
	                            AND TTR.FAMILIA_ASRA = :Familia
	                            {filter}
                            ORDER BY
	                            TTR.UNIDADE_TEMPO";

            // Tipo and Familia come from the filter, together with the baumuster taken from the
            // chassis.
            var servicoTTRLst = DbContext.ObterLista<MelveLin.DTO.Requests.Oficina.ConsultaTtrModel>(
                                sqlQueryTTR,
                                new { baumuster, filtro.Tipo, filtro.Familia });

            // When no row matches, nothing is written and the search runs on the current
            // catalogue.
            if (servicoTTRLst.Count > 0)
            {
                // Each row is written without a shared transaction, so a failure partway through
                // leaves the earlier rows saved.
                foreach (var r in servicoTTRLst)
                {
                    //gravar mao de obra, modelo de servico, e servico
                    GravaRegistroTTR(r);
                }
            }
        }

        public void GravaRegistroTTR(ConsultaTtrModel itemTTR)
        {
            OfiMaoDeObraModulo moduloMaoDeObra = new OfiMaoDeObraModulo();

            // The short description is cut to 35 characters; a 40-character text keeps its first
            // 35. The same cut value is used for the change check below, so an over-long text does
            // not cause an update on every sync. DesResumida must not be null.
            var desResumida = itemTTR.DesResumida.Length > 35 ? itemTTR.DesResumida.Substring(0, 35) : itemTTR.DesResumida;
            #region GRAVAR MÃO DE OBRA
            var mntmaodeobra = moduloMaoDeObra.GetMaoDeObra(itemTTR.Empresa, itemTTR.MaoDeObra);

            // A missing labor code is created. An existing one is updated only when either
            // description differs, which also resets its situation to A and its date.
            if (mntmaodeobra == null)
            {
                var mntmaodeobraModel = new OfiMaoDeObraModel
                {
                    Empresa = itemTTR.Empresa,
                    Maodeobra = itemTTR.MaoDeObra,
                    DesResumida = desResumida,
                    DesMaodeobra = itemTTR.DesMaoDeObra,
                    Situacao = "I",
                    DtaSituacao = System.DateTime.Now
                };

                // A new labor code starts with situation I.
                moduloMaoDeObra.PostOfiMntMaoDeObra(mntmaodeobraModel);
            }
            else if (mntmaodeobra.DesResumida != desResumida || mntmaodeobra.DesMaodeobra != itemTTR.DesMaoDeObra)
            {
                mntmaodeobra.DesResumida = desResumida;
                mntmaodeobra.DesMaodeobra = itemTTR.DesMaoDeObra;
                mntmaodeobra.Situacao = "A";
                mntmaodeobra.DtaSituacao = System.DateTime.Now;
                // The labor code itself is passed as the key for the update.
                moduloMaoDeObra.PutOfiMntMaoDeObra(mntmaodeobra, itemTTR.MaoDeObra);
            }
            #endregion  
            #region GRAVAR MODELO DE SERVIÇO

            // The service model is created once, with its code as its description, and is never
            // updated here.
            if (!ExisteRegistro("OFI_MODELO_SERVICO", "EMPRESA = :Empresa and MODELO_SERVICO = :ModeloServico", new { Empresa = itemTTR.Empresa, ModeloServico = itemTTR.ModeloServico }))
            {
                var model = new OfiModeloServicoModel
                {
                    Empresa = itemTTR.Empresa,
                    ModeloServico = itemTTR.ModeloServico,
                    DesModeloServico = itemTTR.ModeloServico
                };

                // Created before the service insert below, which stores the same model code.
                new OfiModeloServicoModulo().PostOfiMntModelosVeiculoServico(model);

            }


            #endregion
            #region GRAVAR SERVIÇO
            // The tax code and surcharge flag come from the revenda's RENNOTIA parameters.
            var registroMboParametros = new MelveLin.Fabrica.RENNOTIA.Modulo.RENNOTIAParametroModulo().ObterRegistroRennotiaParametro(new MelveLin.DTO.Models.Fabrica.RENNOTIA.RennotiaParametroBaseModel { Empresa = itemTTR.Empresa, Revenda = itemTTR.Revenda });
            // Looks up the service by company, service model and labor code; see GetOfiServicoTTR.
            var registroServico = GetOfiServicoTTR(itemTTR.Empresa, itemTTR.ModeloServico, itemTTR.MaoDeObra, itemTTR.UnidadeTempo);
            // The category comes from GetCategoriaServico with M and is parsed as int below. A
            // null or non-numeric value throws before anything is written for the service.
            var categoriaServico = new OfiCategoriaServicoModulo().GetCategoriaServico(itemTTR.Empresa, "M");
            if (registroServico == null)
            {
                // New service numbers come from FuncoesGerais.BuscaProximoNumero over
                // OFI_SERVICO.SERVICO for this company and revenda.
                int proxNumServico = new MelveLin.Geral.FuncoesGerais().BuscaProximoNumero(itemTTR.Empresa, itemTTR.Revenda, "OFI_SERVICO", "SERVICO", 1, "", 0);
                var modelServico = new OfiServicoTtrModel
                {
                    Empresa = itemTTR.Empresa,
                    ModeloServico = itemTTR.ModeloServico,
                    MaoDeObra = itemTTR.MaoDeObra,
                    CategoriaServico = int.Parse(categoriaServico),
                    UnidadeTempo = itemTTR.UnidadeTempo,
                    Servico = proxNumServico,
                    DataSituacao = System.DateTime.Now,
                    Situacao = 'I',
                    CodigoTributacaoServico = registroMboParametros.CodigoTributacaoServico,
                    CodigoMunicipal = "",
                    AcrescimoDesconto = registroMboParametros.AcrescimoDesconto,
                    TipoRequisicao = 1,
                    Montadora = 'S',
                    Ativo = 'S'
                };
                // Inserted with situation I, type 1, manufacturer and active flags S, and an empty
                // municipal code.
                PostOfiServicoTTR(modelServico);
            }
            else if (registroServico.UnidadeTempo != itemTTR.UnidadeTempo || registroServico.CategoriaServico != int.Parse(categoriaServico) || registroServico.Montadora != 83 || registroServico.CodigoTributacaoServico != registroMboParametros.CodigoTributacaoServico || registroServico.CodigoMunicipal != registroMboParametros.CodigoMunicipal || registroServico.AcrescimoDesconto != registroMboParametros.AcrescimoDesconto)
            {
                // Any difference in time, category, manufacturer flag, tax code, municipal code or
                // surcharge flag rewrites the record with fresh values and situation A. MONTADORA
                // is forced to S both here and in the UPDATE text.
                registroServico.UnidadeTempo = itemTTR.UnidadeTempo;
                registroServico.CategoriaServico = int.Parse(categoriaServico);
                registroServico.MaoDeObra = itemTTR.MaoDeObra;
                registroServico.DataSituacao = System.DateTime.Now;
                registroServico.Montadora = 'S';
                registroServico.Situacao = 'A';
                registroServico.ModeloServico = itemTTR.ModeloServico;
                registroServico.CodigoTributacaoServico = registroMboParametros.CodigoTributacaoServico;
                registroServico.CodigoMunicipal = "";
                registroServico.AcrescimoDesconto = registroMboParametros.AcrescimoDesconto;

                // The update is keyed by company, service model and labor code, not by service
                // number.
                UpdateOfiServicoTTR(registroServico);
            }

            #endregion

        }

        /// <summary>
        /// Builds the shared service query but does not run it; ConsultaServicosAtendimentoOficina
        /// and ConsultaServicosAutoShop both use it. It picks the price policy and fills three text
        /// slots by attendance type. It then appends LIKE filters, a vehicle-model filter and an
        /// exclusion list. It may also write the resolved vehicle model back into the request,
        /// which the callers rely on for :Modelo.
        /// </summary>
        public string SqlConsultaServicos(MelveLin.DTO.Requests.Oficina.ConsultaServicosAtendimentoOficinaModel consultaServicosAtendimentoOficinaModel, IDbTransaction transaction = null)
        {
            var modeloVeiculo = consultaServicosAtendimentoOficinaModel.Modelo;
            // Today's date is written into the text and compared inclusively with the promotion
            // start and end, so a promotion ending today still applies.
            var dataAtual = CNPUtils.DataPSql(System.DateTime.Now.Date, Conexao.BancoDados());
            var politicaPrecoSql = "OP.POLITICA_PADRAO";

            // When the request has no model, the contact's attendance is tried first, then the
            // workshop's simplified-sheet model; see ObtemModeloVeiculo.
            if (string.IsNullOrEmpty(modeloVeiculo))
            {
                modeloVeiculo = ObtemModeloVeiculo(consultaServicosAtendimentoOficinaModel.Empresa, consultaServicosAtendimentoOficinaModel.Revenda, consultaServicosAtendimentoOficinaModel.Contato, transaction);
            }

            // Slot 0 is the price expression selected as ValServicoUnitario. Slot 1 is the
            // OFI_POLITICA_PRECO column exposed as PRECO. Slot 2 is an extra condition on the
            // promotion subquery. Left at these values, the price is the policy's PRC_PUBLICO and
            // promotions stay in the join.
            var sqlReplaces = new string[] { "OPP.PRECO", "PRC_PUBLICO", "" };
            var politicaPreco = BuscaPoliticaPrecoCliente(consultaServicosAtendimentoOficinaModel.Empresa, consultaServicosAtendimentoOficinaModel.Revenda, consultaServicosAtendimentoOficinaModel.Contato, transaction);

            // Only a positive customer policy replaces the default. Its number goes straight into
            // the join condition; policy 3, for example, turns it into OPP.POLITICA_PRECO = 3.
            if (politicaPreco.GetValueOrDefault(0) > 0)
            {
                // Kept as text because it is placed directly into the SQL.
                politicaPrecoSql = politicaPreco.ToString();
            }

            // Cast from the request's integer TipoAtendimento; any value outside the named cases
            // takes the default branch.
            switch ((TipoAtendimentoAutoshopEnum)consultaServicosAtendimentoOficinaModel.TipoAtendimento)
            {
                case TipoAtendimentoAutoshopEnum.Externo:
                    // With a customer policy, the service's own price is adjusted by the policy
                    // percentage unless a promotion price is set. Price 100 with PCT_SERVICOS 10
                    // gives 110; with -150 it gives -50, which is clamped to 0. Otherwise the
                    // promotion price wins, then the policy price, then the service price.
                    if (politicaPreco.GetValueOrDefault(0) > 0)
                    {
                        sqlReplaces[0] = @" CASE 
                                            WHEN COALESCE(PROMO.PRECO_PROMOCIONAL,0) = 0 AND COALESCE(OPP.PCT_SERVICOS, 0) <> 0 AND COALESCE(OS.VAL_SERVICO_UNITARIO, 0) > 0 THEN 
                                                CASE 
                                                    WHEN ROUND(OS.VAL_SERVICO_UNITARIO + (OS.VAL_SERVICO_UNITARIO * OPP.PCT_SERVICOS / 100), 2) < 0 THEN 0
                                                    ELSE ROUND(OS.VAL_SERVICO_UNITARIO + (OS.VAL_SERVICO_UNITARIO * OPP.PCT_SERVICOS / 100), 2)
                                                END
                                            ELSE COALESCE(PROMO.PRECO_PROMOCIONAL, COALESCE(OPP.PRECO, OS.VAL_SERVICO_UNITARIO))
                                        END";
                    }
                    else
                    {
                        // Without a customer policy, the order is promotion price, then service
                        // price, then policy price.
                        sqlReplaces[0] = "COALESCE(PROMO.PRECO_PROMOCIONAL, COALESCE(OS.VAL_SERVICO_UNITARIO, OPP.PRECO))";
                    }
                    break;

                case TipoAtendimentoAutoshopEnum.Garantia:
                    // Warranty attendance reads the policy's warranty price, falling back to the
                    // public price. Adding and 1 = 0 empties the promotion subquery, so no
                    // promotional price or description applies.
                    sqlReplaces[1] = "COALESCE(PRC_GARANTIA, PRC_PUBLICO)";
                    sqlReplaces[2] = "and 1 = 0";
                    break;

                case TipoAtendimentoAutoshopEnum.Interno:
                    // Same pattern as warranty, using the internal price column.
                    sqlReplaces[1] = "COALESCE(PRC_INTERNO, PRC_PUBLICO)";
                    sqlReplaces[2] = "and 1 = 0";
                    break;

                default:
                    // Other types prefer the service's own price over the policy price. Promotions
                    // stay in the join, so DesPromo is filled, but they do not affect the price.
                    sqlReplaces[0] = "COALESCE(OS.VAL_SERVICO_UNITARIO, OPP.PRECO)";
                    break;
            }


            //filtro base
            var sqlquery = @$"select OS.EMPRESA Empresa,
                                     OS.SERVICO Servico,
                                     OS.MAODEOBRA MaoDeObra,
                                     OS.MODELO_SERVICO ModeloServico,
                                     OS.UNIDADE_TEMPO UnidadeTempo,
                                     OS.ANO_MODELO AnoModelo,
                                     {sqlReplaces[0]} ValServicoUnitario,                                     
                                     OM.DES_MAODEOBRA DesMaoDeObra,
                                     OM.DES_RESUMIDA DesResumida,
                                     PROMO.DESCRICAO DesPromo,
                                     OMS.DES_MODELO_SERVICO DesModelo,
                                     OP.CUSTO_MAODEOBRA CustoMaoObra,
                                     GR.APROVACAO_NOVO_SERVICO AprovacaoNovoServico
                                from OFI_SERVICO OS
                          inner join (select EMPRESA, 
                                             REVENDA, 
                                             POLITICA_PADRAO,
                                             CUSTO_MAODEOBRA
                                        from OFI_PARAMETRO) OP on (OP.EMPRESA = :Empresa and OP.REVENDA = :Revenda) 
                          inner join (select EMPRESA, 
                                             REVENDA, 
                                             POLITICA_PRECO,                                             
                                             {sqlReplaces[1]} PRECO,
                                             PCT_SERVICOS
                                        from OFI_POLITICA_PRECO) OPP on (OPP.EMPRESA = OP.EMPRESA 
                                                                     and OPP.REVENDA = OP.REVENDA 
                                                                     and OPP.POLITICA_PRECO = {politicaPrecoSql})
                          inner join OFI_MAODEOBRA OM on (OM.EMPRESA = OS.EMPRESA 
                                                      and OM.MAODEOBRA = OS.MAODEOBRA)
                          left join (select OP.EMPRESA, OP.DESCRICAO, OPS.ID_SERVICO, OPS.PRECO_PROMOCIONAL
                                        FROM OFI_PROMOCAO OP
                          INNER JOIN OFI_PROMOCAO_SERVICO OPS ON OPS.EMPRESA = OP.EMPRESA AND OPS.ID_PROMOCAO = OP.ID
                                         WHERE OP.ID = OPS.ID_PROMOCAO
                                         {sqlReplaces[2]}
                                         and OP.ATIVO = 'S'
                                         and {dataAtual} >= OP.DATA_INICIO
                                         and {dataAtual} <= OP.DATA_FIM ) PROMO ON PROMO.EMPRESA = OS.EMPRESA
                                         and PROMO.ID_SERVICO = OS.SERVICO
                          left join OFI_MODELO_SERVICO OMS on (OMS.MODELO_SERVICO = OS.MODELO_SERVICO
                                                               and OMS.EMPRESA = OS.EMPRESA)
                          LEFT JOIN ger_revenda GR ON (GR.EMPRESA = OP.EMPRESA AND GR.REVENDA = OP.REVENDA)
                                         where COALESCE(OS.ATIVO, 'S') = 'S'
                                         and ((COALESCE (GR.APROVACAO_NOVO_SERVICO, 'N') = 'S' and COALESCE (OS.PENDENTE_APROVACAO, 'N') = 'N')
                                            or COALESCE (GR.APROVACAO_NOVO_SERVICO, 'N') = 'N')
                                         and OS.EMPRESA = :Empresa ";

            // Labor and description filters are appended after the base WHERE, using the OM alias
            // by default.
            sqlquery = MontaFiltroConsultaServicos(sqlquery, consultaServicosAtendimentoOficinaModel.ProcurarPelo, consultaServicosAtendimentoOficinaModel.DesResumida, consultaServicosAtendimentoOficinaModel.MaoDeObra);

            // The model is matched through VEI_MODELO's service model, so the filter is really by
            // service model. The resolved model is stored in the request because :Modelo is bound
            // from there.
            if (!string.IsNullOrWhiteSpace(modeloVeiculo))
            {
                consultaServicosAtendimentoOficinaModel.Modelo = modeloVeiculo;
                sqlquery += " and  OS.MODELO_SERVICO = (SELECT VM.MODELO_SERVICO FROM VEI_MODELO VM WHERE VM.EMPRESA = :Empresa AND VM.MODELO = :Modelo)";

                if (!string.IsNullOrEmpty(consultaServicosAtendimentoOficinaModel.ScaDesSerieVeiculo))
                {
                    // Matches the series as a quoted item inside SCA_DES_SERIE. Value X matches a
                    // column containing 'X', such as 'X','Y', but not one where X appears without
                    // quotes.
                    sqlquery += " and OS.SCA_DES_SERIE like CONCAT('%''', :ScaDesSerieVeiculo, '''%')";
                }
            }

            // Excluded ids are joined into the text, so [4, 9] gives NOT IN (4,9). A null or empty
            // list adds nothing.
            if (consultaServicosAtendimentoOficinaModel.IdsDesconsiderar != null && consultaServicosAtendimentoOficinaModel.IdsDesconsiderar.Count > 0)
            {
                sqlquery = sqlquery + " and  OS.SERVICO NOT IN (" + string.Join(',', consultaServicosAtendimentoOficinaModel.IdsDesconsiderar) + ")";
            }

            return sqlquery;
        }

        /// <summary>
        /// Appends LIKE conditions on labor code and short description to sqlquery and returns the
        /// result. procurarPelo picks the pattern: 0 means starts with, 1 means contains, 2 means
        /// ends with, and any other value adds nothing. Single quotes are doubled first, so D'AGUA
        /// becomes D''AGUA inside the literal. With procurarPelo 1, labor AB and prefix OM, the
        /// fragment is and upper(OM.MAODEOBRA) like '%AB%'. The column is upper-cased but the input
        /// is not, so callers must pass upper-case text.
        /// </summary>
        public string MontaFiltroConsultaServicos(string sqlquery, int procurarPelo, string desResumida, string maoDeObra, string prefixTabela = "OM")
        {
            maoDeObra = maoDeObra?.Replace("'", "''");
            desResumida = desResumida?.Replace("'", "''");

            // Blank or whitespace-only input adds no condition. Both filters are optional and
            // combine with AND when both are given.
            if (!string.IsNullOrWhiteSpace(maoDeObra))
            {
                switch (procurarPelo)
                {
                    case 0:
                        sqlquery = sqlquery + $" and upper(" + prefixTabela + $".MAODEOBRA) like '{maoDeObra}%'";
                        break;
                    case 1:
                        sqlquery = sqlquery + $" and upper(" + prefixTabela + $".MAODEOBRA) like '%{maoDeObra}%'";
                        break;
                    case 2:
                        sqlquery = sqlquery + $" and upper(" + prefixTabela + $".MAODEOBRA) like '%{maoDeObra}'";
                        break;
                }
            }

            if (!string.IsNullOrWhiteSpace(desResumida))
            {
                switch (procurarPelo)
                {
                    case 0:
                        sqlquery = sqlquery + $" and upper(" + prefixTabela + $".DES_RESUMIDA) like '{desResumida}%'";
                        break;
                    case 1:
                        sqlquery = sqlquery + $" and upper(" + prefixTabela + $".DES_RESUMIDA) like '%{desResumida}%'";
                        break;
                    case 2:
                        sqlquery = sqlquery + $" and upper(" + prefixTabela + $".DES_RESUMIDA) like '%{desResumida}'";
                        break;
                }
            }

            return sqlquery;
        }

        /// <summary>
        /// Wraps the shared query in a subselect aliased A, so SQLPaginacao can page it and order
        /// by A.DesResumida, the alias produced by SqlConsultaServicos.
        /// </summary>
        public SQLPaginacaoResultado<MelveLin.DTO.Models.Oficina.ServicosAtendimentoOficinaModel> ConsultaServicosAutoShop(SQLPaginacaoRequest<ServicosAtendimentoOficinaFiltroModel, MelveLin.DTO.Requests.Oficina.ConsultaServicosAtendimentoOficinaModel> request)
        {
            // DadosAdicionais is the same request object SqlConsultaServicos reads and may update.
            var sqlquery = "select * from ( " + SqlConsultaServicos(request.DadosAdicionais) + " ) A ";

            var sqlpag = new SQLPaginacao();

            return sqlpag.SQLPaginationExecute<ServicosAtendimentoOficinaFiltroModel, MelveLin.DTO.Requests.Oficina.ConsultaServicosAtendimentoOficinaModel, MelveLin.DTO.Models.Oficina.ServicosAtendimentoOficinaModel>(request, $@"{sqlquery}", false, "A.DesResumida");
        }
        /// <summary>
        /// Tries the contact's attendance first when a contact is given, then falls back to
        /// FICHA_SIMPLIFICADA_MODELO in the workshop parameters. The result can still be empty or
        /// null when neither source has a value.
        /// </summary>
        private string ObtemModeloVeiculo(int empresa, int revenda, long? contato, IDbTransaction transaction = null)
        {
            string modeloVeiculo = "";

            // A null contact skips the attendance lookup.
            if (contato != null)
            {
                modeloVeiculo = ObtemModeloVeiculoDoAtendimento(empresa, revenda, (long)contato, transaction);
            }

            if (string.IsNullOrEmpty(modeloVeiculo))
            {
                modeloVeiculo = ObtemModeloVeiculoFichaSeguimentoSimplificada(empresa, revenda, transaction);
            }

            return modeloVeiculo;
        }

        /// <summary>
        /// Model of the vehicle on the attendance for this company, revenda and contact.
        /// </summary>
        private string ObtemModeloVeiculoDoAtendimento(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<string>("SELECT MODELO FROM OFI_ATENDIMENTO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato",
                new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Default model configured in OFI_PARAMETRO for the company and revenda.
        /// </summary>
        private string ObtemModeloVeiculoFichaSeguimentoSimplificada(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<string>("SELECT FICHA_SIMPLIFICADA_MODELO FROM OFI_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Returns SQL text only, for the paged lookup. It first checks the company and the source
        /// order number, throwing BeltaroException with code 2385 and the missing field's name. The
        /// text uses the :Empresa and :NroOsSelecionada placeholders.
        /// </summary>
        public string MontaConsultaSelRegistroOfiServico(SelRegistroOfiServico pFiltro)
        {
            #region VALIDAÇÃO DE CAMPOS
            // The company must be positive.
            if (pFiltro.Empresa <= 0)
            {
                throw new BeltaroException(string.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "Empresa"));
            }
            if (string.IsNullOrEmpty(pFiltro.NroOsSelecionada))
            {
                throw new BeltaroException(string.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "O.S de Origem"));
            }
            #endregion

            var sqlQuery = @$"select OSO.SERVICO, OMO.DES_RESUMIDA DesResumida  
                      from OFI_SERVICO_OS OSO 
                     inner join OFI_SERVICO OS on(OS.EMPRESA = OSO.EMPRESA and 
                                                  OS.SERVICO = OSO.SERVICO) 
                     inner join OFI_MAODEOBRA OMO on(OMO.EMPRESA = OS.EMPRESA and
                                                     OMO.MAODEOBRA = OS.MAODEOBRA) 
                      where OSO.EMPRESA = :Empresa
                           and OSO.NRO_OS = :NroOsSelecionada ";

            return sqlQuery;
        }
        /// <summary>
        /// Builds and runs a selection list of the services on one service order, with code and
        /// description columns. Unlike the paged variant, it does not check the company. The key is
        /// numeric, fields are separated by a dot and records by a comma. fMultiplaEscolha lets
        /// several be picked.
        /// </summary>
        public SelRegistro SelRegistroOfiServico(SelRegistroOfiServico pFiltro, bool fMultiplaEscolha = false)
        {
            #region VALIDAÇÃO DE CAMPOS
            if (string.IsNullOrEmpty(pFiltro.NroOsSelecionada))
            {
                throw new BeltaroException(string.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "O.S de Origem"));
            }
            #endregion
         
            var sqlQuery = @"select OSO.SERVICO, OMO.DES_RESUMIDA 
                      from OFI_SERVICO_OS OSO 
                     inner join OFI_SERVICO OS on(OS.EMPRESA = OSO.EMPRESA and 
                                                  OS.SERVICO = OSO.SERVICO) 
                     inner join OFI_MAODEOBRA OMO on(OMO.EMPRESA = OS.EMPRESA and
                                                     OMO.MAODEOBRA = OS.MAODEOBRA) 
                      where OSO.EMPRESA = :Empresa
                           and OSO.NRO_OS = :NroOsSelecionada";

            // The filter's current selections are handed over through fSelecionados.
            var viSelRegistroOfiServico = new SelRegistro
            {
                fCaption = "Seleção de Serviço",
                fChaveTipoString = false,
                fCampoChave = "Cód Serviço",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Parameters = new { pFiltro.Empresa, pFiltro.NroOsSelecionada },
                fCommandText = sqlQuery,
                Colunas = new string[] { "Cód Serviço", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // execute is called before returning, so the caller receives the object after it has
            // run its command.
            viSelRegistroOfiServico.execute();
            return viSelRegistroOfiServico;
        }

        /// <summary>
        /// Paged form of the same lookup, ordered by OSO.SERVICO. A null DadosAdicionais raises a
        /// plain Exception. Missing fields inside it raise BeltaroException from
        /// MontaConsultaSelRegistroOfiServico.
        /// </summary>
        public SQLPaginacaoResultado<SelRegistroOfiServicoFiltroModel> SelRegistroOfiServicoPaginado(SQLPaginacaoRequest<SelRegistroOfiServicoFiltroModel, SelRegistroOfiServico> pFiltro)
        {
            if (pFiltro.DadosAdicionais == null)
            {
                throw new Exception("Dados adicionais não podem ser nulo.");
            }

            var query =  MontaConsultaSelRegistroOfiServico(pFiltro.DadosAdicionais);

            var sqlpag = new SQLPaginacao();

            return sqlpag.SQLPaginationExecute<SelRegistroOfiServicoFiltroModel, SelRegistroOfiServico, SelRegistroOfiServicoFiltroModel>(pFiltro, query, true, "OSO.SERVICO");
        }

        /// <summary>
        /// Tax code of one service, read as int.
        /// </summary>
        public int ObterCodigoTributacao(int pEmpresa, int pServico)
        {
            string sqlQuery = "Select CODIGO_TRIBUTACAO From OFI_SERVICO Where EMPRESA = :Empresa and SERVICO = :Servico";
            return DbContext.ObterScalar<int>(sqlQuery, new { Empresa = pEmpresa, Servico = pServico });
        }

        /// <summary>
        /// Unit price of one service. The result is nullable, so a service without a price can be
        /// told apart from one priced at zero.
        /// </summary>
        public decimal? ObterValorUnitario(int pEmpresa, int pServico, DbTransaction transaction = null)
        {
            string sqlQuery = "Select VAL_SERVICO_UNITARIO From OFI_SERVICO Where EMPRESA = :Empresa and SERVICO = :Servico";
            return DbContext.ObterScalar<decimal?>(sqlQuery, new { Empresa = pEmpresa, Servico = pServico }, transaction);
        }

        /// <summary>
        /// Fetches one service by company, labor code and service model, with the labor's short
        /// description. VerificaServicoCadastrado uses it to detect duplicates.
        /// </summary>
        public OfiServicoModel Obter(int pEmpresa, string pMaoDeObra, string pModeloServico, IDbTransaction transaction = null)
        {
            string sqlQuery = @"Select   OS.EMPRESA Empresa,
                                            OS.SERVICO Servico,
                                            OS.MAODEOBRA MaoDeObra,
                                            OS.MODELO_SERVICO ModeloServico,
                                            OS.UNIDADE_TEMPO UnidadeTempo,
                                            OS.VAL_SERVICO_UNITARIO ValorUnitario,
                                            OM.DES_RESUMIDA Descricao,
                                            OS.ACRESCIMO_DESCONTO AcrescimoDesconto,
                                            OS.TIPO_REQUISICAO TipoRequisicao,
                                            OS.CATEGORIA_SERVICO CategoriaServico,
                                            OS.CODIGO_TRIBUTACAO CodigoTributacao,
                                            OS.COD_MUNICIPAL CodMunicipal,
                                            OS.SITUACAO Situacao,
                                            OS.DTA_SITUACAO DtaSituacao,
                                            OS.MONTADORA Montadora,
                                            OS.ATIVO Ativo,
                                            OS.SCA_DES_PRODUTO ScaDesProduto,
                                            OS.SCA_DES_SERIE ScaDesSerie
                                   From OFI_SERVICO OS
                                        Inner Join OFI_MAODEOBRA OM on
                                            (OS.EMPRESA = OM.EMPRESA and OS.MAODEOBRA = OM.MAODEOBRA)
                                   Where OS.EMPRESA = :Empresa 
                                        and OS.MAODEOBRA = :MaoDeObra  
                                        and OS.MODELO_SERVICO = :ModeloServico";

            return DbContext.Obter<OfiServicoModel>(sqlQuery, new { Empresa = pEmpresa, MaoDeObra = pMaoDeObra, ModeloServico = pModeloServico }, transaction);
        }

        /// <summary>
        /// Same fields without the labor join, keyed by service number, so a service whose labor
        /// record is missing is still returned.
        /// </summary>
        public OfiServicoModel ObterServico(int empresa, int servico, IDbTransaction transaction = null)
        {
            string sqlQuery = @"Select EMPRESA Empresa,
                                          SERVICO Servico,
                                          MAODEOBRA MaoDeObra,
                                          MODELO_SERVICO ModeloServico,
                                          UNIDADE_TEMPO UnidadeTempo,
                                          VAL_SERVICO_UNITARIO ValorUnitario,
                                          ACRESCIMO_DESCONTO AcrescimoDesconto,
                                          TIPO_REQUISICAO TipoRequisicao,
                                          CATEGORIA_SERVICO CategoriaServico,
                                          CODIGO_TRIBUTACAO CodigoTributacao,
                                          COD_MUNICIPAL CodMunicipal,
                                          SITUACAO Situacao,
                                          DTA_SITUACAO DtaSituacao,
                                          MONTADORA Montadora,
                                          ATIVO Ativo,
                                          SCA_DES_PRODUTO ScaDesProduto,
                                          SCA_DES_SERIE ScaDesSerie
                                     from OFI_SERVICO
                                    where EMPRESA = :Empresa 
                                      and SERVICO = :Servico";

            return DbContext.Obter<OfiServicoModel>(sqlQuery, new { Empresa = empresa, Servico = servico }, transaction);
        }

        /// <summary>
        /// All services of a company; the inner join leaves out services that have no labor record.
        /// </summary>
        public List<OfiServicoModel> ObterLista(int pEmpresa, IDbTransaction transaction = null)
        {
            string sqlQuery = @"Select   OS.EMPRESA Empresa,
                                            OS.SERVICO Servico,
                                            OS.MAODEOBRA MaoDeObra,
                                            OS.MODELO_SERVICO ModeloServico,
                                            OS.UNIDADE_TEMPO UnidadeTempo,
                                            OS.VAL_SERVICO_UNITARIO ValorUnitario,
                                            OM.DES_RESUMIDA Descricao,
                                            OS.ACRESCIMO_DESCONTO AcrescimoDesconto,
                                            OS.TIPO_REQUISICAO TipoRequisicao,
                                            OS.CATEGORIA_SERVICO CategoriaServico,
                                            OS.CODIGO_TRIBUTACAO CodigoTributacao,
                                            OS.COD_MUNICIPAL CodMunicipal,
                                            OS.SITUACAO Situacao,
                                            OS.DTA_SITUACAO DtaSituacao,
                                            OS.MONTADORA Montadora,
                                            OS.ATIVO Ativo,
                                            OS.SCA_DES_PRODUTO ScaDesProduto,
                                            OS.SCA_DES_SERIE ScaDesSerie
                                   From OFI_SERVICO OS
                                        Inner Join OFI_MAODEOBRA OM on
                                            (OS.EMPRESA = OM.EMPRESA and OS.MAODEOBRA = OM.MAODEOBRA)
                                   Where OS.EMPRESA = :Empresa";

            return DbContext.ObterLista<OfiServicoModel>(sqlQuery, new { Empresa = pEmpresa }, transaction);
        }

        /// <summary>
        /// True when TIPO_REQUISICAO is 2, the value the search also uses for third-party services.
        /// </summary>
        public bool ServicoTerceiro(int empresa, int servico)
        {
            var sql = @"Select TIPO_REQUISICAO  
                          from OFI_SERVICO
                          where EMPRESA = :empresa  
                          and SERVICO = :servico";

            // Any other requisition type returns false.
            return DbContext.ObterScalar<int>(sql, new { empresa, servico }) == 2;
        }

        /// <summary>
        /// Returns a code saying whether a user may change a service's price. 1 means
        /// ACRESCIMO_DESCONTO is N. 2 means it is D and the new price is higher. 3 means it is A
        /// and the new price is lower. 4 means a type-2 service with N and a user without function
        /// 125. 5 means the discount exceeds the user's maximum. 0 allows the change, including
        /// when the service is not found.
        /// </summary>
        public int ObterSituacaoDescontoServico(int empresa, int servico, int usuario, double precoAtual, double novoPreco)
        {
            var retorno = 0;
            FuncoesGerais treturn = new FuncoesGerais();
            double vlrDesconto = 0;

            var sqlquery = @"Select TIPO_REQUISICAO TipoRequisicao,
                                          ACRESCIMO_DESCONTO AcrescimoDesconto
                                     from OFI_SERVICO
                                    where EMPRESA = :Empresa 
                                      and SERVICO = :Servico";

            var viOFISERVICO = DbContext.Obter<OfiServicoModel>(sqlquery, new { Empresa = empresa, Servico = servico });

            if (viOFISERVICO != null)
            {
                // The type-2 check comes first, so with function 125 such a service falls through
                // to the percentage check instead of returning 1.
                if (viOFISERVICO.TipoRequisicao == 2 && viOFISERVICO.AcrescimoDesconto == 'N')
                {
                    // Function 125 lets the user change the price of such a service.
                    if (treturn.PermissaoFuncao(usuario, 125))
                    {
                        retorno = 0;
                    }
                    else
                    {
                        retorno = 4;
                    }
                }
                else if (viOFISERVICO.AcrescimoDesconto == 'N')
                {
                    retorno = 1;
                }
                else if (viOFISERVICO.AcrescimoDesconto == 'D' && novoPreco > precoAtual)
                {
                    retorno = 2;
                }
                else if (viOFISERVICO.AcrescimoDesconto == 'A' && novoPreco < precoAtual)
                {
                    retorno = 3;
                }
            }

            // The percentage check runs only when no earlier rule refused and the current price is
            // positive, which also keeps the division defined. Changing 200 to 150 gives round(100
            // - 15000/200, 2) = 25; with a maximum of 20 the result is 5. A price increase gives a
            // negative discount and passes.
            if (retorno == 0 && precoAtual > 0)
            {
                vlrDesconto = System.Math.Round(100 - ((novoPreco * 100) / precoAtual), 2);
                // Per-user maximum discount percentage, taken from UsuariosModulo.
                double maximoDesconto = UsuariosModulo.MaximoPercentualDescontoMoUsuario(usuario);

                // Function 561 skips the limit entirely.
                if (treturn.PermissaoFuncao(usuario, 561))
                {
                    retorno = 0;
                }
                else if (vlrDesconto > maximoDesconto)
                {
                    retorno = 5;
                }
            }

            return retorno;
        }

        /// <summary>
        /// Marks every service of the company that uses this labor code as inactive, across all
        /// service models. Database errors are rethrown as BeltaroException with the original
        /// exception text appended.
        /// </summary>
        public void InativaServicoMaoDeObra(int empresa, string maodeobra)
        {
            string sqlquery = @" update OFI_SERVICO set ATIVO = 'N'
                                    where EMPRESA = :Empresa 
                                      and MAODEOBRA = :Maodeobra";
            try
            {
                var params_ = new
                {
                    Empresa = empresa,
                    Maodeobra = maodeobra
                };

                DbContext.Execute(sqlquery, params_);
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_SERVICO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
            }
        }

        /// <summary>
        /// Sets the same standard time on every service of the company that uses the labor code,
        /// with the same error handling as InativaServicoMaoDeObra.
        /// </summary>
        public void AtualizaUnidadeTempo(int empresa, string maodeobra, double unidadetempo)
        {
            string sqlquery = @" update OFI_SERVICO set UNIDADE_TEMPO = :UnidadeTempo
                                    where EMPRESA = :Empresa 
                                      and MAODEOBRA = :Maodeobra";
            try
            {
                var params_ = new
                {
                    Empresa = empresa,
                    Maodeobra = maodeobra,
                    UnidadeTempo = unidadetempo
                };

                DbContext.Execute(sqlquery, params_);
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_SERVICO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
            }
        }

        /// <summary>
        /// Updates the time, series text and manufacturer flag of one service by number; montadora
        /// defaults to N when not given.
        /// </summary>
        public void AtualizaUnidadeTempoSerieScania(int empresa, int servico, decimal unidadetempo, string scaDesSerie, char montadora = 'N')
        { 
          string sqlquery = @" update OFI_SERVICO set UNIDADE_TEMPO = :UnidadeTempo,
                                                           SCA_DES_SERIE = :ScaDesSerie,
                                                           MONTADORA = :Montadora
                                     where EMPRESA = :Empresa
                                       and SERVICO = :Servico";
            try
            {
                var p = new{Empresa = empresa,
                    Servico = servico,
                    UnidadeTempo = unidadetempo,
                    ScaDesSerie = scaDesSerie,
                    Montadora = montadora
                };

                DbContext.Execute(sqlquery, p);
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_SERVICO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
            }
        }

        /// <summary>
        /// Suggests services from the customer's previous attendance. Pending life-cycle entries
        /// (situation P) lead to the earlier contact, its requested services and their catalogue
        /// rows. Prices come from PRC_PUBLICO of the default policy, not the customer's policy.
        /// filtro must expose Cliente, Empresa and Revenda.
        /// </summary>
        public List<ServicosCicloVidaAtendimentoOficinaModel> RetornarListaSugestaoAtendimento(ConsultaServicoSugestaoAutoshopModel filtro)
        {
            var sqlquery = @"SELECT
	                        CVC.ID CICLOVIDACONTATOID,
	                        CC.CLIENTE CLIENTE,
	                        OS.EMPRESA EMPRESA,
	                        OS.SERVICO SERVICO,
	                        OS.MAODEOBRA MAODEOBRA,
	                        OS.MODELO_SERVICO MODELOSERVICO,
	                        OS.UNIDADE_TEMPO UNIDADETEMPO,
	                        OS.ANO_MODELO ANOMODELO,
	                        OPP.PRECO VALSERVICOUNITARIO,
	                        OM.DES_MAODEOBRA DESMAODEOBRA,
	                        OM.DES_RESUMIDA DESRESUMIDA
                        FROM
	                        OFI_CICLO_VIDA_CONTATO CVC
                        INNER JOIN CAC_CONTATO CC ON
	                        (CC.EMPRESA = CVC.EMPRESA
		                        AND CC.REVENDA = CVC.REVENDA
		                        AND CC.CONTATO = CVC.CONTATO_ANTERIOR
		                        AND CC.CLIENTE = :Cliente)
                        INNER JOIN OFI_SERVICO_SOLICITADO OSS ON
	                        (OSS.EMPRESA = CC.EMPRESA
		                        AND OSS.REVENDA = CC.REVENDA
		                        AND OSS.CONTATO = CC.CONTATO)
                        INNER JOIN OFI_SERVICO OS ON
	                        (OS.EMPRESA = OSS.EMPRESA
		                        AND OS.SERVICO = OSS.SERVICO)
                        INNER JOIN (
	                        SELECT
		                        EMPRESA,
		                        REVENDA,
		                        POLITICA_PADRAO
	                        FROM
		                        OFI_PARAMETRO) OP ON
	                        (OP.EMPRESA = :Empresa
		                        AND OP.REVENDA = :Revenda)
                        INNER JOIN (
	                        SELECT
		                        EMPRESA,
		                        REVENDA,
		                        POLITICA_PRECO,
		                        PRC_PUBLICO PRECO
	                        FROM
		                        OFI_POLITICA_PRECO) OPP ON
	                        (OPP.EMPRESA = OP.EMPRESA
		                        AND OPP.REVENDA = OP.REVENDA
		                        AND OPP.POLITICA_PRECO = OP.POLITICA_PADRAO)
                        INNER JOIN OFI_MAODEOBRA OM ON
	                        (OM.EMPRESA = OS.EMPRESA
		                        AND OM.MAODEOBRA = OS.MAODEOBRA)
                        WHERE CVC.SITUACAO = 'P' ";

            return DbContext.ObterLista<ServicosCicloVidaAtendimentoOficinaModel>(
                                   sqlquery,
                                   filtro);
        }

        /// <summary>
        /// One service with the public price of the workshop's default policy. No row is returned
        /// when the service, its labor record or the policy is missing.
        /// </summary>
        public MelveLin.DTO.Models.Oficina.ServicosAtendimentoOficinaModel RetornarServico(int Empresa, int Revenda, int Servico)
        {
            var sqlquery = @"SELECT 
                            OS.SERVICO SERVICO,
                            OS.MAODEOBRA MAODEOBRA,
                            OS.MODELO_SERVICO MODELOSERVICO,
                            OS.UNIDADE_TEMPO UNIDADETEMPO,
                            OS.ANO_MODELO ANOMODELO,
                            OPP.PRECO VALSERVICOUNITARIO,
                            OM.DES_MAODEOBRA DESMAODEOBRA,
                            OM.DES_RESUMIDA DESRESUMIDA
                        FROM OFI_SERVICO OS
                        INNER JOIN (
                        SELECT
                            EMPRESA,
                            REVENDA,
                            POLITICA_PADRAO
                        FROM
                            OFI_PARAMETRO) OP ON
                        (OP.EMPRESA = :Empresa
                            AND OP.REVENDA = :Revenda)
                    INNER JOIN (
                        SELECT
                            EMPRESA,
                            REVENDA,
                            POLITICA_PRECO,
                            PRC_PUBLICO PRECO
                        FROM
                            OFI_POLITICA_PRECO) OPP ON
                        (OPP.EMPRESA = OP.EMPRESA
                            AND OPP.REVENDA = OP.REVENDA
                            AND OPP.POLITICA_PRECO = OP.POLITICA_PADRAO)
                    INNER JOIN OFI_MAODEOBRA OM ON
                        (OM.EMPRESA = OS.EMPRESA
                            AND OM.MAODEOBRA = OS.MAODEOBRA)
                            WHERE OS.SERVICO  = :Servico AND OS.EMPRESA = :Empresa ";

            return DbContext.Obter<MelveLin.DTO.Models.Oficina.ServicosAtendimentoOficinaModel>(sqlquery, new { Empresa, Revenda, Servico });
        }

        /// <summary>
        /// Requisition type and short description of one service, read in a single query.
        /// </summary>
        public OfiServicoMaoDeObraModel ObterTipoRequisicaoDescricao(int empresa, int servico, IDbTransaction transaction = null)
        {
            var query = $@"
                        SELECT serv.TIPO_REQUISICAO TipoRequisicao,
	                           mo.DES_RESUMIDA      Descricao
                        FROM OFI_SERVICO serv
                        INNER JOIN OFI_MAODEOBRA mo
	                        ON  mo.EMPRESA = serv.EMPRESA
	                        AND mo.MAODEOBRA = serv.MAODEOBRA
                        WHERE serv.EMPRESA = :Empresa
	                      AND serv.SERVICO = :Servico
                        ";

            return DbContext.Obter<OfiServicoMaoDeObraModel>(query, new { Empresa = empresa, Servico = servico }, transaction);
        }

        /// <summary>
        /// True when the kit has a service with this labor code; ExisteRegistro receives a joined
        /// table expression as its table argument.
        /// </summary>
        public bool ExisteRegistroKit(int pEmpresa, int pKit, string pMaoDeObra)
        {
            return ExisteRegistro(@"PEC_KIT_SERVICO PKS
                                            inner join OFI_SERVICO OS on(PKS.EMPRESA = OS.EMPRESA and PKS.SERVICO = OS.SERVICO)",
                                            @"PKS.EMPRESA = :Empresa
                                            and PKS.KIT = :Kit
                                            and OS.MAODEOBRA = :MaoDeObra",
                                            new { Empresa = pEmpresa, Kit = pKit, MaoDeObra = pMaoDeObra });
        }

        /// <summary>
        /// Sets SITUACAO to 6 on the listed contacts' rows of the given service-order type, leaving
        /// rows at 8 alone. The {ALIAS_SUBSTITUIR} marker is removed from the extra condition
        /// because this statement uses no alias.
        /// </summary>
        public void AlteraSituacaoParaSeisComAlias(int empresa, int revenda, string contatosSelec, string tipoServicoOS, string condicaoNroSolicitacao, IDbTransaction transaction = null)
        {
            // contatosSelec is a comma list; "10, 20" becomes [10, 20], bound to the IN list. An
            // empty or non-numeric item makes long.Parse throw before the update runs.
            var condicao = condicaoNroSolicitacao.Replace("{ALIAS_SUBSTITUIR}", "");
            DbContext.Execute($@"UPDATE OFI_SERVICO set SITUACAO = 6
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and CONTATO in :contatosSelec
                                            and SITUACAO <> 8
                                            and TIPO_SERVICO in (SELECT TIPO_SERVICO FROM OFI_TIPO_SERVICO WHERE TIPO_SERVICO_OS = :tipoServicoOS)
                                            {condicao}", new { empresa, revenda, contatosSelec = contatosSelec.Split(',').Select(c => long.Parse(c.Trim())).ToArray(), tipoServicoOS }, transaction);
        }

        /// <summary>
        /// Reads the additional-service and engineering-detail columns of one service.
        /// </summary>
        public DetalhamentoEAdicional RetornaDetalhamentoEAdicional(int empresa, int servico)
        {
            return DbContext.Obter<DetalhamentoEAdicional>(@"SELECT ADICIONAL_SERVICO AdicionalServico,
                                                                     DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia
                                                                from OFI_SERVICO
                                                               where EMPRESA = :empresa
                                                                 and SERVICO = :servico", new { empresa, servico });
        }

        /// <summary>
        /// Inserts a service with the common columns. The caller must supply the service number,
        /// and columns not listed take their default or null.
        /// </summary>
        public void CriaRegistroOfiServicoBasico(OfiServicoModel model, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO OFI_SERVICO (EMPRESA,
                                                 SERVICO,
                                                 MAODEOBRA,
                                                 MODELO_SERVICO,
                                                 CATEGORIA_SERVICO,
                                                 CODIGO_TRIBUTACAO,
                                                 UNIDADE_TEMPO,
                                                 COD_MUNICIPAL,
                                                 ACRESCIMO_DESCONTO,
                                                 SITUACAO,
                                                 DTA_SITUACAO,
                                                 MONTADORA,
                                                 TIPO_REQUISICAO,
                                                 VAL_SERVICO_UNITARIO,
                                                 ATIVO,
                                                 SCA_DES_PRODUTO,
                                                 SCA_DES_SERIE)
                                         VALUES (:Empresa,
                                                 :Servico,
                                                 :MaoDeObra,
                                                 :ModeloServico,
                                                 :CategoriaServico,
                                                 :CodigoTributacao,
                                                 :UnidadeTempo,
                                                 :CodMunicipal,
                                                 :AcrescimoDesconto,
                                                 :Situacao,
                                                 :DtaSituacao,
                                                 :Montadora,
                                                 :TipoRequisicao,
                                                 :ValorUnitario,
                                                 :Ativo,
                                                 :ScaDesProduto,
                                                 :ScaDesSerie)";

            DbContext.Execute(sql, model, transaction);
        }
        /// <summary>
        /// Insert used by GravaRegistroTTR; all values come from OfiServicoTtrModel, including the
        /// number chosen by BuscaProximoNumero.
        /// </summary>
        public void PostOfiServicoTTR(OfiServicoTtrModel model)
        {
            var sqlQuery = @"INSERT INTO OFI_SERVICO 
                                    (EMPRESA, 
                                     MODELO_SERVICO, 
                                     MAODEOBRA, 
                                     CATEGORIA_SERVICO, 
                                     UNIDADE_TEMPO, 
                                     TIPO_REQUISICAO, 
                                     SERVICO, 
                                     SITUACAO, 
                                     DTA_SITUACAO, 
                                     MONTADORA, 
                                     ATIVO,
                                     CODIGO_TRIBUTACAO,
                                     COD_MUNICIPAL,
                                     ACRESCIMO_DESCONTO) 
                                    values(
                                        :Empresa,         
                                        :ModeloServico,   
                                        :MaoDeObra,       
                                        :CategoriaServico,
                                        :UnidadeTempo, 
                                        :TipoRequisicao,               
                                        :Servico,         
                                        :Situacao,              
                                        :DataSituacao,    
                                        :Montadora,              
                                        :Ativo,
                                        :CodigoTributacaoServico,
                                        :CodigoMunicipal,
                                        :AcrescimoDesconto
                                    )";


            DbContext.Execute(sqlQuery, model);
        }

        /// <summary>
        /// Finds the service by company, service model and labor code only; GravaRegistroTTR
        /// compares the time itself.
        /// </summary>
        public OfiServicoTtrModel GetOfiServicoTTR(int empresa, string sLcModeloServico, string sPfCodMaoDeObra, decimal unidadeTempo)
        {
            var sqlQuery = @"SELECT 
                                            EMPRESA Empresa,
                                            MODELO_SERVICO ModeloServico,
                                            MAODEOBRA MaoDeObra,
                                            CATEGORIA_SERVICO CategoriaServico,
                                            UNIDADE_TEMPO UnidadeTempo,
                                            TIPO_REQUISICAO TipoRequisicao,
                                            SERVICO Servico,
                                            SITUACAO Situacao,
                                            DTA_SITUACAO DataSituacao,      
                                            MONTADORA Montadora,
                                            CODIGO_TRIBUTACAO CodigoTributacaoServico,
                                            COD_MUNICIPAL CodigoMunicipal,
                                            ACRESCIMO_DESCONTO AcrescimoDesconto
                                        FROM OFI_SERVICO
                                        WHERE EMPRESA = :empresa 
                                                    and MODELO_SERVICO = :sLcModeloServico 
                                                    and MAODEOBRA = :sPfCodMaoDeObra";

            return DbContext.Obter<OfiServicoTtrModel>(sqlQuery, new { empresa, sLcModeloServico, sPfCodMaoDeObra });
        }

        /// <summary>
        /// Keyed by company, service model and labor code rather than by service number, so every
        /// row sharing that pair is updated. MONTADORA is always set to S.
        /// </summary>
        public void UpdateOfiServicoTTR(OfiServicoTtrModel registro)
        {
            var sqlQuery = @"update OFI_SERVICO 
                                set UNIDADE_TEMPO = :UnidadeTempo,
                                    SITUACAO = :Situacao,
                                    MAODEOBRA = :MaoDeObra,
                                    CATEGORIA_SERVICO = :CategoriaServico,
                                    MONTADORA = 'S',
                                    DTA_SITUACAO = :DataSituacao,
                                    CODIGO_TRIBUTACAO = :CodigoTributacaoServico,
                                    COD_MUNICIPAL = :CodigoMunicipal,
                                    ACRESCIMO_DESCONTO = :AcrescimoDesconto
                                where EMPRESA = :Empresa
                                and MODELO_SERVICO = :ModeloServico
                                and MAODEOBRA = :MaoDeObra";

            DbContext.Execute(sqlQuery, registro);
        }

        /// <summary>
        /// ISSQN tax flag of one service, read as text.
        /// </summary>
        public string RetornaTributaServicoIssqn(int empresa, int servico)
        {
            return DbContext.ExecuteScalar<string>(@"SELECT SER.TRIBUTA_SERVICO_DE_ISSQN 
                                              FROM OFI_SERVICO SER           
                                             WHERE SER.EMPRESA             = :empresa
                                               AND SER.SERVICO             = :servico ", new { empresa, servico });
            
        }

        /// <summary>
        /// Income-tax flag of one service, as a nullable char.
        /// </summary>
        public char? RetornaTributaServicoDeIr(int empresa, int servico)
        {
            return DbContext.ExecuteScalar<char?>(@"SELECT SER.TRIBUTA_SERVICO_DE_IR 
                                              FROM OFI_SERVICO SER           
                                             WHERE SER.EMPRESA             = :empresa
                                               AND SER.SERVICO             = :servico ", new { empresa, servico });
        }

        /// <summary>
        /// Inserts a service from the simplified form and reports success or failure as a message
        /// string rather than a flag.
        /// </summary>
        public string CadastraUmServico(OfiServicoSimplificadoModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO OFI_SERVICO (
					EMPRESA,
					SERVICO,
					MAODEOBRA,
					MODELO_SERVICO,
					ADICIONAL_SERVICO,
					DETALHAMENTO_ENGENHARIA,
					CATEGORIA_SERVICO,
					CODIGO_TRIBUTACAO,
					UNIDADE_TEMPO,
					COD_MUNICIPAL,
					ACRESCIMO_DESCONTO,
					TIPO_REQUISICAO,
                    VAL_SERVICO_UNITARIO,
					ATIVO,
					ANO_MODELO)
					VALUES (
					:Empresa,
					:Servico,
					:Maodeobra,
					:ModeloServico,
					:AdicionalServico,
					:DetalhamentoEngenharia,
					:CategoriaServico,
					:CodigoTributacao,
					:UnidadeTempo,
					:CodMunicipal,
					:AcrescimoDesconto,
					:TipoRequisicao,
                    :ValServicoUnitario,
					:Ativo,
					:AnoModelo)";

            // Execute returns the affected row count; zero produces the second message.
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return $"Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        #region Listagem
        /// <summary>
        /// Throws BeltaroException when the company already has a service with this labor code and
        /// service model; otherwise it returns false, so it never returns true.
        /// </summary>
        public bool VerificaServicoCadastrado(int pEmpresa, string pMaoDeObra, string pModeloServico)
        {
            var servico = Obter(pEmpresa, pMaoDeObra, pModeloServico);

            if (servico != null)
            {
                throw new BeltaroException("Seviço já cadastrado.");
            }

            return false;
        }

        /// <summary>
        /// Creates a service from the simplified form. It first creates the labor code when
        /// VerificaBanco reports it missing. It then takes the next service number and inserts with
        /// fixed defaults: surcharge flag A, type 1, active S. Empty optional texts are stored as
        /// null, a null price as 0, and a model year of zero or less as null. BeltaroException is
        /// rethrown with the same message and status code; other exceptions pass unchanged.
        /// </summary>
        public OfiServicoSimplificadoModel CadastraServicoSimplificado(OfiServicoSimplificadoModel filtro)
		{
			try
			{
                OfiMaoDeObraModulo moduloMaoDeObra = new OfiMaoDeObraModulo();

                // When missing, the labor code is created with only company, code and short
                // description.
                if (!moduloMaoDeObra.VerificaBanco(filtro.Empresa, filtro.Maodeobra))
                {

					OfiMaoDeObraSimplificadaModel mntmaodeobra = new OfiMaoDeObraSimplificadaModel
					{
						Empresa = filtro.Empresa,
						Maodeobra = filtro.Maodeobra,
						DesResumida = filtro.DescricaoMaodeobra,
					};

					moduloMaoDeObra.CadastraOfiMaodeobraSimplificada(mntmaodeobra);
                }

				// The number comes from BuscaProximoNumero with revenda fixed at 1.
				OfiServicoSimplificadoModel registro = new OfiServicoSimplificadoModel
				{
					Empresa = filtro.Empresa,
					Servico = new FuncoesGerais().BuscaProximoNumero(filtro.Empresa, 1, "OFI_SERVICO", "SERVICO", 1),
					Maodeobra = filtro.Maodeobra,
					ModeloServico = filtro.ModeloServico,
					AdicionalServico = filtro.AdicionalServico.IsNullOrEmpty() ? null : filtro.AdicionalServico,
					DetalhamentoEngenharia = filtro.DetalhamentoEngenharia.IsNullOrEmpty() ? null : filtro.DetalhamentoEngenharia,
					CategoriaServico = filtro.CategoriaServico,
					CodigoTributacao = filtro.CodigoTributacao,
					UnidadeTempo = filtro.UnidadeTempo,
					CodMunicipal = filtro.CodMunicipal.IsNullOrEmpty() ? null : filtro.CodMunicipal,
					AcrescimoDesconto = 'A',
					TipoRequisicao = 1,
					ValServicoUnitario = filtro.ValServicoUnitario ?? 0.0,
					Ativo = 'S',
					AnoModelo = filtro.AnoModelo > 0 ? filtro.AnoModelo : null
				};

                CadastraUmServico(registro);
				// The generated number is copied into the input so the caller gets it back.
				filtro.Servico = registro.Servico;

				return filtro;

			}
			catch (BeltaroException e)
			{
				throw new BeltaroException($"{e.Message}", e.GetStatusCode());
			}
		}

        /// <summary>
        /// Tells the form whether to show engineering detail, by checking the revenda's brand with
        /// CNPMarcas.VerificaMarca.
        /// </summary>
        public InicializaCadastraUmServicoModel InicializaCadastraUmServico(int Empresa, int Revenda)
		{
			GerRevendaModulo revendaModulo = new GerRevendaModulo();

			string marca = revendaModulo.ObterMarca(Empresa, Revenda);

            var result = new InicializaCadastraUmServicoModel();
			result.DetalhamentoEngenharia = CNPMarcas.VerificaMarca(marca, "GM");

			return result;
		}
       
        /// <summary>
        /// Looks up a service by company, labor code and service model. It can be narrowed by
        /// number (when above zero), by active flag and by engineering detail. An empty string
        /// skips a filter. Filtro supplies the bound parameters.
        /// </summary>
        public OfiServicoModel VerificaServico(BuscaOfiServicoModel Filtro, string validaAtivo = "", string validaDetalhamento = "", IDbTransaction transaction = null)
        {
            // The number filter is bound as :Servico from Filtro; the other two values are written
            // as literals with single quotes doubled.
            string filtroServico = Filtro.Servico > 0 ? " AND OS.SERVICO = :Servico " : "";
            string filtroAtivo = validaAtivo != "" ? " AND OS.ATIVO = '" + validaAtivo?.Replace("'", "''") + "' " : "";
            string filtroDetalhamento = validaDetalhamento != "" ? " AND UPPER(OS.DETALHAMENTO_ENGENHARIA) = '" + validaDetalhamento?.Replace("'", "''") + "' " : "";

            var sqlQuery = $@" SELECT OS.EMPRESA Empresa,
                                           OS.SERVICO Servico,
                                           OS.MAODEOBRA MaoDeObra,
                                           OS.MODELO_SERVICO ModeloServico,
                                           OS.UNIDADE_TEMPO UnidadeTempo,
                                           OS.VAL_SERVICO_UNITARIO ValorUnitario,
                                           OM.DES_RESUMIDA Descricao
                                    FROM OFI_SERVICO OS
                                    INNER JOIN OFI_MAODEOBRA OM ON (OS.EMPRESA = OM.EMPRESA 
                                                                AND OS.MAODEOBRA = OM.MAODEOBRA)
                                    WHERE OS.EMPRESA = :Empresa 
                                      AND OS.MAODEOBRA = :MaoDeObra  
                                      AND OS.MODELO_SERVICO = :ModeloServico 
                                      {filtroServico}
                                      {filtroAtivo}
                                      {filtroDetalhamento} ";

            return DbContext.Obter<OfiServicoModel>(
                sqlQuery,
                Filtro, transaction
            );
        }

        /// <summary>
        /// True when the order has at least one open line (situation O) with quantity below 0.02
        /// and no OFI_CDT entry for that line. The subselects only add descriptive fields; the
        /// answer depends only on whether any row comes back.
        /// </summary>
        public bool PossuiServicoNaoExecutado(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var registroNaoExecutado = DbContext.Obter<ServicoNaoExecutado>(@"Select SOS.NRO_LANCAMENTO NroLancamento,
                                                                    SOS.QUANTIDADE Quantidade,
                                                                    (Select MODELO_SERVICO from OFI_SERVICO
                                                                      where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) ModeloServico,
                                                                    (Select MAODEOBRA from OFI_SERVICO
                                                                      where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) MaodeObra,
                                                                    (Select MO.DES_RESUMIDA from OFI_SERVICO SE, OFI_MAODEOBRA MO
                                                                      where SE.EMPRESA = SOS.EMPRESA and SE.SERVICO = SOS.SERVICO
                                                                        and MO.EMPRESA = SE.EMPRESA and MO.MAODEOBRA = SE.MAODEOBRA) DesResumida
                                                                       from OFI_SERVICO_OS SOS
                                                                      where SOS.EMPRESA  = :empresa
                                                                        and SOS.REVENDA  = :revenda
                                                                        and SOS.NRO_OS   = :nroOs
                                                                        and SOS.SITUACAO = 'O'
                                                                        and SOS.QUANTIDADE < 0.02
                                                                        and SOS.NRO_LANCAMENTO not in
                                                                            (Select NRO_LANCAMENTO from OFI_CDT
                                                                              where EMPRESA = SOS.EMPRESA
                                                                                and REVENDA = SOS.REVENDA
                                                                                and NRO_OS  = SOS.NRO_OS
                                                                                and NRO_LANCAMENTO = SOS.NRO_LANCAMENTO)
                                                                      order by SOS.NRO_LANCAMENTO",
                                                                      new { empresa, revenda, nroOs }, transaction);
            if  (registroNaoExecutado != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets price and time on every service of the company with this labor code whose service
        /// model is in request.ModeloServico. The IN condition is built by CNPUtils.AjustaInSelect.
        /// </summary>
        public void AtualizaValoresServicosDuplicados(AtualizarServicoModel request, IDbTransaction transaction = null)
        {
            string sql = $@" UPDATE OFI_SERVICO SET 
                             VAL_SERVICO_UNITARIO = :ValServicoUnitario,
                             UNIDADE_TEMPO = :UnidadeTempo
                          WHERE EMPRESA = :Empresa
                            AND MAODEOBRA = :Maodeobra 
                            AND {CNPUtils.AjustaInSelect("MODELO_SERVICO", request.ModeloServico)} ";

            DbContext.Execute(sql,
                request,
                transaction);
        }
        #endregion


        #region MANUTENÇÃO CRUD

        /// <summary>
        /// Deletes one service by company and number and returns a message with the affected count.
        /// Database errors are rethrown as BeltaroException with the original text appended.
        /// </summary>
        public string ExcluiRegistroOfiServico(int Empresa, int Servico, IDbTransaction transaction = null)
        {
            string sql = @" DELETE FROM OFI_SERVICO WHERE EMPRESA = :Empresa
					AND SERVICO = :Servico";

            try
            {

                // OfiServicoModel is used here only to carry Empresa and Servico as parameters.
                int retorno = DbContext.Execute(sql, new OfiServicoModel { Empresa = Empresa, Servico = Servico }, transaction);
                if (retorno > 0)
                {
                    return $"{retorno} registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_SERVICO'." + e.ToString());
            }
        }  
        /// <summary>
        /// Full record of one service, plus skill-code and application-group codes from the SCA
        /// tables. All those joins are left joins, so a service without a specification still comes
        /// back, with those fields null.
        /// </summary>
        public OfiServicoCompletoModel ObterOfiServico(OfiServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sqlQuery = @"SELECT 
						OS.EMPRESA Empresa,
						OS.SERVICO Servico,
						OS.MAODEOBRA Maodeobra,
						OS.MODELO_SERVICO ModeloServico,
						OS.ADICIONAL_SERVICO AdicionalServico,
						OS.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
						OS.CATEGORIA_SERVICO CategoriaServico,
						OS.CODIGO_TRIBUTACAO CodigoTributacao,
						OS.UNIDADE_TEMPO UnidadeTempo,
						OS.COD_MUNICIPAL CodMunicipal,
						OS.ACRESCIMO_DESCONTO AcrescimoDesconto,
						OS.MODELO_ENGENHARIA ModeloEngenharia,
						OS.SITUACAO Situacao,
						OS.DTA_SITUACAO DtaSituacao,
						OS.MONTADORA Montadora,
						OS.TIPO_REQUISICAO TipoRequisicao,
						OS.VAL_SERVICO_UNITARIO ValServicoUnitario,
						OS.ANO_MODELO AnoModelo,
						OS.ARREDONDA_TRUNCA ArredondaTrunca,
						OS.ATIVO Ativo,
						OS.PREF_COD_MUNICIPAL PrefCodMunicipal,
						OS.SUBSECAO_GSA SubsecaoGsa,
						OS.RETER_INSS ReterInss,
						OS.EXIGE_MOTOR ExigeMotor,
						OS.EXIGE_CAMBIO ExigeCambio,
						OS.CAMPANHA Campanha,
						OS.LETRA_CAMPANHA LetraCampanha,
						OS.TIPO_OPERACAO TipoOperacao,
						OS.COD_SERV_GM CodServGm,
						OS.SERVICO_FABRICA ServicoFabrica,
						OS.COD_FISCAL_OPER_RENAULT CodFiscalOperRenault,
						OS.COD_FISCAL_MOBRA_RENAULT CodFiscalMobraRenault,
						OS.COD_APTIDAO_RENAULT CodAptidaoRenault,
						OS.TIPO_SERVICO_REINF TipoServicoReinf,
						OS.SERV_15_20_25_REINF Serv152025Reinf,
						OS.ENVIADO_DATALAKE EnviadoDatalake,
						OS.DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
						OS.TRIBUTA_SERVICO_DE_PCC TributaServicoDePcc,
						OS.CODIGO_CNAE CodigoCnae,
						OS.DES_CODIGO_CNAE DesCodigoCnae,
						OS.INTEGRA_API_PARCERIAS IntegraApiParcerias,
						OS.ID_SIMOVA IdSimova,
						OS.INTEGROU_SIMOVA IntegrouSimova,
						OS.TRIBUTA_SERVICO_DE_IR TributaServicoDeIr,
						OS.FORNECEDOR_SERVTERC FornecedorServterc,
						OS.VALOR_CUSTO_SERVTERC ValorCustoServterc,
						OS.VALOR_CUSTO_SERVICO ValorCustoServico,
						OS.PENDENTE_APROVACAO PendenteAprovacao,
						OS.TECNICIDADE_SB TecnicidadeSb,
						OS.TRABALHO_SB TrabalhoSb,
						OS.AVALIAR_SB AvaliarSb,
						OS.PERMITE_ALT_PRECO_OS PermiteAltPrecoOs,
						OS.TRIBUTA_SERVICO_DE_ISSQN TributaServicoDeIssqn,
						OS.SOLICITACAO_OBRIG_SERVTERC SolicitacaoObrigServterc,
						OS.SCA_DES_PRODUTO ScaDesProduto,
						OS.SCA_DES_SERIE ScaDesSerie,
						SCS.COD_SKILLCODE CodSkillCodeFabrica,
						SCSL.COD_SKILLCODE CodSkillCodeLocal,
                        SSE.GRUPO_ITEM GrupoItem,
						SCGA.COD_GRUPO_APLICACAO GrupoAplicacao
					FROM OFI_SERVICO OS
                       LEFT JOIN SCA_SERVICO_ESPECIFICACAO SSE ON (SSE.EMPRESA = OS.EMPRESA  and SSE.SERVICO = OS.SERVICO )
                       LEFT JOIN SCA_CAD_SKILLCODE SCS ON (SCS.ID_SKILLCODE = SSE.ID_SKILLCODE_FABRICA )
                       LEFT JOIN SCA_CAD_SKILLCODE SCSL ON (SCSL.ID_SKILLCODE = SSE.ID_SKILLCODE_LOCAL )
  					   LEFT JOIN SCA_CAD_GRUPO_APLICACAO SCGA ON (SCGA.ID_GRUPO_APLICACAO = SSE.ID_GRUPO_APLICACAO)
					WHERE 
						OS.EMPRESA = :Empresa
					AND OS.SERVICO = :Servico";

            return DbContext.Obter<OfiServicoCompletoModel>(sqlQuery, identificadorRegistro, transaction);
        }
        /// <summary>
        /// Lists a company's services, filtered by every field of the filter that is set. Each
        /// condition is added only when its field has a value, and filtro binds them. Inativo only
        /// narrows the list to ATIVO N; when it is false, active and inactive rows are both
        /// returned.
        /// </summary>
        public List<OfiServicoCompletoModel> ListarServico(FiltrosServicoModel filtro, IDbTransaction transaction = null)
        {
            //filtrosQuery
            List<string> filtroQuery = new List<string>();

            // The first fragment holds WHERE and every later one starts with AND, so the order of
            // the list matters.
            filtroQuery.Add(" WHERE EMPRESA = :Empresa ");

            if (!filtro.ModeloServico.IsNullOrEmpty())
            {
                filtroQuery.Add(" AND MODELO_SERVICO = :ModeloServico ");
            }

            if (!filtro.Maodeobra.IsNullOrEmpty())
            {
                filtroQuery.Add(" AND MAODEOBRA = :Maodeobra ");
            }

            if (filtro.CategoriaServico != null)
            {
                filtroQuery.Add(" AND CATEGORIA_SERVICO = :CategoriaServico ");
            }

            if (filtro.CodigoTributacao != null)
            {
                filtroQuery.Add(" AND CODIGO_TRIBUTACAO = :CodigoTributacao ");
            }

            if (!filtro.DetalhamentoEngenharia.IsNullOrEmpty())
            {
                filtroQuery.Add(" AND DETALHAMENTO_ENGENHARIA = :DetalhamentoEngenharia ");
            }

            if (filtro.AcrescimoDesconto != null)
            {
                filtroQuery.Add(" AND ACRESCIMO_DESCONTO = :AcrescimoDesconto ");
            }

            if (filtro.UnidadeTempo != null)
            {
                filtroQuery.Add(" AND UNIDADE_TEMPO = :UnidadeTempo ");
            }

            if (!filtro.CodMunicipal.IsNullOrEmpty())
            {
                filtroQuery.Add(" AND COD_MUNICIPAL = :CodMunicipal ");
            }

            if (filtro.AnoModelo != null)
            {
                filtroQuery.Add(" AND ANO_MODELO = :AnoModelo ");
            }

            if (filtro.Inativo)
            {
                filtroQuery.Add(" AND ATIVO = 'N' ");
            }

            string sqlQuery = @"SELECT 
						EMPRESA Empresa,
						SERVICO Servico,
						MAODEOBRA Maodeobra,
						MODELO_SERVICO ModeloServico,
						ADICIONAL_SERVICO AdicionalServico,
						DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
						CATEGORIA_SERVICO CategoriaServico,
						CODIGO_TRIBUTACAO CodigoTributacao,
						UNIDADE_TEMPO UnidadeTempo,
						COD_MUNICIPAL CodMunicipal,
						ACRESCIMO_DESCONTO AcrescimoDesconto,
						MODELO_ENGENHARIA ModeloEngenharia,
						SITUACAO Situacao,
						DTA_SITUACAO DtaSituacao,
						MONTADORA Montadora,
						TIPO_REQUISICAO TipoRequisicao,
						VAL_SERVICO_UNITARIO ValServicoUnitario,
						ANO_MODELO AnoModelo,
						ARREDONDA_TRUNCA ArredondaTrunca,
						ATIVO Ativo,
						PREF_COD_MUNICIPAL PrefCodMunicipal,
						SUBSECAO_GSA SubsecaoGsa,
						RETER_INSS ReterInss,
						EXIGE_MOTOR ExigeMotor,
						EXIGE_CAMBIO ExigeCambio,
						CAMPANHA Campanha,
						LETRA_CAMPANHA LetraCampanha,
						TIPO_OPERACAO TipoOperacao,
						COD_SERV_GM CodServGm,
						SERVICO_FABRICA ServicoFabrica,
						COD_FISCAL_OPER_RENAULT CodFiscalOperRenault,
						COD_FISCAL_MOBRA_RENAULT CodFiscalMobraRenault,
						COD_APTIDAO_RENAULT CodAptidaoRenault,
						TIPO_SERVICO_REINF TipoServicoReinf,
						SERV_15_20_25_REINF Serv152025Reinf,
						ENVIADO_DATALAKE EnviadoDatalake,
						DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
						TRIBUTA_SERVICO_DE_PCC TributaServicoDePcc,
						CODIGO_CNAE CodigoCnae,
						DES_CODIGO_CNAE DesCodigoCnae,
						INTEGRA_API_PARCERIAS IntegraApiParcerias,
						TRIBUTA_SERVICO_DE_IR TributaServicoDeIr,
						FORNECEDOR_SERVTERC FornecedorServterc,
						VALOR_CUSTO_SERVTERC ValorCustoServterc,
						VALOR_CUSTO_SERVICO ValorCustoServico,
						PENDENTE_APROVACAO PendenteAprovacao,
						TECNICIDADE_SB TecnicidadeSb,
						TRABALHO_SB TrabalhoSb,
						AVALIAR_SB AvaliarSb,
						PERMITE_ALT_PRECO_OS PermiteAltPrecoOs,
						TRIBUTA_SERVICO_DE_ISSQN TributaServicoDeIssqn,
						SOLICITACAO_OBRIG_SERVTERC SolicitacaoObrigServterc,
						SCA_DES_PRODUTO ScaDesProduto,
						SCA_DES_SERIE ScaDesSerie,
						RENNOTIA_NIVEL_OPERACAO RennotiaNivelOperacao,
						ID_SIMOVA IdSimova,
						INTEGROU_SIMOVA IntegrouSimova 
                    FROM OFI_SERVICO ";

            // The fragments are concatenated in insertion order after FROM OFI_SERVICO.
            return DbContext.ObterLista<OfiServicoCompletoModel>(sqlQuery + string.Join("", filtroQuery), filtro, transaction);
        }
        /// <summary>
        /// Inserts a full service record. Every column comes from the model, so the caller must
        /// supply the number and every value to be stored, nulls included.
        /// </summary>
        public string CriaRegistroOfiServico(OfiServicoCompletoModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO ofi_Servico (
					EMPRESA,
					SERVICO,
					MAODEOBRA,
					MODELO_SERVICO,
					ADICIONAL_SERVICO,
					DETALHAMENTO_ENGENHARIA,
					CATEGORIA_SERVICO,
					CODIGO_TRIBUTACAO,
					UNIDADE_TEMPO,
					COD_MUNICIPAL,
					ACRESCIMO_DESCONTO,
					MODELO_ENGENHARIA,
					SITUACAO,
					DTA_SITUACAO,
					MONTADORA,
					TIPO_REQUISICAO,
					VAL_SERVICO_UNITARIO,
					ANO_MODELO,
					ARREDONDA_TRUNCA,
					ATIVO,
					PREF_COD_MUNICIPAL,
					SUBSECAO_GSA,
					RETER_INSS,
					EXIGE_MOTOR,
					EXIGE_CAMBIO,
					CAMPANHA,
					LETRA_CAMPANHA,
					TIPO_OPERACAO,
					COD_SERV_GM,
					SERVICO_FABRICA,
					COD_FISCAL_OPER_RENAULT,
					COD_FISCAL_MOBRA_RENAULT,
					COD_APTIDAO_RENAULT,
					TIPO_SERVICO_REINF,
					SERV_15_20_25_REINF,
					ENVIADO_DATALAKE,
					DTA_ENVIADO_DATALAKE,
					TRIBUTA_SERVICO_DE_PCC,
					CODIGO_CNAE,
					DES_CODIGO_CNAE,
					INTEGRA_API_PARCERIAS,
					TRIBUTA_SERVICO_DE_IR,
					FORNECEDOR_SERVTERC,
					VALOR_CUSTO_SERVTERC,
					VALOR_CUSTO_SERVICO,
					PENDENTE_APROVACAO,
					TECNICIDADE_SB,
					TRABALHO_SB,
					AVALIAR_SB,
					PERMITE_ALT_PRECO_OS,
					TRIBUTA_SERVICO_DE_ISSQN,
					SOLICITACAO_OBRIG_SERVTERC,
					SCA_DES_PRODUTO,
					SCA_DES_SERIE,
					RENNOTIA_NIVEL_OPERACAO,
					ID_SIMOVA,
					INTEGROU_SIMOVA)
					VALUES (
					:Empresa,
					:Servico,
					:Maodeobra,
					:ModeloServico,
					:AdicionalServico,
					:DetalhamentoEngenharia,
					:CategoriaServico,
					:CodigoTributacao,
					:UnidadeTempo,
					:CodMunicipal,
					:AcrescimoDesconto,
					:ModeloEngenharia,
					:Situacao,
					:DtaSituacao,
					:Montadora,
					:TipoRequisicao,
					:ValServicoUnitario,
					:AnoModelo,
					:ArredondaTrunca,
					:Ativo,
					:PrefCodMunicipal,
					:SubsecaoGsa,
					:ReterInss,
					:ExigeMotor,
					:ExigeCambio,
					:Campanha,
					:LetraCampanha,
					:TipoOperacao,
					:CodServGm,
					:ServicoFabrica,
					:CodFiscalOperRenault,
					:CodFiscalMobraRenault,
					:CodAptidaoRenault,
					:TipoServicoReinf,
					:Serv152025Reinf,
					:EnviadoDatalake,
					:DtaEnviadoDatalake,
					:TributaServicoDePcc,
					:CodigoCnae,
					:DesCodigoCnae,
					:IntegraApiParcerias,
					:TributaServicoDeIr,
					:FornecedorServterc,
					:ValorCustoServterc,
					:ValorCustoServico,
					:PendenteAprovacao,
					:TecnicidadeSb,
					:TrabalhoSb,
					:AvaliarSb,
					:PermiteAltPrecoOs,
					:TributaServicoDeIssqn,
					:SolicitacaoObrigServterc,
					:ScaDesProduto,
					:ScaDesSerie,
					:RennotiaNivelOperacao,
					:IdSimova,
					:IntegrouSimova)";

            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return $"Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Updates every column, key columns included, from registro, and selects the row by the
        /// original key in identificadorRegistro. OfiServicoUpdateModel must supply both the new
        /// values and OriginalEmpresa and OriginalServico, so a service can be renumbered.
        /// </summary>
        public string AlteraRegistroOfiServico(OfiServicoCompletoModel registro, OfiServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE ofi_Servico SET 
						EMPRESA = :Empresa,
						SERVICO = :Servico,
						MAODEOBRA = :Maodeobra,
						MODELO_SERVICO = :ModeloServico,
						ADICIONAL_SERVICO = :AdicionalServico,
						DETALHAMENTO_ENGENHARIA = :DetalhamentoEngenharia,
						CATEGORIA_SERVICO = :CategoriaServico,
						CODIGO_TRIBUTACAO = :CodigoTributacao,
						UNIDADE_TEMPO = :UnidadeTempo,
						COD_MUNICIPAL = :CodMunicipal,
						ACRESCIMO_DESCONTO = :AcrescimoDesconto,
						MODELO_ENGENHARIA = :ModeloEngenharia,
						SITUACAO = :Situacao,
						DTA_SITUACAO = :DtaSituacao,
						MONTADORA = :Montadora,
						TIPO_REQUISICAO = :TipoRequisicao,
						VAL_SERVICO_UNITARIO = :ValServicoUnitario,
						ANO_MODELO = :AnoModelo,
						ARREDONDA_TRUNCA = :ArredondaTrunca,
						ATIVO = :Ativo,
						PREF_COD_MUNICIPAL = :PrefCodMunicipal,
						SUBSECAO_GSA = :SubsecaoGsa,
						RETER_INSS = :ReterInss,
						EXIGE_MOTOR = :ExigeMotor,
						EXIGE_CAMBIO = :ExigeCambio,
						CAMPANHA = :Campanha,
						LETRA_CAMPANHA = :LetraCampanha,
						TIPO_OPERACAO = :TipoOperacao,
						COD_SERV_GM = :CodServGm,
						SERVICO_FABRICA = :ServicoFabrica,
						COD_FISCAL_OPER_RENAULT = :CodFiscalOperRenault,
						COD_FISCAL_MOBRA_RENAULT = :CodFiscalMobraRenault,
						COD_APTIDAO_RENAULT = :CodAptidaoRenault,
						TIPO_SERVICO_REINF = :TipoServicoReinf,
						SERV_15_20_25_REINF = :Serv152025Reinf,
						ENVIADO_DATALAKE = :EnviadoDatalake,
						DTA_ENVIADO_DATALAKE = :DtaEnviadoDatalake,
						TRIBUTA_SERVICO_DE_PCC = :TributaServicoDePcc,
						CODIGO_CNAE = :CodigoCnae,
						DES_CODIGO_CNAE = :DesCodigoCnae,
						INTEGRA_API_PARCERIAS = :IntegraApiParcerias,
						TRIBUTA_SERVICO_DE_IR = :TributaServicoDeIr,
						FORNECEDOR_SERVTERC = :FornecedorServterc,
						VALOR_CUSTO_SERVTERC = :ValorCustoServterc,
						VALOR_CUSTO_SERVICO = :ValorCustoServico,
						PENDENTE_APROVACAO = :PendenteAprovacao,
						TECNICIDADE_SB = :TecnicidadeSb,
						TRABALHO_SB = :TrabalhoSb,
						AVALIAR_SB = :AvaliarSb,
						PERMITE_ALT_PRECO_OS = :PermiteAltPrecoOs,
						TRIBUTA_SERVICO_DE_ISSQN = :TributaServicoDeIssqn,
						SOLICITACAO_OBRIG_SERVTERC = :SolicitacaoObrigServterc,
						SCA_DES_PRODUTO = :ScaDesProduto,
						SCA_DES_SERIE = :ScaDesSerie,
						RENNOTIA_NIVEL_OPERACAO = :RennotiaNivelOperacao,
						ID_SIMOVA = :IdSimova,
						INTEGROU_SIMOVA = :IntegrouSimova
					WHERE
						EMPRESA = :OriginalEmpresa
					AND SERVICO = :OriginalServico";

            try
            {
                // Zero affected rows, for instance when the original key no longer exists, returns
                // the second message instead of throwing.
                if (DbContext.Execute(sql, new OfiServicoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return $"Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'ofi_Servico'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
            }
        }
        #endregion

        #region SERVICOPADRAO

        /// <summary>
        /// True when the company has at least one service with this service model and labor code.
        /// </summary>
        public bool VerificaModeloServico(ValidaModeloServicoModel filtro)
        {
            var sqlquery = @"SELECT COUNT(MODELO_SERVICO) TOTAL 
                        FROM OFI_SERVICO 
                        WHERE EMPRESA = :Empresa
                          AND MODELO_SERVICO = :ModeloServico
                          AND MAODEOBRA = :Maodeobra ";

            return DbContext.ObterScalar<int>(sqlquery, filtro) > 0 ? true : false;
        }
        /// <summary>
        /// True only when the flag is S; a null value counts as N.
        /// </summary>
        public bool SolicitacaoObrigatoria(int empresa, int servico)
        {
            var sqlquery = @"SELECT SOLICITACAO_OBRIG_SERVTERC
                        FROM OFI_SERVICO 
                        WHERE EMPRESA = :empresa AND
                              SERVICO = :servico ";

            var parameters = new { empresa, servico };

            return DbContext.ObterScalar<char?>(sqlquery, parameters).GetValueOrDefault('N') == 'S';
        }

        /// <summary>
        /// Standard time of one service, as double.
        /// </summary>
        public double BuscaHoraPadrao(int empresa, int servico)
        {
            var sql = @"SELECT UNIDADE_TEMPO
                        FROM OFI_SERVICO 
                        WHERE EMPRESA = :empresa AND
                              SERVICO = :servico ";

            return DbContext.ObterScalar<double>(sql, new { empresa, servico });
        }
        #endregion

        #region Contabil
        /// <summary>
        /// Category of one service, read as int from a statement assembled with StringBuilder.
        /// </summary>
        public int ObterCategoriaServico(int Empresa, int Servico, DbTransaction transaction)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select CATEGORIA_SERVICO CategoriaServico ");
            sb.Append(" from OFI_SERVICO ");
            sb.Append(" where EMPRESA = :Empresa and SERVICO = :Servico");

            return DbContext.ObterScalar<int>(sb.ToString(), new { Empresa, Servico });
        }
        #endregion

        #region SelRegistro

        /// <summary>
        /// Selection list of active, type-1 services for a required service model, with code, labor
        /// code and description columns; fields are separated by a semicolon.
        /// </summary>
        public SelRegistro SelRegistroMaoDeObra(SelRegistroMaoDeObraRequest pFiltro)
        {
            #region VALIDAÇÃO DE CAMPOS
            if (string.IsNullOrEmpty(pFiltro.ModeloServico))
            {
                throw new BeltaroException("O campo Modelo Serviço deve ser informado.");
            }
            #endregion

            var sqlQuery = @"SELECT OSR.SERVICO Servico,
                                        OSR.MAODEOBRA MaoDeObra,
                                        OMO.DES_RESUMIDA DesResumida
                                   from OFI_SERVICO OSR
                                  inner join OFI_MAODEOBRA OMO
                                     on OMO.EMPRESA = OSR.EMPRESA
                                    and OMO.MAODEOBRA = OSR.MAODEOBRA
                                  where OSR.EMPRESA = :Empresa
                                    and OSR.ATIVO = 'S'
                                    and OSR.TIPO_REQUISICAO = 1
                                    and OSR.MODELO_SERVICO = :ModeloServico";


            var viSelRegistroOfiServico = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                Parameters = new { pFiltro.Empresa, pFiltro.ModeloServico },
                fCommandText = sqlQuery,
                Colunas = new string[] { "Cód.", "Mão de Obra", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };

            viSelRegistroOfiServico.execute();
            return viSelRegistroOfiServico;
        }

        /// <summary>
        /// Selection list of all the company's services, with description and service-model
        /// description. The inner joins leave out services that lack either record.
        /// </summary>
        public SelRegistro SelRegistroServicoSolicitadoPadrao(SelRegistroEmpresaRequest pFiltro)
        {
            var viSelRegistroOfiServico = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Serviço",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Serviço", "Descrição", "Modelo Serviço" },
                fCommandText = @"  select oss.servico, 
                                                   omo.des_resumida, 
                                                   oms.des_modelo_servico 
                                              from ofi_servico oss
                                             inner join ofi_maodeobra omo
                                                on (oss.empresa = omo.empresa and oss.maodeobra = omo.maodeobra) 
                                             inner join ofi_modelo_servico oms 
                                                on (oss.empresa = oms.empresa and oss.modelo_servico = oms.modelo_servico) where oss.empresa = :Empresa ",
                Parameters = new { pFiltro.Empresa },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };

            viSelRegistroOfiServico.execute();
            return viSelRegistroOfiServico;
        }

        /// <summary>
        /// Labor code of one service, read as text.
        /// </summary>
        public string ObterMaoDeObra(int empresa, int servico)
        {
            var query = @"Select MAODEOBRA
                          from OFI_SERVICO
                         where EMPRESA = :empresa
                           and SERVICO = :servico";

            return DbContext.ObterScalar<string>(query, new { empresa, servico });
        }
        #endregion
    }
}
