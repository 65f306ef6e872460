/*
 * Reads and updates OFI_ORDEM_SERVICO records and the tables linked to them, for a per-consultant
 * analytic report, revision coupon lists and extra data, check-in number lookups and updates,
 * stopped-order listings and vehicles with open orders. Each method writes its SQL as text and
 * appends optional filters only for values the caller supplied. It then hands the text and a
 * parameter object to the shared DbContext, passing along the optional transaction when one is
 * given. The analytic report takes two steps: ObterDadosAnaliticoCheckListStarClass builds a
 * template with numbered placeholders, and GerarUnionSQL fills it four times and joins the copies
 * with UNION. ConsultaOSParada also runs ConsultaOSParadaDetalhado and merges the two result lists
 * in memory.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MelveLin.Oficina.Modulo
{
	public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Builds one SQL template with placeholders {0} to {6} and leaves the filling to
        /// GerarUnionSQL. The template's literal text must hold no other braces, because
        /// string.Format would read them as placeholders.
        /// </summary>
        public List<InfoCheckListStarClassAnaliticoResponse> ObterDadosAnaliticoCheckListStarClass(InfoCheckListStarClassRequest request, IDbTransaction transaction = null)
        {
            // The CPF display expression depends on the database, and GerarUnionSQL puts it into
            // {5}. On Oracle, regexp_replace splits the digits into groups of 3, 3, 3 and 2, so
            // 12345678901 becomes 123.456.789-01. The other branch uses a format mask that gives
            // the same layout.
            string identDocFis = DbContext.IsOracle() ? @"regexp_replace(FPF.CPF, '(\d{3})(\d{3})(\d{3})(\d{2})', '\1.\2.\3-\4')"
                                                      : @"format(FPF.CPF, '000\.000\.000\-00')
";

            // The CNPJ display expression is substituted into {6} and splits the digits into
            // groups of 2, 3, 3, 4 and 2, so 12345678000195 becomes 12.345.678/0001-95. The
            // non-Oracle branch casts to numeric first because format applies a numeric mask.
            string identDocJur = DbContext.IsOracle() ? @"regexp_replace(FPJ.CGC, '(\d{2})(\d{3})(\d{3})(\d{4})(\d{2})', '\1.\2.\3/\4-\5')"
                                                      : @"format(cast(FPJ.CGC as numeric), '00\.000\.000\/0000\-00')";

            // In the template, {0} is the end-date column suffix, used both as the Data column and
            // in the range filter, and {1} is the service-type letter. {2} and {3} are the date
            // bounds, {4} is the empresa/revenda condition, and {5}/{6} are the document
            // expressions. The CASE picks {5} when FISJUR is 'F' and {6} otherwise. Each value
            // subquery sums unit price times quantity minus the discount, so two parts at 50 with
            // a 10 discount give 90, and coalesce returns 0 when no rows match. The comma joins
            // act as inner joins, so an OS that lacks any linked row drops out.
            var sql = @" select FV.VENDEDOR as CodigoVendedor,
                                   FV.NOME as NomeVendedor,
                                   OS.TIPO_SERVICO as TipoServico,
                                   OOS.NRO_OS as NroOs,
                                   (select case FC.FISJUR when 'F'
                                            then concat({5}, concat(' - ', fc.nome))
                                            else concat({6}, concat(' - ', fc.nome)) end
                                     from FAT_CLIENTE FC left outer join FAT_PESSOA_FISICA FPF on (FC.CLIENTE = FPF.CLIENTE)
                                                         left outer join FAT_PESSOA_JURIDICA FPJ on (FC.CLIENTE = FPJ.CLIENTE)
                                    where FC.CLIENTE = CAC.CLIENTE) as Cliente,
                                   OA.MODELO as Modelo,
                                   OA.ANO_MODELO as AnoModelo,
                                   OA.ANO_FABRICACAO as AnoFabricacao,
                                   {0} as Data,
                                   coalesce((select sum((OPO.VAL_UNITARIO * OPO.QUANTIDADE) - coalesce(OPO.VAL_DESCONTO, 0))
                                               from OFI_PECA_OS OPO
                                              where OS.EMPRESA = OPO.EMPRESA
                                                and OS.REVENDA = OPO.REVENDA
                                                and OS.CONTATO = OPO.CONTATO
                                                and OS.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
                                                and OPO.SITUACAO = 'N'), 0) as ValorPeca,
                                   coalesce((select sum((OSO.VAL_SERVICO * OSO.QUANTIDADE) - coalesce(OSO.VAL_DESCONTO, 0))
                                               from OFI_SERVICO_OS OSO inner join OFI_SERVICO OSE on (OSO.EMPRESA = OSE.EMPRESA and OSO.SERVICO = OSE.SERVICO)
                                              where OS.EMPRESA = OSO.EMPRESA
                                                and OS.REVENDA = OSO.REVENDA
                                                and OS.CONTATO = OSO.CONTATO
                                                and OS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO
                                                and OSO.SITUACAO = 'N'), 0) as ValorServico
                              from OFI_ORDEM_SERVICO OOS,
                                   OFI_ATENDIMENTO   OA,
                                   FAT_VENDEDOR      FV,
                                   CAC_CONTATO       CAC,
                                   OFI_SOLICITACAO   OS
                             where OOS.EMPRESA = OA.EMPRESA
                               and OOS.REVENDA = OA.REVENDA
                               and OOS.CONTATO = OA.CONTATO
                               and OA.EMPRESA  = FV.EMPRESA
                               and OA.REVENDA  = FV.REVENDA
                               and OA.VENDEDOR = FV.VENDEDOR
                               and OOS.EMPRESA = CAC.EMPRESA
                               and OOS.REVENDA = CAC.REVENDA
                               and OOS.CONTATO = CAC.CONTATO
                               and OOS.EMPRESA = OS.EMPRESA
                               and OOS.REVENDA = OS.REVENDA
                               and OOS.CONTATO = OS.CONTATO
                               and OOS.SITUACAO_OS <> 7 ";

            // The consultant filter is added only for a non-empty selection.
            // CNPUtils.AjustaInSelect builds the FV.VENDEDOR condition from the selection text,
            // and without a selection every consultant is included.
            if(!string.IsNullOrEmpty(request.SelRegistroConsultor))
            {
                sql += @"      and " + CNPUtils.AjustaInSelect("FV.VENDEDOR", request.SelRegistroConsultor, "in", 995, false) + " ";
            }

            // The type letter and the inclusive BETWEEN on OOS.{0} are filled per branch, so each
            // copy filters on its own end-date column.
            sql += @"          and OS.TIPO_SERVICO_OS = '{1}'
                               and OOS.{0} between {2} and {3} ";

            // {4} is parenthesised so the helper's condition is combined as one term with the ANDs
            // before it. The GROUP BY merges identical joined rows, and it keeps the solicitation
            // key columns so each subquery total stays tied to its own solicitation.
            sql += @"          and ( {4} )
                          group by FV.VENDEDOR,
                                   OOS.{0},
                                   OOS.NRO_OS,
                                   OS.TIPO_SERVICO,
                                   Cliente,
                                   OA.MODELO,
                                   OA.ANO_MODELO,
                                   OA.ANO_FABRICACAO,
                                   FV.NOME,
                                   OS.EMPRESA,
                                   OS.REVENDA,
                                   OS.CONTATO,
                                   OS.NRO_SOLICITACAO ";

            // The template is never run on its own; only the four-branch union text reaches
            // ObterLista, which maps the rows to the response type by column alias.
            return DbContext.ObterLista<InfoCheckListStarClassAnaliticoResponse>(GerarUnionSQL(sql, request, identDocFis, identDocJur), transaction: transaction);
        }

        /// <summary>
        /// Converts both dates once with CNPUtils.DataPSql for the current BancoDeDados and builds
        /// the empresa/revenda condition on the OOS columns, then reuses them in all four branches.
        /// If cpfCliente or cnpjCliente is left null, string.Format inserts empty text in its
        /// place.
        /// </summary>
        private string GerarUnionSQL(string sql, InfoCheckListStarClassRequest request, string cpfCliente = null, string cnpjCliente = null)
        {
            var dataInicialEncerramento = CNPUtils.DataPSql(request.DataInicialEncerramento, BancoDeDados);
            var dataFinalEncerramento = CNPUtils.DataPSql(request.DataFinalEncerramento, BancoDeDados);
            var selecaoEmpRev = CNPUtils.SQLEmpresaRevendaCNPUtils(request.SelRegistroEmpresaRevenda, "OOS.EMPRESA", "OOS.REVENDA");

            var sb = new StringBuilder();

            // Each branch pairs an end-date column with a type letter: DTA_FIM_EXTERNO with 'E',
            // DTA_FIM_INTERNO with 'I', DTA_FIM_GARANTIA with 'G' and DTA_FIM_REVISAO with 'R'.
            // For example, an OS of type 'I' whose DTA_FIM_INTERNO falls in the range comes from
            // the second branch only.
            sb.AppendLine(string.Format(sql, "DTA_FIM_EXTERNO", "E", dataInicialEncerramento, dataFinalEncerramento, selecaoEmpRev, cpfCliente, cnpjCliente));
            // UNION needs matching column lists, which the shared template guarantees. It also
            // drops rows that are identical across branches.
            sb.AppendLine(" union ");
            sb.AppendLine(string.Format(sql, "DTA_FIM_INTERNO", "I", dataInicialEncerramento, dataFinalEncerramento, selecaoEmpRev, cpfCliente, cnpjCliente));
            sb.AppendLine(" union ");
            sb.AppendLine(string.Format(sql, "DTA_FIM_GARANTIA", "G", dataInicialEncerramento, dataFinalEncerramento, selecaoEmpRev, cpfCliente, cnpjCliente));
            sb.AppendLine(" union ");
            sb.AppendLine(string.Format(sql, "DTA_FIM_REVISAO", "R", dataInicialEncerramento, dataFinalEncerramento, selecaoEmpRev, cpfCliente, cnpjCliente));

            return sb.ToString();
        }

        /// <summary>
        /// Fetches one OS by empresa, revenda and number, together with its invoice header, reached
        /// through OFI_FICHA_MOVIMENTO and FAT_MOVIMENTO_CAPA. The left joins leave the invoice and
        /// consultant fields null when those rows are missing. GER_USUARIO is joined only on
        /// :Usuario, so NomeUsuarioBaixa is always the name of the user passed in, not a value
        /// stored on the OS.
        /// </summary>
        public OfiOrdemServicoCupomRevisaoDadosAdicionaisModel OfiOrdemServicoCupomRevisaoDadosAdicionais(int empresa, int revenda, int nroOs, int usuario)
        {
            string sql = @"SELECT
	                                FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
	                                FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
	                                FMC.TOT_NOTA_FISCAL ValRevisao,
	                                OA.VENDEDOR Consultor,
	                                FV.NOME NomeConsultor,
	                                GU.NOME NomeUsuarioBaixa,
	                                OOS.NRO_OS NroOs,
	                                FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
	                                OOS.KILOMETRAGEM Kilometragem,
	                                OA.CHASSI Chassi,
	                                OOS.DTA_FIM_REVISAO DtaRevisao
                                FROM
	                                OFI_ORDEM_SERVICO OOS
                                LEFT JOIN OFI_SERVICO_OS OSO ON
	                                OOS.EMPRESA = OSO.EMPRESA
	                                AND OOS.REVENDA = OSO.REVENDA
	                                AND OOS.NRO_OS = OSO.NRO_OS
                                INNER JOIN OFI_ATENDIMENTO OA ON
	                                OA.EMPRESA = OOS.EMPRESA
	                                AND OA.REVENDA = OOS.REVENDA
	                                AND OA.CONTATO = OOS.CONTATO
                                LEFT JOIN FAT_VENDEDOR FV ON
	                                FV.EMPRESA = OA.EMPRESA
	                                AND FV.REVENDA = OA.REVENDA
	                                AND FV.VENDEDOR = OA.VENDEDOR
                                LEFT JOIN GER_USUARIO GU ON
	                                GU.USUARIO = :Usuario
                                LEFT JOIN OFI_FICHA_MOVIMENTO OFM ON
	                                OOS.EMPRESA = OFM.EMPRESA
	                                AND OOS.REVENDA = OFM.REVENDA
	                                AND OOS.NRO_OS = OFM.NRO_OS
                                LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON
	                                OFM.EMPRESA = FMC.EMPRESA
	                                AND OFM.REVENDA = FMC.REVENDA
	                                AND OFM.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
	                                AND OFM.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
	                                AND OFM.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
	                                AND OFM.CONTADOR = FMC.CONTADOR
                                WHERE
	                                OOS.EMPRESA = :Empresa
	                                AND OOS.REVENDA = :Revenda
	                                AND OOS.NRO_OS = :NroOs";
            // The anonymous object's property names match the :Empresa, :Revenda, :NroOs and
            // :Usuario parameters.
            return DbContext.Obter<OfiOrdemServicoCupomRevisaoDadosAdicionaisModel>(sql, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs, Usuario = usuario });
        }

        /// <summary>
        /// Lists OS records for revision coupons that have no row in RENNOTIA_CUPOM_REVISAO yet.
        /// The caller must supply a date bound or an OS number.
        /// </summary>
        public List<OfiOrdemServicoCupomRevisaoModel> ObterListaOrdemServicoCupomRevisao(OfiOrdemServicoCupomRevisaoParametrosModel parametros)
        {
            // When either date is given, the two are compared. A lifted comparison with one null
            // side yields false, so a one-sided range passes, while an initial date of the 10th
            // with a final date of the 5th throws.
            if (parametros.PeriodoDataInicial != null || parametros.PeriodoDataFinal != null)
            {
                if (parametros.PeriodoDataInicial > parametros.PeriodoDataFinal)
                    throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
            }
            else
            {
                // This branch runs only when both dates are null, so it throws only when NroOs is
                // null too, which makes at least one filter mandatory.
                if (parametros.PeriodoDataInicial == null && parametros.PeriodoDataFinal == null && parametros.NroOs == null)
                    throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            // All joins are inner, so an OS is listed only if its attendance chassis also has a
            // row in OFI_FICHA_SEGUIMENTO and its contact links to a client.
            var query = @"SELECT
	                                OS.EMPRESA Empresa,
	                                OS.REVENDA Revenda,
	                                OS.NRO_OS NroOs,
	                                OS.DTA_EMISSAO DtaEmissao,
	                                OS.DTA_FIM_REVISAO DtaFimRevisao,
	                                OS.KILOMETRAGEM Kilometragem,
	                                FS.PLACA Placa,
	                                FS.CHASSI Chassi,
	                                FS.DTA_VENDA DtaVenda,
	                                CL.CLIENTE Cliente,
	                                CL.NOME Nome
                                FROM
	                                OFI_ORDEM_SERVICO OS
                                INNER JOIN OFI_ATENDIMENTO AD
                                 ON
	                                (OS.EMPRESA = AD.EMPRESA
		                                AND
                                 OS.REVENDA = AD.REVENDA
		                                AND
                                 OS.CONTATO = AD.CONTATO)
                                INNER JOIN CAC_CONTATO CO
                                 ON
	                                (OS.EMPRESA = CO.EMPRESA
		                                AND
                                 OS.REVENDA = CO.REVENDA
		                                AND
                                 OS.CONTATO = CO.CONTATO)
                                INNER JOIN FAT_CLIENTE CL
                                 ON
	                                (CO.CLIENTE = CL.CLIENTE)
                                INNER JOIN OFI_FICHA_SEGUIMENTO FS
                                 ON
	                                (AD.CHASSI = FS.CHASSI)
                                WHERE
	                                OS.EMPRESA = :Empresa
	                                AND OS.REVENDA = :Revenda";
            // The subquery is correlated on empresa, revenda and OS number and returns OS.EMPRESA
            // when it finds a row. NOT IN is therefore true exactly when the OS has no coupon row
            // yet.
            query += @" AND OS.EMPRESA NOT IN (
	                                SELECT
		                                RENNOTIA_CR.EMPRESA
	                                FROM
		                                RENNOTIA_CUPOM_REVISAO RENNOTIA_CR
	                                WHERE
		                                RENNOTIA_CR.EMPRESA = OS.EMPRESA
		                                AND RENNOTIA_CR.REVENDA = OS.REVENDA
		                                AND RENNOTIA_CR.NRO_OS = OS.NRO_OS 
                                 )";

            // Each bound is appended only when set, and both are inclusive. The values bind from
            // parametros by property name.
            if (parametros.PeriodoDataInicial != null)
                query += " AND OS.DTA_FIM_REVISAO >= :PeriodoDataInicial";
            if (parametros.PeriodoDataFinal != null)
                query += " AND OS.DTA_FIM_REVISAO <= :PeriodoDataFinal";
            if (parametros.NroOs != null)
                query += " AND OS.NRO_OS = :NroOs";

            // SERVICO_REVISAO is always restricted to 9, and the results are ordered by OS number.
            query += " AND OS.SERVICO_REVISAO IN (9)";
            query += " ORDER BY OS.NRO_OS";

            var ret = DbContext.ObterLista<OfiOrdemServicoCupomRevisaoModel>(query, parametros);

            // NumeroProgressivo is the last six characters of the chassis, so a 17-character
            // chassis ending in 1234567 yields 234567. A chassis of exactly six characters is used
            // whole, and a shorter or null one leaves the field unset.
            ret.ForEach(x =>
            {
                if (x.Chassi != null && x.Chassi.Length >= 6)
                    x.NumeroProgressivo = x.Chassi.Substring(((x.Chassi.Length) - 6));
            });

            return ret;
        }

        /// <summary>
        /// The comma joins act as inner joins, so the method returns the emission date, department,
        /// contact and client only when the OS links all the way to a client row.
        /// </summary>
        public ObterDadosOrdemServicoNroOsResponseModel ObterDadosOrdemServicoNroOs(ObterDadosOrdemServicoNroOsRequestModel pFiltro, IDbTransaction transaction = null)
        {
            var query = @"SELECT OS.DTA_EMISSAO DtaEmissao
	                                ,ATENDE.DEPARTAMENTO Departamento
	                                ,CONT.CONTATO Contato
                                    ,CLI.CLIENTE Cliente
	                                ,CLI.NOME Nome
                                FROM OFI_ORDEM_SERVICO OS
	                                ,OFI_ATENDIMENTO ATENDE
	                                ,CAC_CONTATO CONT
	                                ,FAT_CLIENTE CLI 
                                WHERE OS.EMPRESA = :Empresa
	                                AND OS.REVENDA = :Revenda
	                                AND OS.NRO_OS = :NroOs
	                                AND ATENDE.EMPRESA = OS.EMPRESA
	                                AND ATENDE.REVENDA = OS.REVENDA
	                                AND ATENDE.CONTATO = OS.CONTATO
	                                AND CONT.EMPRESA = ATENDE.EMPRESA
	                                AND CONT.REVENDA = ATENDE.REVENDA
	                                AND CONT.CONTATO = ATENDE.CONTATO
	                                AND CLI.CLIENTE = CONT.CLIENTE";

            return DbContext.Obter<ObterDadosOrdemServicoNroOsResponseModel>(query, pFiltro, transaction);

        }

        public ObterOrdemServicoConjuntoGwmResponseModel ObterOrdemServicoConjuntoGwm(ObterOrdemServicoConjuntoGwmRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Validation runs before the query, so a zero key throws without touching the
            // database, while null keys pass through.
            ValidaParametros(pFiltro.Empresa, pFiltro.Revenda, pFiltro.NroOs);

            // The left joins keep DtaEmissao when the contact or client is missing, and Nome is
            // then null.
            var query = @"SELECT OFI.DTA_EMISSAO DtaEmissao
	                                    ,FCL.NOME Nome
                                        FROM OFI_ORDEM_SERVICO OFI
                                        LEFT JOIN CAC_CONTATO CAC ON (
		                                        CAC.EMPRESA = OFI.EMPRESA
		                                        AND CAC.REVENDA = OFI.REVENDA
		                                        AND CAC.CONTATO = OFI.CONTATO
		                                        )
                                        LEFT JOIN FAT_CLIENTE FCL ON (FCL.CLIENTE = CAC.CLIENTE)
                                        WHERE OFI.EMPRESA = :Empresa
	                                        AND OFI.REVENDA = :Revenda
	                                        AND OFI.NRO_OS = :NroOs";


            return DbContext.Obter<ObterOrdemServicoConjuntoGwmResponseModel>(query, pFiltro, transaction);
        }

        /// <summary>
        /// Rejects only explicit zeros, in the order empresa, revenda, OS number, so when empresa
        /// and revenda are both 0 the empresa message is reported. Each failure throws
        /// BeltaroException with code 412, and null values are accepted.
        /// </summary>
        public static void ValidaParametros(int? empresa, int? revenda, int? nroOs)
        {
            if (empresa != null && empresa == 0)
                throw new BeltaroException(strEmpresa, null, 412);

            if (revenda != null && revenda == 0)
                throw new BeltaroException(strRevenda, null, 412);

            if (nroOs != null && nroOs == 0)
                throw new BeltaroException(strNroOs, null, 412);

        }

        public List<int> ObterNroOsPorCheckin(int pEmpresa, int pRevenda, long pNroCheckin, IDbTransaction transaction = null)
        {
            // Returns every OS number that shares the check-in in this empresa/revenda. The list
            // is empty when none match.
            var sql = @"Select NRO_OS
                            From OFI_ORDEM_SERVICO
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NRO_CHECKIN = :NroCheckin";
            var listaNrosOS = DbContext.ObterListaScalar<int>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, NroCheckin = pNroCheckin }, transaction);
            return listaNrosOS;
        }

        public long? ObterNroCheckin(int pEmpresa, int pRevenda, int pNroOs, IDbTransaction transaction = null)
        {
            // The nullable return type leaves room for an OS that has no check-in number.
            var sql = @"Select NRO_CHECKIN
                            From OFI_ORDEM_SERVICO
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NRO_OS = :NroOs";
            var nroCheckin = DbContext.ObterScalar<long?>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, NroOs = pNroOs }, transaction);
            return nroCheckin;
        }

        public bool AtualizaNroCheckin(AtualizaCheckinRequest pRequest, IDbTransaction transaction = null)
        {
            // NrosOS is a collection bound to the IN list, so one statement sets the same check-in
            // on every listed OS.
            string sql = @"
                        UPDATE OFI_ORDEM_SERVICO 
                        SET    NRO_CHECKIN = :NroCheckin
                        WHERE  EMPRESA     = :Empresa
                           AND REVENDA     = :Revenda
                           AND NRO_OS     in :NrosOS";

            // Returns true when at least one row changed and false when no listed OS matched.
            var quantidadeAfetada = DbContext.Execute(sql, pRequest, transaction) > 0;
            return quantidadeAfetada;
        }

        /// <summary>
        /// Lists stopped OS records, each with its stop details attached. The first query picks the
        /// OS rows and ConsultaOSParadaDetalhado supplies the details.
        /// </summary>
        public List<ConsultaOSParadasModel> ConsultaOSParada(ConsultaOSParadaRequest request)
        {
            // An OS qualifies when it has a service item in 'P'. The NOT IN drops any OS of the
            // same empresa/revenda that also has an item in 'A' or 'E', so OS 10 with items 'P'
            // and 'A' is excluded, while OS 11 with only 'P' items is kept. DISTINCT collapses the
            // repeated rows that several 'P' items produce.
            string sql = @"SELECT DISTINCT 
                               OAT.PLACA Placa, 
                               OSO.NRO_OS NroOs, 
                               FC.NOME Cliente, 
                               OOS.DTA_EMISSAO DtaEmissao
                            FROM 
                               OFI_ORDEM_SERVICO OOS 
                            INNER JOIN OFI_SERVICO_OS OSO ON 
                               (OOS.EMPRESA = OSO.EMPRESA 
                                AND OOS.REVENDA = OSO.REVENDA 
                                AND OOS.NRO_OS = OSO.NRO_OS) 
                            INNER JOIN OFI_ATENDIMENTO OAT ON 
                               (OAT.EMPRESA = OOS.EMPRESA 
                                AND OAT.REVENDA = OOS.REVENDA 
                                AND OAT.CONTATO = OOS.CONTATO) 
                            INNER JOIN CAC_CONTATO CC ON 
                               (CC.EMPRESA = OAT.EMPRESA 
                                AND CC.REVENDA = OAT.REVENDA 
                                AND CC.CONTATO = OAT.CONTATO) 
                            INNER JOIN FAT_CLIENTE FC ON 
                               (FC.CLIENTE = CC.CLIENTE) 
                            WHERE 
                               OOS.EMPRESA = :Empresa
                               AND OOS.REVENDA = :Revenda
                               AND OSO.SITUACAO = 'P' 
                               AND OSO.NRO_OS NOT IN (
                                  SELECT 
                                     OSO2.NRO_OS 
                                  FROM 
                                     OFI_SERVICO_OS OSO2 
                                  WHERE 
                                     OSO2.EMPRESA = OSO.EMPRESA
                                     AND OSO2.REVENDA = OSO.REVENDA
                                     AND OSO2.SITUACAO IN ('A', 'E')
                               )";

            if (!string.IsNullOrEmpty(request.Placa))
            {
                sql += " and OAT.PLACA = :Placa";
            }
            // A null or zero NroOs skips the filter.
            if (request.NroOs.GetValueOrDefault() != 0)
            {
                sql += " and OSO.NRO_OS = :NroOs";
            }

            sql += @" ORDER BY
                        OSO.NRO_OS";

            List<ConsultaOSParadasModel> listaOSParadas = DbContext.ObterLista<ConsultaOSParadasModel>(sql, request);

            // The details are loaded for the whole empresa/revenda, ignoring the plate and number
            // filters; the loop below keeps only those whose NroOs matches a listed OS.
            var listaDetalhada = ConsultaOSParadaDetalhado(request.Empresa, request.Revenda);

            foreach (var item in listaOSParadas)
            {
                // Each OS gets a fresh list, so an OS without detail rows ends with an empty list
                // rather than null.
                item.Detalhes = new List<ConsultaOSParadasDetalhadaModel>();

                // The nested scan keeps the detail query's order, so each OS's details stay sorted
                // by closing date.
                foreach (var detalhado in listaDetalhada)
                {
                    if (item.NroOs == detalhado.NroOs)
                    {
                        item.Detalhes.Add(detalhado);
                    }
                }
            }

            return listaOSParadas;
        }

        public List<ConsultaOSParadasDetalhadaModel> ConsultaOSParadaDetalhado(int empresa, int revenda)
        {
            // Returns one row per labor and mechanic record of items in 'P', with 'NAO INFORMADO'
            // when no stop reason joins. The ordering by OS number and then closing date carries
            // through into ConsultaOSParada.
            var sql = @"SELECT DISTINCT
                                CDT.NRO_OS NroOs,
                                MAO.DES_MAODEOBRA DesMaodeobra,
                                CDT.DTA_ENCERRAMENTO DtaEncerramento,
                                COALESCE(GM.DES_MOTIVO, 'NAO INFORMADO') DesMotivo,
                                OM.NOME NomeMecanico
                            FROM
                                OFI_CDT CDT
                            INNER JOIN OFI_SERVICO_OS OSO ON
                                CDT.EMPRESA = OSO.EMPRESA AND
                                CDT.REVENDA = OSO.REVENDA AND
                                CDT.NRO_OS = OSO.NRO_OS AND
                                CDT.SERVICO = OSO.SERVICO
                            INNER JOIN OFI_SERVICO SER ON
                                SER.EMPRESA = OSO.EMPRESA AND
                                SER.SERVICO = OSO.SERVICO
                            INNER JOIN OFI_MAODEOBRA MAO ON
                                MAO.EMPRESA = SER.EMPRESA AND
                                MAO.MAODEOBRA = SER.MAODEOBRA
                            INNER JOIN OFI_MECANICO OM ON
                                OM.EMPRESA = CDT.EMPRESA AND
                                OM.REVENDA = CDT.REVENDA AND
                                OM.MECANICO = CDT.MECANICO
                            LEFT JOIN GER_MOTIVO GM ON
                                GM.EMPRESA = CDT.EMPRESA AND
                                GM.MOTIVO = CDT.MOTIVO_PARADA
                            WHERE
                                CDT.EMPRESA = :empresa
                            AND CDT.REVENDA = :revenda
                            AND OSO.SITUACAO = 'P'
                            ORDER BY
                                CDT.NRO_OS,
                                CDT.DTA_ENCERRAMENTO";


            // The lowercase property names match the :empresa and :revenda parameters.
            return DbContext.ObterLista<ConsultaOSParadasDetalhadaModel>(sql, new { empresa, revenda });
        }

        public List<VeiculosComOsModelModel> PesquisaVeiculosComOS(ObterVeiculosComOsRequest request)
        {
            // Picks OS records whose SITUACAO_OS is 0 and that have a service item in 'O'. It
            // skips any plate already listed in OFI_VEICULOS_PARADOS for the same empresa/revenda.
            string sql = @" SELECT DISTINCT
                                OAT.PLACA Placa,
                                OAT.CONTATO Contato,
                                OAT.CHASSI Chassi,
                                OAT.MODELO Modelo,
                                OOS.NRO_OS NroOs,
                                OAT.DTA_PREVISTA DtaPrevista
                            FROM
                                OFI_ORDEM_SERVICO OOS
                            INNER JOIN
                                OFI_SERVICO_OS OSO ON
                                OSO.EMPRESA = OOS.EMPRESA AND
                                OSO.REVENDA = OOS.REVENDA AND
                                OSO.NRO_OS = OOS.NRO_OS
                            INNER JOIN
                                OFI_ATENDIMENTO OAT ON
                                OAT.EMPRESA = OOS.EMPRESA AND
                                OAT.REVENDA = OOS.REVENDA AND
                                OAT.CONTATO = OOS.CONTATO
                            WHERE
                                OOS.EMPRESA = :Empresa
                                AND OOS.REVENDA = :Revenda
                                AND OOS.SITUACAO_OS = 0
                                AND OSO.SITUACAO = 'O'
                                AND OAT.PLACA NOT IN (
                                    SELECT
                                        PLACA
                                    FROM
                                        OFI_VEICULOS_PARADOS OVP
                                    WHERE
                                        OVP.EMPRESA = OOS.EMPRESA AND
                                        OVP.REVENDA = OOS.REVENDA
                                )";
            if ((!string.IsNullOrEmpty(request.Placa)))
            {
                sql += " AND OAT.PLACA = :Placa";
            }

            // Only a positive NroOs adds the number filter, and the results are ordered by plate.
            if (request.NroOs > 0)
            {
                sql += " AND OOS.NRO_OS = :NroOs";
            }

            sql += " ORDER BY OAT.PLACA";

            var listaPesquisaVeiculosComOS = DbContext.ObterLista<VeiculosComOsModelModel>(sql, request);

            return listaPesquisaVeiculosComOS;
        }

        /// <summary>
        /// Sets the conclusion-alert date on one OS. The affected-row count is ignored, so an
        /// unknown OS number changes nothing and raises no error.
        /// </summary>
        public void UpdateDtaAlertaConclusaoOs(int empresa, int revenda, DateTime dtaAlertaConclusao, int nroOS, IDbTransaction transaction = null)
        {
            string sql = @" update OFI_ORDEM_SERVICO
                                   set DTA_ALERTA_CONCLUSAO = :dtaAlertaConclusao
                                   where EMPRESA = :empresa
                                     and REVENDA = :revenda
                                     and NRO_OS  = :nroOS ";

            DbContext.Execute(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                dtaAlertaConclusao = dtaAlertaConclusao,
                nroOS = nroOS
            }, transaction);
        }
	}
}
