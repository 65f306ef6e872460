/*
 * Reads and updates service orders in OFI_ORDEM_SERVICO, each identified by company, dealership
 * and order number, by running SQL through DbContext with named parameters. Most methods run a
 * single statement and join to the attendance, contact, client or category tables as needed; many
 * accept an optional IDbTransaction so the work can take part in a caller's transaction.
 * FechaOrdemServico builds its UPDATE from flags in the request and the dealership brand.
 * AbreElsaPro passes through AbreElsaProOs to AbreElsaProUrlOs, which checks the send state and
 * the chassis before it fills a URL template. Two paged list queries feed the warranty and
 * spreadsheet listings, and SelRegistroOfiOrdemServico prepares a selection of order situations.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Fabrica;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
 using MelveLin.Geral.Modulos;
 using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Text;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.ExceptionManager;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Returns the order header together with its attendance type, client (including
        /// PRECO_GARANTIA_PECAS), vehicle model and per-service flags, read inside the caller's
        /// transaction when one is given.
        /// </summary>
        public OfiOrdemServicoDadosClientePorOs ObterDadosClientePorOs(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            // The implicit joins are all inner. An order without a matching attendance, contact,
            // client or model row therefore produces no row. The model is matched by company and
            // MODELO only, not by dealership.
            var sql = @" select OS.EMPRESA as Empresa,
                                    OS.REVENDA as Revenda,
                                    OS.NRO_OS as NroOs,
                                    OS.DTA_EMISSAO as DtaAbertura,
                                    OS.CONTATO as Contato,
                                    OS.SITUACAO_LANCAMENTO as SituacaoLancamento,
                                    ATE.TIPO_ATENDIMENTO as TipoAtendimento,
                                    CLI.CLIENTE as Cliente,
                                    CLI.NOME as NomeCliente,
                                    CLI.PRECO_GARANTIA_PECAS as PrecoGarantiaPecas,
                                    MOD.DES_MODELO as DesModelo,
                                    MOD.MODELO as Modelo,
                                    OS.SERVICO_PMS_SCANIA as ServicoPmsScania,
                                    OS.SERVICO_EXTERNO as ServicoExterno,        
                                    OS.SERVICO_INTERNO as ServicoInterno,
                                    OS.SERVICO_GARANTIA as ServicoGarantia,
                                    OS.SERVICO_REVISAO as ServicoRevisao
                               from OFI_ORDEM_SERVICO OS,
                                    OFI_ATENDIMENTO ATE,
                                    CAC_CONTATO CONT,
                                    FAT_CLIENTE CLI,
                                    VEI_MODELO MOD
                              where OS.EMPRESA = :empresa
                                and OS.REVENDA = :revenda
                                and OS.NRO_OS = :nroOs
                                and ATE.EMPRESA = OS.EMPRESA
                                and ATE.REVENDA = OS.REVENDA
                                and ATE.CONTATO = OS.CONTATO
                                and CONT.EMPRESA = ATE.EMPRESA
                                and CONT.REVENDA = ATE.REVENDA
                                and CONT.CONTATO = ATE.CONTATO
                                and CLI.CLIENTE = CONT.CLIENTE
                                and MOD.EMPRESA = ATE.EMPRESA
                                and MOD.MODELO = ATE.MODELO ";


            return DbContext.Obter<OfiOrdemServicoDadosClientePorOs>(sql, new { empresa, revenda, nroOs }, transaction);
        }

        /// <summary>
        /// Closes an order in one UPDATE. It writes SituacaoOs and the closing dates, and it also
        /// finishes each service kind whose request flag is 1.
        /// </summary>
        public void FechaOrdemServico(FechaOrdemServicoRequest request, IDbTransaction transaction = null)
        {

            // The brand is read on every call, but only the PMS branch below uses it.
            var marca = new GerRevendaModulo(request.Empresa, request.Revenda).Marca;

            #region UPDATE
            // The base SET clause always has these three columns. That is why every optional
            // fragment appended below can start with a comma.
            var sql = $@"UPDATE OFI_ORDEM_SERVICO 
                SET 
                    SITUACAO_OS = :SituacaoOs, 
                    DTA_ENCERRAMENTO = :data, 
                    DTA_HORA_ENCERRAMENTO = :dataHoraAtual ";

            // Each optional block adds its column and end date only when its flag is exactly 1.
            // Services whose flag is any other value keep their current status and dates.
            if (request.ServicoInterno == 1)
            {
                sql += @"
                    , SERVICO_INTERNO = 9, 
                    DTA_FIM_INTERNO = :data ";
            }

            if (request.ServicoExterno == 1)
            {
                sql += @"
                    , SERVICO_EXTERNO = 9, 
                    DTA_FIM_EXTERNO = :data ";
            }

            if (request.ServicoRevisao == 1)
            {
                sql += $@"
                    , SERVICO_REVISAO = 9, 
                    DTA_FIM_REVISAO = :data ";
            }

            if (request.ServicoGarantia == 1)
            {
                sql += $@"
                    , SERVICO_GARANTIA = 9, 
                    DTA_FIM_GARANTIA = :data ";
            }

            // The PMS service is closed only when the dealership brand is "SCA" and the flag is 1.
            // For any other brand the flag is ignored.
            if (marca == "SCA" && request.ServicoPmsScania == 1)
            {
                sql += $@"
                    , SERVICO_PMS_SCANIA = 9, 
                    DTA_FIM_PMS_SCANIA = :data ";
            }

            // A franchise flag of 1 resets SITUACAO_FRANQUIA to 0 in the same statement.
            if (request.SituacaoFranquia == 1)
            {
                sql += $@"
                    , SITUACAO_FRANQUIA = 0 ";
            }

            // The WHERE clause is appended after all optional SET fragments. Adding a fragment
            // after this point would place it inside the WHERE clause.
            sql += $@"
                WHERE 
                    EMPRESA = :Empresa AND REVENDA = :Revenda AND NRO_OS = :NroOs ";
            #endregion

            // Now is read once, so both closing columns describe the same instant. For example,
            // closing at 14:35 stores 14:35 in DTA_HORA_ENCERRAMENTO, while DTA_ENCERRAMENTO and
            // every DTA_FIM_* column get that day at midnight.
            var now = DateTime.Now;
            DbContext.Execute(sql, new { request.Empresa, request.Revenda, request.NroOs, request.SituacaoOs, dataHoraAtual = now, data = now.Date }, transaction);
        }

        /// <summary>
        /// Reports whether another order in situation 0 or 1 (ABERTA or ANDAMENTO in the labels of
        /// SelRegistroOfiOrdemServico) already holds this prism number and colour.
        /// </summary>
        public bool PrismaJaUtilizado(int empresa, int revenda, int? nroPrisma, string corPrisma)
        {
            // In SQL a null prism number or colour never matches by equality, so a null argument
            // gives a count of 0 and the method returns false.
            var sql = @"select coalesce(count(NRO_OS),0) NRO_OS 
                    from OFI_ORDEM_SERVICO 
                   where EMPRESA = :empresa
                     and REVENDA = :revenda
                     and NRO_PRISMA = :nroPrisma
                     and COR_PRISMA = :corPrisma
                     and SITUACAO_OS in (0,1) ";

            // This query takes no transaction argument. Any comparison of a null int? with 0 is
            // false, so only a positive count returns true.
            return DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, nroPrisma, corPrisma }) > 0;
        }

        /// <summary>
        /// Lists every order whose attendance has this chassis, issued at or after dtaEmissao,
        /// oldest first, with ties broken by order number.
        /// </summary>
        public List<OrdemServicoVeiculoModel> ObtemOrdemServicoVeiculo(string chassi, DateTime dtaEmissao)
        {
            // dtaEmissao is compared as given, without the PrimeiraHora widening used elsewhere. A
            // value carrying a time of 10:00 leaves out orders stored with an earlier time on the
            // same day.
            StringBuilder query = new StringBuilder(@"SELECT OS.EMPRESA Empresa, OS.REVENDA Revenda, OS.DTA_EMISSAO DtaEmissao, OS.NRO_OS NroOs
                    FROM OFI_ORDEM_SERVICO OS, OFI_ATENDIMENTO ATE 
                    WHERE ATE.CHASSI = :chassi
                    AND OS.EMPRESA = ATE.EMPRESA 
                    AND OS.REVENDA = ATE.REVENDA 
                    AND OS.CONTATO = ATE.CONTATO 
                    AND OS.DTA_EMISSAO >= :dtaEmissao
                    ORDER BY OS.DTA_EMISSAO, OS.NRO_OS");

            return DbContext.ObterLista<OrdemServicoVeiculoModel>(query.ToString(), new { chassi, dtaEmissao }, paginado: true);
        }

        /// <summary>
        /// Finds the client of an order through its contact row, which is joined on company,
        /// dealership and contact.
        /// </summary>
        public int? RetornaClienteOs(int empresa, int revenda, int nroOs)
        {
            var sql = @"select CC.CLIENTE from OFI_ORDEM_SERVICO OOS 
                           inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA 
                                                    and CC.REVENDA = OOS.REVENDA 
                                                    and CC.CONTATO = OOS.CONTATO)
                        where OOS.EMPRESA = :empresa
                                 and OOS.REVENDA = :revenda
                                 and OOS.NRO_OS = :nroOs ";

            return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// Walks order, contact, client and client category to return the category's
        /// CONSUMIDOR_FINAL flag. Because every join is inner, a break anywhere in the chain yields
        /// no row.
        /// </summary>
        public char? RetornaConsumidorFinal(int empresa, int revenda, int nroOs)
        {
            var sql = @"select FCC.CONSUMIDOR_FINAL 
                        from OFI_ORDEM_SERVICO OOS 
                       inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA 
                                                and CC.REVENDA = OOS.REVENDA 
                                                and CC.CONTATO = OOS.CONTATO) 
                       inner join FAT_CLIENTE FCL on (FCL.CLIENTE = CC.CLIENTE) 
                       inner join FAT_CATEGORIA_CLIENTE FCC on (FCC.CATEGORIA = FCL.CATEGORIA) 
                       where OOS.EMPRESA = :empresa
                         and OOS.REVENDA = :revenda
                         and OOS.NRO_OS = :nroOs ";

            return DbContext.ExecuteScalar<char?>(sql, new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// Returns the SERVICO_FEITO_FORA_REVENDA flag of the order's category (OFI_CATEGORIA_OS),
        /// matched on company, dealership and CATEGORIA_OS.
        /// </summary>
        public char? RetornaServicoFeitoForaRevenda(int empresa, int revenda, int nroOs)
        {
            var sql = @"Select OCT.SERVICO_FEITO_FORA_REVENDA 
                     from OFI_ORDEM_SERVICO OOS, OFI_CATEGORIA_OS OCT
                     where OOS.EMPRESA = :empresa
                       and OOS.REVENDA = :revenda
                       and OOS.NRO_OS  = :nroOs
                       and OCT.EMPRESA = OOS.EMPRESA
                       and OCT.REVENDA = OOS.REVENDA
                       and OCT.CATEGORIA_OS = OOS.CATEGORIA_OS ";

            return DbContext.ExecuteScalar<char?>(sql, new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// Checks whether a requested service on this contact is marked to be taxed under PCC.
        /// </summary>
        public char? RetornaTributaServicoPcc(int empresa, int revenda, long contato, int servico, int nroOs)
        {
            // The final filter on SER.TRIBUTA_SERVICO_DE_PCC = 'S' discards the rows the LEFT JOIN
            // would keep with nulls, so the result is either 'S' or no row. The EXISTS clause asks
            // only that the contact have some service line on this order number; it does not
            // require the same service.
            var sql = @" SELECT SER.TRIBUTA_SERVICO_DE_PCC               
                      FROM OFI_SERVICO_SOLICITADO SS            
                      LEFT JOIN OFI_SERVICO SER                 
                        ON (SER.EMPRESA = SS.EMPRESA            
                        and SER.SERVICO = SS.SERVICO)           
                     WHERE SS.EMPRESA             = :empresa
                       AND SS.REVENDA             = :revenda
                       AND SS.CONTATO             = :contato
                       AND SS.SERVICO             = :servico
                       AND EXISTS (select 1 from OFI_SERVICO_OS oso     
                                   where oso.empresa     = ss.empresa   
                       						      and oso.revenda = ss.revenda   
                       						  		and oso.nro_os  = :nroOs
                       							  	and oso.contato = ss.contato ) 
                       AND SER.TRIBUTA_SERVICO_DE_PCC = 'S' ";

            return DbContext.ExecuteScalar<char?>(sql, new { empresa, revenda, contato, servico, nroOs }); ;
        }

        /// <summary>
        /// Overwrites both franchise values together. A caller that changes only one of them must
        /// pass the current value of the other.
        /// </summary>
        public void AlteraValFranquiaOs(int empresa, int revenda, int nroOs, decimal? ValFranquiaPecas, decimal? ValFranquiaServicos)
        {
            var sql = @"UPDATE OFI_ORDEM_SERVICO SET VAL_FRANQUIA_PECAS = :ValFranquiaPecas, VAL_FRANQUIA_SERVICOS = :ValFranquiaServicos
                                   WHERE EMPRESA = :empresa
                                     AND REVENDA = :revenda
                                     AND NRO_OS  = :nroOs ";
            DbContext.Execute(sql, new { empresa, revenda, nroOs, ValFranquiaPecas, ValFranquiaServicos });
        }

        /// <summary>
        /// Reads the issue date of one order, inside the caller's transaction when one is given.
        /// </summary>
        public DateTime? ObterDtaEmissao(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var sql = @"Select DTA_EMISSAO
                            From OFI_ORDEM_SERVICO
                            Where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and NRO_OS = :nroOs ";

            return DbContext.ObterScalar<DateTime?>(sql, new { empresa, revenda, nroOs }, transaction);
        }

        /// <summary>
        /// Takes the plate from the attendance row linked to the order, not from the vehicle
        /// record.
        /// </summary>
        public string RetornaPlacaVeiculo(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var sql = @"select 
                                      	OA.PLACA 
                                      from 
                                      	OFI_ORDEM_SERVICO OOS 
                                      inner join OFI_ATENDIMENTO OA on  
                                      	(OA.EMPRESA = OOS.EMPRESA 
                                      		and OA.REVENDA = OOS.REVENDA 
                                      		and OA.CONTATO = OOS.CONTATO) 
                                      where 
                                      	OOS.EMPRESA = :empresa
                                      	and OOS.REVENDA = :revenda
                                      	and OOS.NRO_OS = :nroOs ";

            return DbContext.ObterScalar<string>(sql, new { empresa, revenda, nroOs }, transaction);
        }


        /// <summary>
        /// Builds the external URL for a contact code after two checks that stop with a 412 error.
        /// The first is the send state from moduloVwbParametro; the second is the chassis rule
        /// below.
        /// </summary>
        public string AbreElsaProUrlOs(int empresa, int revenda, string contato, DateTime dtaContato)
        {
            var enviadoOrderService = moduloVwbParametro.RetornaEnviadoOrderService(empresa, revenda, contato, null);

            // A send state of "N" stops here, before any chassis lookup or URL work takes place.
            if (enviadoOrderService == "N")
            {
                throw new BeltaroException($"Registro sendo enviado ao ElsaPro. Favor aguarde o término da transmissão.", null, 412, "", null);
            }

            #region tratamento chassi
            string chassi;
            // The chassis is looked up only for codes that contain an X but do not start with one.
            // All X characters are removed and the rest is read as the contact number; for
            // example, "1234X" looks up contact 1234. Any other code, such as "1234G", gets the
            // placeholder "X" and so passes the check below.
            if (contato.Contains('X') && !contato.StartsWith('X'))
            {
                chassi = ofiAtendimentoModulo.ObterChassi(empresa, revenda, contato.Replace("X", "").ToLong());
            }
            else
            {
                chassi = "X";
            }


            // This check can fail only on the lookup branch, when ObterChassi returns null or
            // empty. The chassis value is used for this check alone and is not placed in the URL.
            if (string.IsNullOrEmpty(chassi))
            {
                throw new BeltaroException($"Chassi não informado. Informe o chassi para que o atendimento seja enviado ao ElsaPro.", null, 412, "", null);
            }

            #endregion

            var urlElsaPro = moduloVwbParametro.UrlElsapro(empresa, revenda);

            // The template's :CONTATO placeholder receives the code exactly as passed, X suffix
            // included.
            urlElsaPro = urlElsaPro.Replace(":CONTATO", contato);

            // The date is written as day.month.year with no zero padding. For example, a contact
            // on the fifth of March becomes "5.3." followed by the year.
            urlElsaPro = urlElsaPro.Replace(":DTA_CONTATO", $"{dtaContato.Day}.{dtaContato.Month}.{dtaContato.Year}");

            return urlElsaPro;
        }

        /// <summary>
        /// Only codigoOrigem 18 builds a URL; every other origin returns the empty string. The
        /// contato argument is not read here.
        /// </summary>
        public string AbreElsaPro(int empresa, int revenda, int codigoOrigem, DateTime dtaEmissao, string tipoServicoOs, int? nroOs = null, long? contato = null)
        {
            var retorno = "";

            // Origem O/S
            if (codigoOrigem == 18)
            {
                retorno = AbreElsaProOs(empresa, revenda, dtaEmissao, tipoServicoOs, nroOs);
            }

            return retorno;
        }

        private string AbreElsaProOs(int empresa, int revenda, DateTime dtaEmissao, string tipoServicoOs, int? nroOs)
        {
            var adicionaTipoServico = "";

            // The service type is appended to the order number unless it is "G" and
            // ILSVWAtualizado() returns true. Because of short-circuit evaluation, ILSVWAtualizado
            // runs only for type "G".
            if (tipoServicoOs != "G" || !ILSVWAtualizado())
            {
                adicionaTipoServico = tipoServicoOs;
            }

            // For order 1234, type "R" produces "1234R", and type "G" produces "1234" when
            // ILSVWAtualizado() is true. A null nroOs interpolates as empty, which leaves just the
            // type.
            return AbreElsaProUrlOs(empresa, revenda, $"{nroOs}{adicionaTipoServico}", dtaEmissao);
        }
        /// <summary>
        /// Records when service effectively started, but only once per order. The IS NULL guard
        /// keeps the first value, so a later call changes nothing and returns false.
        /// </summary>
        public bool AtualizaDataEfetivaIntServico(int Empresa, int Revenda, int NroOs, DateTime DataEfetiva, IDbTransaction transaction = null)
        {
            // The date is placed into the SQL text as a literal in the syntax of the detected
            // engine, rather than bound as a parameter, so the dialect has to be chosen first.
            var bancoAcesso = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            var sql = $@" UPDATE OFI_ORDEM_SERVICO SET
                          DTA_EFETIVA_INI_SERVICO = {CNPUtils.DataHoraPSql(DataEfetiva, bancoAcesso)}
                          WHERE  EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOs
                            AND DTA_EFETIVA_INI_SERVICO IS NULL ";

            return DbContext.Execute(sql, new { Empresa, Revenda, NroOs, DataEfetiva }, transaction) > 0;
        }
        /// <summary>
        /// Stamps the order with the current time each time it is called, overwriting any earlier
        /// value, using the same engine-specific literal as above.
        /// </summary>
        public void AtualizaDataAlteracaoOs(int Empresa, int Revenda, int NroOs, IDbTransaction transaction = null)
        {
            var bancoAcesso = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            var sql = $@" UPDATE OFI_ORDEM_SERVICO SET
                          DTA_ULTIMA_ALTERACAO = {CNPUtils.DataHoraPSql(DateTime.Now, bancoAcesso)}
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOs";

            DbContext.Execute(sql, new { Empresa, Revenda, NroOs }, transaction);
        }

        /// <summary>
        /// Lists warranty orders for one dealership. Plate, model, engine, client and chassis are
        /// each filled by a scalar subquery through the order's attendance. The base filters are:
        /// situation other than 7, SERVICO_GARANTIA above 0, and either warranty parts or warranty
        /// service lines.
        /// </summary>
        public List<OfiOrdemServicoSolicitacaoGarantiaModel> ObterListaOfiOrdemServidoSolicitacaoGarantia(OfiOrdemServicoSolicitacaoGarantiaParametrosModel parametros)
        {
            // The parts branch sums quantities per order across requests of type 'G' and keeps
            // only nonzero totals. An order whose lines are +2 and -2 sums to 0 and matches only
            // through the service branch, which accepts any service line whose service type is
            // 'G'.
            var query = @"SELECT
                                    OOS.EMPRESA Empresa,
                                    OOS.REVENDA Revenda,
                                    OOS.NRO_OS NroOs,
                                    OOS.DTA_EMISSAO DtaEmissao,
                                    OOS.DTA_ENCERRAMENTO DtaEncerramento,
                                    OOS.KILOMETRAGEM Kilometragem,
                                    OOS.DTA_FIM_GARANTIA DtaFimGarantia,
                                    (
                                    SELECT
                                        OFS.PLACA
                                    FROM
                                        OFI_ATENDIMENTO OFA,
                                        OFI_FICHA_SEGUIMENTO OFS
                                    WHERE
                                        OFA.EMPRESA = OOS.EMPRESA
                                        AND OFA.REVENDA = OOS.REVENDA
                                        AND OFA.CONTATO = OOS.CONTATO
                                        AND OFS.CHASSI = OFA.CHASSI) Placa,
                                    (
                                    SELECT
                                        OFS.MODELO
                                    FROM
                                        OFI_ATENDIMENTO OFA,
                                        OFI_FICHA_SEGUIMENTO OFS
                                    WHERE
                                        OFA.EMPRESA = OOS.EMPRESA
                                        AND OFA.REVENDA = OOS.REVENDA
                                        AND OFA.CONTATO = OOS.CONTATO
                                        AND OFS.CHASSI = OFA.CHASSI) Modelo,
                                    (
                                    SELECT
                                        OFS.MOTOR
                                    FROM
                                        OFI_ATENDIMENTO OFA,
                                        OFI_FICHA_SEGUIMENTO OFS
                                    WHERE
                                        OFA.EMPRESA = OOS.EMPRESA
                                        AND OFA.REVENDA = OOS.REVENDA
                                        AND OFA.CONTATO = OOS.CONTATO
                                        AND OFS.CHASSI = OFA.CHASSI) Motor,
                                    (
                                    SELECT
                                        CLIENTE
                                    FROM
                                        CAC_CONTATO
                                    WHERE
                                        EMPRESA = OOS.EMPRESA
                                        AND REVENDA = OOS.REVENDA
                                        AND CONTATO = OOS.CONTATO) Cliente,
                                    (
                                    SELECT
                                        CHASSI
                                    FROM
                                        OFI_ATENDIMENTO
                                    WHERE
                                        EMPRESA = OOS.EMPRESA
                                        AND REVENDA = OOS.REVENDA
                                        AND CONTATO = OOS.CONTATO) Chassi
                                FROM
                                    OFI_ORDEM_SERVICO OOS
                                WHERE
                                    OOS.EMPRESA = :Empresa
                                    AND OOS.REVENDA = :Revenda
                                    AND OOS.SITUACAO_OS <> 7
                                    AND OOS.SERVICO_GARANTIA > 0
                                    AND ((EXISTS (
                                    SELECT
                                        OPO.NRO_OS,
                                        SUM(OPO.QUANTIDADE) QUANTIDADE
                                    FROM
                                        OFI_PECA_OS OPO,
                                        OFI_SOLICITACAO SOL
                                    WHERE
                                        OPO.EMPRESA = OOS.EMPRESA
                                        AND OPO.REVENDA = OOS.REVENDA
                                        AND OPO.NRO_OS = OOS.NRO_OS
                                        AND SOL.EMPRESA = OPO.EMPRESA
                                        AND SOL.REVENDA = OPO.REVENDA
                                        AND SOL.CONTATO = OPO.CONTATO
                                        AND SOL.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
                                        AND SOL.TIPO_SERVICO_OS = 'G'
                                    GROUP BY
                                        OPO.NRO_OS
                                    HAVING
                                        SUM(OPO.QUANTIDADE) <> 0))
                                        OR (EXISTS (
                                        SELECT
                                            OSO.NRO_OS
                                        FROM
                                            OFI_SERVICO_OS OSO,
                                            OFI_TIPO_SERVICO OTS
                                        WHERE
                                            OSO.EMPRESA = OOS.EMPRESA
                                            AND OSO.REVENDA = OOS.REVENDA
                                            AND OSO.NRO_OS = OOS.NRO_OS
                                            AND OTS.EMPRESA = OSO.EMPRESA
                                            AND OTS.REVENDA = OSO.REVENDA
                                            AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO
                                            AND OTS.TIPO_SERVICO_OS = 'G')))";

            // SelecaoPor chooses one extra range filter: 0 filters by issue date, 1 by closing
            // date, 2 by order number. Any other value adds no range.
            if (parametros.SelecaoPor == 0)
            {
                query += " AND OOS.DTA_EMISSAO BETWEEN :DtaEmissaoInicial AND :DtaEmissaoFinal";
                // The issue range is widened to whole days, and the widened values are written
                // back into the caller's parametros object. A null date throws at .Value.
                parametros.DtaEmissaoInicial = parametros.DtaEmissaoInicial.Value.PrimeiraHora();
                parametros.DtaEmissaoFinal = parametros.DtaEmissaoFinal.Value.UltimaHora();
            }
            if (parametros.SelecaoPor == 1)
            {
                // Unlike the issue range, the closing dates are used exactly as supplied.
                query += " AND OOS.DTA_ENCERRAMENTO BETWEEN :DtaEncerramentoInicial AND :DtaEncerramentoFinal";
            }
            if (parametros.SelecaoPor == 2)
            {
                query += " AND OOS.NRO_OS BETWEEN :NroOsInicial AND :NroOsFinal";
            }

            // The whole parametros object is bound as the parameter source, so its property names
            // have to match the placeholders in the query.
            return DbContext.ObterLista<OfiOrdemServicoSolicitacaoGarantiaModel>(query, parametros, paginado: true);
        }

        /// <summary>
        /// One row per order for dealerships that have an RENNOTIA_PARAMETRO row: orders in situation 7,
        /// or other orders with a request in situation 6, 7 or 9. MIN collapses the several
        /// requests of an order to one service type.
        /// </summary>
        public List<OfiOrdemServicoPlanilhaOsModel> ObterListaOfiOrdemServidoPlanilhaOs(int empresa, int revenda, DateTime dtaEmissaoInicial, DateTime dtaEmissaoFinal)
        {
            // Requests are left-joined, but the OS.SITUACAO test means orders outside situation 7
            // appear only when they have a matching request. A situation-7 order with no request
            // still appears, with null service type and description.
            var query = @"SELECT
                                    GR.EMPRESA Empresa,
                                    GR.REVENDA Revenda,
                                    OOS.NRO_OS NroOs,
                                    MIN(OS.TIPO_SERVICO) TipoServico,
                                    MIN(OTS.DES_TIPO_SERVICO) DesTipoServico,
                                    MIN(OOS.DTA_EMISSAO) DtaEmissao,
                                    FC.NOME Nome
                                FROM
                                    GER_REVENDA GR
                                JOIN RENNOTIA_PARAMETRO MP ON
                                    GR.EMPRESA = MP.EMPRESA
                                    AND GR.REVENDA = MP.REVENDA	
                                JOIN OFI_ORDEM_SERVICO OOS ON	
                                    GR.EMPRESA = OOS.EMPRESA
                                    AND GR.REVENDA = OOS.REVENDA	
                                JOIN CAC_CONTATO CC ON	
                                    CC.CONTATO = OOS.CONTATO
                                    AND CC.EMPRESA = OOS.EMPRESA
                                    AND CC.REVENDA = OOS.REVENDA	
                                JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE
                                LEFT JOIN OFI_SOLICITACAO OS ON	
                                    OS.EMPRESA = OOS.EMPRESA
                                    AND OS.REVENDA = OOS.REVENDA
                                    AND OS.CONTATO = OOS.CONTATO		
                                LEFT JOIN OFI_TIPO_SERVICO OTS ON
                                    OS.EMPRESA = OTS.EMPRESA
                                    AND OS.REVENDA = OTS.REVENDA
                                    AND OS.TIPO_SERVICO = OTS.TIPO_SERVICO	
                                WHERE
                                    GR.EMPRESA = :Empresa
                                    AND GR.REVENDA = :Revenda
                                    AND ((OOS.SITUACAO_OS = 7) OR ((OOS.SITUACAO_OS <> 7) AND (OS.SITUACAO IN (6,7,9))))
                                    AND OOS.DTA_EMISSAO BETWEEN :DtaEmissaoInicial AND :DtaEmissaoFinal
                                GROUP BY
                                    OOS.NRO_OS,
                                    FC.NOME,
                                    GR.EMPRESA,
                                    GR.REVENDA
                                ORDER BY
                                    OOS.NRO_OS,
                                    FC.NOME,
                                    GR.EMPRESA,
                                    GR.REVENDA";

            // Both dates are widened to whole days before they are bound, so the final day is
            // included up to its last hour.
            return DbContext.ObterLista<OfiOrdemServicoPlanilhaOsModel>(query, new { empresa, revenda, dtaEmissaoInicial = dtaEmissaoInicial.PrimeiraHora(), dtaEmissaoFinal = dtaEmissaoFinal.UltimaHora() }, paginado: true);
        }

        /// <summary>
        /// Builds a SelRegistro picker over the order situations that occur in one dealership, and
        /// runs it before returning it.
        /// </summary>
        public static SelRegistro SelRegistroOfiOrdemServico(OfiOrdemServicoSelRegistroModel pFiltro, bool multiplaEscolha = false, int indice = 0)
        {
            SelRegistro selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };

            // For indice 0 the caption, columns and command are set, and the field and record
            // separators replace the defaults set above. Any other indice leaves caption and
            // command unset, yet execute() is still called.
            if (indice == 0)
            {
                selRegistro.fCaption = "Selecione os status de OS";
                selRegistro.fCampoChave = "Código";
                selRegistro.fCampoDescricao = "Descrição";
                selRegistro.fSeparadorCampo = "";
                selRegistro.fSeparadorRegistro = ", ";

                selRegistro.Colunas = new string[] { "Código", "Descrição" };

                // DISTINCT returns one row per situation present in the dealership. Any situation
                // other than 0, 1, 7 or 9 gets a null description. Empresa and Revenda are written
                // into the command text, not bound.
                selRegistro.fCommandText = $@"  SELECT
	                                                    DISTINCT OFS.SITUACAO_OS,
	                                                    CASE
		                                                    WHEN OFS.SITUACAO_OS = 0 THEN 'ABERTA'
		                                                    WHEN OFS.SITUACAO_OS = 1 THEN 'ANDAMENTO'
		                                                    WHEN OFS.SITUACAO_OS = 7 THEN 'CANCELADA'
		                                                    WHEN OFS.SITUACAO_OS = 9 THEN 'FATURADA'
		                                                    ELSE NULL
	                                                    END StatusOS
                                                    FROM
	                                                    OFI_ORDEM_SERVICO OFS
                                                    WHERE
	                                                    OFS.EMPRESA = {pFiltro.Empresa}
	                                                    AND OFS.REVENDA = {pFiltro.Revenda}";
            }

            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Reads the REVISAO_RIM_DRABETIX code stored on an order. It pairs with
        /// AtualizaRevisaoRimDrabetixOs, which writes it.
        /// </summary>
        public string RetornaRevisaoRimDrabetixOs(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            return DbContext.Obter<string>(@"SELECT REVISAO_RIM_DRABETIX 
                                               from OFI_ORDEM_SERVICO 
                                              where EMPRESA = :empresa 
                                                and REVENDA = :revenda
                                                and NRO_OS = :nroOs", new { empresa, revenda, nroOs }, transaction);
        }

        /// <summary>
        /// Replaces the stored REVISAO_RIM_DRABETIX code with the value given, inside the caller's
        /// transaction when one is given.
        /// </summary>
        public void AtualizaRevisaoRimDrabetixOs(int empresa, int revenda, int nroOs, string codigoRevisaoRimDrabetix, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE OFI_ORDEM_SERVICO
                                    set REVISAO_RIM_DRABETIX = :codigoRevisaoRimDrabetix
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and NRO_OS = :nroOs", new { empresa, revenda, nroOs, codigoRevisaoRimDrabetix }, transaction);
        }

        /// <summary>
        /// True only for a "FORD" dealership whose FOR_PARAMETRO row has UTILIZA_NOVA_AGENDA set to
        /// 'S'. Any other brand returns false without querying.
        /// </summary>
        public bool CheckParametroAgendaFord(int empresa, int revenda, IDbTransaction transaction = null)
        {
            if (gerRevendaModulo.ObterMarca(empresa, revenda) == "FORD")
            {
                var sql = "SELECT UTILIZA_NOVA_AGENDA FROM FOR_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";

                // A missing row or a null column is treated as 'N', so the result is false.
                return DbContext.ObterScalar<char?>(sql, new { empresa, revenda }, transaction).GetValueOrDefault('N') == 'S';
            }

            return false;
        }

        /// <summary>
        /// Writes pData to DTA_FINAL_TESTE exactly as given, including its time part.
        /// </summary>
        public void AlteraDataFinalTeste(int pEmpresa, int pRevenda, int pNroOs, DateTime pData, IDbTransaction transaction = null)
        {
            #region Update
            var sql = @"Update OFI_ORDEM_SERVICO
                            Set DTA_FINAL_TESTE = :Data
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NRO_OS = :NroOs";
            #endregion

            DbContext.Execute(sql, new { Empresa = pEmpresa, Revenda = pRevenda, NroOs = pNroOs, Data = pData }, transaction);
        }

        /// <summary>
        /// Writes pData to DTA_INICIO_TESTE exactly as given. It is the start-of-test counterpart
        /// of AlteraDataFinalTeste.
        /// </summary>
        public void AlteraDataInicialTeste(int pEmpresa, int pRevenda, int pNroOs, DateTime pData, IDbTransaction transaction = null)
        {
            #region Update
            var sql = @"Update OFI_ORDEM_SERVICO
                            Set DTA_INICIO_TESTE = :Data
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NRO_OS = :NroOs";
            #endregion

            DbContext.Execute(sql, new { Empresa = pEmpresa, Revenda = pRevenda, NroOs = pNroOs, Data = pData }, transaction);
        }
    }
}
