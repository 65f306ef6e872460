/*
 * Reads and writes call-center contact records (CAC_CONTATO) through SQL run on the shared
 * DbContext with Dapper parameters. The longest method builds a two-branch UNION query over
 * contacts and workshop attendances for one calendar month, narrows it with the request's optional
 * filters, and folds the rows into per-group, per-day counters on an ObterComparecimentoResult.
 * The shorter methods read a contact's basic data or follow-up preferences, list campaigns still
 * valid, insert a new contact using the client's phones and the next contact number, count a
 * user's open contacts for a day, and close or flag contacts. Methods that take an IDbTransaction
 * pass it through so they can run inside the caller's transaction.
 */
using Dapper;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
    {
        /// <summary>
        /// Builds the attendance report for the request's date range. It assembles SQL text piece
        /// by piece, binds request properties as parameters, reads the rows, and then groups and
        /// counts them day by day.
        /// </summary>
        public ObterComparecimentoResult ObterComparecimentos(ObterComparecimentoRequest request)
        {
            // The connection is used only to render date literals with CNPUtils.DataHoraPSql,
            // whose output is placed straight into the SQL text.
            var banco = Utils.Conexao.BancoDados();
            var query = "";
            var selectOficina = "";
            var selectVendas = "";
            var select = "";
            var where = "";
            // Taken once so that every row's age bucket is measured from the same instant.
            var dataAtual = DateTime.Now;

            // Splits both range ends into year, month and day so the month check below can compare
            // them.
            request.DataInicial.DecodeDate(out int anoInicial, out int mesInicial, out int diaInicial);
            request.DataFinal.DecodeDate(out int anoFinal, out int mesFinal, out int diaFinal);
            
            // Counters are keyed only by day of month (DataAgendamento.Value.Day), so a range
            // across two months would merge, for example, the 5th of one month with the 5th of the
            // next. For example, 10/03 to 25/03 passes, while 28/03 to 02/04 throws.
            if (mesInicial != mesFinal || anoInicial != anoFinal)
            {
                throw new BeltaroException("Mês/Ano da data final deve ser igual ao Mês/Ano da data inicial.", null, 412, "", null);
            }

            // Header of the contact branch, tagged 'C'. It has no scheduling or sale date of its
            // own, so the contact date fills both DataAgendamento and DataVenda. AnoFabricacao is
            // 0 here, but these rows never reach the age logic below.
            selectVendas += @"select cast ('C' AS VARCHAR(1)) Tipo,
                                  CONTATO.DTA_CONTATO DataAgendamento ,
                                  CONTATO.DTA_CONTATO DataVenda,
                                  cast(0 AS NUMERIC(3)) AnoFabricacao,";

            // Header of the attendance branch, tagged 'A'. It takes the real scheduling date, the
            // vehicle's sale date and its manufacture year from the tracking record.
            selectOficina += @"select cast ('A' AS VARCHAR(1)) Tipo,
                                  ATENDE.DTA_AGENDAMENTO DataAgendamento,
                                  OFI.DTA_VENDA DataVenda,
                                  OFI.ANO_FABRICACAO AnoFabricacao, ";

            // Shared column list, joins and base condition appended after both headers, so the two
            // branches return the same columns in the same order, as UNION needs. The inner joins
            // drop attendances that lack a contact, client, scheduled seller or opening user. The
            // outer joins keep rows with no service order, tracking record or model.
            select += @"       ATENDE.SITUACAO_AGENDAMENTO SituacaoAgendamento,
                                 ATENDE.PLACA Placa,
                                 OS.NRO_OS NumeroOS,
                                 OFI.KM_ATUAL Quilometragem,
                                 OFI.KM_MEDIA QuilometragemMedia,
                                 VMO.DES_MODELO Veiculo,
                                 CONTATO.EMPRESA CodigoEmpresa,
                                 CONTATO.REVENDA CodigoRevenda,
                                 CONTATO.CONTATO CodigoContato,
                                 CONTATO.ATIVO_PASSIVO AtivoPassivo,
                                 CLIENTE.NOME NomeCliente,
                                 ATENDE.STATUS Status,
                                 VENDEDOR.DEPARTAMENTO CodigoDepartamento,
                                 VENDEDOR.VENDEDOR CodigoVendedor,
                                 VENDEDOR.NOME NomeVendedor,
                                 VENDEDOR.USUARIO CodigoUsuarioVendedor,
                                 CONTATO.USUARIO_ABRIU CodigousuarioAbriu,
                                 USUARIO.NOME NomeUsuarioAbriu
                            from OFI_ATENDIMENTO ATENDE
                           inner join CAC_CONTATO CONTATO            on CONTATO.EMPRESA = ATENDE.EMPRESA
                                                                     and CONTATO.REVENDA = ATENDE.REVENDA
                                                                    and CONTATO.CONTATO = ATENDE.CONTATO
                           left outer join OFI_ORDEM_SERVICO OS      on OS.EMPRESA = ATENDE.EMPRESA
                                                                    and OS.REVENDA = ATENDE.REVENDA
                                                                    and OS.CONTATO = ATENDE.CONTATO
                           left outer join OFI_FICHA_SEGUIMENTO OFI  on OFI.EMPRESA = ATENDE.EMPRESA
                                                                    and OFI.CHASSI = ATENDE.CHASSI
                           left outer join VEI_MODELO VMO            on VMO.EMPRESA = OFI.EMPRESA
                                                                    and VMO.MODELO = OFI.MODELO
                           inner join FAT_CLIENTE CLIENTE            on CONTATO.CLIENTE = CLIENTE.CLIENTE
                           inner join FAT_VENDEDOR VENDEDOR          on VENDEDOR.EMPRESA = ATENDE.EMPRESA
                                                                    and VENDEDOR.REVENDA  = ATENDE.REVENDA
                                                                    and VENDEDOR.VENDEDOR = ATENDE.VENDEDOR_AGENDADO
                           inner join GER_USUARIO USUARIO            on USUARIO.USUARIO   = CONTATO.USUARIO_ABRIU ";
            // A non-empty EmpresaRevenda is expanded by FuncoesGerais into a condition over
            // ATENDE.EMPRESA and ATENDE.REVENDA, so several company/branch pairs can be queried at
            // once. Otherwise a single pair is bound from the request's CodigoEmpresa and
            // CodigoRevenda.
            if (!string.IsNullOrEmpty(request.EmpresaRevenda))
            {
                select += " where " + new FuncoesGerais().SQLChaveCompostaCNPUtilsV2(request.EmpresaRevenda, "ATENDE.EMPRESA;ATENDE.REVENDA", ".", ",", "") + " ";
            }
            else
            {
                select += @" where ATENDE.REVENDA = :CodigoRevenda 
                                 and ATENDE.EMPRESA = :CodigoEmpresa ";
            }
            select += @" and ATENDE.ORIGEM = 'O'
                           and ATENDE.SITUACAO <> 8 ";
            
            // Each optional filter below appends to the where text, which is later added to both
            // UNION branches so that both apply the same filters. Empty strings and nulls add
            // nothing.
            if (!string.IsNullOrEmpty(request.Placa))
            {
                where += " and ATENDE.PLACA = :Placa ";
            }

            // Binds :ChassiFiltro, which is set further down with % on both sides, so any part of
            // the chassis matches.
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                where += " and ATENDE.CHASSI LIKE :ChassiFiltro ";
            }

            // Unless blocked time is wanted, this leaves out contacts that have an attendance in
            // the range with SITUACAO 9, no plate and a cancellation reason, unless its scheduling
            // status is 'C'. This subquery always binds the single CodigoEmpresa and
            // CodigoRevenda.
            if (!request.ConsiderarTempoBloqueado)
            {
                where += $@" and CONTATO.CONTATO not in ( select OA.CONTATO
                                                                  from OFI_ATENDIMENTO OA
                                                                 where OA.SITUACAO = 9
                                                                   and (OA.SITUACAO_AGENDAMENTO <> 'C' or OA.SITUACAO_AGENDAMENTO is null)
                                                                   and (OA.PLACA = '' or OA.PLACA is null) 
                                                                   and OA.MOTIVO_CANCELAMENTO_AGENDA is not null
                                                                   and OA.EMPRESA = :CodigoEmpresa
                                                                   and OA.REVENDA = :CodigoRevenda
                                                                   and OA.DTA_AGENDAMENTO between {CNPUtils.DataHoraPSql(request.DataInicial, banco)} and {CNPUtils.DataHoraPSql(request.DataFinal, banco)}) ";
            }

            // Binds :NomeClienteFiltro, which is set below with a trailing %, so this is a
            // starts-with match on the client name.
            if (!string.IsNullOrEmpty(request.NomeCliente))
            {
                where += " and CLIENTE.NOME LIKE :NomeClienteFiltro ";
            }
            if (request.CodigoDepartamento != null)
            {
                where += " and ATENDE.DEPARTAMENTO = :CodigoDepartamento ";
            }
            if (request.CodigoConsultor != null)
            {
                where += " and ATENDE.VENDEDOR_AGENDADO = :CodigoConsultor ";
            }
            if (request.CodigoAtendenteCallCenter != null)
            {
                where += " and CONTATO.USUARIO_ABRIU = :CodigoAtendenteCallCenter ";
            }
            if (request.CodigoContato != null)
            {
                where += " and ATENDE.CONTATO = :CodigoContato ";
            }
            // Maps the preferred period to the one-letter code stored on the contact: Matutino
            // 'M', Verspertino 'T', Noturno 'N'.
            if (request.MelhorPeriodo != null)
            {
                switch (request.MelhorPeriodo)
                {
                    case ObterComparecimentoRequest.EnumMelhorPeriodo.Matutino:
                        where += " and CONTATO.MELHOR_PERIODO = 'M' ";
                        break;
                    case ObterComparecimentoRequest.EnumMelhorPeriodo.Verspertino:
                        where += " and CONTATO.MELHOR_PERIODO = 'T' ";
                        break;
                    case ObterComparecimentoRequest.EnumMelhorPeriodo.Noturno:
                        where += " and CONTATO.MELHOR_PERIODO = 'N' ";
                        break;
                }
            }
            // This and the next two filters are three-state: null adds nothing, false requires the
            // column to be null, and true requires it to be set. Because OS is a left join, a null
            // NRO_OS means no service order matched the attendance.
            if (request.OSAberta != null)
            {
                if (!request.OSAberta.Value)
                {
                    where += " and OS.NRO_OS is null ";
                }
                else
                {
                    where += " and OS.NRO_OS is not null ";
                }
            }
            if (request.VeiculosRecebidos != null)
            {
                if (!request.VeiculosRecebidos.Value)
                {
                    where += " and ATENDE.DTA_ENTRADA_VEICULO is null ";
                }
                else
                {
                    where += " and ATENDE.DTA_ENTRADA_VEICULO is not null ";
                }
            }
            if (request.AgendamentosConfirmados != null)
            {
                if (!request.AgendamentosConfirmados.Value)
                {
                    where += " and ATENDE.DTA_CONFIRMACAO_AGENDAMENTO is null ";
                }
                else
                {
                    where += " and ATENDE.DTA_CONFIRMACAO_AGENDAMENTO is not null ";
                }
            }

            // Each enum member matches one stored STATUS code. Any value without a case adds no
            // filter.
            if (request.Status != null)
            {
                switch (request.Status.GetValueOrDefault())
                {
                    case ObterComparecimentoRequest.EnumStatus.AguardandoEntrega:
                        where += " and ATENDE.STATUS = 'AE' ";
                        break;
                    case ObterComparecimentoRequest.EnumStatus.AguardandoNotaFiscal:
                        where += " and ATENDE.STATUS = 'AN' ";
                        break;
                    case ObterComparecimentoRequest.EnumStatus.Pendente:
                        where += " and ATENDE.STATUS = 'P' ";
                        break;
                    case ObterComparecimentoRequest.EnumStatus.NotaCancelada:
                        where += " and ATENDE.STATUS = 'NC' ";
                        break;
                    case ObterComparecimentoRequest.EnumStatus.OSAberta:
                        where += " and ATENDE.STATUS = 'SO' ";
                        break;
                    case ObterComparecimentoRequest.EnumStatus.OSNaoAberta:
                        where += " and ATENDE.STATUS = 'SN' ";
                        break;
                    case ObterComparecimentoRequest.EnumStatus.VendaConcluida:
                        where += " and ATENDE.STATUS = 'ON' ";
                        break;
                }
            }

            // Each branch gets its own date condition: contact date for 'C' rows and scheduling
            // date for 'A' rows. Both run from the first moment of the start day to the last
            // moment of the end day, and both are followed by the same filters. UNION, rather than
            // UNION ALL, drops rows that come out identical in every column.
            query += selectVendas + select + $" and CONTATO.DTA_CONTATO between {CNPUtils.DataHoraPSql(request.DataInicial.PrimeiraHora(), banco)}" +
                                                      $" and {CNPUtils.DataHoraPSql(request.DataFinal.UltimaHora(), banco)} " +
                                                      where +
                                                      @" union 
                                                        " + selectOficina + select + $" and ATENDE.DTA_AGENDAMENTO between {CNPUtils.DataHoraPSql(request.DataInicial.PrimeiraHora(), banco)}" +
                                                                                        $" and {CNPUtils.DataHoraPSql(request.DataFinal.UltimaHora(), banco)} " +
                                                        where + " order by DataAgendamento, Placa, NomeCliente, NomeVendedor ";

            // Dapper takes every public property of the request as a named parameter, so :Placa,
            // :CodigoEmpresa and the rest bind by name. The two filter parameters are added only
            // when their clauses were written.
            var parametros = new DynamicParameters(request);
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                parametros.Add("ChassiFiltro", "%" + request.Chassi + "%");
            }
            if (!string.IsNullOrEmpty(request.NomeCliente))
            {
                parametros.Add("NomeClienteFiltro", request.NomeCliente + "%");
            }

            var comparecimentos = DbContext.ObterLista<ObterComparecimento>(query, parametros);
            var result = new ObterComparecimentoResult();
            int id = 0;
            var name = "";

            // Each row picks a group according to QuebraPerfil: the user who opened the contact,
            // the scheduled seller, or the single id 9999999 for an overall total. A value
            // matching no case leaves id and name as the previous row set them, starting from 0
            // and an empty name.
            foreach (var item in comparecimentos)
            {
                switch (request.QuebraPerfil)
                {
                    case ObterComparecimentoRequest.EnumQuebraPerfil.CallCenter:
                        id = item.CodigoUsuarioAbriu.Value;
                        name = "Call Center: " + item.NomeUsuarioAbriu;
                        break;
                    case ObterComparecimentoRequest.EnumQuebraPerfil.Consultor:
                        id = item.CodigoVendedor.Value;
                        name = "Vendedor: " + item.NomeVendedor;
                        break;
                    case ObterComparecimentoRequest.EnumQuebraPerfil.Nenhum:
                        id = 9999999;
                        name = "Resumo: Total";
                        break;
                }

                // Groups are found by a linear search and created on first sight with the report's
                // range, so they appear in the order their first row arrives.
                var itemContato = result.Items.Find(itemContatoFind => itemContatoFind.Id == id);
                if (itemContato == null)
                {
                    itemContato = new ObterComparecimentoResult.ItemContato(id, name, request.DataInicial, request.DataFinal);
                    result.Items.Add(itemContato);
                }

                /* +-------------------------------------------------
                * | TOTALIZADORES
                * +-------------------------------------------------
                */
                if (item.Tipo == 'C')
                {
                    // Contact-branch rows count only as scheduled contacts on their day.
                    itemContato.TotalizarDia(item.DataAgendamento.Value.Day, ObterComparecimentoResult.TipoTotalizador.ContatoAgendado);
                }
                else
                {
                    // An attendance row lands in exactly one of ContatoAberto (status P),
                    // AgendamentoCancelado (scheduling status C) or Geral. It then always adds to
                    // AgendamentoAberto and to exactly one age bucket.
                    if (item.Status == "P")
                    {
                        itemContato.TotalizarDia(item.DataAgendamento.Value.Day, ObterComparecimentoResult.TipoTotalizador.ContatoAberto);
                    }
                    else
                    {
                        if (item.SituacaoAgendamento == "C" && item.Tipo == 'A')
                        {
                            itemContato.TotalizarDia(item.DataAgendamento.Value.Day, ObterComparecimentoResult.TipoTotalizador.AgendamentoCancelado);
                        }
                        else
                        {
                            itemContato.TotalizarDia(item.DataAgendamento.Value.Day, ObterComparecimentoResult.TipoTotalizador.Geral);
                        }
                    }
                    itemContato.TotalizarDia(item.DataAgendamento.Value.Day, ObterComparecimentoResult.TipoTotalizador.AgendamentoAberto);

                    if (item.DataVenda != null)
                    {
                        // Age is measured in whole days from the sale to now. Below 366 days is
                        // year 1, 366 to 730 is year 2, 731 to 1095 is year 3, 1096 to 1461 is
                        // year 4, and anything beyond is 5 or more. For example, a sale 400 days
                        // ago counts as Ano2. A future sale date gives negative days and counts as
                        // Ano1.
                        int dias = (dataAtual - item.DataVenda.Value).Days;
                        if (dias < 366)
                            itemContato.TotalizarDia(item.DataAgendamento.Value.Day, ObterComparecimentoResult.TipoTotalizador.Ano1);
                        else if (dias > 365 && dias < 731)
                            itemContato.TotalizarDia(item.DataAgendamento.Value.Day, ObterComparecimentoResult.TipoTotalizador.Ano2);
                        else if (dias > 730 && dias < 1096)
                            itemContato.TotalizarDia(item.DataAgendamento.Value.Day, ObterComparecimentoResult.TipoTotalizador.Ano3);
                        else if (dias > 1095 && dias < 1462)
                            itemContato.TotalizarDia(item.DataAgendamento.Value.Day, ObterComparecimentoResult.TipoTotalizador.Ano4);
                        else
                            itemContato.TotalizarDia(item.DataAgendamento.Value.Day, ObterComparecimentoResult.TipoTotalizador.Ano5Ouais);
                    }
                    else
                    {
                        // Without a sale date, age is the current year minus the manufacture year.
                        // A null year gives 0, and this value and any negative result are raised
                        // to 1. Values from 1 to 5 are cast straight to TipoTotalizador, so the
                        // cast picks whichever member has that number. For example, a vehicle
                        // built 3 years ago counts under member 3, and one built 7 years ago
                        // counts as Ano5Ouais.
                        var anoFabricacao = (item.AnoFabricacao != null ? (dataAtual.Year - item.AnoFabricacao.Value) : 0);
                        if (anoFabricacao < 1)
                            anoFabricacao = 1;
                        if (anoFabricacao > 5)
                            itemContato.TotalizarDia(item.DataAgendamento.Value.Day, ObterComparecimentoResult.TipoTotalizador.Ano5Ouais);
                        else
                            itemContato.TotalizarDia(item.DataAgendamento.Value.Day, (ObterComparecimentoResult.TipoTotalizador)anoFabricacao);
                    }
                }
            }

            // With a per-user or per-seller grouping, the result builds its totalizer item from
            // the groups and the range. With Nenhum it is skipped, because the single "Resumo:
            // Total" group already holds everything.
            if (request.QuebraPerfil != ObterComparecimentoRequest.EnumQuebraPerfil.Nenhum)
                result.GerarItemTotalizador(request.QuebraPerfil.Value, request.DataInicial, request.DataFinal);

            return result;
        }

        /// <summary>
        /// Reads one contact by its company, branch and contact key, together with its client's
        /// name through an implicit join. The optional transaction lets it see rows the caller has
        /// not committed yet.
        /// </summary>
        public DadosBasicoContatoModel ObterDadosBasicoContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string query = @"SELECT CC.EMPRESA Empresa, 
                                CC.REVENDA Revenda, 
                                CC.CONTATO Contato, 
                                CC.DTA_CONTATO DataContato, 
                                CC.SITUACAO Situacao, 
                                CC.DES_CONTATO DescricaoContato,                         
                                CC.TIPO_CONTATO TipoContato,                         
                                CC.CLIENTE Cliente, 
                                CC.ORIGEM Origem,
                                FC.NOME NomeCliente                     
                           FROM CAC_CONTATO CC, FAT_CLIENTE FC
                          WHERE CC.EMPRESA = :empresa
                            AND CC.REVENDA = :revenda
                            AND CC.CONTATO = :contato 
                            AND FC.CLIENTE = CC.CLIENTE";

            return DbContext.Obter<DadosBasicoContatoModel>(query, new { empresa, revenda, contato}, transaction);
        }

        /// <summary>
        /// Reads a contact's preferred time, period and phone numbers, plus the Acompanhamento flag
        /// of the service order nroOS, which is used only in that subquery. When PESSOA_CONTATO is
        /// null, IsNull falls back to the name of the current owner (PROPRIETARIO_ATUAL = 'S') of
        /// the chassis on the contact's attendance.
        /// </summary>
        public PrioridadeAcompanhamentoPosServico ObterPrioridadeAcompanhamentoPosServico(int empresa, int revenda, int nroOS, int contato)
        {
            string query= @"select ( SELECT OS.ACOMPANHAMENTO 
		                                FROM OFI_ORDEM_SERVICO OS 
		                                WHERE OS.Empresa = :empresa and OS.Revenda = :revenda and OS.Nro_Os = :nroOS) 
		                                Acompanhamento,
	                                  MELHOR_HORARIO MelhorHorario, 
	                                  MELHOR_PERIODO MelhorPeriodo, 
	                                  MELHOR_TELEFONE MelhorTelefone, 
	                                  IsNull( PESSOA_CONTATO, 
                                            (SELECT CL.NOME 
                                                FROM OFI_FICHA_PROPRIETARIO FP
		                                      	INNER JOIN FAT_CLIENTE Cl 
		                                            ON (FP.CLIENTE = CL.CLIENTE)
		                                      	WHERE FP.CHASSI = ( select 
                                                AT.CHASSI 
                                                from OFI_ATENDIMENTO AT 
                                                where AT.EMPRESA = :empresa 
                                                    and AT.Revenda = :revenda 
                                                    and AT.Contato = :contato )
                                      		AND FP.PROPRIETARIO_ATUAL = 'S')) 
                                    NomeContato,
	                                  DDD_1 ddd1,
	                                  TELEFONE_1 Telefone1,
	                                  DDD_2 ddd2,
	                                  TELEFONE_2 Telefone2,
	                                  DDD_3 ddd3,
	                                  TELEFONE_3 Telefone3
                                from CAC_CONTATO
                                where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and CONTATO = :contato";

            return DbContext.Obter<PrioridadeAcompanhamentoPosServico>(query, new { empresa, revenda, nroOS, contato});
        }

        /// <summary>
        /// Lists the company's campaigns with DESTINO 'A' whose validity ends after the processing
        /// day. The date is cut to midnight on the caller's own request object, so a campaign
        /// ending at any time later that day is still listed. The request itself serves as the
        /// parameter object.
        /// </summary>
        public List<CacCampanhaResponse> RetornaListaCampanha(CacCampanhaRequest request)
        {
            request.DataProcessamentoAplicacao = request.DataProcessamentoAplicacao.Date;
            var sqlCampanhaLista = @"select 
                                CAMPANHA as Campanha, 
                                DES_CAMPANHA as DesCampanha, 
                                DTA_VALIDADE_INI as DataValidadeIni, 
                                DTA_VALIDADE_FIM as DataValidadeFim
                            from CAC_CAMPANHA
                            where EMPRESA = :Empresa
                            and DESTINO = 'A'
                            and DTA_VALIDADE_FIM > :DataProcessamentoAplicacao";

            return DbContext.ObterLista<CacCampanhaResponse>(sqlCampanhaLista, request);
        }
        /// <summary>
        /// Creates one contact and returns its new number. It first reads the client's phones, then
        /// reserves the next CAC_CONTATO number, then inserts. The new contact is open ('A'),
        /// registered with form 'A', has LEMBRAR set to 0, and uses the same user as opener,
        /// assignee and original assignee.
        /// </summary>
        public int IncluiContato(int empresa, int revenda, DateTime? dataNovoContato, int? iLcUsuario, string ativoPassivo, char origem, string descricao,
                                                            DistribuicaoContatosResponse contato, EncaminharContatoRequest request)
        {
            int? anoAgendamento = null;
            int? mesAgendamento = null;
            int? Campanha = null;
            int? tipoRevisaoServico = null;
            var sql = "";
            // A negative revision type is stored as null instead of as its value.
            if (contato.TipoRevisaoServico >= 0)
                tipoRevisaoServico = contato.TipoRevisaoServico;
            // The scheduling month and year are stored as two separate columns; with no value,
            // both stay null.
            if (request.MesAnoAgendamento != null)
            {
                anoAgendamento = request.MesAnoAgendamento.Value.Year;
                mesAgendamento = request.MesAnoAgendamento.Value.Month;
            }
            if (request.Campanha != null)
                Campanha = request.Campanha.Value;

            sql = $@"SELECT 
                    DDD_TELEFONE     AS DddTelefone, 
                    TELEFONE         AS Telefone, 
                    DDD_CELULAR      AS DddCelular, 
                    CELULAR          AS Celular
                    FROM   
                    FAT_CLIENTE
                    WHERE  CLIENTE = :Cliente";
            // The client's landline goes to phone slot 1 and the mobile to slot 2 of the new
            // contact.
            var cli = DbContext.Obter<ContatoClienteResponse>(sql, new { Cliente = contato.Cliente });

            int? ddd1 = cli.DddTelefone;
            long? tel1 = cli.Telefone;
            int? ddd2 = cli.DddCelular;
            long? tel2 = cli.Celular;

            //Busca próximo número de contato
            int ilcCodigo = new FuncoesGerais().BuscaProximoNumero(request.CodigoEmpresa, request.CodigoRevenda, "CAC_CONTATO", "CONTATO", 1, "", 0);

            //Inserindo um Novo Contato
            sql = @"
                    INSERT INTO CAC_CONTATO (
                    EMPRESA, 
                    REVENDA, 
                    CONTATO, 
                    CAMPANHA, 
                    DTA_CONTATO, 
                    SITUACAO, 
                    DES_CONTATO,
                    ATIVO_PASSIVO, 
                    DEPARTAMENTO, 
                    TIPO_CONTATO, 
                    SUB_TIPO_CONTATO,
                    USUARIO_ABRIU,
                    USUARIO_ENCAMINHADO, 
                    USUARIO_ENCAMINHADO_ORIGINAL,
                    FORMA_CONTATO, 
                    ORIGEM, 
                    ORIGEM_TRAFEGO, 
                    CLIENTE, 
                    FORMA_CADASTRO,
                    TIPO_REVISAO_SERVICO, 
                    CHASSI, 
                    ANO_AGENDAMENTO,
                    MES_AGENDAMENTO, 
                    LEMBRAR, 
                    DDD_1, 
                    TELEFONE_1, 
                    DDD_2, 
                    TELEFONE_2
                    )
                    values (
                    :empresa,
                    :revenda, 
                    :ilcNumeroContato,
                    :sLcCampanha,
                    :dataNovoContato,
                    :Situacao,
                    :descricao,
                    :ativoPassivo,
                    :Departamento,
                    :TipoContato,
                    :SubTipoContato,
                    :UsuarioAbriu,
                    :UsuarioEncaminhado,
                    :UsuarioEencaminhadoOriginal,
                    :FormaContato,
                    :origem,
                    :OrigemTrafego,
                    :Cliente,
                    :FormaCadastro,
                    :tipoRev,
                    :Chassi,
                    :anoAgendamento,
                    :mesAgendamento,
                    :Lembrar,
                    :ddd1,
                    :tel1,
                    :ddd2,
                    :tel2
                    )";
                // A null user is stored as 0 in all three user columns through GetValueOrDefault.
                DbContext.Execute(sql, new
                {
                    empresa = empresa,
                    revenda = revenda,
                    ilcNumeroContato = ilcCodigo,
                    sLcCampanha = Campanha,
                    dataNovoContato = dataNovoContato,
                    Situacao = 'A',
                    descricao = descricao,
                    ativoPassivo = ativoPassivo,
                    Departamento = request.Departamento,
                    TipoContato = request.TipoContato,
                    SubTipoContato = request.SubTipoContato,
                    UsuarioAbriu = iLcUsuario.GetValueOrDefault(),
                    UsuarioEncaminhado = iLcUsuario.GetValueOrDefault(),
                    UsuarioEencaminhadoOriginal = iLcUsuario.GetValueOrDefault(),
                    FormaContato = request.FormaContato,
                    origem = origem,
                    OrigemTrafego = request.OrigemTrafego,
                    Cliente = contato.Cliente,
                    FormaCadastro = 'A',
                    tipoRev = tipoRevisaoServico,
                    Chassi = contato.Chassi,
                    anoAgendamento = anoAgendamento,
                    mesAgendamento = mesAgendamento,
                    Lembrar = 0,
                    ddd1 = ddd1,
                    tel1 = tel1,
                    ddd2 = ddd2,
                    tel2 = tel2
                });
            return ilcCodigo;
        }
        
        /// <summary>
        /// Counts the contacts assigned to the user with the given origin that fall on the day of
        /// dataContato and are not in situation 'F'. The rescheduled date DTA_NOVO_CONTATO counts
        /// when set; otherwise DTA_CONTATO is used. A null dataContato makes the cast throw
        /// InvalidOperationException.
        /// </summary>
        public int BuscaQtdContatos(int usuario, DateTime? dataContato, int empresa, int revenda, string origem)
        {
            var result = 0;

            var sql = "";
            var data = (DateTime)dataContato;
            var dataInicial = data.Date;
            // The range runs from midnight to the last moment of that same day, so a time on
            // dataContato does not narrow it.
            var dataFinal = dataInicial.UltimaHora();

            sql = @"  
                    select count(*) from CAC_CONTATO
                    where EMPRESA = :empresa
                    and REVENDA = :revenda
                    and ORIGEM = :origem
                    and coalesce (DTA_NOVO_CONTATO,DTA_CONTATO) 
                    between :dataInicial and :dataFinal
                    and USUARIO_ENCAMINHADO = :usuario
                    and SITUACAO <> 'F'
                  ";
                    
            result = DbContext.ObterScalar<int>(sql, new { usuario, empresa, revenda, origem, dataInicial, dataFinal });
            return result;

        }
        /// <summary>
        /// Sets the LEMBRAR value of one contact, optionally inside the caller's transaction.
        /// </summary>
        public void UpdateCacContatoLembrar(int empresa, int revenda, long contato, int lembrar, IDbTransaction transaction = null)
        {
            string query = @"update CAC_CONTATO 
                           set LEMBRAR = :lembrar
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato";

            DbContext.ExecuteCommand(query, new { empresa, revenda, contato, lembrar }, transaction);
        }

        /// <summary>
        /// Closes every contact whose CONTATO_ORIGEM_SMS is the given contact, rather than the
        /// contact itself. It marks their SMS status 'CAN', sets situation 'F' and stamps the
        /// closing date with the current time.
        /// </summary>
        public void UpdateCacContatoStatusSMS(int empresa, int revenda, int contato)
        {
            string query = @"Update CAC_CONTATO
                           set STATUS_SMS = 'CAN',
                               SITUACAO = 'F',
                               DTA_FECHAMENTO = :DtaProcessamento
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND CONTATO_ORIGEM_SMS = :contato";

            DbContext.ExecuteCommand(query, new { empresa, revenda, contato, DtaProcessamento = DateTime.Now}, null, true);
        }

        /// <summary>
        /// Sets the given situation on every contact whose CONTATO_ORIGEM is the given contact,
        /// rather than the contact itself. DTA_FECHAMENTO is stamped with the current time whatever
        /// situation is passed.
        /// </summary>
        public void UpdateCacContatoOrigemSituacao(int empresa, int revenda, long contato, string situacao, IDbTransaction transaction = null)
        {
            string query = @"Update CAC_CONTATO
                           set SITUACAO = :situacao,
                               DTA_FECHAMENTO = :DtaProcessamento
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND CONTATO_ORIGEM = :contato";

            DbContext.ExecuteCommand(query, new { empresa, revenda, contato, DtaProcessamento = DateTime.Now, situacao }, transaction);
        }
    }
}
