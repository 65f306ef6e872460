/*
 * Builds the data for a contact follow-up screen: brand-dependent screen flags, a contact list, a
 * list of the providências recorded on contacts, and a list of return visits. Each search checks
 * the date range and builds one SQL string piece by piece from the request's flags. It then
 * normalizes the date bounds on the request and runs the query through DbContext.ObterLista with
 * named parameters, filling list filters from ListaParametro. Results are then adjusted in memory:
 * MarcaAniversariantes fills the birthday column, and for one brand AtualizaStatusHotLead
 * recomputes IISStatus from working hours and the company calendar. An empty result always ends in
 * a BeltaroException instead of an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Dapper;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral.Modulos;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Geral;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Every query goes through the DbContext and ConexaoDat inherited from BaseModulo; the class
    /// keeps no fields of its own, so each call rebuilds its SQL from the request alone.
    /// </summary>
    public class AcompanhamentoFaaModulo : BaseModulo
    {

        /// <summary>
        /// Returns the screen settings for one user at one empresa/revenda. The two permission
        /// flags come from FuncoesGerais.PermissaoFuncao and the captions are always set. The other
        /// flags keep whatever the model starts with unless the brand from GerRevendaModulo
        /// switches them on.
        /// </summary>
        public ParametrosAcompanhamentoContatosFAA ParametrosTela(int empresa, int revenda, int usuario)
        {
            var funcoesGerais = new FuncoesGerais();
            var lanreriaParamModulo = new LanreriaParametroModulo();

            // The brand code decides every branch below; a code matched by none of them leaves
            // only the permissions and the default captions filled.
            string marca = new GerRevendaModulo().ObterMarca(empresa, revenda);

            ParametrosAcompanhamentoContatosFAA acompanhamentoParam = new ParametrosAcompanhamentoContatosFAA();

            // The function numbers are passed through as given, each result going to the property
            // carrying the same number.
            acompanhamentoParam.Funcao152 = funcoesGerais.PermissaoFuncao(usuario, 152);
            acompanhamentoParam.Funcao385 = funcoesGerais.PermissaoFuncao(usuario, 385);

            // Both captions get the same default first so every brand has a text, and the setting
            // checked in the first brand group may then replace them.
            acompanhamentoParam.SomenteResgateConCaption = "Apenas contatos que participaram de resgate";
            acompanhamentoParam.SomenteResgateProvCaption = "Apenas contatos que participaram de resgate";
            // First brand group: always enables the lead-status table and its filter, while the
            // FCA lead column also depends on the integration setting checked next.
            if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
            {
                // IntegraCRMFCA is read per empresa/revenda, so two dealerships of the same brand
                // can show this column differently.
                if (lanreriaParamModulo.IntegraCRMFCA(empresa, revenda))
                {
                    acompanhamentoParam.FCACLeadTabela = true;
                }

                acompanhamentoParam.StatusLeadLANRERIATabela = true;
                acompanhamentoParam.StatusLeadsLANRERIAAtivo = true;

                // Only inside this brand group does UtilizaWCD change the wording of both
                // captions; for any other brand the setting has no effect here.
                if (lanreriaParamModulo.UtilizaWCD(empresa, revenda))
                {
                    acompanhamentoParam.SomenteResgateConCaption = "Apenas contatos que participaram de perseguição";
                    acompanhamentoParam.SomenteResgateProvCaption = "Apenas contatos que participaram de perseguição";
                }
            }

            // Hot-lead brand: turns on the hot-lead column and its origin and ID filters, which
            // BuscarAcompanhamentoContato applies only when this same brand code comes back for
            // the request.
            if (marca == "NISS")
            {
                acompanhamentoParam.HotLeadTabela = true;
                acompanhamentoParam.OrigemHotLeadAtivo = true;
                acompanhamentoParam.IDHotLeadAtivo = true;
            }

            // These two codes enable the plate and chassis columns and the retention-origin
            // filter; retention is the 'N' origin code that OrigemRetencao adds in the contact
            // search.
            if (marca == "MITS" || marca == "SUZU")
            {
                acompanhamentoParam.PlacaTabela = true;
                acompanhamentoParam.ChassiTabela = true;
                acompanhamentoParam.OrigemRetencaoAtivo = true;
            }

            return acompanhamentoParam;
        }

        /// <summary>
        /// Runs the contact search. It validates the period, builds one SELECT whose columns, joins
        /// and filters depend on the request and the brand, and executes it. Then it fills the
        /// birthday mark and, for one brand, the lead status in memory. DataProcessamento,
        /// DataInicial and DataFinal are written back onto the caller's request. BeltaroException
        /// is thrown for a missing or inverted period and for an empty result.
        /// </summary>
        public List<AcompanhamentoFAAModel> BuscarAcompanhamentoContato(RequestAcompanhamentoContatos model)
        {
            // Looked up once and reused for the extra columns, the extra joins, the extra filters
            // and the status step, so those four branches always agree for one request.
            string marca = new GerRevendaModulo().ObterMarca(model.Empresa, model.Revenda);
            // The reference time comes from the database clock, not the application server, and
            // BuscaHoraAnterior derives DataProcessamento from it; the SQL 'Atrasado' test and the
            // birthday check both use this value. It is written before validation, so a rejected
            // request still has it changed.
            DateTime dtaProcessamento = new FuncoesGerais().DataHoraBD();

            model.DataProcessamento = dtaProcessamento.BuscaHoraAnterior();

            // Both bounds are required; the message and status code are the same ones the other
            // two searches use.
            if (!model.DataInicial.HasValue || !model.DataFinal.HasValue)
            {
                throw new BeltaroException("Preencha o período de abertura dos contatos para continuar!", null, 412);
            }
            // Only the date parts are compared, so a start at 18:00 and an end at 08:00 on the
            // same day pass, and the end is later widened to the whole day anyway.
            if (model.DataInicial.Value.Date > model.DataFinal.Value.Date)
            {
                throw new BeltaroException("Data inicial não pode ser maior que a data final!", null, 412);
            }

            // Base columns. SituacaoCon takes the first non-null of 'Encerrado' for a closed
            // contact, 'Resgate' when RESGATE is 'Sim', then 'Retornar' if the contact has any
            // providência or 'Iniciar' if none. The QtdDias fragment is spliced in with its own
            // trailing comma. All interest columns read the CAC_INTERESSE row with the highest
            // INTERESSE for the contact, so model, family, brand, year and colour describe the
            // same interest. The text ends with a comma, so the next append must start with a
            // column.
            var sql = " select CAC.EMPRESA as Empresa, \n" +
                        "              CAC.DES_CONTATO as DesContato, " +
                        "              CAP.QUESTIONARIO as Questionario, " +
                        "              coalesce(CAC.CLIENTE_INDICOU_VENDEDOR,'N') ClienteIndicouVendedor, " +
                        "              coalesce((case CAC.SITUACAO when 'Fechado' then 'Encerrado' else null end),\n" +
                        "                       (case CAC.RESGATE when 'Sim' then 'Resgate' else null end),\n" +
                        "                       (case when (select count(*)\n" +
                        "                                     from CAC_PROVIDENCIA PROV \n" +
                        "                                    where PROV.EMPRESA = CAC.EMPRESA\n" +
                        "                                      and PROV.REVENDA = CAC.REVENDA\n" +
                        "                                      and PROV.CONTATO = CAC.CONTATO) > 0 then 'Retornar' else 'Iniciar' end)\n" +
                        "                      ) SituacaoCon, " +
                        "              CAC.TIPO_REVISAO_SERVICO as TipoRevisaoServico, " +
                        "              (select ORR.DES_REVISAO_SERVICO\n" +
                        "                 from OFI_REVISAO_SERVICO ORR \n" +
                        "                where ORR.TIPO_REVISAO_SERVICO = CAC.TIPO_REVISAO_SERVICO\n" +
                        "              ) DesRevisaoServico,\n" +
                        "              coalesce(CAC.POSVENDA, 'N') PosVenda, " +
                        "              CAC.CLIENTE as Cliente,\n" +
                        "              CAC.DTA_CONTATO as DtaContato,\n" +
                        "              " + BuscarAcompanhamentoContatoQtdDias() +
                        "              CAC.REVENDA as Revenda,\n" +
                        "              CAC.ATIVO_PASSIVO as AtivoPassivo, " +
                        "              CAC.DTA_FECHAMENTO as DtaFechamento, " +
                        "              CAC.DDD_1 as DDD1, " +
                        "              CAC.TELEFONE_1 as Telefone1, " +
                        "              CAC.DDD_2 as DDD2, " +
                        "              CAC.TELEFONE_2 as Telefone2, " +
                        "              CAC.DDD_3 as DDD3, " +
                        "              CAC.TELEFONE_3 as Telefone3, " +
                        "              COT.DES_ORIGEM_TRAFEGO as DesOrigemTrafego, " +
                        "              case CAC.ATIVO_PASSIVO when 'A' then 'Ativo'\n" +
                        "                                     else 'Receptivo'\n" +
                        "              end AtivoReceptivo,\n" +
                        "              coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) ProximoContato, " +
                        "              CAC.ORIGEM as Origem, " +
                        "              (select INTE.POSSIBILIDADE_FECHAR\n" +
                        "                 from CAC_INTERESSE INTE\n" +
                        "                where INTE.EMPRESA = CAC.EMPRESA\n" +
                        "                  and INTE.REVENDA = CAC.REVENDA\n" +
                        "                  and INTE.CONTATO = CAC.CONTATO\n" +
                        "                  and INTE.INTERESSE = (select max(INTE2.INTERESSE)\n" +
                        "                                          from CAC_INTERESSE INTE2\n" +
                        "                                         where INTE2.EMPRESA = INTE.EMPRESA\n" +
                        "                                           and INTE2.REVENDA = INTE.REVENDA\n" +
                        "                                           and INTE2.CONTATO = INTE.CONTATO\n" +
                        "                                       )\n" +
                        "              ) Possibilidade,\n" +
                        "              (select MD.DES_MODELO\n" +
                        "                 from CAC_INTERESSE INTE, VEI_MODELO MD\n" +
                        "                where INTE.EMPRESA = CAC.EMPRESA " +
                        "                  and INTE.REVENDA = CAC.REVENDA " +
                        "                  and INTE.CONTATO = CAC.CONTATO " +
                        "                  and INTE.EMPRESA = MD.EMPRESA " +
                        "                  and INTE.MODELO = MD.MODELO " +
                        "                  and INTE.INTERESSE = (select max(INTE2.INTERESSE) " +
                        "                                          from CAC_INTERESSE INTE2 " +
                        "                                         where INTE2.EMPRESA = INTE.EMPRESA " +
                        "                                           and INTE2.REVENDA = INTE.REVENDA " +
                        "                                           and INTE2.CONTATO = INTE.CONTATO\n" +
                        "                                       )\n" +
                        "              ) ModeloInteresse,\n" +
                        "              (select VEF.DES_FAMILIA\n" +
                        "                 from CAC_INTERESSE INTE, VEI_MODELO MD, VEI_FAMILIA VEF\n" +
                        "                where INTE.EMPRESA = CAC.EMPRESA\n" +
                        "                  and INTE.REVENDA = CAC.REVENDA\n" +
                        "                  and INTE.CONTATO = CAC.CONTATO\n" +
                        "                  and INTE.EMPRESA = MD.EMPRESA\n" +
                        "                  and INTE.MODELO = MD.MODELO\n" +
                        "                  and INTE.INTERESSE = (select max(INTE2.INTERESSE)\n" +
                        "                                          from CAC_INTERESSE INTE2\n" +
                        "                                         where INTE2.EMPRESA = INTE.EMPRESA\n" +
                        "                                           and INTE2.REVENDA = INTE.REVENDA\n" +
                        "                                           and INTE2.CONTATO = INTE.CONTATO)\n" +
                        "                  and MD.EMPRESA = VEF.EMPRESA\n" +
                        "                  and MD.FAMILIA = VEF.FAMILIA\n" +
                        "              ) FamiliaInteresse,\n" +
                        "              (select VEF.MARCA\n" +
                        "                 from CAC_INTERESSE INTE, VEI_MODELO MD, VEI_FAMILIA VEF\n" +
                        "                where INTE.EMPRESA = CAC.EMPRESA\n" +
                        "                  and INTE.REVENDA = CAC.REVENDA\n" +
                        "                  and INTE.CONTATO = CAC.CONTATO\n" +
                        "                  and INTE.EMPRESA = MD.EMPRESA\n" +
                        "                  and INTE.MODELO = MD.MODELO\n" +
                        "                  and INTE.INTERESSE = (select max(INTE2.INTERESSE)\n" +
                        "                                          from CAC_INTERESSE INTE2\n" +
                        "                                         where INTE2.EMPRESA = INTE.EMPRESA\n" +
                        "                                           and INTE2.REVENDA = INTE.REVENDA\n" +
                        "                                           and INTE2.CONTATO = INTE.CONTATO)\n" +
                        "                  and MD.EMPRESA = VEF.EMPRESA\n" +
                        "                  and MD.FAMILIA = VEF.FAMILIA\n" +
                        "              ) MarcaInteresse,\n" +
                        "              (select INTE.ANO\n" +
                        "                 from CAC_INTERESSE INTE\n" +
                        "                where INTE.EMPRESA = CAC.EMPRESA\n" +
                        "                  and INTE.REVENDA = CAC.REVENDA\n" +
                        "                  and INTE.CONTATO = CAC.CONTATO\n" +
                        "                  and INTE.INTERESSE = (select max(INTE2.INTERESSE)\n" +
                        "                                          from CAC_INTERESSE INTE2\n" +
                        "                                         where INTE2.EMPRESA = INTE.EMPRESA\n" +
                        "                                           and INTE2.REVENDA = INTE.REVENDA\n" +
                        "                                           and INTE2.CONTATO = INTE.CONTATO\n" +
                        "                                       )\n" +
                        "              ) AnoInteresse,\n" +
                        "              (select VEC.DES_COR\n" +
                        "                 from CAC_INTERESSE INTE, VEI_COR VEC " +
                        "                where INTE.EMPRESA = CAC.EMPRESA " +
                        "                  and INTE.REVENDA = CAC.REVENDA " +
                        "                  and INTE.CONTATO = CAC.CONTATO " +
                        "                  and INTE.EMPRESA = VEC.EMPRESA " +
                        "                  and INTE.COR = VEC.COR " +
                        "                  and INTE.INTERESSE = (select max(INTE2.INTERESSE) " +
                        "                                      from CAC_INTERESSE INTE2 " +
                        "                                     where INTE2.EMPRESA = INTE.EMPRESA " +
                        "                                       and INTE2.REVENDA = INTE.REVENDA " +
                        "                                       and INTE2.CONTATO = INTE.CONTATO)\n" +
                        "              ) CorInteresse,\n" +
                        "              case CAC.ORIGEM when 'A' then 'Mensagem SMS'" +
                        "                              when 'C' then 'Consórcio'" +
                        "                              when 'E' then 'Entradas'" +
                        "                              when 'G' then 'Seguro'" +
                        "                              when 'M' then 'Manual'" +
                        "                              when 'O' then 'Oficina'" +
                        "                              when 'P' then 'Peças'" +
                        "                              when 'R' then 'Revisão'" +
                        "                              when 'S' then 'Pesquisa Satisfação'" +
                        "                              when 'T' then 'Telefone'" +
                        "                              when 'V' then 'Veículos'" +
                        "                              when 'K' then 'Atualização de KM'" +
                        "                              when 'N' then 'Retenção'" +
                        "              end Origem2," +
                        "              (select GU.LOGIN from GER_USUARIO GU where GU.USUARIO = CAC.USUARIO_ABRIU) UsuarioAbriu,\n" +
                        "              (select GU.LOGIN from GER_USUARIO GU where GU.USUARIO = CAC.USUARIO_ENCAMINHADO) UsuarioEncaminhado,\n" +
                        "              CAC.CONTATO as Contato, ";

            // Optional Resultado. Origin 'O' counts as a sale when an order of this contact with
            // SITUACAO_OS 9 has NRO_OS above zero. Origin 'R' looks instead for such an order on a
            // contact whose CONTATO_ORIGEM_TRANS points back to this one, and other origins use
            // RESULTADO 'R'. RESULTADO 'P' gives 'Venda Perdida' only when no earlier WHEN
            // matched.
            if (model.VendaRealizadaComOS == 'S')
            {
                sql += " case when (CAC.ORIGEM = 'O') and ((select NRO_OS\n" +
                       "                                                               from OFI_ORDEM_SERVICO\n" +
                       "                                                              where EMPRESA = CAC.EMPRESA\n" +
                       "                                                                and REVENDA = CAC.REVENDA\n" +
                       "                                                                and CONTATO = CAC.CONTATO\n" +
                       "                                                                and SITUACAO_OS = 9) > 0) then 'Venda Realizada'\n" +
                       "                               when (CAC.ORIGEM = 'R') and ((select OOS.NRO_OS\n" +
                       "                                                               from OFI_ORDEM_SERVICO OOS, CAC_CONTATO CC2\n" +
                       "                                                              where OOS.EMPRESA = CC2.EMPRESA\n" +
                       "                                                                and OOS.REVENDA = CC2.REVENDA\n" +
                       "                                                                and OOS.CONTATO = CC2.CONTATO\n" +
                       "                                                                and OOS.SITUACAO_OS = 9\n" +
                       "                                                                and CC2.EMPRESA = CAC.EMPRESA\n" +
                       "                                                                and CC2.REVENDA = CAC.REVENDA\n" +
                       "                                                                and CC2.CONTATO_ORIGEM_TRANS = CAC.CONTATO) > 0) then 'Venda Realizada'\n" +
                       "                               when (CAC.ORIGEM <> 'O') and (CAC.ORIGEM <> 'R') and (CAC.RESULTADO = 'R') then 'Venda Realizada'\n" +
                       "                               when (CAC.RESULTADO = 'P') then 'Venda Perdida'\n" +
                       "                               else null\n" +
                       "                          end Resultado, ";
            }
            else
            {
                // Plain Resultado straight from RESULTADO: 'R' is a sale, 'P' a lost sale,
                // anything else null; both branches keep the alias Resultado so the mapped
                // property never changes.
                sql += " case CAC.RESULTADO when 'R' then 'Venda Realizada'\n" +
                       "                                             when 'P' then 'Venda Perdida'\n" +
                       "                                             else null\n" +
                       "                          end Resultado, ";
            }

            // DesMotivo is the motive of the providência with the highest PROVIDENCIA number and
            // Proposta the lowest proposal number linked to the contact. PrimeiroEncaminhado is
            // the login of the original assignee, while Login comes from GUR, which the WHERE
            // clause joins to the current assignee. Chassi and Placa come from the left-joined OFS
            // and are null when no ficha has the contact's chassis.
            sql += " (select MOT.DES_MOTIVO\n" +
                    "                         from GER_MOTIVO MOT, CAC_PROVIDENCIA PROV \n" +
                    "                        where MOT.EMPRESA = PROV.EMPRESA\n" +
                    "                          and MOT.REVENDA = PROV.REVENDA \n" +
                    "                          and MOT.MOTIVO = PROV.MOTIVO \n" +
                    "                          and PROV.EMPRESA = CAC.EMPRESA \n" +
                    "                          and PROV.REVENDA = CAC.REVENDA \n" +
                    "                          and PROV.CONTATO = CAC.CONTATO \n" +
                    "                          and PROV.PROVIDENCIA = (select max(PP.PROVIDENCIA) \n" +
                    "                                                    from CAC_PROVIDENCIA PP \n" +
                    "                                                   where PP.EMPRESA = PROV.EMPRESA \n" +
                    "                                                     and PP.REVENDA = PROV.REVENDA \n" +
                    "                                                     and PP.CONTATO = PROV.CONTATO \n" +
                    "                                                     and PROV.MOTIVO is not null\n" +
                    "                                                 )\n" +
                    "                      ) DesMotivo,\n" +
                    "                      (select min(PROP.PROPOSTA) \n" +
                    "                         from VEI_PROPOSTA PROP \n" +
                    "                        where PROP.EMPRESA = CAC.EMPRESA \n" +
                    "                          and PROP.REVENDA = CAC.REVENDA \n" +
                    "                          and PROP.CONTATO = CAC.CONTATO\n" +
                    "                      ) Proposta,\n" +
                    "                      (select GU.LOGIN \n" +
                    "                         from GER_USUARIO GU\n" +
                    "                        where GU.USUARIO = CAC.USUARIO_ENCAMINHADO_ORIGINAL\n" +
                    "                      ) PrimeiroEncaminhado, \n" +
                    "                      GUR.LOGIN as Login, \n" +
                    "                      CLI.NOME as Nome, \n" +
                    "                      OFS.CHASSI as Chassi, \n" +
                    "                      OFS.PLACA as Placa, ";

            // Day and month of birth use the dialect the connection reports: EXTRACT for Oracle,
            // DAY()/MONTH() otherwise. FPF is left-joined, so both are null for clients without a
            // pessoa física row, and MarcaAniversariantes then leaves that row's Aniversariante as
            // the query returned it.
            if (base.DbContext.IsOracle())
            {
                sql += " EXTRACT(DAY FROM FPF.DTA_NASCIMENTO) DiaAniver, \n" +
                         "                          EXTRACT(MONTH FROM FPF.DTA_NASCIMENTO) MesAniver, ";
            }
            else
            {
                sql += " DAY(FPF.DTA_NASCIMENTO) DiaAniver,  \n" +
                  "                          MONTH(FPF.DTA_NASCIMENTO) MesAniver, ";
            }

            // Aniversariante is only a typed empty column that MarcaAniversariantes overwrites
            // after the query. Frotista is 'SIM' when the client's category is marked FROTISTA
            // 'S', otherwise 'NÃO'. Campanha and Procon are likewise turned into SIM/NÃO text.
            sql += " cast('' as varchar(3)) Aniversariante,\n" +
                       "                      coalesce((select 'SIM'\n" +
                       "                                  from FAT_CATEGORIA_CLIENTE CAT \n" +
                       "                                 where CAT.CATEGORIA = CLI.CATEGORIA\n" +
                       "                                   and CAT.FROTISTA = 'S'),\n" +
                       "                                'NÃO'\n" +
                       "                              ) Frotista,\n" +
                       "                      case when CAC.CAMPANHA is null then 'NÃO' else 'SIM' end Campanha, \n" +
                       "                      case CLI.PROCON when 'S' then 'SIM' else 'NÃO' end Procon, ";

            // Hot-lead brand: ClienteHotLead comes from NDP and DtaPrimeiraInteracao from the PROV
            // derived table. Those aliases exist only because the join block under the same brand
            // test is appended further down, so both blocks have to change together. IISStatus is
            // selected as a fixed 'D' that AtualizaStatusHotLead replaces on every row.
            if (marca == "NISS")
            {
                sql += " case when CODIGO_LEAD_NA_RENAULT is not null then 'S' else 'N' end HotLead, \n" +
                         "                          NDP.Nome as ClienteHotLead,\n" +
                         "                          'D' as IISStatus, \n" +
                         "                          PROV.DtaPrimeiraInteracao, \n" +
                         "                          CAC.DTA_CONTATO as DtaContato, \n" +
                         "                          CAC.CODIGO_LEAD_NA_RENAULT as CodigoLeadNaRenault, ";
            }
            else
            {
                // Other brands get fixed HotLead values and an IISStatus computed in SQL. It is
                // 'Em Dia' when SITUACAO is 'F', 'Atrasado' when the next-contact date (or the
                // contact date if there is none) is before :DataProcessamento, and 'Em Dia'
                // otherwise. Example: an open contact due at 10:00 with a processing time of 14:00
                // gives 'Atrasado'.
                sql += "  'N' as HotLead, \n" +
                           "                           '' as ClienteHotLead,\n" +
                       "                     case when CAC.SITUACAO = 'F' then 'Em Dia'\n" +
                       "                          when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) < :DataProcessamento then 'Atrasado'\n" +
                       "                          else 'Em Dia'\n" +
                       "                     end IISStatus, ";
            }

            // Providencias counts every providência of the contact, and InteCliente maps
            // NOVO_USADO with 'Não informado' as fallback. Reclamacao is 'S' if any providência is
            // marked as a complaint, otherwise 'N'. This fragment has no trailing comma, so every
            // optional column after it starts with its own comma.
            sql += " (select count(*)\n" +
                    "                         from CAC_PROVIDENCIA PROV \n" +
                    "                        where PROV.EMPRESA = CAC.EMPRESA \n" +
                    "                          and PROV.REVENDA = CAC.REVENDA \n" +
                    "                          and PROV.CONTATO = CAC.CONTATO\n" +
                    "                      ) Providencias,\n" +
                    "                      (select STT.DES_SUBTIPO \n" +
                    "                         from CAC_SUBTIPO_TRAFEGO STT\n" +
                    "                        where STT.EMPRESA = CAC.EMPRESA \n" +
                    "                          and STT.ORIGEM_TRAFEGO = CAC.ORIGEM_TRAFEGO \n" +
                    "                          and STT.SUBTIPO = CAC.SUBTIPO_TRAFEGO\n" +
                    "                      ) DesSubtipo,\n" +
                    "                      CFC.DES_FORMA_CONTATO as DesFormaContato, \n" +
                    "                      case CAC.NOVO_USADO \n" +
                    "                        when 'N' then 'Novos Varejo'\n" +
                    "                        when 'U' then 'Usados'\n" +
                    "                        when 'C' then 'Vendas Corporativas'\n" +
                    "                        else 'Não informado' end InteCliente, \n" +
                    "                      coalesce((select min(RECLAMACAO)\n" +
                    "                                  from CAC_PROVIDENCIA CCP \n" +
                    "                                 where CCP.EMPRESA = CAC.EMPRESA \n" +
                    "                                   and CCP.REVENDA = CAC.REVENDA \n" +
                    "                                   and CCP.CONTATO = CAC.CONTATO \n" +
                    "                                   and RECLAMACAO = 'S'\n" +
                    "                               ),\n" +
                    "                               'N'\n" +
                    "                              ) Reclamacao ";

            // With grouping on, the description comes from CLE, which exists only because the
            // event joins are appended under the same flag below; a client with several events
            // then appears once per event.
            if (model.AgrupaPorListaEventos == 'S')
            {
                sql += " ,CLE.DESCRICAO DescricaoEvento ";
            }
            else
            {
                // Without grouping an empty column is still selected, so DescricaoEvento is always
                // present in the result set and the mapping does not depend on the flag.
                sql += " ,cast('' as varchar(1)) DescricaoEvento ";
            }

            // FSL is defined only by the inner joins added under this same condition, and its
            // description belongs to the update kept by the latest-sequence filter in the WHERE
            // clause.
            if (!string.IsNullOrEmpty(model.SelecionadosStatusLeadsLANRERIA))
            {
                sql += " , FSL.DESCRICAO_LANRERIA as DescricaoLANRERIA ";
            }

            // The FROM clause mixes comma-separated tables, joined through the WHERE clause, with
            // ANSI left joins. CAC is last in the comma list, so the optional joins appended next
            // follow its join chain, and every append must still come before the WHERE text. FPF,
            // CAP and OFS are left joins, so a missing person, questionnaire or vehicle record
            // never drops a contact.
            sql += " from GER_USUARIO GUR, \n" +
                          "                           CAC_ORIGEM_TRAFEGO COT, \n" +
                          "                           FAT_CLIENTE CLI left join FAT_PESSOA_FISICA FPF on FPF.CLIENTE = CLI.CLIENTE, \n" +
                          "                           CAC_FORMA_CONTATO CFC, \n" +
                          "                           CAC_CONTATO CAC left join CAC_AGENDA_PESQUISA CAP on (CAP.EMPRESA = CAC.EMPRESA and CAP.REVENDA = CAC.REVENDA and CAP.AGENDA_PESQUISA = CAC.AGENDA_PESQUISA) \n" +
                          "                                           left join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = CAC.CHASSI) ";

            // Event joins for grouping: each of the client's events in this empresa/revenda yields
            // its own row, and a client without events keeps one row with a null description.
            if (model.AgrupaPorListaEventos == 'S')
            {
                sql += " left join FAT_CLIENTE_EVENTOS FCE on FCE.EMPRESA = CAC.EMPRESA and FCE.REVENDA = CAC.REVENDA and FCE.CLIENTE = CAC.CLIENTE\n" +
                       "                          left join CAC_LISTA_EVENTOS CLE on CLE.EMPRESA = FCE.EMPRESA and CLE.EVENTO  = FCE.EVENTO ";
            }

            // Inner joins: once any lead status is selected, only contacts linked to a lead with
            // at least one update remain. The WHERE clause then keeps just the update with the
            // highest SEQUENCIA per lead.
            if (!string.IsNullOrEmpty(model.SelecionadosStatusLeadsLANRERIA))
            {
                sql += " inner join LANRERIA_LEAD_CONTATO FLC on (FLC.EMPRESA = CAC.EMPRESA and FLC.REVENDA = CAC.REVENDA and FLC.CONTATO = CAC.CONTATO) \n" +
                       "                          inner join LANRERIA_ATUALIZACOES_LEAD FAL on(FAL.ID_LEAD_LANRERIA = FLC.ID_LEAD_LANRERIA) \n" +
                       "                          inner join LANRERIA_STATUS_LEAD FSL on(FSL.STATUS_LEAD = FAL.STATUS_LEAD) ";
            }

            if (marca == "NISS")
            {

                // Hot-lead joins. The derived table PROV gives, per contact, the earliest
                // DTA_PROVIDENCIA among its providências other than the one with the lowest
                // PROVIDENCIA number. A contact with a single providência gets no PROV row and a
                // null DtaPrimeiraInteracao. Example: providências 1, 2 and 3 dated 09:00, 11:00
                // and 10:30 give 10:30.
                sql += " left join NIS_DI_HOTLEAD NDH on CAC.CODIGO_LEAD_NA_RENAULT = NDH.ID_LEAD\n" +
                       "                          left join NIS_DI_PESSOA NDP on NDH.ID_NISDIPES = NDP.ID  \n" +
                       "                          left join (   select min(CP2.DTA_PROVIDENCIA) as DtaPrimeiraInteracao, \n" +
                       "                                               CC2.EMPRESA, \n" +
                       "                                               CC2.REVENDA, \n" +
                       "                                               CC2.CONTATO \n" +
                       "                                          from CAC_CONTATO CC2 inner join CAC_PROVIDENCIA CP2 on (CP2.EMPRESA = CC2.EMPRESA and CP2.REVENDA = CC2.REVENDA and CP2.CONTATO = CC2.CONTATO) \n" +
                       "                                         where CP2.PROVIDENCIA > (select min(CP2.PROVIDENCIA) \n" +
                       "                                                                 from CAC_PROVIDENCIA CP2 \n" +
                       "                                                                where CP2.EMPRESA = CC2.EMPRESA \n" +
                       "                                                                  and CP2.REVENDA = CC2.REVENDA \n" +
                       "                                                                  and CP2.CONTATO = CC2.CONTATO)\n" +
                       "                                      group by CC2.EMPRESA, \n" +
                       "                                               CC2.REVENDA, \n" +
                       "                                               CC2.CONTATO \n" +
                       "                                     ) PROV on (PROV.EMPRESA = CAC.EMPRESA and PROV.REVENDA = CAC.REVENDA and PROV.CONTATO = CAC.CONTATO) ";
            }

            // Equality joins for the comma-listed tables, then company and dealership. :Revendas
            // is a list parameter that Dapper expands from the array built by ListaParametro.
            // model.Revenda is not used in this WHERE; it drives only the brand lookup and the
            // hot-lead calendar.
            sql += "  where CAC.USUARIO_ENCAMINHADO = GUR.USUARIO \n" +
                        "                          and CAC.CLIENTE = CLI.CLIENTE \n" +
                        "                          and CAC.EMPRESA = COT.EMPRESA \n" +
                        "                          and CAC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO \n" +
                        "                          and CAC.EMPRESA = CFC.EMPRESA \n" +
                        "                          and CAC.FORMA_CONTATO = CFC.FORMA_CONTATO \n" +
                        "                          and CAC.EMPRESA = :Empresa\n" +
                        "                          and CAC.REVENDA in :Revendas ";

            // The subtype selection wins over the plain traffic-origin filter. When both are
            // filled, only the composite ORIGEM_TRAFEGO/SUBTIPO_TRAFEGO condition from
            // SQLChaveCompostaCNPUtilsV2 is applied, with '.' and ',' passed as separators. Its
            // output goes into the SQL text itself instead of being bound as a parameter.
            if (!string.IsNullOrEmpty(model.SelecionadosSubTipoTrafego))
            {
                sql += " and " + new FuncoesGerais().SQLChaveCompostaCNPUtilsV2(model.SelecionadosSubTipoTrafego, "CAC.ORIGEM_TRAFEGO;CAC.SUBTIPO_TRAFEGO", ".", ",", "") + " ";
            }
            else if (!string.IsNullOrEmpty(model.SelecionadosOrigemTrafego))
            {
                sql += " and CAC.ORIGEM_TRAFEGO in :OrigensTrafego ";
            }

            // The situation filter applies only to the opening-date period, with null treated like
            // 'A' here: 0 keeps contacts not closed, 1 only closed ones, and any other value keeps
            // both. A closing-date period adds no situation filter.
            if (model.PeriodoAbertaFechada == null || model.PeriodoAbertaFechada == 'A')
            {
                switch (model.SituacaoContato)
                {
                    case 0:
                        sql += " and CAC.SITUACAO <> 'F' ";
                        break;

                    case 1:
                        sql += " and CAC.SITUACAO = 'F' ";
                        break;
                }
            }

            // TipoFiltroUsuario picks the user column: 0 the user who opened the contact, 1 the
            // first assignee, and any other value the current assignee.
            if (!string.IsNullOrEmpty(model.SelecionadosUsuarios))
            {
                switch (model.TipoFiltroUsuario)
                {
                    case 0:
                        sql += " and CAC.USUARIO_ABRIU in :Usuarios ";
                        break;
                    case 1:
                        sql += " and CAC.USUARIO_ENCAMINHADO_ORIGINAL in :Usuarios ";
                        break;
                    default:
                        sql += " and CAC.USUARIO_ENCAMINHADO in :Usuarios ";
                        break;
                }
            }

            // Period column: 'A' filters on DTA_CONTATO, and any other value, null included, on
            // DTA_FECHAMENTO.
            if (model.PeriodoAbertaFechada == 'A')
            {
                sql += " and CAC.DTA_CONTATO between ";
            }
            else
            {
                sql += " and CAC.DTA_FECHAMENTO between ";
            }

            // The bounds are bound as parameters, so the query sees the values left by the
            // normalization done just before execution, not the raw request values.
            sql += " :DataInicial and :DataFinal ";

            // Each origin flag set to 'S' adds one quoted code from this fixed set, so only these
            // literals and never request text reach the IN list.
            List<string> origens = new List<string>();

            if (model.OrigemManual == 'S')
            {
                origens.Add("'M'");
            }

            if (model.OrigemPecas == 'S')
            {
                origens.Add("'P'");
            }

            if (model.OrigemVeiculos == 'S')
            {
                origens.Add("'V'");
            }

            if (model.OrigemOficina == 'S')
            {
                origens.Add("'O'");
            }

            if (model.OrigemTelefone == 'S')
            {
                origens.Add("'T'");
            }

            if (model.OrigemRevisao == 'S')
            {
                origens.Add("'R'");
            }

            if (model.OrigemSeguro == 'S')
            {
                origens.Add("'G'");
            }

            if (model.OrigemConsorcio == 'S')
            {
                origens.Add("'C'");
            }

            if (model.OrigemAtualizacaoKM == 'S')
            {
                origens.Add("'K'");
            }

            if (model.OrigemRetencao == 'S')
            {
                origens.Add("'N'");
            }

            // Example: OrigemManual and OrigemOficina set give "CAC.ORIGEM in ('M','O')". With no
            // flag set, the fallback lists all ten codes. So origins such as 'A', 'E' or 'S',
            // which Origem2 can label, never pass this filter.
            if (origens.Count > 0)
            {
                sql += " and CAC.ORIGEM in (" + string.Join(",", origens) + ") ";
            }
            else
            {
                sql += " and CAC.ORIGEM in ('M','P','V','O','T','R','G','C','K', 'N') ";
            }

            // Keeps contacts whose current assignee is a seller in one of the selected (REVENDA,
            // TIME_VENDA) pairs; CNPUtils.MontaSqlComposta writes that condition straight into the
            // text.
            if (!string.IsNullOrEmpty(model.SelecionadosTimeVenda))
            {
                sql += " and exists (select VENDEDOR from FAT_VENDEDOR\n" +
                       "                                        where EMPRESA = CAC.EMPRESA\n" +
                       "                                          and USUARIO = CAC.USUARIO_ENCAMINHADO\n" +
                       "                                          and (" + CNPUtils.MontaSqlComposta(new string[] { "REVENDA", "TIME_VENDA" }, model.SelecionadosTimeVenda) + "))";
            }

            // The client must have at least one of the selected events. This filter is independent
            // of AgrupaPorListaEventos, which changes only columns and joins.
            if (!string.IsNullOrEmpty(model.SelecionadosListaEventos))
            {
                sql += " and exists (select EVENTO from FAT_CLIENTE_EVENTOS \n" +
                       "                                       where EMPRESA = CAC.EMPRESA\n" +
                       "                                         and CLIENTE = CAC.CLIENTE\n" +
                       "                                         and EVENTO in :ListaEventos) ";
            }

            // A positive Participacao excludes contacts where a seller of the chosen FUNCAO
            // recorded any providência. The "not exists (" opened here is closed by the suffix
            // appended in one of the two branches below.
            if (model.Participacao > 0)
            {
                sql += "  and not exists (select CPR.PROVIDENCIA from CAC_PROVIDENCIA CPR, FAT_VENDEDOR FVE\n" +
                       "                                           where CPR.EMPRESA = CAC.EMPRESA\n" +
                       "                                             and CPR.REVENDA = CAC.REVENDA\n" +
                       "                                             and CPR.CONTATO = CAC.CONTATO\n" +
                       "                                             and FVE.EMPRESA = CPR.EMPRESA\n" +
                       "                                             and FVE.REVENDA = CPR.REVENDA\n" +
                       "                                             and FVE.USUARIO = CPR.USUARIO";

                // 1 selects FUNCAO 'O' and any other positive value 'V'; zero or a negative value
                // adds no filter at all.
                if (model.Participacao == 1)
                {
                    sql += " and FVE.FUNCAO  = 'O')";
                }
                else
                {
                    sql += " and FVE.FUNCAO  = 'V')";
                }
            }

            // Any non-null RESGATE passes here, while SituacaoCon reports 'Resgate' only for the
            // value 'Sim'.
            if (model.SomenteResgateCon == 'S')
            {
                sql += " and CAC.RESGATE IS NOT NULL";
            }

            // Keeps contacts with at least one providência marked RECLAMACAO 'S', the same test
            // that sets the Reclamacao column to 'S'.
            if (model.ContatoReclamacaoCon == 'S')
            {
                sql += " and exists (select CPR.RECLAMACAO \n" +
                       "                                        from CAC_PROVIDENCIA CPR \n" +
                       "                                       where CPR.EMPRESA = CAC.EMPRESA \n" +
                       "                                         and CPR.REVENDA = CAC.REVENDA \n" +
                       "                                         and CPR.CONTATO = CAC.CONTATO \n" +
                       "                                         and CPR.RECLAMACAO = 'S') ";
            }

            // Works with the inner joins above: the status must be among the selected ones and
            // belong to the lead's latest update. A lead whose status has changed since is dropped
            // even if an older update matched.
            if (!string.IsNullOrEmpty(model.SelecionadosStatusLeadsLANRERIA))
            {

                sql += " and FAL.STATUS_LEAD in :StatusLeadsLANRERIA\n" +
                       "                          and FAL.SEQUENCIA = (select max(FAL1.SEQUENCIA) \n" +
                       "                                                 from LANRERIA_ATUALIZACOES_LEAD FAL1 \n" +
                       "                                                where FAL1.ID_LEAD_LANRERIA = FAL.ID_LEAD_LANRERIA)";

            }

            // Two independent lead filters that may apply together: the flag keeps contacts listed
            // in GMC_LEADS_CONTATO for the same empresa/revenda, and LeadIdGm narrows to that one
            // lead id.
            if (model.SomenteLeadsGm == "S" || !string.IsNullOrEmpty(model.LeadIdGm))
            {
                if (model.SomenteLeadsGm == "S")
                {
                    sql += " and CAC.CONTATO in (SELECT GLC.CONTATO\n" +
                           "                                FROM GMC_LEADS_CONTATO GLC\n" +
                           "                                WHERE\n" +
                           "                                GLC.EMPRESA = CAC.EMPRESA\n" +
                           "                                AND GLC.REVENDA = CAC.REVENDA)";
                }

                if (!string.IsNullOrEmpty(model.LeadIdGm))
                {
                    sql += " and CAC.CONTATO IN (SELECT GLC.CONTATO\n" +
                           "                                FROM GMC_LEADS_CONTATO GLC\n" +
                           "                                WHERE\n" +
                           "                                GLC.LEAD_ID = :LeadIdGm\n" +
                           "                                AND GLC.EMPRESA = CAC.EMPRESA\n" +
                           "                                AND GLC.REVENDA = CAC.REVENDA)";
                }
            }

            // Hot-lead filters apply only to this brand, so for other brands IDHotLead and
            // OrigemHotLead are ignored even when filled.
            if (marca == "NISS")
            {
                if (!string.IsNullOrEmpty(model.IDHotLead))
                {
                    sql += " and CAC.CODIGO_LEAD_NA_RENAULT = :IDHotLead ";
                }

                if (model.OrigemHotLead == 'S')
                {
                    sql += " and CAC.CODIGO_LEAD_NA_RENAULT is not null ";
                }
            }


            // Rows arrive ordered by contact date; grouping by event re-sorts them in memory after
            // the query.
            sql += " order by CAC.DTA_CONTATO ";

            // This must run after validation and before the parameter object is built. The start
            // becomes midnight and the end goes through UltimaHora, so a one-day period covers
            // that whole day. Both values are left on the caller's request.
            model.DataInicial = model.DataInicial.Value.Date;
            model.DataFinal = model.DataFinal.Value.UltimaHora();

            // Runs a buffered query. The list placeholders :Revendas, :Usuarios, :OrigensTrafego,
            // :ListaEventos and :StatusLeadsLANRERIA are bound to the arrays from ListaParametro,
            // and the scalar placeholders to the request values of the same name.
            var result = base.DbContext.ObterLista<AcompanhamentoFAAModel>(sql, new
            {
                model.Empresa,
                model.DataInicial,
                model.DataFinal,
                model.IDHotLead,
                model.SelecionadosStatusLeadsLANRERIA,
                model.SelecionadosListaEventos,
                model.SelecionadosOrigemTrafego,
                model.SelecionadosRevendas,
                model.SelecionadosSubTipoTrafego,
                model.SelecionadosTimeVenda,
                model.SelecionadosUsuarios,
                DataHoraAtual = DateTime.Now,
                model.DataProcessamento,
                model.LeadIdGm,
                Revendas = ListaParametro(model.SelecionadosRevendas),
                Usuarios = ListaParametro(model.SelecionadosUsuarios),
                OrigensTrafego = ListaParametro(model.SelecionadosOrigemTrafego),
                ListaEventos = ListaParametro(model.SelecionadosListaEventos),
                StatusLeadsLANRERIA = ListaParametro(model.SelecionadosStatusLeadsLANRERIA)
            }, transaction: null, buffered: true);

            // Runs before the empty check, using the DataProcessamento set at the start of the
            // method as the reference day.
            result = MarcaAniversariantes(result, model.DataProcessamento.Value);

            // Replaces the fixed SQL status with the working-hours classification; this may query
            // GER_CALENDARIO once for each row whose dates lie a day or more apart.
            if (marca == "NISS")
            {
                result = AtualizaStatusHotLead(result, model.Empresa, model.Revenda);
            }

            // An empty search is reported as an error with the same status code as the validation
            // failures, so callers never receive an empty list.
            if (result == null || result.Count == 0)
            {
                throw new BeltaroException("Nenhum registro encontrado para os parâmetros informados.", null, 412);
            }

            // LINQ OrderBy is stable, so rows with the same event description keep the DTA_CONTATO
            // order from SQL.
            if (model.AgrupaPorListaEventos == 'S')
            {
                result = result.OrderBy(x => x.DescricaoEvento).ToList();
            }

            return result;
        }

        /// <summary>
        /// Builds the QtdDias column: the processing time as a SQL literal minus DTA_CONTATO. It
        /// reads the database clock again instead of taking the caller's value. The text ends with
        /// a comma because it is spliced between other columns of the contact SELECT.
        /// </summary>
        public string BuscarAcompanhamentoContatoQtdDias()
        {
            string sql = "";

            DateTime dtaProcessamento = new FuncoesGerais().DataHoraBD();

            if (base.DbContext.IsOracle())
            {
                // Oracle: subtracting two dates gives a number of days, which round brings to a
                // whole day, e.g. 2.6 becomes 3.
                sql = " round(" + CNPUtils.DataHoraPSql(dtaProcessamento, base.ConexaoDat.BancoDados) + " - CAC.DTA_CONTATO) QtdDias, ";
            }
            else
            {
                // Other dialects cast the same difference to numeric instead of rounding it.
                sql = " cast(" + CNPUtils.DataHoraPSql(dtaProcessamento, base.ConexaoDat.BancoDados) + " - CAC.DTA_CONTATO as numeric) QtdDias, ";
            }

            return sql;
        }

        /// <summary>
        /// Sets Aniversariante to 'Sim' when the row's birth day and month equal the reference
        /// date's, otherwise 'Não', ignoring the year. Rows with a null DiaAniver keep the query's
        /// value. The list is changed in place and the same reference returned.
        /// </summary>
        public List<AcompanhamentoFAAModel> MarcaAniversariantes(List<AcompanhamentoFAAModel> result, DateTime dataProcessamento)
        {
            int ano;
            int mes;
            int dia;

            // DecodeDate splits the reference date; only mes and dia are used below.
            dataProcessamento.DecodeDate(out ano, out mes, out dia);

            foreach (var item in result)
            {
                if (item.DiaAniver != null)
                {
                    // Example: a reference date on day 7 of month 3 with DiaAniver 7 and MesAniver
                    // 3 gives 'Sim', while DiaAniver 7 with MesAniver 4 gives 'Não'.
                    if (dia == item.DiaAniver && mes == item.MesAniver)
                    {
                        item.Aniversariante = "Sim";
                    }
                    else
                    {
                        item.Aniversariante = "Não";
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sets each row's IISStatus to 'P', 'D' or 'A' by how long the first interaction took
        /// after the contact. Only time between 09:00 and 18:00 counts, and weekends and calendar
        /// holidays are skipped once the dates differ. 'A' marks the cases the branches treat as
        /// over the 120-minute allowance. The other two codes differ only by flgProvContatoAux.
        /// </summary>
        public List<AcompanhamentoFAAModel> AtualizaStatusHotLead(List<AcompanhamentoFAAModel> result, int empresa, int revenda)
        {
            DateTime dataAux;
            string tipoLead;
            string sql = "";
            List<GerCalendarioModel> calendario = null;
            // Fixed working-day bounds used by every branch; the gaps are measured against these,
            // not against any per-dealership schedule.
            TimeSpan horaInicioExpediente = new TimeSpan(9, 00, 00);
            TimeSpan horaFinExpediente = new TimeSpan(18, 00, 00);

            // tipoLead is reset to 'P' for every row, and each branch below overwrites it before
            // the assignment at the end of the loop.
            foreach (AcompanhamentoFAAModel item in result)
            {
                DateTime dtaProvContato;
                // flgProvContatoAux stays true only when the row has no first interaction. The
                // current time is then used as the interaction time, and every non-'A' result
                // becomes 'P' instead of 'D'.
                bool flgProvContatoAux = true;


                tipoLead = "P";

                if (item.DtaPrimeiraInteracao != null)
                {
                    dtaProvContato = (DateTime)item.DtaPrimeiraInteracao;
                    flgProvContatoAux = false;
                }
                else
                {
                    dtaProvContato = DateTime.Now;
                }
                // Same calendar day: first the raw gap between the two times is tried, then
                // contacts made before opening or after closing are handled.
                if (item.DtaContato.Date == dtaProvContato.Date)
                {
                    // Minutes between the two times of day as MinutesBetween returns them; 120 or
                    // less is within the allowance whatever the working hours are.
                    double dif = item.DtaContato.TimeOfDay.MinutesBetween(dtaProvContato.TimeOfDay);

                    if (dif <= 120)
                    {
                        if (flgProvContatoAux)
                        {
                            tipoLead = "P";
                        }
                        else
                        {
                            tipoLead = "D";
                        }
                    }
                    else
                    {
                        // Contact at or before 09:00. If the interaction is also at or before
                        // 09:00, no working time has passed. Otherwise only the minutes from 09:00
                        // to the interaction count. Example: contact 07:00 and interaction 10:30
                        // fail the raw test with 210 minutes, but 09:00 to 10:30 is 90, so 'D'.
                        if (item.DtaContato.TimeOfDay.CompareTime(horaInicioExpediente) <= 0)
                        {
                            if (dtaProvContato.TimeOfDay.CompareTime(horaInicioExpediente) <= 0)
                            {
                                if (flgProvContatoAux)
                                {
                                    tipoLead = "P";
                                }
                                else
                                {
                                    tipoLead = "D";
                                }
                            }
                            else
                            {
                                dif = horaInicioExpediente.MinutesBetween(dtaProvContato.TimeOfDay);

                                if (dif <= 120)
                                {
                                    if (flgProvContatoAux)
                                    {
                                        tipoLead = "P";
                                    }
                                    else
                                    {
                                        tipoLead = "D";
                                    }
                                }
                                else
                                {
                                    tipoLead = "A";
                                }
                            }
                        }
                        else
                        {
                            // Contact at or after 18:00 with a raw gap above 120: the same-day
                            // interaction is accepted without further measurement.
                            if (item.DtaContato.TimeOfDay.CompareTime(horaFinExpediente) >= 0)
                            {
                                if (flgProvContatoAux)
                                {
                                    tipoLead = "P";
                                }
                                else
                                {
                                    tipoLead = "D";
                                }
                            }
                            else
                            {
                                // Contact inside working hours: only an interaction at or after
                                // 18:00 is measured, from the contact up to 18:00. An earlier one
                                // has already failed the raw test and gets 'A'. Example: contact
                                // 16:30 and interaction 19:00 give 90 minutes, so 'D'.
                                if (dtaProvContato.TimeOfDay.CompareTime(horaFinExpediente) >= 0)
                                {
                                    dif = item.DtaContato.TimeOfDay.MinutesBetween(horaFinExpediente);

                                    if (dif <= 120)
                                    {
                                        if (flgProvContatoAux)
                                        {
                                            tipoLead = "P";
                                        }
                                        else
                                        {
                                            tipoLead = "D";
                                        }
                                    }
                                    else
                                    {
                                        tipoLead = "A";
                                    }
                                }
                                else
                                {
                                    tipoLead = "A";
                                }
                            }
                        }
                    }

                }
                else
                {
                    // Different days: difDias is the day count DaysBetween gives between the
                    // contact date and the interaction date, or today's date when there is no
                    // interaction.
                    double difDias = item.DtaContato.Date.DaysBetween(dtaProvContato.Date);

                    // One day or more apart: weekend and holiday days are discounted with the
                    // company calendar before working minutes are measured.
                    if (difDias >= 1)
                    {
                        // The walk starts on the day after the contact, because the contact day
                        // itself is measured in minutes further down.
                        dataAux = item.DtaContato.Date;
                        dataAux = dataAux.AddDays(1);

                        // Calendar rows for this empresa/revenda from the contact date through the
                        // end of the interaction date.
                        sql = "select EMPRESA, \n" +
                                           "       REVENDA, \n" +
                                           "       DTA_CALENDARIO, \n" +
                                           "       TIPO_DA_DATA, \n" +
                                           "       coalesce(TIPO_FERIADO,'N') as TIPO_FERIADO \n" +
                                           " from GER_CALENDARIO \n" +
                                           "where EMPRESA = :empresa\n" +
                                           "  and REVENDA = :revenda\n" +
                                           "  and DTA_CALENDARIO between :dataIni and :dataFim ";

                        // Executed inside the row loop, so each qualifying row costs one query and
                        // calendario is replaced every time.
                        calendario = DbContext.ObterLista<GerCalendarioModel>(sql, new
                        {
                            empresa,
                            revenda,
                            dataIni = item.DtaContato.Date,
                            dataFim = ((DateTime)dtaProvContato.Date + new TimeSpan(23, 59, 59))
                        });

                        int diasFeriado = 0;

                        // Visits difDias + 1 consecutive days starting the day after the contact.
                        // Example: contact on a Friday, interaction the next Monday, DaysBetween
                        // giving 3. Saturday and Sunday count as days off, and Monday and Tuesday
                        // are looked up in the calendar. With no holidays, difDias ends at 1.
                        for (int i = 0; i <= difDias; i++)
                        {
                            if ((dataAux.DayOfWeek != DayOfWeek.Sunday) && dataAux.DayOfWeek != DayOfWeek.Saturday)
                            {
                                // DtaCalendario is compared with dataAux including its time part,
                                // so a calendar entry is found only when it is stored at midnight.
                                GerCalendarioModel calend = calendario.FirstOrDefault(x => x.Empresa == empresa && x.Revenda == revenda && x.DtaCalendario == dataAux);

                                if (calend != null)
                                {
                                    // Only entries with TipoDaData 'F' and TipoFeriado 'N' count
                                    // as days off; the query coalesced a missing TIPO_FERIADO to
                                    // 'N', so such entries count too.
                                    if (calend.TipoDaData == 'F' && calend.TipoFeriado == 'N')
                                    {
                                        diasFeriado++;
                                    }
                                }
                            }
                            else
                            {
                                // Saturdays and Sundays always count as days off, whatever the
                                // calendar holds for them.
                                diasFeriado++;
                            }

                            dataAux = dataAux.AddDays(1);

                        }

                        // The remaining working-day distance picks the branch: below 1, exactly 1,
                        // or above 1, which is always 'A'.
                        difDias = difDias - diasFeriado;

                        if (difDias <= 1)
                        {
                            // Below 1 after discounting: the minutes left on the contact day and
                            // the minutes into the interaction day are added together and checked
                            // against 120.
                            if (difDias < 1)
                            {
                                GerCalendarioModel calend = calendario.FirstOrDefault(x => x.Empresa == empresa && x.Revenda == revenda && x.DtaCalendario == item.DtaContato.Date);
                                double dif = 0;

                                // The contact day adds its minutes up to 18:00 only if it is a
                                // working day by the same weekend and calendar test. Example:
                                // contact Friday 17:00 and interaction Saturday 09:30, with
                                // DaysBetween giving 1. Saturday and Sunday both count off, so
                                // difDias drops to -1, and 60 + 30 = 90 gives 'D'.
                                if (item.DtaContato.DayOfWeek != DayOfWeek.Sunday && item.DtaContato.DayOfWeek != DayOfWeek.Saturday
                                    && !(calend != null && calend.TipoDaData == 'F' && calend.TipoFeriado == 'N'))
                                {
                                    dif = item.DtaContato.TimeOfDay.MinutesBetween(horaFinExpediente);
                                }

                                dif += horaInicioExpediente.MinutesBetween(dtaProvContato.TimeOfDay);

                                if (dif <= 120)
                                {
                                    if (flgProvContatoAux)
                                    {
                                        tipoLead = "P";
                                    }
                                    else
                                    {
                                        tipoLead = "D";
                                    }
                                }
                                else
                                {
                                    tipoLead = "A";
                                }
                            }
                            else
                            {
                                // Exactly one working day apart: the minutes from the contact up
                                // to 18:00 must already fit in 120. Then the minutes from 09:00 to
                                // the interaction are added unless it is at or before 09:00.
                                // Example: contact Friday 17:00 and interaction Monday 09:30 give
                                // 60 + 30 = 90, so 'D'.
                                var dif = item.DtaContato.TimeOfDay.MinutesBetween(horaFinExpediente);

                                if (dif <= 120)
                                {
                                    if (dtaProvContato.TimeOfDay.CompareTime(horaInicioExpediente) <= 0)
                                    {
                                        if (flgProvContatoAux)
                                        {
                                            tipoLead = "P";
                                        }
                                        else
                                        {
                                            tipoLead = "D";
                                        }
                                    }
                                    else
                                    {
                                        dif += dtaProvContato.TimeOfDay.MinutesBetween(horaInicioExpediente);

                                        if (dif <= 120)
                                        {
                                            if (flgProvContatoAux)
                                            {
                                                tipoLead = "P";
                                            }
                                            else
                                            {
                                                tipoLead = "D";
                                            }
                                        }
                                        else
                                        {
                                            tipoLead = "A";
                                        }
                                    }
                                }
                                else
                                {
                                    tipoLead = "A";
                                }
                            }
                        }
                        else
                        {
                            // More than one working day between the dates always means the
                            // allowance is exceeded.
                            tipoLead = "A";
                        }
                    }
                    else
                    {
                        // Dates differ but DaysBetween gave less than 1, so the calendar is not
                        // consulted. A contact at or before 09:00 is 'A' outright. One at or after
                        // 18:00 is measured from 09:00 to the interaction. One inside working
                        // hours adds its minutes to 18:00 and, if needed, the interaction's
                        // minutes after 09:00.
                        if (item.DtaContato.TimeOfDay.CompareTime(horaInicioExpediente) <= 0)
                        {
                            tipoLead = "A";
                        }
                        else if (item.DtaContato.TimeOfDay.CompareTime(horaFinExpediente) >= 0)
                        {
                            if (dtaProvContato.TimeOfDay.CompareTime(horaInicioExpediente) <= 0)
                            {
                                if (flgProvContatoAux)
                                {
                                    tipoLead = "P";
                                }
                                else
                                {
                                    tipoLead = "D";
                                }
                            }
                            else
                            {
                                // Example: contact 19:00 and interaction 10:00 give 60 minutes
                                // counted from 09:00, so 'D'.
                                double dif = horaInicioExpediente.MinutesBetween(dtaProvContato.TimeOfDay);

                                if (dif <= 120)
                                {
                                    if (flgProvContatoAux)
                                    {
                                        tipoLead = "P";
                                    }
                                    else
                                    {
                                        tipoLead = "D";
                                    }
                                }
                                else
                                {
                                    tipoLead = "A";
                                }
                            }
                        }
                        else
                        {
                            var dif = item.DtaContato.TimeOfDay.MinutesBetween(horaFinExpediente);

                            if (dif <= 120)
                            {

                                if (dtaProvContato.TimeOfDay.CompareTime(horaInicioExpediente) <= 0)
                                {
                                    if (flgProvContatoAux)
                                    {
                                        tipoLead = "P";
                                    }
                                    else
                                    {
                                        tipoLead = "D";
                                    }
                                }
                                else
                                {
                                    // Both parts together must fit in 120, e.g. 100 minutes before
                                    // 18:00 plus 30 after 09:00 make 130, so 'A'.
                                    dif += dtaProvContato.TimeOfDay.MinutesBetween(horaInicioExpediente);

                                    if (dif <= 120)
                                    {
                                        if (flgProvContatoAux)
                                        {
                                            tipoLead = "P";
                                        }
                                        else
                                        {
                                            tipoLead = "D";
                                        }
                                    }
                                    else
                                    {
                                        tipoLead = "A";
                                    }
                                }
                            }
                            else
                            {
                                tipoLead = "A";
                            }
                        }
                    }
                }

                // Every row ends with one of the three codes, replacing the fixed 'D' from the
                // query; the list is changed in place.
                item.IISStatus = tipoLead;
            }

            return result;
        }

        /// <summary>
        /// Lists the providências recorded in the period, one row each with data from its contact.
        /// It uses the same validation, origin and list filters as the contact search but dates
        /// rows by DTA_PROVIDENCIA. DataProcessamento, DataInicial and DataFinal are written back
        /// onto the request. BeltaroException is thrown for a missing or inverted period or an
        /// empty result.
        /// </summary>
        public List<AcompanhamentoProvidenciasFAAModel> BuscarAcompanhamentoProvidencias(RequestAcompanhamentoProvidencias model)
        {
            string sql;

            // Without a processing time from the caller, the application clock is used, while the
            // contact search always reads the database clock. Here the value feeds only
            // MarcaAniversariantes.
            if (model.DataProcessamento == null)
            {
                model.DataProcessamento = DateTime.Now;
            }

            model.DataProcessamento = model.DataProcessamento.Value.BuscaHoraAnterior();


            // Same period checks and messages as the contact search; they run after
            // DataProcessamento has already been adjusted.
            if (!model.DataInicial.HasValue || !model.DataFinal.HasValue)
            {
                throw new BeltaroException("Preencha o período de abertura dos contatos para continuar!", null, 412);
            }
            if (model.DataInicial.Value.Date > model.DataFinal.Value.Date)
            {
                throw new BeltaroException("Data inicial não pode ser maior que a data final!", null, 412);
            }


            // Base columns. AtivoReceptivo and TentativaValidaSTR fold every value other than 'A'
            // or 'S' into the second label, and AgendaTipoProvDesc maps the scheduling codes with
            // an empty fallback. DesMotivo is the motive of this providência, not the latest one
            // as in the contact search. NomeUsuario is the author's name through GUR.
            sql = "select PROV.EMPRESA Empresa, \n" +
                            "             PROV.REVENDA Revenda, \n" +
                            "             PROV.CONTATO Contato, \n" +
                            "             PROV.PROVIDENCIA Providencia, \n" +
                            "             PROV.DES_PROVIDENCIA DesProvidencia, \n" +
                            "             CAC.CLIENTE as  Cliente, \n" +
                            "             CAC.USUARIO_ENCAMINHADO UsuarioEncaminhadoAtual, \n" +
                            "             PROV.DTA_PROVIDENCIA DtaProvidencia, \n" +
                            "             PROV.DTA_NOVO_CONTATO DtaNovoContato, \n" +
                            "             CFC.DES_FORMA_CONTATO DesFormaContato, \n" +
                            "             COT.DES_ORIGEM_TRAFEGO DesOrigemTrafego, \n" +
                            "             CASE CAC.ATIVO_PASSIVO \n" +
                            "               WHEN 'A' THEN \n" +
                            "                    'Ativo'\n" +
                            "               ELSE \n" +
                            "                    'Receptivo'\n" +
                            "             END AtivoReceptivo, \n" +
                            "             case PROV.TENTATIVA_VALIDA \n" +
                            "               when 'S' then \n" +
                            "                 'S'\n" +
                            "               else \n" +
                            "                 'N'\n" +
                            "             end TentativaValidaSTR, \n" +
                            "             CASE CAC.ORIGEM \n" +
                            "               WHEN 'A' THEN \n" +
                            "                'Mensagem SMS'\n" +
                            "               WHEN 'C' THEN \n" +
                            "                'Consórcio' \n" +
                            "               WHEN 'E' THEN \n" +
                            "                'Entradas'\n" +
                            "               WHEN 'G' THEN  \n" +
                            "                'Seguro'\n" +
                            "               WHEN 'M' THEN \n" +
                            "                'Manual'  \n" +
                            "               WHEN 'O' THEN \n" +
                            "                'Oficina' \n" +
                            "               WHEN 'P' THEN  \n" +
                            "                'Peças'\n" +
                            "               WHEN 'R' THEN \n" +
                            "                'Revisão'\n" +
                            "               WHEN 'S' THEN \n" +
                            "                'Pesquisa Satisfação'\n" +
                            "               WHEN 'T' THEN  \n" +
                            "                'Telefone'\n" +
                            "               WHEN 'V' THEN \n" +
                            "                'Veículos' \n" +
                            "               WHEN 'K' THEN \n" +
                            "                'Atualização de KM'\n" +
                            "             END Origem2, \n" +
                            "             PROV.USUARIO  Usuario, \n" +
                            "             CAC.DDD_1  DDD1, \n" +
                            "             CAC.TELEFONE_1  Telefone1, \n" +
                            "             CAC.DDD_2  DDD2, \n" +
                            "             CAC.TELEFONE_2  Telefone2, \n" +
                            "             CAC.DDD_3  DDD3, \n" +
                            "             CAC.TELEFONE_3  Telefone3, \n" +
                            "             PROV.USUARIO_ENCAMINHADO UsuarioEncaminhado, \n" +
                            "             PROV.AGENDA_TIPO_PROV AgendaTipoProv,\n" +
                            "             case PROV.AGENDA_TIPO_PROV\n" +
                            "                  when 'V' then 'Proposta Veículo'\n" +
                            "                  when 'O' then 'Abertura de O.S.'\n" +
                            "                  when 'P' then 'Atend. Balcão'\n" +
                            "                  when 'A' then 'Agendamento/Atendimento Oficina'\n" +
                            "                  when 'T' then 'Venda Perdida'\n" +
                            "                  when 'R' then 'Inclusão Ciclo'\n" +
                            "                  when '2' then 'Agend. Lembrado'\n" +
                            "                  when '1' then 'Agend. Confirmado'\n" +
                            "                  when 'M' then 'Atendimento'\n" +
                            "                  else ''                               \n" +
                            "             end AgendaTipoProvDesc,\n" +
                            "             (select MOT.DES_MOTIVO \n" +
                            "                from GER_MOTIVO MOT \n" +
                            "               where MOT.EMPRESA = PROV.EMPRESA \n" +
                            "                 and MOT.REVENDA = PROV.REVENDA\n" +
                            "                 and MOT.MOTIVO = PROV.MOTIVO) DesMotivo, \n" +
                            "             (select min(PROP.PROPOSTA) \n" +
                            "                from VEI_PROPOSTA PROP \n" +
                            "               where PROP.EMPRESA = CAC.EMPRESA \n" +
                            "                 and PROP.REVENDA = CAC.REVENDA \n" +
                            "                 and PROP.CONTATO = CAC.CONTATO) Proposta, \n" +
                            "               (select GU.LOGIN                                       \n" +
                            "                 from GER_USUARIO GU                                  \n" +
                            "                 where GU.USUARIO = CAC.USUARIO_ABRIU) UsuarioAbriu,\n" +
                            "             (select GU.NOME \n" +
                            "                from GER_USUARIO GU \n" +
                            "               where GU.USUARIO = CAC.USUARIO_ENCAMINHADO_ORIGINAL) PrimeiroEncaminhado, \n" +
                            "             GUR.NOME NomeUsuario, \n" +
                            "             CLI.NOME Nome,  ";

            // Same dialect switch as the contact search; clients without a FPF row get null day
            // and month and are skipped by MarcaAniversariantes.
            if (base.DbContext.IsOracle())
            {
                sql += " EXTRACT(DAY FROM FPF.DTA_NASCIMENTO) DiaAniver, \n" +
                        "                          EXTRACT(MONTH FROM FPF.DTA_NASCIMENTO) MesAniver, ";
            }
            else
            {
                sql += " DAY(FPF.DTA_NASCIMENTO) DiaAniver,  \n" +
                  "                   MONTH(FPF.DTA_NASCIMENTO) MesAniver, ";
            }

            // MotivoNaoVenda comes from the left-joined GMNV, so a providência without
            // MOTIVO_NAO_VENDA still appears with a null value; Reclamacao reflects only this
            // providência's own flag.
            sql += " cast('' as varchar(3)) Aniversariante, \n" +
                    "                 GMNV.DES_MOTIVO MotivoNaoVenda, \n" +
                    "                 (select STT.DES_SUBTIPO \n" +
                    "                    from CAC_SUBTIPO_TRAFEGO STT \n" +
                    "                   where STT.EMPRESA = CAC.EMPRESA \n" +
                    "                     and STT.ORIGEM_TRAFEGO = CAC.ORIGEM_TRAFEGO \n" +
                    "                     and STT.SUBTIPO = CAC.SUBTIPO_TRAFEGO) DesSubtipo, \n" +
                    "                 coalesce(PROV.RECLAMACAO, 'N') Reclamacao ";

            // As in the contact search, an empty DescricaoEvento column is selected when grouping
            // is off, so the mapped property always exists.
            if (model.AgrupaPorListaEventos == 'S')
            {
                sql += ", CLE.DESCRICAO DescricaoEvento ";
            }
            else
            {
                sql += ", cast(' ' as varchar(1)) DescricaoEvento ";
            }

            // CAC is last in the first comma list, so the optional event joins attach to it. PROV
            // and its left join to GER_MOTIVO follow only after the comma appended below, which
            // must stay ahead of them for the FROM clause to parse.
            sql += " from GER_USUARIO GUR, \n" +
                    "                 FAT_CLIENTE CLI \n" +
                    "            left join FAT_PESSOA_FISICA FPF \n" +
                    "              on FPF.CLIENTE = CLI.CLIENTE, \n" +
                    "                 CAC_FORMA_CONTATO CFC, \n" +
                    "                 CAC_ORIGEM_TRAFEGO COT, \n" +
                    "                 CAC_CONTATO CAC ";

            // Each of the client's events repeats every matching providência row once, and clients
            // without events keep one row with a null description.
            if (model.AgrupaPorListaEventos == 'S')
            {
                sql += " left join FAT_CLIENTE_EVENTOS FCE\n" +
                       "                           on FCE.EMPRESA = CAC.EMPRESA\n" +
                       "                          and FCE.REVENDA = CAC.REVENDA\n" +
                       "                          and FCE.CLIENTE = CAC.CLIENTE\n" +
                       "                              left join CAC_LISTA_EVENTOS CLE\n" +
                       "                           on CLE.EMPRESA = FCE.EMPRESA\n" +
                       "                          and CLE.EVENTO  = FCE.EVENTO ";
            }

            // PROV drives the row count. The forma de contato is taken from PROV.FORMA_CONTATO,
            // the user from PROV.USUARIO, and dealerships are filtered on PROV.REVENDA through the
            // :Revendas list.
            sql += ",\n" +
                    "                         CAC_PROVIDENCIA PROV \n" +
                    "                    left join GER_MOTIVO GMNV \n" +
                    "                      on GMNV.EMPRESA = PROV.EMPRESA \n" +
                    "                     and GMNV.REVENDA = PROV.REVENDA \n" +
                    "                    and GMNV.MOTIVO = PROV.MOTIVO_NAO_VENDA \n" +
                    "                   where PROV.EMPRESA = CAC.EMPRESA \n" +
                    "                     and PROV.REVENDA = CAC.REVENDA \n" +
                    "                     and PROV.CONTATO = CAC.CONTATO \n" +
                    "                     and PROV.USUARIO = GUR.USUARIO \n" +
                    "                     and CAC.CLIENTE = CLI.CLIENTE \n" +
                    "                     and PROV.EMPRESA = CFC.EMPRESA \n" +
                    "                     and PROV.FORMA_CONTATO = CFC.FORMA_CONTATO \n" +
                    "                     and CAC.EMPRESA = COT.EMPRESA \n" +
                    "                    and CAC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO \n" +
                    "                     and PROV.EMPRESA = :Empresa\n" +
                    "                     and PROV.REVENDA in :Revendas";
            // Only the providência's author is filtered here; no TipoFiltroUsuario choice exists
            // as in the contact search.
            if (!string.IsNullOrEmpty(model.SelecionadosUsuarios))
            {
                sql += "   and PROV.USUARIO in :Usuarios ";
            }

            // Subtype pairs win over plain traffic origins exactly as in the contact search, again
            // written into the text by SQLChaveCompostaCNPUtilsV2.
            if (!string.IsNullOrEmpty(model.SelecionadosSubTipoTrafego))
            {
                sql += " and " + new FuncoesGerais().SQLChaveCompostaCNPUtilsV2(model.SelecionadosSubTipoTrafego, "CAC.ORIGEM_TRAFEGO;CAC.SUBTIPO_TRAFEGO", ".", ",", "") + " ";
            }
            else if (!string.IsNullOrEmpty(model.SelecionadosOrigemTrafego))
            {
                sql += " and CAC.ORIGEM_TRAFEGO in :OrigensTrafego ";
            }

            // Team filter on the contact's current assignee, not on the providência's author.
            if (!string.IsNullOrEmpty(model.SelecionadosTimeVenda))
            {
                sql += " and exists (select VENDEDOR from FAT_VENDEDOR\n" +
                       "                                       where EMPRESA = CAC.EMPRESA\n" +
                       "                                         and USUARIO = CAC.USUARIO_ENCAMINHADO\n" +
                       "                                         and (" + CNPUtils.MontaSqlComposta(new string[] { "REVENDA", "TIME_VENDA" }, model.SelecionadosTimeVenda) + "))";
            }

            // The client must have at least one selected event, independent of the grouping flag.
            if (!string.IsNullOrEmpty(model.SelecionadosListaEventos))
            {
                sql += " and exists (Select EVENTO from FAT_CLIENTE_EVENTOS \n" +
                       "                                       where EMPRESA = CAC.EMPRESA\n" +
                       "                                         and CLIENTE = CAC.CLIENTE\n" +
                       "                                         and EVENTO in :ListaEventos) ";
            }

            // The period applies to the providência date, so an old contact appears whenever it
            // received a providência inside the range.
            sql += " and PROV.DTA_PROVIDENCIA between :DataInicial and :DataFinal ";

            // Built like the contact search's origin list, but with no retention flag among the
            // options.
            List<string> origens = new List<string>();

            if (model.OrigemManual == 'S')
            {
                origens.Add("'M'");
            }

            if (model.OrigemPecas == 'S')
            {
                origens.Add("'P'");
            }

            if (model.OrigemVeiculos == 'S')
            {
                origens.Add("'V'");
            }

            if (model.OrigemOficina == 'S')
            {
                origens.Add("'O'");
            }

            if (model.OrigemTelefone == 'S')
            {
                origens.Add("'T'");
            }

            if (model.OrigemRevisao == 'S')
            {
                origens.Add("'R'");
            }

            if (model.OrigemSeguro == 'S')
            {
                origens.Add("'G'");
            }

            if (model.OrigemConsorcio == 'S')
            {
                origens.Add("'C'");
            }

            if (model.OrigemAtualizacaoKM == 'S')
            {
                origens.Add("'K'");
            }

            if (origens.Count > 0)
            {
                sql += " and CAC.ORIGEM in (" + string.Join(",", origens) + ") ";
            }
            else
            {
                // The fallback list has nine codes and no 'N', so without origin flags retention
                // contacts do not pass this filter.
                sql += " and CAC.ORIGEM in ('M','P','V','O','T','R','G','C','K') ";
            }

            // Any non-null RESGATE passes, the same test the contact search uses.
            if (model.SomenteResgateProv == 'S')
            {
                sql += " and CAC.RESGATE IS NOT NULL";
            }

            // Filters on the providência's own complaint flag, unlike the contact search, which
            // checks any providência of the contact.
            if (model.ProvidenciaReclamacao == 'S')
            {
                sql += " and PROV.RECLAMACAO = 'S'";
            }

            // Keeps only providências whose TENTATIVA_VALIDA is 'S', the value TentativaValidaSTR
            // shows as 'S'.
            if (model.ApenasTentativasValidas == 'S')
            {
                sql += " and PROV.TENTATIVA_VALIDA = 'S' ";
            }

            // Rows come ordered by providência date; grouping by event re-sorts them in memory
            // below.
            sql += " order by PROV.DTA_PROVIDENCIA ";

            // Normalization runs after validation and before the parameters are built, so a
            // one-day range covers that whole day; the values stay on the caller's request.
            model.DataInicial = model.DataInicial.Value.Date;
            model.DataFinal = model.DataFinal.Value.UltimaHora();

            // Only the scalar bounds, the empresa and the four list arrays from ListaParametro are
            // bound; every other filter was written into the text.
            var result = base.DbContext.ObterLista<AcompanhamentoProvidenciasFAAModel>(sql, new
            {
                model.Empresa,
                model.DataInicial,
                model.DataFinal,
                Revendas = ListaParametro(model.SelecionadosRevendas),
                Usuarios = ListaParametro(model.SelecionadosUsuarios),
                OrigensTrafego = ListaParametro(model.SelecionadosOrigemTrafego),
                ListaEventos = ListaParametro(model.SelecionadosListaEventos)
            }, transaction: null, buffered: true);

            // DataProcessamento cannot be null here because it was defaulted at the start of the
            // method.
            result = MarcaAniversariantes(result, model.DataProcessamento.Value);

            // Same empty-result error as the contact search.
            if (result == null || result.Count == 0)
            {
                throw new BeltaroException("Nenhum registro encontrado para os parâmetros informados.", null, 412);
            }

            // Stable sort, so providências with the same event keep their date order from SQL.
            if (model.AgrupaPorListaEventos == 'S')
            {
                result = result.OrderBy(x => x.DescricaoEvento).ToList();
            }

            return result;
        }

        /// <summary>
        /// Same birthday marking as the contact overload, applied to providência rows; each row is
        /// marked by its client's birthday.
        /// </summary>
        public List<AcompanhamentoProvidenciasFAAModel> MarcaAniversariantes(List<AcompanhamentoProvidenciasFAAModel> result, DateTime dataProcessamento)
        {
            int ano;
            int mes;
            int dia;

            dataProcessamento.DecodeDate(out ano, out mes, out dia);

            foreach (var item in result)
            {
                if (item.DiaAniver != null)
                {
                    if (dia == item.DiaAniver && mes == item.MesAniver)
                    {
                        item.Aniversariante = "Sim";
                    }
                    else
                    {
                        item.Aniversariante = "Não";
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Lists CAC_CONTATO_RETORNO records registered in the period, each with its contact's
        /// client, the names of the registering and assigned users and the contact's providência
        /// count. Rows are selected only by DTA_REGISTRO, and the request itself is the parameter
        /// object.
        /// </summary>
        public List<BuscarVisitasClientesAgenda> BuscarVisitasClientesAgenda(BuscarVisitasClientesAgendaRequest model)
        {
            if (!model.DataInicial.HasValue || !model.DataFinal.HasValue)
            {
                throw new BeltaroException("Preencha o período de abertura dos contatos para continuar!", null, 412);
            }
            if (model.DataInicial.Value.Date > model.DataFinal.Value.Date)
            {
                throw new BeltaroException("Data inicial não pode ser maior que a data final!", null, 412);
            }

            // Names come from scalar subqueries, so a missing user or client yields null instead
            // of dropping the row; only CAC is joined.
            string sql = "select CCR.ID Id, \n" +
                            "                 CCR.EMPRESA Empresa, \n" +
                            "                 CCR.REVENDA Revenda, \n" +
                            "                 CCR.CONTATO Contato, \n" +
                            "                 CAC.CLIENTE Cliente, \n" +
                            "                 CAC.USUARIO_ENCAMINHADO UsuarioEncaminhadoAtual, \n" +
                            "                 (select U.NOME \n" +
                            "                    from GER_USUARIO U \n" +
                            "                   where U.USUARIO = CCR.USUARIO_REGISTRO) UsuRegistro, \n" +
                            "                 (select U.NOME  \n" +
                            "                    from GER_USUARIO U \n" +
                            "                   where U.USUARIO = CCR.USUARIO_ENCAMINHADO) UsuEncaminhado, \n" +
                            "                   (select GU.LOGIN                                       \n" +
                            "                     from GER_USUARIO GU                                  \n" +
                            "                     where GU.USUARIO = CAC.USUARIO_ABRIU) UsuarioAbriu, \n" +
                            "                 CCR.DTA_REGISTRO DtaRegistro, \n" +
                            "                 (select CLI.NOME \n" +
                            "                    from FAT_CLIENTE CLI \n" +
                            "                   where CLI.CLIENTE = CAC.CLIENTE) ClienteNome, \n" +
                            "                 (select count(*) \n" +
                            "                    from CAC_PROVIDENCIA PP \n" +
                            "                   where PP.EMPRESA = CAC.EMPRESA \n" +
                            "                     and PP.REVENDA = CAC.REVENDA \n" +
                            "                     and PP.CONTATO = CAC.CONTATO) Providencias\n" +
                            "            from CAC_CONTATO_RETORNO CCR, \n" +
                            "                 CAC_CONTATO CAC \n" +
                            "           where CCR.EMPRESA = CAC.EMPRESA \n" +
                            "             and CCR.REVENDA = CAC.REVENDA \n" +
                            "             and CCR.CONTATO = CAC.CONTATO \n" +
                            "             and CCR.DTA_REGISTRO between :DataInicial and :DataFinal ";
            // Must precede the call because the whole request is passed as parameters, so
            // :DataInicial and :DataFinal are read from these updated properties.
            model.DataInicial = model.DataInicial.Value.Date;
            model.DataFinal = model.DataFinal.Value.UltimaHora();


            // Buffered so the count check below works on a fully loaded list.
            var result = base.DbContext.ObterLista<BuscarVisitasClientesAgenda>(sql, model, buffered: true);
            if (result == null || result.Count == 0)
            {
                throw new BeltaroException("Nenhum registro encontrado para os parâmetros informados.", null, 412);
            }

            return result;
        }

        /// <summary>
        /// Turns a comma-separated selection into the array that Dapper expands for an IN
        /// parameter. Null or empty input gives an empty array.
        /// </summary>
        private static string[] ListaParametro(string valores)
        {
            if (string.IsNullOrEmpty(valores))
            {
                return Array.Empty<string>();
            }

            // Empty entries are dropped, then each item is trimmed of spaces and after that of
            // single quotes. Example: "'1', '2',,3" becomes "1", "2", "3". Because spaces are
            // trimmed first, "' 5 '" keeps its inner spaces and becomes " 5 ".
            return valores.Split(',', StringSplitOptions.RemoveEmptyEntries)
                          .Select(v => v.Trim().Trim('\''))
                          .ToArray();
        }
    }
}
