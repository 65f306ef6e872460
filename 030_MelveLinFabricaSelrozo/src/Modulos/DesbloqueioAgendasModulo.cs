/*
 * Builds a report of scheduled CRM activities that were blocked for a reason and later unblocked,
 * filtered by a branch list, a period, and optionally a consultant and a block reason.
 * ObterDesbloqueioAgendas runs ValidarFiltros first. It then assembles one SQL statement whose
 * date-formatting columns depend on the database engine read in the constructor, and runs it
 * through the base module's DbContext. The flat rows are reshaped into a three-level tree:
 * salesperson, then date with block reason and justification, then the appointments sorted by
 * time. Validation must pass before any SQL is built, because the query relies on both period
 * bounds being present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;

using MelveLin.Infra.Modulos;
using MelveLin.Utils.Model;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Results.CRM;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Relies on BaseModulo for the connection settings read in the constructor and for the
    /// DbContext that runs the report query.
    /// </summary>
    public class DesbloqueioAgendasModulo : Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Engine name taken from the connection when the module is created. Only the exact value
        /// "ORACLE" selects the To_Char formatting; any other value uses the convert/SUBSTRING
        /// form. The same value goes to DataHoraPSql so the period literals are written for that
        /// engine too.
        /// </summary>
        private string BancoDados { get; set; }

        private readonly CacAgendaBloqueioVendedorModulo agendaBloqueioVendedor = new CacAgendaBloqueioVendedorModulo();

        public DesbloqueioAgendasModulo()
        {
            BancoDados = base.ConexaoDat.BancoDados;
        }

        /// <summary>
        /// Checks every filter without stopping at the first failure, adding one message per
        /// problem, then hands the whole list to RaiseBeltaroException with HTTP 412 Precondition
        /// Failed. Empresa and Revenda must be positive, but Usuario only has to be non-negative,
        /// so zero passes.
        /// </summary>
        public void ValidarFiltros(DesbloqueioAgendasRequest Filtros)
        {
            ExceptionList exceptionList = new ExceptionList();

            if (Filtros.Empresa <= 0)
            {
                exceptionList.AddMessage("Empresa não informada.");
            }
            if (Filtros.Revenda <= 0)
            {
                exceptionList.AddMessage("Revenda não informada.");
            }
            if (Filtros.Usuario < 0)
            {
                exceptionList.AddMessage("Usuário não informado.");
            }
            // An empty branch list is rejected. A non-empty one is only checked for containing a
            // dot, so "1.1,1.2" passes and "1" fails; no finer check of its shape is made here.
            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
            {
                exceptionList.AddMessage("Ao menos uma filial deve ser selecionada.");
            }
            else // IF informado o filtro deve respeitar o formato
            if (!Filtros.EmpresaRevenda.Contains('.'))
            {
                exceptionList.AddMessage($"Filtro de Empresa/Revenda informado [{Filtros.EmpresaRevenda}], formato esperado [1.1,1.2,1.3]");
            }
            // Both ends of the period are required because the query uses them as a BETWEEN range.
            if (!Filtros.DataIni.HasValue || !Filtros.DataFim.HasValue)
            {
                exceptionList.AddMessage("Período deve ser informado por completo.");
            }

            if (Filtros.DataIni.HasValue && Filtros.DataFim.HasValue)
            {
                // Only the date parts are compared, so two values on the same day pass whatever
                // their times.
                if (Filtros.DataFim.Value.Date < Filtros.DataIni.Value.Date)
                {
                    exceptionList.AddMessage("Data final não pode ser menor que a data inicial.");
                }
            }

            // Raised only after all checks have run, so a caller sees every problem at once.
            exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Returns one entry per salesperson found, or an empty list when no row matches.
        /// Validation runs first and throws on bad filters, so the code below never runs with a
        /// missing period bound.
        /// </summary>
        public List<DesbloqueioAgendasResult> ObterDesbloqueioAgendas(DesbloqueioAgendasRequest Request)
        {
            var result = new List<DesbloqueioAgendasResult>();

            ValidarFiltros(Request);

            // Turns the "empresa.revenda" list into a condition on CA.EMPRESA and CA.REVENDA. Its
            // Parameter is the only parameter object later passed to ObterLista, although the
            // statement also carries the :Consultor and :Motivo placeholders.
            SqlEmpresaRevendaResult SqlEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(Request.EmpresaRevenda, "CA.EMPRESA", "CA.REVENDA", Request);

            string Sql;

            // Base filter: keeps only activities flagged as unblocked ('S', where a null flag
            // counts as 'N') that still carry a block reason above zero.
            string SqlWhereFrom =
                $" ({SqlEmpresaRevenda.Command}) and coalesce(CA.AGENDA_DESBLOQUEADA,'N') = 'S' and CA.MOTIVO_BLOQUEIO > 0 ";
            // -1 means no consultant filter, so a consultant code of 0 is still applied as a
            // filter.
            if (Request.Consultor > -1)
            {
                SqlWhereFrom += " and CC.USUARIO_ENCAMINHADO = :Consultor ";
            }
            // A reason of 0 or below means every reason.
            if (Request.Motivo > 0)
            {
                SqlWhereFrom += " and CA.MOTIVO_BLOQUEIO = :Motivo ";
            }
            // Sql first holds only the two formatted date and time columns for the chosen engine
            // and is then spliced into the full statement, so this block must run before the
            // statement is built. Both branches yield Data as dd/mm/yyyy text and Hora as 24-hour
            // HH:MM text.
            if (BancoDados == "ORACLE")
            {
                Sql =
                    @" To_Char(CA.DTA_CONTATO_AGENDADO, 'dd/mm/yyyy') as Data,
                                 To_Char(CA.DTA_CONTATO_AGENDADO, 'HH24:MI') as Hora, ";
                   
            }
            else
            {
                // Style 103 gives dd/mm/yyyy, and style 108 gives hh:mi:ss cut to its first five
                // characters, so 14:05:33 becomes 14:05.
                Sql =
                    @" convert(varchar, CA.DTA_CONTATO_AGENDADO,103) as Data,
                                 SUBSTRING(convert(varchar, CA.DTA_CONTATO_AGENDADO,108),1,5) as Hora, ";
            }

            // The two CASE blocks only turn activity and temperature codes into labels. The MODELO
            // derived table picks each record's vehicle description: the model comes from the
            // proposal's vehicle, then the proposal's order, then the contact's interest, and the
            // family description is used when no model description exists. That table inner-joins
            // VEI_FAMILIA, so a record whose family is not found gets a null DesModelo. The record
            // itself stays in the report, because MODELO is left-joined.
            Sql =
                $@" select CA.EMPRESA,
                                    CA.REVENDA,
                                    FV.USUARIO as UsuarioVendedor,
                                    FV.NOME as NomeVendedor,
                                    CA.MOTIVO_BLOQUEIO as MotivoBloqueio,
                                    GM.DES_MOTIVO as DescricaoMotivo,
                                    CA.JUSTIFICATIVA_BLOQUEIO as Justificativa,
                                    {@" CASE CA.COD_ATIVIDADE
                                                                WHEN 'QUA' THEN 'QUA - QUALIFICAÇÃO'
                                                                WHEN 'APR' THEN 'APR - APRESENTAÇÃO DO PRODUTO'
                                                                WHEN 'TDR' THEN 'TDR - TEST-DRIVE'
                                                                WHEN 'NEG' THEN 'NEG - NEGOCIAÇÃO'
                                                                WHEN 'LIB' THEN 'LIB - LIBERAÇÃO'
                                                                WHEN 'ENT' THEN 'ENT - ENTREGA'
                                                                WHEN 'ACO' THEN 'ACO - ACOMPANHAMENTO'
                                                                WHEN 'FWP' THEN 'FWP - FOLLOW UP'
                                                                WHEN 'CVP' THEN 'CVP - COLABORAÇÃO DE VENDAS E POS-VENDAS'
                                                                WHEN 'RBV' THEN 'RBV - RECEPÇÃO DE BOAS-VINDAS'
                                                                WHEN 'COE' THEN 'COE - CONFIRMAÇÃO DE ENTREGA'
                                                                ELSE CA.COD_ATIVIDADE
                                                            END Atividade, "}
                                    {Sql}
                                    CA.OBSERVACAO as Comentario,
                                    CA.FICHA,
                                    FC.NOME as NomeCliente,
                                    MODELO.MODELO_INTERESSE as DesModelo,
                                    case CF.TEMPERATURA
		                                when 'A' then 'HOT'
		                                when 'B' then 'PROSPECT'
		                                when 'S' then 'INICIADO ATENDIMENTO'
		                                when 'D' then 'BUSCA E RESGATE'
		                                when 'E' then 'ENTREGUE'
		                                when 'F' then 'FATURADO'
		                                when 'I' then 'INATIVA'
		                                when 'K' then 'VENDA PERDIDA'
		                                when 'P' then 'NEGÓCIO FECHADO'
		                                when 'U' then 'FIRM ORDER'
		                                when 'X' then 'VENDA PERDIDA'
		                            end Potencial,
                                    CA.DTA_CONTATO_AGENDADO as DtaAgendamento
                                {@" from CAC_ATIVIDADE CA
                                                            inner join CAC_CONTATO CC on (CC.EMPRESA = CA.EMPRESA and CC.REVENDA = CA.REVENDA and CC.CONTATO = CA.CONTATO)
                                                            inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                                                            inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and CF.REVENDA = CA.REVENDA and CF.FICHA = CA.FICHA)
                                                            inner join FAT_VENDEDOR FV on(FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                                                             left join GER_MOTIVO GM on (GM.EMPRESA = CA.EMPRESA and GM.REVENDA = CA.REVENDA and GM.MOTIVO = CA.MOTIVO_BLOQUEIO)
                                                             left join (select COALESCE(VM.DES_MODELO, VF.DES_FAMILIA) MODELO_INTERESSE,
                                                                            CF.EMPRESA,
                                                                            CF.REVENDA,
                                                                            CF.FICHA
                                                                        from CAC_FICHA CF
                                                                        inner join (select EMPRESA,
                                                                                            REVENDA,
                                                                                            CONTATO,
                                                                                            FAMILIA,
                                                                                            MODELO
                                                                                    from CAC_INTERESSE
                                                                                    ) CI on (CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                        left join (select EMPRESA,
                                                                                            REVENDA,
                                                                                            PROPOSTA,
                                                                                            CONTATO,
                                                                                            VEICULO,
                                                                                            PEDIDO
                                                                                    from VEI_PROPOSTA
                                                                                    ) VPR on (VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                        left join (select EMPRESA,
                                                                                            VEICULO,
                                                                                            MODELO
                                                                                    from VEI_VEICULO
                                                                                    ) VV on (VV.EMPRESA = VPR.EMPRESA and VV.VEICULO = VPR.VEICULO)
                                                                        left join (select EMPRESA,
                                                                                            PEDIDO,
                                                                                            MODELO
                                                                                    from VEI_PEDIDO
                                                                                    ) VPE on (VPE.EMPRESA = VPR.EMPRESA and VPE.PEDIDO = VPR.PEDIDO)
                                                                        left join (select EMPRESA,
                                                                                            FAMILIA,
                                                                                            MODELO,
                                                                                            DES_MODELO
                                                                                    from VEI_MODELO
                                                                                    ) VM on (VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO, VPE.MODELO, CI.MODELO))
                                                                        inner join (select EMPRESA,
                                                                                            FAMILIA,
                                                                                            DES_FAMILIA
                                                                                    from VEI_FAMILIA
                                                                                    ) VF on (VF.EMPRESA = CF.EMPRESA and VF.FAMILIA = COALESCE(VM.FAMILIA, CI.FAMILIA))
                                                                    ) MODELO on (MODELO.EMPRESA = CF.EMPRESA and MODELO.REVENDA = CF.REVENDA and MODELO.FICHA = CF.FICHA) "}
                                {string.Format(
                                    @" where {0}
                                                                and CF.TEMPERATURA not in ('I', 'K', 'X')
                                                                and CA.COD_ATIVIDADE in ('QUA', 'APR', 'TDR', 'NEG', 'LIB', 'ENT', 'ACO', 'FWP', 'CVP', 'RBV', 'COE')
                                                                and CA.STATUS = 'P'
                                                                and CA.ID_ATIVIDADE = COALESCE((select max(CA2.ID_ATIVIDADE)
                                                                                                from CAC_ATIVIDADE CA2
                                                                                                where CA2.EMPRESA = CA.EMPRESA 
                                                                                                and CA2.REVENDA = CA.REVENDA 
                                                                                                and CA2.FICHA = CA.FICHA 
                                                                                                and CA2.COD_ATIVIDADE = CA.COD_ATIVIDADE),
                                                                                            -1)
                                                                and not exists (select CA3.ID_ATIVIDADE
                                                                                from CAC_ATIVIDADE CA3
                                                                                where CA3.EMPRESA = CA.EMPRESA
                                                                                and CA3.REVENDA = CA.REVENDA
                                                                                and CA3.FICHA = CA.FICHA
                                                                                and CA3.COD_ATIVIDADE = CA.COD_ATIVIDADE
                                                                                and CA3.ID_ATIVIDADE > CA.ID_ATIVIDADE) 
                                                                and not exists (select ID_ATIVIDADE
                                                                                from CAC_ATIVIDADE CA
                                                                                where CA.EMPRESA = CF.EMPRESA
                                                                                and CA.REVENDA = CF.REVENDA
                                                                                and CA.FICHA = CF.FICHA
                                                                                and CA.STATUS = 'P'
                                                                                and CA.COD_ATIVIDADE in ('EBR', 'RVN'))
                                                                and CA.DTA_CONTATO_AGENDADO between {1} and {2}",
                                SqlWhereFrom,
                                CNPUtils.DataHoraPSql(Request.DataIni.GetValueOrDefault().PrimeiraHora(), BancoDados),
                                CNPUtils.DataHoraPSql(Request.DataFim.GetValueOrDefault().UltimaHora(), BancoDados)
                                )
                                }
                                order by CA.DTA_CONTATO_AGENDADO ";

            // The rows are pending ('P') activities with the listed codes, on records whose
            // temperature is not I, K or X. For each record and activity code, only the row with
            // the highest ID_ATIVIDADE is kept, and records with a pending EBR or RVN activity are
            // skipped. Appointments must fall between DataIni passed through PrimeiraHora and
            // DataFim passed through UltimaHora, both written as engine-specific literals by
            // DataHoraPSql. Rows come back sorted by appointment date and time.
            List<CacAgendaBloqueioVendedorModulo.ObterAgendasBloqueadasModel> query = base.DbContext.ObterLista<CacAgendaBloqueioVendedorModulo.ObterAgendasBloqueadasModel>(Sql, SqlEmpresaRevenda.Parameter);

            // Top level: one group per distinct pair of salesperson code and name, ordered by
            // name.
            var grouped = query.GroupBy(x => new { x.UsuarioVendedor, x.NomeVendedor }).
            OrderBy(DadosItemGroup => DadosItemGroup.Key.NomeVendedor).
            Select(DadosItemGroup => new { DadosItemGroup.Key.UsuarioVendedor, DadosItemGroup.Key.NomeVendedor }).ToList();

            foreach (var PrimeiroNivelItem in grouped)
            {
                // Each salesperson entry is added to the result first and then filled in place.
                var ItemPrimeiroNivelResult = new DesbloqueioAgendasResult();
                result.Add(ItemPrimeiroNivelResult);

                // Empresa and Revenda come from the request, not from the rows, so every entry
                // carries the request's own pair even when several branches are selected.
                ItemPrimeiroNivelResult.Empresa = Request.Empresa;
                ItemPrimeiroNivelResult.Revenda = Request.Revenda;
                ItemPrimeiroNivelResult.Usuario = PrimeiroNivelItem.UsuarioVendedor;
                ItemPrimeiroNivelResult.NomeUsuario = PrimeiroNivelItem.NomeVendedor;
                ItemPrimeiroNivelResult.Datas = new List<AgendasBloqueadasUsuarioResult>();

                // Rows are picked by salesperson code alone. They are then grouped by the date
                // text together with reason, reason description and justification, so one day
                // appears more than once when its appointments carry different reasons or
                // justifications. Ordering uses Data.ToDate() because Data is dd/mm/yyyy text, and
                // sorting that text would put day before month.
                var query2Datas = query.
                    Where(x => x.UsuarioVendedor == PrimeiroNivelItem.UsuarioVendedor).
                    Select(x => x).
                    ToList().
                    GroupBy(
                        DadosItem => new
                        {
                            DadosItem.Data,
                            DadosItem.MotivoBloqueio,
                            DadosItem.DescricaoMotivo,
                            DadosItem.Justificativa
                        }).
                    OrderBy(DadosItemGroup => DadosItemGroup.Key.Data.ToDate()).
                    Select(DadosItemGroup => new
                    {
                        DadosItemGroup.Key.Data,
                        DadosItemGroup.Key.MotivoBloqueio,
                        DadosItemGroup.Key.DescricaoMotivo,
                        DadosItemGroup.Key.Justificativa,
                        Itens = DadosItemGroup
                    });

                foreach (var SegundoNivelItem in query2Datas)
                {
                    var ItemSegundoNivelResult = new AgendasBloqueadasUsuarioResult();
                    ItemPrimeiroNivelResult.Datas.Add(ItemSegundoNivelResult);

                    // The dd/mm/yyyy text from the query is converted back to a date with ToDate
                    // for the result.
                    ItemSegundoNivelResult.DataAgenda = SegundoNivelItem.Data.ToDate();
                    ItemSegundoNivelResult.MotivoBloqueio = SegundoNivelItem.MotivoBloqueio;
                    ItemSegundoNivelResult.DescricaoMotivo = SegundoNivelItem.DescricaoMotivo;
                    ItemSegundoNivelResult.Justificativa = SegundoNivelItem.Justificativa;
                    ItemSegundoNivelResult.Agendas = new List<DadosAgendasBloqueadasUsuarioResult>();

                    // The group holds the salesperson's appointments of this date and reason only,
                    // so every second-level entry lists only the appointments of its own date and
                    // reason.
                    var DatasAgenda = SegundoNivelItem.Itens.OrderBy(x => x.Hora).ToList();

                    // Hora is zero-padded 24-hour text, so the string sort above puts 09:30 before
                    // 14:05, just as time order would.
                    foreach (var DataAgenda in DatasAgenda)
                    {
                        ItemSegundoNivelResult.Agendas.Add(new DadosAgendasBloqueadasUsuarioResult()
                        {
                            Hora = DataAgenda.Hora,
                            Atividade = DataAgenda.Atividade,
                            Comentario = DataAgenda.Comentario,
                            Ficha = DataAgenda.Ficha,
                            NomeCliente = DataAgenda.NomeCliente,
                            DesModelo = DataAgenda.DesModelo,
                            DtaAgendamento = DataAgenda.DtaAgendamento,
                            Potencial = DataAgenda.Potencial
                        });
                    }
                }
            }

            return result;
        }
    }
}
