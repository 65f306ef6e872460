/*
 * Produces a PDF report of mechanic time records (OFI_CDT), either for one service order or for
 * one mechanic on one calendar day. GeraRelatorio creates a fresh typed dataset, PopulaDataSet
 * fills it, and RelatoriosModulo renders it. PopulaDataSet checks the filter and gathers header
 * data from GerRevendaModulo, GerUsuarioModulo and the parameter modules. It then builds one of
 * two SQL queries, chosen by whether a positive order number was given, runs it through DbContext,
 * and adds totals from ValidaTotalizadores before inserting one header row and the detail rows.
 * ValidaTotalizadores is public and reads its own parameters, so it can also be called alone.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.CDT;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.Oficina.Modulo
{
    public class RelManutencaoCdtModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "RelManutencaoCdt";
        /// <summary>
        /// Assigned anew by each GeraRelatorio call and filled by PopulaDataSet, which therefore
        /// must only run after that assignment; before the first GeraRelatorio call it is null.
        /// </summary>
        private RelManutencaoCdtDS relManutencaoCdtDataSet;
        public RelManutencaoCdtModulo() { }

        public RelManutencaoCdtModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        // Retorno um array de pacotes do tipo memória caso a flag "Aquivo" seja marcada como "False"
        public byte[] GeraRelatorio(FiltroRelatorioModel Filtro)
        {
            // A new dataset per call keeps rows from an earlier report on the same instance out of
            // this one.
            relManutencaoCdtDataSet = new RelManutencaoCdtDS();
            PopulaDataSet(Filtro);
             
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, relManutencaoCdtDataSet, false, RenderType.Pdf);
        }

        /// <summary>
        /// Fills the dataset's DadosFiltro table with one header row and its RelManutencaoCdt table
        /// with the query rows. The order path runs when NroOs is positive; otherwise the
        /// mechanic-per-day path runs, which casts Mecanico to int and uses Filtro.Data.
        /// </summary>
        private void PopulaDataSet(FiltroRelatorioModel Filtro)
        {
            try
            {
                string sql = "";
                string sqlConsultaServicos = "";

                // When both are null, the request is rejected with status 412 before any database
                // work. A non-null NroOs of zero passes this check and is then handled by the
                // mechanic path.
                if ((Filtro.Mecanico == null)
                    && (Filtro.NroOs == null)
                  )
                {
                    throw new BeltaroException("A consulta deve ser realizada pelo Número da O.S. ou pelo Mecânico.", null, 412);
                }

                // OfiParametroCdt drives the standard-time SQL built below. nomeMarca, tipoMarca
                // and the RENNOTIA_CDT value only feed the two flags on the header row.
                var OfiParametroCdt = new OfiParametroCDTModulo().GetParametroCDT(Filtro.Empresa, Filtro.Revenda);
                var gerRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo();
                var usuarioModulo = new GerUsuarioModulo();
                var nomeMarca = gerRevendaModulo.ObterMarca(Filtro.Empresa, Filtro.Revenda);
                var tipoMarca = GerRevendaModulo.BuscaGerRevenda(Filtro.Empresa, Filtro.Revenda, "TIPO_MARCA");
                var permiteSeq = new OfiParametroModulo().ObterParametroOficina(Filtro.Empresa, Filtro.Revenda, "RENNOTIA_CDT");

                // Header row for the report. NroOs and NomeMecanico start empty, and only the one
                // matching the chosen path is filled below. ValidaTpr requires the RENNOTIA brand
                // and RENNOTIA_CDT equal to "S"; ValidaSeq requires the same brand and TIPO_MARCA
                // equal to "C".
                var consultaFiltro = new DadosFiltroModel()
                {
                    NomeUsuario = usuarioModulo.ObterNomeUsuario(Filtro.Usuario),
                    NomeFantasia = gerRevendaModulo.ObterNomeFantasia(Filtro.Empresa, Filtro.Revenda),
                    RazaoSocial = gerRevendaModulo.RetornaRazaoSocial(Filtro.Empresa, Filtro.Revenda),
                    NroOs = "",
                    NomeMecanico = "",
                    Marca = nomeMarca,
                    ValidaTpr = CNPMarcas.VerificaMarca(nomeMarca, "RENNOTIA") && permiteSeq == "S",
                    ValidaSeq = CNPMarcas.VerificaMarca(nomeMarca, "RENNOTIA") && tipoMarca == "C" // Sequência de lançamento do serviço
                };

                // A null or empty TipoServico adds no restriction. Otherwise the codes joined by
                // SeparaCodigos become an IN list spliced into whichever query is built; this
                // works because both queries alias the service type table as TS.
                if (Filtro.TipoServico != null && Filtro.TipoServico.Length > 0)
                {
                    var funcaoGerais = new FuncoesGerais();
                    sqlConsultaServicos = $" AND TS.TIPO_SERVICO IN ({funcaoGerais.SeparaCodigos("MARCAS", Filtro.TipoServico)}) ";
                }

                // Dba only selects the dialect that CNPUtils.DataHoraPSql uses when writing the
                // day limits as literals into the mechanic query.
                var Dba = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
                // Start comes out as date and time and end as time only, both already as text, so
                // the report receives the same strings from either database. FORMAT is the SQL
                // Server form and TO_CHAR the Oracle one.
                var formatoData = DbContext.IsSqlServer() ? @" FORMAT(CDT.DTA_INICIO, 'dd/MM/yyyy HH:mm') DtaInicio,
                                                              FORMAT(CDT.DTA_ENCERRAMENTO, 'HH:mm') DtaEncerramento, "
                                                            : @" TO_CHAR(CDT.DTA_INICIO, 'dd/MM/yyyy hh24:mi') DtaInicio,
                                                              TO_CHAR(CDT.DTA_ENCERRAMENTO, 'hh24:mi') DtaEncerramento, ";
                // Oracle sorts NULLs last in ascending order, while SQL Server sorts them first.
                // NULLS FIRST makes Oracle list services with no time record (null DTA_INICIO from
                // the outer join) at the top, as SQL Server does.
                var tratamentoNullFirst = DbContext.IsOracle() ? " ASC NULLS FIRST " : "";

                // A null NroOs compares false here, so only a positive order number selects this
                // path.
                if (Filtro.NroOs > 0)
                {
                    consultaFiltro.NroOs = Filtro.NroOs.ToString();
                    // Standard time per row. With MostrarTprPorLcto "S" it is the largest
                    // HORA_PADRAO in the group, falling back to the service's UNIDADE_TEMPO when
                    // that is not positive. Otherwise HORA_PADRAO appears only on the record with
                    // the latest start among those with HORA_PADRAO above zero for the same order,
                    // mechanic and entry, and is null elsewhere, so a service worked in three
                    // sessions shows its standard time once. The fragment is pasted twice, into
                    // UnidadeTempo and inside Saldo.
                    var unidadeTempoParaCalculo = OfiParametroCdt.MostrarTprPorLcto == "S" ? @" max(CASE
                                    WHEN CDT.HORA_PADRAO > 0 THEN CDT.HORA_PADRAO
                                    ELSE SRV.UNIDADE_TEMPO
                               END) " : @" CASE
                               WHEN CDT.DTA_INICIO =
                                      (SELECT max(DTA_INICIO)
                                       FROM OFI_CDT
                                       WHERE NRO_OS = CDT.NRO_OS
                                         AND EMPRESA = CDT.EMPRESA
                                         AND REVENDA = CDT.REVENDA
                                         AND HORA_PADRAO > 0
                                         AND MECANICO = CDT.MECANICO
                                         AND NRO_LANCAMENTO = CDT.NRO_LANCAMENTO ) THEN CDT.HORA_PADRAO
                           END ";
                    // Starts from the order's services and outer-joins the time records, so a
                    // service nobody has clocked still yields a row with null time columns; the
                    // service type is an inner join through WHERE. Rows are grouped by start, end,
                    // sequence and mechanic, so HoraReal is the summed HORA_REAL of each group.
                    // Saldo and HoraRealProdutivo are filled only for productive types on sequence
                    // 1. With standard time 2.0 and 1.5 real hours, Saldo is 0.5; with no standard
                    // time, COALESCE gives 0 - 1.5 = -1.5. Quantidade appears only on the
                    // latest-start record.
                    sql = $@" SELECT SRV.MODELO_SERVICO ModeloServico,
                                    SRV.MAODEOBRA MaoDeObra,
                                    SRV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                    SRV.ADICIONAL_SERVICO AdicionalServico,
                                    SOS.TIPO_SERVICO TipoServico,
                                    TS.DES_TIPO_SERVICO DesTipoServico,                                    
                                    {formatoData}
                                    {unidadeTempoParaCalculo} UnidadeTempo,
                                    CASE
	                                   WHEN TS.PRODUTIVO = 'S' AND CDT.SEQUENCIA = 1 THEN COALESCE({unidadeTempoParaCalculo},0) - SUM(CDT.HORA_REAL)
	                                   ELSE NULL
                                    END Saldo,
                                    SOS.NRO_OS NroOs,
                                    CDT.SEQUENCIA Sequencia,
                                    SUM(CDT.HORA_REAL) HoraReal,
                                     CASE WHEN TS.PRODUTIVO = 'S' AND CDT.SEQUENCIA = 1 THEN  SUM(CDT.HORA_REAL)
										  ELSE 0
									 END HoraRealProdutivo,
                                    CASE
                                    WHEN CDT.DTA_INICIO = (SELECT max(OCD.DTA_INICIO)
                                                           FROM OFI_CDT OCD
                                                           LEFT OUTER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OCD.EMPRESA
                                                                                                  AND OSO.REVENDA = OCD.REVENDA
                                                                                                  AND OSO.NRO_OS = OCD.NRO_OS
                                                                                                  AND OSO.NRO_LANCAMENTO = OCD.NRO_LANCAMENTO
                                                                                                  AND OSO.MECANICO = OCD.MECANICO)
                                                           WHERE OCD.NRO_OS = CDT.NRO_OS
                                                             AND OCD.EMPRESA = CDT.EMPRESA
                                                             AND OCD.REVENDA = CDT.REVENDA
                                                             AND OCD.HORA_PADRAO > 0
                                                             AND OCD.MECANICO = CDT.MECANICO
                                                             AND OCD.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO ) THEN SOS.QUANTIDADE
                               END Quantidade,
                               MEC.NOME NomeMecanico
                        FROM OFI_SERVICO_OS SOS
                        LEFT OUTER JOIN OFI_CDT CDT ON CDT.EMPRESA = SOS.EMPRESA
                                                    AND CDT.REVENDA = SOS.REVENDA
                                                    AND CDT.NRO_OS = SOS.NRO_OS
                                                    AND CDT.NRO_LANCAMENTO = SOS.NRO_LANCAMENTO
                        LEFT OUTER JOIN OFI_SERVICO SRV ON SRV.EMPRESA = SOS.EMPRESA
                                                        AND SRV.SERVICO = SOS.SERVICO
                        LEFT OUTER JOIN OFI_MECANICO MEC ON MEC.EMPRESA = CDT.EMPRESA
                                                        AND MEC.REVENDA = CDT.REVENDA
                                                        AND MEC.MECANICO = CDT.MECANICO
                        LEFT OUTER JOIN OFI_ORDEM_SERVICO OS ON OS.EMPRESA = SOS.EMPRESA
                                                            AND OS.REVENDA = SOS.REVENDA
                                                            AND OS.NRO_OS = SOS.NRO_OS, 
                        OFI_TIPO_SERVICO TS
                        WHERE SOS.EMPRESA = :Empresa
                          AND SOS.REVENDA = :Revenda
                          AND SOS.NRO_OS = :NroOs
                          AND TS.EMPRESA = SOS.EMPRESA
                          AND TS.REVENDA = SOS.REVENDA
                          AND TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                        {sqlConsultaServicos}
                        GROUP BY SRV.MODELO_SERVICO, SRV.MAODEOBRA, SRV.DETALHAMENTO_ENGENHARIA, SRV.ADICIONAL_SERVICO,
                                 SOS.TIPO_SERVICO, TS.DES_TIPO_SERVICO, SOS.SITUACAO, CDT.DTA_INICIO, CDT.DTA_ENCERRAMENTO,
                                 SOS.NRO_OS, CDT.SEQUENCIA, SOS.QUANTIDADE,MEC.MECANICO, MEC.NOME, OS.SITUACAO_LANCAMENTO,
                                 TS.PRODUTIVO, CDT.HORA_PADRAO, CDT.NRO_OS, CDT.EMPRESA, CDT.REVENDA, CDT.MECANICO,
                                 CDT.NRO_LANCAMENTO, SOS.NRO_SOLICITACAO, SOS.CONTATO, SOS.EMPRESA, SOS.REVENDA
                        ORDER BY CDT.DTA_INICIO {tratamentoNullFirst} ";
                }
                else
                {
                    // Mechanic path: the header gets the mechanic's name, and the int cast means
                    // Mecanico must be set whenever NroOs is not positive.
                    var moduloMec = new OfiMecanicoModulo();
                    consultaFiltro.NomeMecanico = moduloMec.ObtemNome(Filtro.Empresa, Filtro.Revenda, (int)Filtro.Mecanico);

                    // The window covers the whole calendar day of Filtro.Data. A value at 14:30
                    // gives 00:00:00 to 23:59:59 of that day, and both ends are inclusive in the
                    // BETWEEN clauses below.
                    var dtaIni = Filtro.Data.Date;
                    var dtaFim = Filtro.Data.Date.AddDays(1).AddSeconds(-1);
                    // With MostrarTprPorLcto "S", each record shows its own HORA_PADRAO when
                    // positive, else the service's UNIDADE_TEMPO. Otherwise the service's
                    // UNIDADE_TEMPO appears only on the record with the latest start that day for
                    // the same order, mechanic and entry, and earlier records that day get null.
                    var unidadeTempoParaCalculo = OfiParametroCdt.MostrarTprPorLcto == "S" ? @" case when CDT.HORA_PADRAO > 0 then CDT.HORA_PADRAO
                                 else (Select UNIDADE_TEMPO from OFI_SERVICO
			                           where EMPRESA = CDT.EMPRESA and SERVICO = CDT.SERVICO)
                            end  " : $@" case when CDT.DTA_INICIO = (Select max(DTA_INICIO) 
                                                        from OFI_CDT 
                                                        where NRO_OS  = CDT.NRO_OS 
                                                          and EMPRESA = CDT.EMPRESA 
                                                          and REVENDA = CDT.REVENDA 
                                                          and DTA_INICIO between {CNPUtils.DataHoraPSql(dtaIni, Dba)}
                                                                             and {CNPUtils.DataHoraPSql(dtaFim, Dba)} 
                                                          and MECANICO = CDT.MECANICO 
                                                          and NRO_LANCAMENTO = CDT.NRO_LANCAMENTO ) then (Select UNIDADE_TEMPO 
                                                                                                          from OFI_SERVICO
                                                                                                          where EMPRESA = CDT.EMPRESA 
                                                                                                            and SERVICO = CDT.SERVICO) 
                            end ";
                    // Driven by the time records themselves, with one row per record and no
                    // grouping, so only clocked work appears. Service columns come from correlated
                    // subqueries on OFI_SERVICO. Mechanic and service type are inner joins through
                    // WHERE, so a record without a matching mechanic or type is dropped. Saldo is
                    // standard time minus that single record's HORA_REAL, for productive types on
                    // sequence 1 only. Quantidade is given only on the day's latest record, and
                    // rows are ordered by start time, then sequence.
                    sql = $@" Select (Select MODELO_SERVICO 
                                      from OFI_SERVICO
                                      where EMPRESA = CDT.EMPRESA 
                                        and SERVICO = CDT.SERVICO) ModeloServico,
                                     (Select MAODEOBRA 
                                      from OFI_SERVICO
                                      where EMPRESA = CDT.EMPRESA 
                                        and SERVICO = CDT.SERVICO) MaoDeObra,
                                     (Select DETALHAMENTO_ENGENHARIA 
                                      from OFI_SERVICO
                                      where EMPRESA = CDT.EMPRESA 
                                        and SERVICO = CDT.SERVICO) DetalhamentoEngenharia,
                                     (Select ADICIONAL_SERVICO 
                                      from OFI_SERVICO
                                      where EMPRESA = CDT.EMPRESA 
                                        and SERVICO = CDT.SERVICO) AdicionalServico,
                                     CDT.TIPO_SERVICO TipoServico,
                                     TS.DES_TIPO_SERVICO DesTipoServico, 
                                     {formatoData}
                                     {unidadeTempoParaCalculo} UnidadeTempo,
                                     CASE
	                                    WHEN TS.PRODUTIVO = 'S' AND CDT.SEQUENCIA = 1 THEN COALESCE({unidadeTempoParaCalculo},0) - CDT.HORA_REAL
	                                    ELSE NULL
                                     END Saldo,
                                     CDT.NRO_OS NroOs, 
                                     CDT.SEQUENCIA Sequencia, 
                                     CDT.HORA_REAL HoraReal,
                                     CASE WHEN TS.PRODUTIVO = 'S' AND CDT.SEQUENCIA = 1 THEN  CDT.HORA_REAL
										  ELSE 0
									 END HoraRealProdutivo,
                                     case when CDT.DTA_INICIO = (Select max(OCD.DTA_INICIO) 
                                                                 from OFI_CDT OCD 
                                                                 left outer join OFI_SERVICO_OS OSO on (OSO.EMPRESA = OCD.EMPRESA
                                                                                                    and OSO.REVENDA = OCD.REVENDA
                                                                                                    and OSO.NRO_OS  = OCD.NRO_OS
                                                                                                    and OSO.NRO_LANCAMENTO = OCD.NRO_LANCAMENTO
                                                                                                    and OSO.MECANICO = OCD.MECANICO)
                                                                 where OCD.NRO_OS = CDT.NRO_OS 
                                                                   and OCD.EMPRESA = CDT.EMPRESA 
                                                                   and OCD.REVENDA = CDT.REVENDA 
                                                                   and OCD.DTA_INICIO between {CNPUtils.DataHoraPSql(dtaIni, Dba)}
                                                                                          and {CNPUtils.DataHoraPSql(dtaFim, Dba)} 
                                                                   and OCD.MECANICO = CDT.MECANICO 
                                                                   and OCD.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO) then SOS.QUANTIDADE END Quantidade,
                                     MEC.NOME NomeMecanico 
                                     from OFI_CDT CDT 
                                     left outer join OFI_SERVICO_OS SOS on SOS.EMPRESA = CDT.EMPRESA
                                                                        and SOS.REVENDA = CDT.REVENDA
                                                                        and SOS.NRO_OS = CDT.NRO_OS
                                                                        and SOS.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO
                                     left outer join OFI_ORDEM_SERVICO OS on OS.EMPRESA  = CDT.EMPRESA
                                                                          and OS.REVENDA  = CDT.REVENDA
                                                                          and OS.NRO_OS   = CDT.NRO_OS, OFI_MECANICO MEC, OFI_TIPO_SERVICO TS
                                     where CDT.EMPRESA = :Empresa
                                       and CDT.REVENDA = :Revenda
                                       and CDT.MECANICO = :Mecanico
                                       and CDT.DTA_INICIO between {CNPUtils.DataHoraPSql(dtaIni, Dba)}
                                                              and {CNPUtils.DataHoraPSql(dtaFim, Dba)} 
                                       and MEC.EMPRESA = CDT.EMPRESA
                                       and MEC.REVENDA = CDT.REVENDA
                                       and MEC.MECANICO = CDT.MECANICO
                                       and TS.EMPRESA = CDT.EMPRESA
                                       and TS.REVENDA = CDT.REVENDA
                                       and TS.TIPO_SERVICO = CDT.TIPO_SERVICO
                                     {sqlConsultaServicos}
                                     order by CDT.DTA_INICIO, CDT.SEQUENCIA ";
                }
                // Filtro is passed as the parameter source for the named placeholders; each query
                // uses only its own subset of them.
                var consultaRenderizacao = DbContext.ObterLista<RelManutencaoCdtModel>(sql, Filtro);

                // Totals come from separate queries in ValidaTotalizadores, which rereads brand
                // and CDT parameters. They are copied onto the header row, not summed from the
                // rows above.
                var totalizadores = this.ValidaTotalizadores(Filtro);
                consultaFiltro.TotalHoras = totalizadores.TotalHoras;
                consultaFiltro.TotalTpr = totalizadores.TotalTpr;
                consultaFiltro.TotalVendido = totalizadores.TotalVendido;
                consultaFiltro.Eficiencia = totalizadores.Eficiencia;

                // One header row and all detail rows go into the dataset that GeraRelatorio
                // created just before this call.
                GerenciadorDataSet.Insere(relManutencaoCdtDataSet.DadosFiltro, consultaFiltro);
                GerenciadorDataSet.Insere(relManutencaoCdtDataSet.RelManutencaoCdt, consultaRenderizacao.ToArray());
            }
            catch (BeltaroException ex)
            {
                // A BeltaroException, such as the 412 above or one from a called module, is
                // rethrown with its message and status code kept. Other exceptions pass up
                // unchanged.
                throw new BeltaroException(ex.Message, statusCode: ex.GetStatusCode());
            }
        }
        /// <summary>
        /// Computes the four totals shown in the report header, using the same calendar-day window
        /// from Filtro.Data and the order number as given. A null mechanic is passed as 0. Because
        /// it reads its own brand and CDT parameters, it does not depend on PopulaDataSet.
        /// </summary>
        public TotalizadoresModel ValidaTotalizadores(FiltroRelatorioModel Filtro)
        {
            var consultaTotalizadores = new TotalizadoresModel();
            var moduloOficinaCdt = new OfiCdtModulo();
            var gerRevenda = new GerRevendaModulo();

            var nomeMarca = gerRevenda.ObterMarca(Filtro.Empresa, Filtro.Revenda);
            var OfiParametroCdt = new OfiParametroCDTModulo().GetParametroCDT(Filtro.Empresa, Filtro.Revenda);

            DateTime dtaIni = Filtro.Data.Date;
            DateTime dtaFim = Filtro.Data.Date.AddDays(1).AddSeconds(-1);

            var dadosCdt = new DadosCdtModel()
            {
                Empresa = Filtro.Empresa,
                Revenda = Filtro.Revenda,
                NroOs = Filtro.NroOs,
                Mecanico = Filtro.Mecanico ?? 0,
                DataInicio = dtaIni,
                DataEncerramento = dtaFim,
                TipoServico = Filtro.TipoServico
            };

            // Apportioning across multiple services is requested only when UsaRateioMultServ is
            // "S".
            consultaTotalizadores.TotalHoras = moduloOficinaCdt.TempoHorasCdt(dadosCdt, OfiParametroCdt.UsaRateioMultServ == "S");
            // Summing standard time per entry needs both MostrarTprPorLcto "S" and SomarTprPorLcto
            // 'S'; the latter is compared as a char.
            consultaTotalizadores.TotalTpr = moduloOficinaCdt.TotalTprCdt(dadosCdt, OfiParametroCdt.MostrarTprPorLcto == "S" && OfiParametroCdt.SomarTprPorLcto == 'S');
            consultaTotalizadores.TotalVendido = moduloOficinaCdt.TempoVendidoCdt(dadosCdt);

            // RENNOTIA measures efficiency against sold time, and other brands against standard time.
            var totalProdutivas = CNPMarcas.VerificaMarca(nomeMarca, "RENNOTIA") ? consultaTotalizadores.TotalVendido : consultaTotalizadores.TotalTpr;
            // Efficiency is productive time over worked hours as a percentage: 6 productive over 8
            // worked gives 75. It is 0 when either total is not positive, which also prevents a
            // division by zero.
            consultaTotalizadores.Eficiencia = (totalProdutivas > 0 && consultaTotalizadores.TotalHoras > 0) ? CNPUtils.RoundToCNPDecimal((totalProdutivas / consultaTotalizadores.TotalHoras) * 100, -2) : 0;

            return consultaTotalizadores;
        }

    }
}
