/*
 * Reads one client's contact actions from the last year, newest first. Each action is joined with
 * its contact, acting user, forwarded-to user, department and contact form, and with its reason
 * where one exists. GetHistoricoFaa renders the cutoff date from DataHistorico in the active
 * database's date syntax. It narrows the rows to one company and branch unless all branches are
 * requested, and maps each row to HistoricoFaaModel.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra;

namespace MelveLin.CRM.Modulo
{
    public class HistoricoFaaModulo : BaseModulo
    {

        /// <summary>
        /// Returns the date 365 days before now as dd/MM/yyyy text. The format keeps only the day,
        /// so the current time of day is not carried into the cutoff.
        /// </summary>
        private string DataHistorico()
        {
            DateTime data = DateTime.Now;
            data = data.AddDays(-365);
            return data.ToString("dd/MM/yyyy");
        }

        public List<HistoricoFaaModel> GetHistoricoFaa(int empresa, int revenda, int cliente, bool todasRevendas)
        {
            // The package name selects the date literal syntax that CNPUtils.DataPSql produces;
            // any database that is not SQL Server is treated as Oracle.
            string package = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // Users, department and contact form are inner joins, so an action lacking any of them
            // is not returned. Only the reason table is outer joined, so a missing reason leaves
            // DesMotivo null. Any situation other than 'F' is reported as 'Aberto'.
            string sql = $@"select PROV.EMPRESA as Empresa, 
                                   PROV.REVENDA as Revenda,
                                   PROV.CONTATO as Contato,
                                   FORMA.DES_FORMA_CONTATO as DesFormaContato, 
                                   CAC.CLIENTE as Cliente, 
                                   PROV.DTA_PROVIDENCIA as DtaProvidencia,
                                   PROV.USUARIO as Usuario, 
                                   PROV.DTA_NOVO_CONTATO as DtaNovoContato, 
                                   USU.LOGIN as Login, 
                                   PROV.AGENDA_TIPO_PROV as AgendaTipoProv, 
                                   CAC.ORIGEM as Origem, 
                                   USU2.LOGIN as UsuarioEncaminhado, 
                                   PROV.DES_PROVIDENCIA as DesProvidencia, 
                                   DEP.NOME_ABREV as NomeAbrev, 
                                   DEP.IDENTIFICACAO as Identificacao, 
                                   MOT.DES_MOTIVO as DesMotivo, 
                                   case CAC.SITUACAO 
                                    when 'F' then 'Fechado' 
                                    else 'Aberto' end Situacao,
                                   CAC.CHASSI as Chassi
                            from CAC_PROVIDENCIA PROV 
                              left join GER_MOTIVO MOT 
                                on (PROV.EMPRESA = MOT.EMPRESA 
                                and PROV.REVENDA = MOT.REVENDA 
                                and PROV.MOTIVO = MOT.MOTIVO), 
                              CAC_CONTATO CAC, 
                              GER_USUARIO USU, 
                              GER_USUARIO USU2, 
                              GER_DEPARTAMENTO DEP, 
                              CAC_FORMA_CONTATO FORMA 
                            where PROV.EMPRESA = CAC.EMPRESA 
                              and PROV.REVENDA = CAC.REVENDA 
                              and PROV.CONTATO = CAC.CONTATO 
                              and PROV.USUARIO = USU.USUARIO 
                              and PROV.USUARIO_ENCAMINHADO = USU2.USUARIO 
                              and CAC.EMPRESA = DEP.EMPRESA 
                              and CAC.REVENDA = DEP.REVENDA 
                              and CAC.DEPARTAMENTO = DEP.DEPARTAMENTO 
                              and PROV.EMPRESA = FORMA.EMPRESA 
                              and PROV.FORMA_CONTATO = FORMA.FORMA_CONTATO 
                              and PROV.DTA_PROVIDENCIA >=  {CNPUtils.DataPSql(DataHistorico().ToDate(), package)}
                              and CAC.CLIENTE = {cliente} ";

            // With todasRevendas true, the client's actions from every company and branch are
            // returned; otherwise both empresa and revenda must match the contact.
            if (!todasRevendas)
            {
                sql += $@"  and CAC.EMPRESA = {empresa}
                            and CAC.REVENDA = {revenda}";
            }

            // PROVIDENCIA breaks ties between actions on the same date, so their order does not
            // vary between runs.
            sql += @"  order by PROV.DTA_PROVIDENCIA DESC, PROV.PROVIDENCIA DESC ";

            return DbContext.ObterLista<HistoricoFaaModel>(sql, true);
        }

    }
}
