/*
 * Serves the CRM schedule (agenda) screen and the settings around it. GetAgendaFaa checks a
 * function permission, then builds one SQL query piece by piece from the brands of the requested
 * revendas and the database kind. It runs the query through DbContext and, for RENNOTIA brands,
 * passes every row to ObterStatusDiasRennotia to recompute its status against classification
 * thresholds. MostrarParametrosVW reads a revenda's brand and sets which tabs, captions and
 * checkboxes the screen shows, using permission checks from the shared funcoesGerais instance.
 * RegistrarAtendimento throws when ValidaUltimaAtualizacaoCliente finds the customer record older
 * than the notification window. HabilitarAbas, BloquearAbas and FuncoesAgendaFAA return fixed flag
 * sets, a few of them tied to permissions or to their bool inputs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Derives from BaseModulo, whose DbContext runs most queries here;
    /// ValidaUltimaAtualizacaoCliente goes through Conexao.GetInstance() instead.
    /// </summary>
    public class AgendaFaaModulo : BaseModulo
    {
        #region Variaveis
        /// <summary>
        /// One FuncoesGerais instance per module object, shared by every PermissaoFuncao and
        /// PermissaoMenu call in this class.
        /// </summary>
        private Geral.FuncoesGerais funcoesGerais = new Geral.FuncoesGerais();
        #endregion

        #region Méthodos

        /// <summary>
        /// Returns the schedule rows of one empresa and a comma-separated list of revendas. The
        /// usuario argument both gates access and, when above -1, restricts rows to that user.
        /// dataProcessamento is the reference date for the day counts, the overdue status and the
        /// cut-off of future contacts; mostrarAgendamentosFuturos set to true lifts that cut-off.
        /// </summary>
        public List<AgendaFaaModel> GetAgendaFaa(int empresa, string revendas, int usuario, DateTime dataProcessamento, bool mostrarAgendamentosFuturos)
        {
            // Function 487 must be granted to the caller; the check runs before any parsing or
            // database work, so a denied caller never triggers the brand lookups or the main
            // query.
            var verificaPermissao = funcoesGerais.PermissaoFuncao(usuario, 487);

            if (!verificaPermissao)
            {
                // The exception carries 412 as its third argument, and the caller gets no list at
                // all.
                throw new ExceptionManager.BeltaroException("Usuário não possui permissão para executar a função.", null, 412);
            }

            // Each entry may come as "prefix.value", and only the part after the dot is kept.
            var listaRevenda = revendas.Split(',').Select(valor => valor.Contains('.') ? valor.Split('.')[1] : valor).ToArray();

            // Each value is quoted and any single quote inside it is doubled, because the result
            // is pasted into the SQL text as a literal list: "1.20,30" gives "'20','30'".
            var revendaFiltro = string.Join(",", listaRevenda.Select(valor => $"'{valor.Replace("'", "''")}'"));

            // Builds a quoted, comma-separated list of the brands of every listed revenda, for
            // example "'VW','RENNOTIA'". The brand checks below use Contains on this whole string, so a
            // request with mixed revendas turns on every brand's branch at once.
            string marca = "'";

            // Builds one GerRevendaModulo per listed revenda, so n revendas cost n lookups before
            // the main query runs. A revenda listed twice adds its brand twice, which does not
            // change any of the Contains checks below.
            for (int i = 0; i < listaRevenda.Length; i++)
            {
                // Each entry is converted with ToInt after the same dot split that feeds the
                // SQL filter above.
                Geral.Modulos.GerRevendaModulo itemRevenda = new Geral.Modulos.GerRevendaModulo(empresa, listaRevenda[i].ToInt());

                // The first brand closes onto the opening quote set above; later ones are appended
                // with a comma and their own quotes. With brands A then B, marca goes "'" to "'A'"
                // to "'A','B'".
                if (i > 0)
                {
                    marca = $"{marca},'{itemRevenda.Marca}'";
                }
                else
                {
                    marca += $"{itemRevenda.Marca}'";
                }
            }

            // banco holds the database kind. Only "ORACLE" is compared against, so every other
            // value takes the other dialect branches (DATEDIFF, + concatenation, DAY and MONTH).
            // The same value is passed to DataHoraPSql and DataPSql when they write date literals
            // into the text.
            var banco = Conexao.BancoDados();

            // The select list is assembled in pieces. Every optional piece ends with a comma
            // because the next piece starts straight with another column, and the aliases are the
            // names the columns carry into AgendaFaaModel.
            var sql = @" select CAC.EMPRESA as Empresa,
                                     CAC.DES_CONTATO as DesContato,
                                     CAC.DDD_1 DDDContato, ";

            // The Ficha column reads CF, which exists only when the matching TOYO check in the
            // from clause joins CAC_FICHA. The two checks must stay in step, or CF is an unknown
            // alias.
            if (marca.Contains("TOYO"))
            {
                sql += " CF.FICHA as Ficha, ";
            }

            // PreAnalise is 'S' when the customer has a pre-approved credit analysis dated no
            // earlier than five days before dataProcessamento, and null otherwise, since min over
            // no rows is null. SituacaoCon is 'R' for resgate contacts. Otherwise it is 'C' when
            // the contact has any providencia and 'I' when it has none, and DescricaoSituacaoCon
            // gives the matching words. PosVenda defaults to 'N'.
            sql += $@"  CAC.TELEFONE_1 TelefoneContato, 
                           CAC.DTA_VISITA_AGENDADA_PERSEG as DtaVisitaAgendadaPerseg, 
                           CAC.EMAIL as Email, 
                           (case CLI.TIPOCLI when 'P' then 'Lead Novo' else 'Cliente já existente' end) TipoCli, 
                           (select min('S') PRE_ANALISE 
                              from FAT_CLIENTE_ANALISE_CREDITO LANRERIA 
                             where LANRERIA.CLIENTE = CAC.CLIENTE 
                               and LANRERIA.PRE_APROVADO = 'S'
                               and LANRERIA.DTA_ANALISE >= {dataProcessamento.AddDays(-5).DataHoraPSql(banco)}) PreAnalise,
                            CAC.NOVO_USADO as NovoUsado, 
                           coalesce((case CAC.RESGATE when 'S' then 'R' else null end), 
                           (case when (select count(*) from CAC_PROVIDENCIA PROV 
                            where PROV.EMPRESA = CAC.EMPRESA 
                              and PROV.REVENDA = CAC.REVENDA 
                              and PROV.CONTATO = CAC.CONTATO) > 0 then 'C' else 'I' end)) SituacaoCon, 
                           coalesce((case CAC.RESGATE when 'S' then 'Resgate' else null end), 
                              (case when (select count(*) from CAC_PROVIDENCIA PROV 
                            where PROV.EMPRESA = CAC.EMPRESA 
                              and PROV.REVENDA = CAC.REVENDA 
                              and PROV.CONTATO = CAC.CONTATO) > 0 then 'Retornar' else 'Iniciar' end)) DescricaoSituacaoCon,       
                           CAP.QUESTIONARIO as Questionario, 
                           coalesce(CAC.POSVENDA,'N') PosVenda, 
                           CAC.CLIENTE as Cliente, ";

            // QtdDias is dataProcessamento minus the contact date. On Oracle, date subtraction
            // yields days with a fraction, so round gives whole days (3.6 becomes 4). The other
            // branch casts the difference to numeric.
            if (banco == "ORACLE")
            {
                sql += $" round({dataProcessamento.DataHoraPSql(banco)} - CAC.DTA_CONTATO) QtdDias, ";
            }
            else
            {
                sql += $" cast({dataProcessamento.DataHoraPSql(banco)} - CAC.DTA_CONTATO as numeric) QtdDias, ";
            }


            // RENNOTIA rows get the days since the customer's latest providencia, the customer's RENNOTIA
            // classification and a proposal count. Dias and ClassificacaoRennotia are what
            // ObterStatusDiasRennotia reads after the query.
            if (marca.Contains("RENNOTIA"))
            {
                // Dias runs from the latest providencia of any contact of the same customer,
                // empresa and revenda up to today's date (DateTime.Now), not dataProcessamento. On
                // Oracle the max date is cut to its day through to_char and to_date, so the time
                // of day adds no fraction; the other branch uses DATEDIFF by day. A customer with
                // no providencia gives a null Dias.
                if (banco == "ORACLE")
                {
                    sql += $"( SELECT {DateTime.Now.DataPSql(banco)} - to_date(to_char(max(CP.DTA_PROVIDENCIA), 'DD/MM/YYYY'), 'DD/MM/YYYY') ";
                }
                else
                {
                    sql += $"( SELECT (DATEDIFF(day,max (CP.DTA_PROVIDENCIA), {DateTime.Now.DataPSql(banco)} )) ";
                }

                // QtdVeiculosRennotia counts proposals of this empresa and revenda whose CONTATO
                // or CONTATO_ORIGINAL_RENNOTIA is this contact. Because the joins are inner, a
                // proposal whose contact or customer row is absent is not counted. The blank
                // ClassificacaoRennotia fallback matches none of the cases in
                // ObterStatusDiasRennotia, so such rows keep the status the query produced.
                sql += $@" from
				                CAC_CONTATO CC
			                INNER JOIN CAC_PROVIDENCIA CP ON
				                (CC.EMPRESA = CP.EMPRESA
				                AND CC.REVENDA = CP.REVENDA
				                AND CC.CONTATO = CP.CONTATO)
			                WHERE
				                CC.EMPRESA = CAC.EMPRESA
				                AND CC.REVENDA = CAC.REVENDA
				                and CLI.CLIENTE = CC.CLIENTE
			                group by
				                cc.CLIENTE ) Dias ,
                        coalesce(CLI.CLASSIFICACAO_RENNOTIA,' ') ClassificacaoRennotia,
                                (SELECT COUNT(*)
							       FROM VEI_PROPOSTA VP
                             INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = VP.EMPRESA 
                                                      AND CC.REVENDA = VP.REVENDA 
                                                      AND CC.CONTATO = VP.CONTATO
                             INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE 
							      WHERE VP.EMPRESA = CAC.EMPRESA
							        AND VP.REVENDA = CAC.REVENDA
								    AND (VP.CONTATO = CAC.CONTATO OR VP.CONTATO_ORIGINAL_RENNOTIA = CAC.CONTATO)) QtdVeiculosRennotia,
                 ";
            }
            else
            {
                // Non-RENNOTIA requests still emit the same three columns as nulls or a blank, so the
                // select list keeps one shape for AgendaFaaModel.
                sql += "null Dias, ' ' ClassificacaoRennotia, null QtdVeiculosRennotia,";
            }

            // ProximoContato falls back to DTA_CONTATO when no new contact date is set; the same
            // coalesce drives the overdue status, the future-contact cut-off and the order by.
            // Possibilidade, DesFamilia and ModeloInteresse read only the contact's interest with
            // the highest INTERESSE number. Origem2 labels each listed origin letter and is null
            // for any other letter. Proposta is the lowest proposal number of the contact, or null
            // when it has none.
            sql +=
                    $@"     CAC.DTA_CONTATO as DtaContato,
                           CAC.REVENDA as Revenda,
                           CAC.ATIVO_PASSIVO as AtivoPassivo,
                           CAC.CHASSI as Chassi,
                           CAC.PLACA as Placa,
                           COT.DES_ORIGEM_TRAFEGO as DesOrigemTrafego,
                           CASE CAC.ATIVO_PASSIVO
                             WHEN 'A'  THEN 'Ativo' ELSE 'Receptivo'
                           END AtivoReceptivo,
                           coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) ProximoContato,
                           CAC.ORIGEM as Origem,
                           (select INTE.POSSIBILIDADE_FECHAR
                            from CAC_INTERESSE INTE
                            where INTE.EMPRESA = CAC.EMPRESA
                               and INTE.REVENDA = CAC.REVENDA
                               and INTE.CONTATO = CAC.CONTATO
                               and INTE.INTERESSE = (select max(INTE2.INTERESSE)
                                                       from CAC_INTERESSE INTE2
                                                      where INTE2.EMPRESA = INTE.EMPRESA
                                                        and INTE2.REVENDA = INTE.REVENDA
                                                        and INTE2.CONTATO = INTE.CONTATO)) Possibilidade,
                                     (select FAM.DES_FAMILIA
                              from CAC_INTERESSE INTE, VEI_MODELO MD, VEI_FAMILIA FAM
                             where INTE.EMPRESA = CAC.EMPRESA
                               and INTE.REVENDA = CAC.REVENDA
                               and INTE.CONTATO = CAC.CONTATO
                               and INTE.EMPRESA = MD.EMPRESA
                               and INTE.MODELO = MD.MODELO
                               and MD.EMPRESA = FAM.EMPRESA 
                               and MD.FAMILIA = FAM.FAMILIA
                               and INTE.INTERESSE = (select max(INTE2.INTERESSE)
                                                       from CAC_INTERESSE INTE2
                                                      where INTE2.EMPRESA = INTE.EMPRESA
                                                        and INTE2.REVENDA = INTE.REVENDA
                                                        and INTE2.CONTATO = INTE.CONTATO)) DesFamilia,
                        (select MD.DES_MODELO
                              from CAC_INTERESSE INTE, VEI_MODELO MD
                             where INTE.EMPRESA = CAC.EMPRESA
                               and INTE.REVENDA = CAC.REVENDA
                               and INTE.CONTATO = CAC.CONTATO
                               and INTE.EMPRESA = MD.EMPRESA
                               and INTE.MODELO = MD.MODELO
                               and INTE.INTERESSE = (select max(INTE2.INTERESSE)
                                                       from CAC_INTERESSE INTE2
                                                      where INTE2.EMPRESA = INTE.EMPRESA
                                                        and INTE2.REVENDA = INTE.REVENDA
                                                        and INTE2.CONTATO = INTE.CONTATO)) ModeloInteresse,
                              CASE CAC.ORIGEM
                               WHEN 'A'   THEN 'Mensagem SMS' 
                               WHEN 'C'   THEN 'Consórcio' 
                               WHEN 'E'   THEN 'Entradas' 
                               WHEN 'G'   THEN 'Seguro' 
                               WHEN 'M'   THEN 'Manual' 
                               WHEN 'O'   THEN 'Oficina' 
                               WHEN 'P'   THEN 'Peças' 
                               WHEN 'R'   THEN 'Revisão' 
                               WHEN 'S'   THEN 'Pesquisa Satisfação' 
                               WHEN 'T'   THEN 'Telefone' 
                               WHEN 'V'   THEN 'Veículos' 
                               WHEN 'K'   THEN 'Atualização de KM' 
                             END Origem2,
                           CAC.CONTATO as Contato,
                             (select min(PROP.PROPOSTA)
                                from VEI_PROPOSTA PROP
                               where PROP.EMPRESA = CAC.EMPRESA
                                 and PROP.REVENDA = CAC.REVENDA
                                 and PROP.CONTATO = CAC.CONTATO) Proposta,
                           GUR.LOGIN as Login,
                           CLI.NOME as Nome,
                           CLI.LOGRADOURO_ENTREGA Logradouro, 
                           CLI.BAIRRO_ENTREGA Bairo,
                           CLI.MUNICIPIO_ENTREGA Cidade, ";

            // Both branches build the same columns and differ only in dialect: EXTRACT and || on
            // Oracle, DAY, MONTH and + elsewhere. Telefone and Celular put the area code in front
            // of the number, cast to three characters when it is above 99 and to two otherwise.
            // Aniversariante is emitted here as an empty three-character string.
            if (banco == "ORACLE")
            {
                sql += $@"  EXTRACT(DAY FROM FPF.DTA_NASCIMENTO) DiaAniver, 
                            EXTRACT(MONTH FROM FPF.DTA_NASCIMENTO) MesAniver,
                            cast('' as varchar(3)) Aniversariante,
                           (case when CLI.DDD_TELEFONE > 99
                                   then CAST(CLI.DDD_TELEFONE AS VARCHAR(3)) || CAST('' AS CHAR(1)) || CAST(CLI.TELEFONE AS VARCHAR(10))
                                   else CAST(CLI.DDD_TELEFONE AS VARCHAR(2)) || CAST('' AS CHAR(1)) || CAST(CLI.TELEFONE AS VARCHAR(10)) end) Telefone,
                           (case when CLI.DDD_CELULAR > 99
                                   then CAST(CLI.DDD_CELULAR AS VARCHAR(3)) || CAST('' AS CHAR(1)) || CAST(CLI.CELULAR AS VARCHAR(10))
                                   else CAST(CLI.DDD_CELULAR AS VARCHAR(2)) || CAST('' AS CHAR(1)) || CAST(CLI.CELULAR AS VARCHAR(10)) end) Celular,  ";
            }
            else
            {
                sql += $@" DAY(FPF.DTA_NASCIMENTO) DiaAniver,  
                           MONTH(FPF.DTA_NASCIMENTO) MesAniver,
                           cast('' as varchar(3)) Aniversariante,
                           (case when CLI.DDD_TELEFONE > 99
                                   then CAST(CLI.DDD_TELEFONE AS VARCHAR(3)) + CAST('' AS CHAR(1)) + CAST(CLI.TELEFONE AS VARCHAR(10))
                                   else CAST(CLI.DDD_TELEFONE AS VARCHAR(2)) + CAST('' AS CHAR(1)) + CAST(CLI.TELEFONE AS VARCHAR(10)) end) Telefone,
                           (case when CLI.DDD_CELULAR > 99
                                   then CAST(CLI.DDD_CELULAR AS VARCHAR(3)) + CAST('' AS CHAR(1)) + CAST(CLI.CELULAR AS VARCHAR(10))
                                   else CAST(CLI.DDD_CELULAR AS VARCHAR(2)) + CAST('' AS CHAR(1)) + CAST(CLI.CELULAR AS VARCHAR(10)) end) Celular, ";
            }

            // Frotista is 'SIM' when the customer's category has FROTISTA = 'S', and 'NÃO'
            // otherwise or when no such category row exists. Campanha is 'SIM' whenever the
            // contact has any campaign, and Procon is 'SIM' only for 'S'.
            sql += $@" coalesce((select 'SIM'
                                         from FAT_CATEGORIA_CLIENTE CAT
                                        where CAT.CATEGORIA = CLI.CATEGORIA
                                          and CAT.FROTISTA = 'S' ), 'NÃO' ) Frotista,
                             case when CAC.CAMPANHA is null then 'NÃO'
                                else 'SIM'  end Campanha,
                             case CLI.PROCON
                               when 'S' then 'SIM'
                               else 'NÃO'  end Procon,";

            // With a NISS brand, HotLead is 'S' when the contact has a lead code, ClienteHotLead
            // comes from NDP, and every row gets the fixed 'D' / 'Em Dia' status. The NDP and PROV
            // aliases exist only because the matching NISS check further down adds those joins, so
            // the two checks must change together.
            if (marca.Contains("NISS"))
            {
                sql += @" case when CODIGO_LEAD_NA_RENAULT is not null 
                       then 'S'
                       else 'N'
                     end HotLead, 
                     NDP.NOME as ClienteHotLead,
                       'D' as IISTATUS, 
                       'Em Dia' as IiStatusDescricao,
                     PROV.DTA_PRIMEIRA_INTERACAO, 
                     CAC.DTA_CONTATO, ";
            }
            else
            {
                // Otherwise a row is 'A' / 'Atrasado' when its due date is before
                // dataProcessamento.BuscaHoraAnterior(), and 'D' / 'Em Dia' when it is not. Rows
                // whose RESGATE is null or 'E' use DTA_NOVO_CONTATO, else DTA_CONTATO, as the due
                // date. Any other RESGATE value, 'S' included, uses PROXIMO_CONTATO_PERSEGUIDORA,
                // else DTA_CONTATO.
                sql += $@"
                            'N' as HotLead,
                            '' as ClienteHotLead,
                        case coalesce(CAC.RESGATE, 'E')
                                    when 'E' then
                                    case when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) <
                                        {dataProcessamento.BuscaHoraAnterior().DataHoraPSql(banco)} 
                                          then 'A'
                                         else 'D'  end 
                                   else
                                    case when coalesce(CAC.PROXIMO_CONTATO_PERSEGUIDORA,CAC.DTA_CONTATO) <
                                        {dataProcessamento.BuscaHoraAnterior().DataHoraPSql(banco)} 
                                           then 'A'
                                          else 'D' end end IiStatus,
                        case coalesce(CAC.RESGATE, 'E')
                                    when 'E' then
                                    case when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) <
                                        {dataProcessamento.BuscaHoraAnterior().DataHoraPSql(banco)} then 'Atrasado'
                                    else 'Em Dia'  end else
                                    case when coalesce(CAC.PROXIMO_CONTATO_PERSEGUIDORA,CAC.DTA_CONTATO) <
                                        {dataProcessamento.BuscaHoraAnterior().DataHoraPSql(banco)} then 'Atrasado'
                                    else 'Em Dia' end end IiStatusDescricao, ";
            }

            // Providencias counts every providencia of the contact, and Reclamacao is 'S' when any
            // of them has RECLAMACAO = 'S', otherwise 'N'. AtencaoVendedor is 'Atenção' for 'S'
            // and null otherwise. OrigemLead through ShowRoom are typed nulls. The from list joins
            // GER_USUARIO, COT and CLI by comma, linked in the where clause. FPF is left joined,
            // so customers without a FAT_PESSOA_FISICA row keep null birthday columns, and the
            // trailing comma expects the contact source next.
            sql += $@"(select count(*) from CAC_PROVIDENCIA PROV
                              where PROV.EMPRESA = CAC.EMPRESA
                                and PROV.REVENDA = CAC.REVENDA
                                and PROV.CONTATO = CAC.CONTATO) Providencias,
                             (select STT.DES_SUBTIPO
                                from CAC_SUBTIPO_TRAFEGO STT
                               where STT.EMPRESA = CAC.EMPRESA
                                 and STT.ORIGEM_TRAFEGO = CAC.ORIGEM_TRAFEGO
                                 and STT.SUBTIPO = CAC.SUBTIPO_TRAFEGO) DesSubtipo,
                             case CAC.ATENCAO_VENDEDOR
                               WHEN 'S' THEN 'Atenção'
                             end AtencaoVendedor,
                             CAC.PROXIMO_CONTATO_PERSEGUIDORA as ProximoContatoPerseguidora,
                             coalesce((SELECT max(RECLAMACAO)
                                        FROM CAC_PROVIDENCIA CCP
                                       WHERE CCP.EMPRESA = CAC.EMPRESA
                                         AND CCP.REVENDA = CAC.REVENDA
                                         AND CCP.CONTATO = CAC.CONTATO
                                         AND RECLAMACAO ='S'),'N') Reclamacao,
                             cast(null as varchar(200)) OrigemLead,
                             cast(null as varchar(1000)) Mensagem,
                             cast(null as date) DiaIntencaoAgendamento,
                             cast(null as varchar(100)) PreferenciaContato,
                             cast(null as varchar(6)) ShowRoom,
                             (select FLC.ID_LEAD_LANRERIA
                                from LANRERIA_LEAD_CONTATO FLC
                               where FLC.EMPRESA = CAC.EMPRESA
                                 and FLC.REVENDA = CAC.REVENDA
                                 and FLC.CONTATO = CAC.CONTATO) LeadLanreria,
                             CAC.SCORE Score
                               from GER_USUARIO GUR,
                              CAC_ORIGEM_TRAFEGO COT,
                              FAT_CLIENTE CLI
                              left join FAT_PESSOA_FISICA FPF
                              on FPF.CLIENTE = CLI.CLIENTE, ";

            // For TOYO, rows come from CAC_FICHA joined to the principal contact of each ficha, so
            // a contact appears once per ficha naming it as principal. Other brands read
            // CAC_CONTATO directly. Either way the alias CAC is defined, and the rest of the query
            // relies on it.
            if (marca.Contains("TOYO"))
            {
                sql += " CAC_FICHA CF inner join CAC_CONTATO CAC on (CAC.EMPRESA = CF.EMPRESA\n                                                                   and CAC.REVENDA = CF.REVENDA\n                                                                   and CAC.CONTATO = CF.CONTATO_PRINCIPAL)";
            }
            else
            {
                sql += " CAC_CONTATO CAC ";
            }

            // CAP is left joined, so contacts without a research schedule still appear, with a
            // null Questionario.
            sql += $@"       left join CAC_AGENDA_PESQUISA CAP
                               on (CAP.EMPRESA = CAC.EMPRESA
                               and CAP.REVENDA = CAC.REVENDA
                               and CAP.AGENDA_PESQUISA = CAC.AGENDA_PESQUISA)";

            // The PROV derived table gives each contact the earliest providencia date after its
            // first one, ignoring providencias described as 'LEAD ENCAMINHADO PARA ATENDIMENTO.'.
            // With qualifying providencias 1, 2 and 3, the date is the earlier of 2 and 3. A
            // contact with a single qualifying providencia gets a null DTA_PRIMEIRA_INTERACAO.
            if (marca.Contains("NISS"))
            {
                sql += @" left join NIS_DI_HOTLEAD NDH on CAC.CODIGO_LEAD_NA_RENAULT = NDH.ID_LEAD 
                           left join NIS_DI_PESSOA NDP on NDH.ID_NISDIPES = NDP.ID                  
                           left join (select min(CP2.DTA_PROVIDENCIA) as DTA_PRIMEIRA_INTERACAO, 
                                         CC2.EMPRESA, 
                                         CC2.REVENDA, 
                                         CC2.CONTATO 
                                from CAC_CONTATO CC2 
                               inner join CAC_PROVIDENCIA CP2 on (CP2.EMPRESA = CC2.EMPRESA 
                                                              and CP2.REVENDA = CC2.REVENDA 
                                                              and CP2.CONTATO = CC2.CONTATO 
                                                              and CP2.DES_PROVIDENCIA <> 'LEAD ENCAMINHADO PARA ATENDIMENTO.') 
                                where CP2.PROVIDENCIA > (select min(CP2.PROVIDENCIA) 
                                                         from CAC_PROVIDENCIA CP2 
                                                        where CP2.EMPRESA = CC2.EMPRESA 
                                                          and CP2.REVENDA = CC2.REVENDA 
                                                          and CP2.CONTATO = CC2.CONTATO 
                                                          and CP2.DES_PROVIDENCIA <> 'LEAD ENCAMINHADO PARA ATENDIMENTO.') 
                                group by CC2.EMPRESA, 
                                         CC2.REVENDA, 
                                         CC2.CONTATO 
                               ) PROV on (PROV.EMPRESA = CAC.EMPRESA 
                                      and PROV.REVENDA = CAC.REVENDA 
                                      and PROV.CONTATO = CAC.CONTATO) ";
            }

            // CLC keeps, per contact, only the CAC_LEAD_CONTATO row with the highest ID_LEAD_VW.
            // Because it is an outer join, contacts with no lead row still appear.
            sql += @"            left outer join
                                 (select EMPRESA, REVENDA, CONTATO,
                                         ORIGEM, MENSAGEM,
                                         DTA_INTENCAO_AGENDAMENTO, PREFERENCIA_CONTATO,
                                         SHOWROOM
                                  from CAC_LEAD_CONTATO CL1
                                  where ID_LEAD_VW in (select max(ID_LEAD_VW)
                                                       from CAC_LEAD_CONTATO CL2
                                                       where CL1.EMPRESA = CL2.EMPRESA
                                                         and CL1.REVENDA = CL2.REVENDA
                                                        and CL1.CONTATO = CL2.CONTATO)) CLC
                               on (CLC.EMPRESA = CAC.EMPRESA
                               and CLC.REVENDA = CAC.REVENDA
                               and CLC.CONTATO = CAC.CONTATO) ";

            // Only origins C, G, M, T and V pass, and the contact must be sent to an existing user
            // whose row links through GER_USUARIO. empresa is bound as :empresa, while
            // revendaFiltro is the quoted list built at the start.
            sql += $@"  where CAC.USUARIO_ENCAMINHADO = GUR.USUARIO 
                         and CAC.CLIENTE = CLI.CLIENTE 
                         and CAC.EMPRESA = COT.EMPRESA 
                         and CAC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO 
                         and CAC.ORIGEM in ('C','G','M','T','V') 
                         and (((CAC.EMPRESA = :empresa and CAC.REVENDA in ({revendaFiltro})))) ";

            // For TOYO, a ficha shows only when at least one of its activities belongs to a
            // contact whose SITUACAO is not 'F', and none of its activities is pending ('P') with
            // code EBR, RVN or ISC. Other brands simply drop contacts whose SITUACAO is 'F'.
            if (marca.Contains("TOYO"))
            {
                sql += $@"  and exists (select ID_ATIVIDADE
                                       from CAC_ATIVIDADE CA
                                 inner join CAC_CONTATO CC on (CC.EMPRESA = CA.EMPRESA and
                                                               CC.REVENDA = CA.REVENDA and
                                                               CC.CONTATO = CA.CONTATO and
                                                               CC.SITUACAO <> 'F')
                                            where CA.EMPRESA = CF.EMPRESA
                                              and CA.REVENDA = CF.REVENDA
                                              and CA.FICHA = CF.FICHA)
                                              and not exists (select ID_ATIVIDADE
                                          from CAC_ATIVIDADE CA
                                         where CA.EMPRESA = CF.EMPRESA
                                           and CA.REVENDA = CF.REVENDA
                                           and CA.FICHA = CF.FICHA
                                           and CA.STATUS = 'P'
                                           and CA.COD_ATIVIDADE in ('EBR', 'RVN','ISC')) ";
            }
            else
            {
                sql += " and CAC.SITUACAO <> 'F' ";
            }

            if (marca.Contains("RENNOTIA"))
            {
                // RENNOTIA hides contacts that have a proposal carrying CONTATO_ORIGINAL_RENNOTIA. The
                // QtdVeiculosRennotia count above still counts proposals that point back to the contact
                // through that field.
                sql += $@" AND NOT EXISTS (SELECT 1
                                             FROM VEI_PROPOSTA VP
                                            WHERE VP.CONTATO = CAC.CONTATO
                                              AND VP.EMPRESA = CAC.EMPRESA
                                              AND VP.REVENDA = CAC.REVENDA
                                              AND VP.CONTATO_ORIGINAL_RENNOTIA IS NOT NULL) ";
            }

            // For any of these brand markers, contacts with ORIGEM_INTEGRACAO 'S' are left out; a
            // null value becomes 'X' and so passes.
            if (marca.Contains("RALRETOR") || marca.Contains("CHRY") || marca.Contains("JEEP") || marca.Contains("HYUN") || marca.Contains("HYU"))
            {
                sql += $@" and coalesce(CAC.ORIGEM_INTEGRACAO, 'X') <> 'S' ";
            }

            // Without future schedules, rows whose due date (new contact date, else contact date)
            // is after dataProcessamento.UltimaHora() are dropped.
            if (!mostrarAgendamentosFuturos)
            {
                sql += $@" and coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) <= {dataProcessamento.UltimaHora().DataHoraPSql(banco)}";
            }

            // A usuario of -1 or less skips the user filter and lists every user's contacts in the
            // revendas. Otherwise a row must be sent to the user, or be a resgate contact whose
            // original recipient was the user. :usuario is bound, while the original-recipient
            // test writes the number into the text.
            if (usuario > -1)
            {
                sql += $@" and ((CAC.USUARIO_ENCAMINHADO = :usuario) or (CAC.USUARIO_ENCAMINHADO_ORIGINAL = {usuario}
                           and CAC.RESGATE = 'S'))";
            }

            // Rows come back ordered by due date, earliest first, the same coalesce used for
            // status and cut-off.
            sql += $@" order by coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) ";

            // ObterLista runs the finished text with empresa and usuario supplied as named
            // parameter values.
            var request = this.DbContext.ObterLista<AgendaFaaModel>
                           (sql, new { empresa, usuario} );

            // For RENNOTIA, the SQL status is replaced by the status from the classification
            // thresholds, using Dias.
            if (marca.Contains("RENNOTIA"))
            {
                // ForEach edits each model in place, so the returned list carries the replaced
                // status. Each call builds its own RENNOTIAParametroModulo and reads the
                // thresholds again, once per row.
                request.ForEach(x => ObterStatusDiasRennotia(x));
            }

            return request;
        }
        /// <summary>
        /// Compares item.Dias with the threshold for the row's classification. Above the threshold
        /// gives 'A' / 'Atrasado', equal gives 'U' / 'Último Dia', and below gives 'D' / 'Em dia'.
        /// With ClienteTop at 30, Dias of 31, 30 and 12 yield A, U and D.
        /// </summary>
        private void ObterStatusDiasRennotia(AgendaFaaModel item)
        {
            var parametroRennotiaModulo = new RENNOTIAParametroModulo(this.DbContext);
            // Thresholds are read for the row's own empresa and revenda with the Cliente
            // classification type, so rows from different revendas can be measured against
            // different limits.
            var informacaoParametroRennotia = parametroRennotiaModulo.ObterClassificacaoCliente(item.Empresa, item.Revenda, RennotiaParametroClassificacaoCliente.TipoClassificacaoCliente.Cliente);

            // '0' is checked against ClienteTop, '1' against ClienteAtivo and '2' against
            // ClienteBaixaAtividade. The blank placeholder from the query, or any other character,
            // matches no case and leaves IiStatus and its description as the query set them.
            switch (item.ClassificacaoRennotia)
            {
                case '0':
                    if (item.Dias > informacaoParametroRennotia.ClienteTop)
                    {
                        item.IiStatus = "A";
                        item.IiStatusDescricao = "Atrasado";
                    }
                    else if (item.Dias == informacaoParametroRennotia.ClienteTop)
                    {
                        // Equality gets its own 'U' state, so on the threshold day itself the row
                        // is flagged as its last day instead of late.
                        item.IiStatus = "U";
                        item.IiStatusDescricao = "Último Dia";
                    }
                    else
                    {
                        item.IiStatus = "D";
                        item.IiStatusDescricao = "Em dia";
                    }

                    break;
                case '1':
                    if (item.Dias > informacaoParametroRennotia.ClienteAtivo)
                    {
                        item.IiStatus = "A";
                        item.IiStatusDescricao = "Atrasado";
                    }
                    else if (item.Dias == informacaoParametroRennotia.ClienteAtivo)
                    {
                        item.IiStatus = "U";
                        item.IiStatusDescricao = "Último Dia";
                    }
                    else
                    {
                        item.IiStatus = "D";
                        item.IiStatusDescricao = "Em dia";
                    }

                    break;
                case '2':
                    if (item.Dias > informacaoParametroRennotia.ClienteBaixaAtividade)
                    {
                        item.IiStatus = "A";
                        item.IiStatusDescricao = "Atrasado";
                    }
                    else if (item.Dias == informacaoParametroRennotia.ClienteBaixaAtividade)
                    {
                        item.IiStatus = "U";
                        item.IiStatusDescricao = "Último Dia";
                    }
                    else
                    {
                        item.IiStatus = "D";
                        item.IiStatusDescricao = "Em dia";
                    }

                    break;
            }
        }

        /// <summary>
        /// Looks up the revenda's MARCA with a scalar query and turns it into screen settings. The
        /// VW branch shows the VW-only tabs, several of them gated by function permissions. Every
        /// other brand takes the generic layout, where the attendance panel depends on a menu
        /// permission. Central telephony and the future-schedule checkbox are set before the branch
        /// and apply to all brands.
        /// </summary>
        public MostrarParametrosVWModel MostrarParametrosVW(int empresa, int revenda, int usuario)
        {
            var sqlMarca = $@" SELECT MARCA FROM GER_REVENDA 
                            where EMPRESA = {empresa}
                            and REVENDA = {revenda}";

            var marca = this.DbContext.ExecuteScalar<string>(sqlMarca, true);

            var parametros = new MostrarParametrosVWModel();

            // Central telephony visibility comes from CentralTelefonicaModulo for this empresa,
            // revenda and user, whatever the brand.
            parametros.CentralTelefonicaAtiva = new CentralTelefonicaModulo().ExibirAbaCentralTelefonica(
                new CentralTelefonicaConstructorModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    UsuarioVendedor = usuario
                });

            parametros.ExibeAgendamentoFuturoChecked = false;

            // Future schedules start checked only for RENNOTIA, as judged by CNPMarcas.VerificaMarca.
            // The leads tab further down uses an exact, case-sensitive "RENNOTIA" match instead.
            if (CNPMarcas.VerificaMarca(marca, "RENNOTIA"))
            {
                parametros.ExibeAgendamentoFuturoChecked = true;
            }

            // This test ignores letter case, so "vw" and "Vw" also take this branch.
            if (marca.ToUpper() == "VW")
            {
                parametros.ObrigaTestDriveAtendimentoCaption = "Registro de Best-Drive obrigatório.";
                parametros.ConfigRSECaption = "Parâmetros de geração dos indicadores de atendimento (RSE)";
                parametros.OrigensTrafegoVisible = true;
                parametros.QuestionarioVisible = true;
                parametros.DealerQualificationTabVisible = true;
                parametros.FluxoLojaTabVisible = false;
                // Several tabs share one permission: function 632 gates two tabs, 544 gates four
                // and 537 gates three. DealerQualificationTabVisible is first set to true and then
                // takes the final value from the 537 check.
                parametros.CalculadoObjetivosTabVisible = funcoesGerais.PermissaoFuncao(usuario, 632);
                parametros.QuadroDesempenhoTabVisible = funcoesGerais.PermissaoFuncao(usuario, 632);
                parametros.GestaoTabVisible = funcoesGerais.PermissaoFuncao(usuario, 544);
                parametros.CampanhasTabVisible = funcoesGerais.PermissaoFuncao(usuario, 544);
                parametros.ResumoGeralTabVisible = funcoesGerais.PermissaoFuncao(usuario, 544);
                parametros.SimulacaoAtendimentoTabVisible = funcoesGerais.PermissaoFuncao(usuario, 544);
                parametros.ComiteGestaoTabVisible = funcoesGerais.PermissaoFuncao(usuario, 537);
                parametros.VerificaProcessosTabVisible = funcoesGerais.PermissaoFuncao(usuario, 537);
                parametros.DealerQualificationTabVisible = funcoesGerais.PermissaoFuncao(usuario, 537);
                // For VW the attendance panel tab and its menu entry stay hidden, and the RENNOTIA
                // leads tab is off whatever the brand string holds.
                parametros.PainelAtendimentoTabVisible = false;
                parametros.MenuPainelAtendimentoVisible = false;
                parametros.IndicadoresCaption = "Dealer Qualification";
                parametros.DealerQualificationCaption = "Indicadores de Ponto Focal (537)";
                parametros.CheckProcessosTabVisible = true;
                parametros.CadastroSimulacaoTabVisible = true;
                parametros.MostrarAbaLeadsRennotia = false;
            }
            else
            {
                parametros.ObrigaTestDriveAtendimentoCaption = "Registro de Test-Drive obrigatório.";
                parametros.DealerQualificationTabVisible = false;
                parametros.QuadroDesempenhoTabVisible = false;
                parametros.ComiteGestaoTabVisible = false;
                parametros.VerificaProcessosTabVisible = false;
                parametros.SimulacaoAtendimentoTabVisible = false;
                parametros.CampanhasTabVisible = false;
                parametros.CalculadoObjetivosTabVisible = false;
                parametros.ResumoGeralTabVisible = false;
                parametros.FluxoLojaTabVisible = true;
                parametros.GestaoTabVisible = false;
                // Outside VW, the attendance panel tab and its menu entry both follow
                // PermissaoMenu for item 20825 in this empresa and revenda, computed by two
                // identical calls.
                parametros.PainelAtendimentoTabVisible = funcoesGerais.PermissaoMenu(20825, empresa, revenda, usuario);
                parametros.MenuPainelAtendimentoVisible = funcoesGerais.PermissaoMenu(20825, empresa, revenda, usuario);
                parametros.OrigensTrafegoVisible = false;
                parametros.QuestionarioVisible = false;
                parametros.IndicadoresCaption = "Indicadores";
                parametros.ConfigRSECaption = "Parâmetros de geração dos indicadores de atendimento ";
                parametros.CheckProcessosTabVisible = false;
                parametros.CadastroSimulacaoTabVisible = false;
                parametros.MostrarAbaLeadsRennotia = marca.Equals("RENNOTIA");
            }

            return parametros;
        }

        /// <summary>
        /// Only validates and writes nothing. It returns normally when the customer data fall
        /// within the notification window, and otherwise throws with the day count from
        /// ValidaUltimaAtualizacaoCliente and 200 as its third argument. With DiasNotificacao 90,
        /// the message reads "a mais de [90] dias".
        /// </summary>
        public void RegistrarAtendimento(int usuario, int empresa, int revenda, int cliente)
        {
            var ultimaAlteracaoCliente = this.ValidaUltimaAtualizacaoCliente(empresa, revenda, cliente);

            if (ultimaAlteracaoCliente > 0)
            {
                throw new ExceptionManager.BeltaroException($"Cliente com dados desatualizados a mais de [{ultimaAlteracaoCliente}] dias.\nAtualizar cadastro do cliente.", null,200);
            }
        }

        /// <summary>
        /// Returns 0 when the customer record is current and the configured DIAS_NOTIFICACAO when
        /// it is not. Current means DTA_ULTIMA_ALTERACAO plus DiasNotificacao, compared by date, is
        /// today or later: altered on the 1st with 10 days gives the 11th, so on the 12th the
        /// method returns 10. With no alteration date, including a missing customer row, the record
        /// counts as out of date. A null request or a null DiasNotificacao yields 0.
        /// </summary>
        public int ValidaUltimaAtualizacaoCliente(int empresa, int revenda, int cliente)
        {
            var ultimaAlteracao = 0;

            var sql = $@"select DIAS_NOTIFICACAO DiasNotificacao, (select DTA_ULTIMA_ALTERACAO from FAT_CLIENTE where CLIENTE= {cliente} ) DataUltimaAlteracao
                        from FAT_PARAMETRO where EMPRESA= {empresa} and REVENDA = {revenda}";

            var request = Conexao.GetInstance().Obter<UltimaAlteracaoClienteModel>(sql, false);

            if (request is not null)
            {
                if (request.DataUltimaAlteracao is not null)
                {
                    // Date drops the time of day, so the test compares calendar days against
                    // DateTime.Now.Date.
                    var data = request.DataUltimaAlteracao.Value.AddDays(request.DiasNotificacao ?? 0).Date;

                    if (data < DateTime.Now.Date)
                    {
                        ultimaAlteracao = request.DiasNotificacao ?? 0;
                    }
                }
                else
                {
                    ultimaAlteracao = request.DiasNotificacao ?? 0;
                }
            }

            return ultimaAlteracao;
        }

        /// <summary>
        /// Builds the flags for an open attendance: most controls are enabled, while register and
        /// alter stay off. TstRegsitar is on only for a new record (alterar false), the duplicate
        /// button needs function 765, and the interest group shows only for origin 'V'.
        /// Conclude/leave is enabled when editing, or when the revenda brand is not exactly "VW";
        /// since || short-circuits, ObterMarca runs only when alterar is false.
        /// </summary>
        public HabilitarAbasModel HabilitarAbas(int usuario, bool alterar, int empresa, int revenda, char Origem = 'V')
        {
            var retorno = new HabilitarAbasModel()
            {
                TstRegsitar = !alterar,
                TstInteresse = true,
                TstQuestionario = true,
                TstTestDrive = true,
                TstNegociacao = true,
                BtnIncluirInteresse = true,
                BtnAlterarInteresse = true,
                BtnExcluirInteresse = true,
                DbOrigemTrafego = true,
                DbSubTipoTrafego = true,
                BtnResponder = true,
                BtnIncluirAvaliacao = true,
                DbQuestionario1 = true,
                DbQuestionario2 = true,
                BtnIncluirProposta = true,
                BtnFormacaoPreco = true,
                BtnDuplicarAtendimento = funcoesGerais.PermissaoFuncao(usuario, 765),
                ExcluirTestDrive1 = true,
                RgInteresseCliente = Origem == 'V',
                BtnRegistrarAtendimento = false,
                BtnAlterar = false,
                BtnConcluirSairEnabled = alterar || new GerRevendaModulo().ObterMarca(empresa, revenda) != "VW",
                BtnConcluirSairLabel = alterar ? "Concluir" : "Sair",
                RgSelecionarQuestionario = true
            };

            return retorno;
        }

        /// <summary>
        /// Returns the locked layout. Editing buttons, lookups and the test-drive inputs are always
        /// off, while the four tabs, register, alter and the client-history panel follow
        /// permiteConsulta, so a consult-only user can still browse. PrimeiroAcesso is always
        /// false.
        /// </summary>
        public BloquearAbasModel BloquearAbas(bool permiteConsulta)
        {
            var retorno = new BloquearAbasModel()
            {
                BtnIncluirInteresse = false,
                BtnAlterarInteresse = false,
                BtnExcluirInteresse = false,
                DbOrigemTrafego = false,
                DbSubTipoTrafego = false,
                BtnResponder = false,
                BtnIncluirAvaliacao = false,
                DbQuestionario1 = false,
                DbQuestionario2 = false,
                BtnIncluirProposta = false,
                BtnFormacaoPreco = false,
                BtnDuplicarAtendimento = false,
                TstRegsitar = false,
                BtnGravarTD = false,
                RgpOpcaoTD = false,
                DbModeloTD1 = false,
                DbMarca = false,
                DbModeloTD2 = false,
                ExcluirTestDrive1 = false,
                RgInteresseCliente = false,
                TstInteresse = permiteConsulta,
                TstQuestionario = permiteConsulta,
                TstTestDrive = permiteConsulta,
                TstNegociacao = permiteConsulta,
                BtnRegistrarAtendimento = permiteConsulta,
                BtnAlterar = permiteConsulta,
                PgcHistoricoClientesFluxo = permiteConsulta,
                PrimeiroAcesso = false,
                RgSelecionarQuestionario = false
            };

            return retorno;
        }

        /// <summary>
        /// Reports in Funcao152 whether the user holds function 152, using one permission call per
        /// request.
        /// </summary>
        public FuncoesAgendaFAAResult FuncoesAgendaFAA(int usuario)
        {
            var retorno = new FuncoesAgendaFAAResult
            {
                Funcao152 = this.funcoesGerais.PermissaoFuncao(usuario, 152)
            };
            return retorno;
        }

        #endregion
    }
}
