/*
 * Produces the welcome-contact report. The request filters are checked, turned into a WHERE clause
 * over RBV activities, and run in one query that joins branch, contact, seller, customer,
 * proposal, ficha, vehicle model and invoice data. Both the validation and the empty-result check
 * raise BeltaroException with HTTP 412, so the caller gets either a list with at least one row or
 * an exception. The database name stored at construction is passed to the helpers that write date
 * literals into the SQL.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class DadosContatosBoasVindasModulo : BaseModulo
    {
        /// <summary>
        /// Database name from ConexaoDat, read once in the constructor; it is passed to DataPSql
        /// and DataHoraPSql for every date literal.
        /// </summary>
        private string BancoDados { get; set; }

        public DadosContatosBoasVindasModulo()
        {
            BancoDados = ConexaoDat.BancoDados;
        }

        /// <summary>
        /// Every failing check adds a message to one ExceptionList, and all messages are handed
        /// together to RaiseBeltaroException with PreconditionFailed at the end.
        /// </summary>
        public void ValidarFiltros(ContatosBoasVindasRequest Filtros)
        {
            ExceptionList error = new ExceptionList();

            if (Filtros.Empresa <= 0)
            {
                error.AddMessage("Empresa não informada.");
            }

            if (Filtros.Revenda <= 0)
            {
                error.AddMessage("Revenda não informada.");
            }

            // Only negative values fail here, so a user of 0 is accepted.
            if (Filtros.Usuario < 0)
            {
                error.AddMessage("Usuário não informado.");
            }

            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
            {
                error.AddMessage("Ao menos uma filial deve ser selecionada.");
            }
            else if (!Filtros.EmpresaRevenda.Contains('.'))
            {
                error.AddMessage("Filtro de Empresa/Revenda informado [" + Filtros.EmpresaRevenda + "], formato esperado [1.1,1.2,1.3]");
            }

            // The pair is checked only when at least one date is given. Giving one without the
            // other is an error. The order check compares dates only, so 10/05 15:00 to 10/05
            // 08:00 passes.
            if (Filtros.DtaAgeIni.HasValue || Filtros.DtaAgeFim.HasValue)
            {
                if (!Filtros.DtaAgeIni.HasValue)
                {
                    error.AddMessage("Data Agendamento inicial não informada.");
                }
                if (!Filtros.DtaAgeFim.HasValue)
                {
                    error.AddMessage("Data Agendamento final não informada.");
                }
                if (Filtros.DtaAgeIni.HasValue)
                {
                    if (Filtros.DtaAgeFim.HasValue)
                    {
                        if (Filtros.DtaAgeFim.Value.Date < Filtros.DtaAgeIni.Value.Date)
                        {
                            error.AddMessage("Data final de Agendamento não pode ser menor que a data inicial.");
                        }
                    }
                }
            }

            if (Filtros.DtaNfIni.HasValue || Filtros.DtaNfFim.HasValue)
            {
                if (!Filtros.DtaNfIni.HasValue)
                {
                    error.AddMessage("Data Nota Fiscal inicial não informada.");
                }
                if (!Filtros.DtaNfFim.HasValue)
                {
                    error.AddMessage("Data Nota Fiscal final não informada.");
                }
                if (Filtros.DtaNfIni.HasValue)
                {
                    if (Filtros.DtaNfFim.HasValue)
                    {
                        if (Filtros.DtaNfFim.Value.Date < Filtros.DtaNfIni.Value.Date)
                        {
                            error.AddMessage("Data final de Nota Fiscal não pode ser menor que a data inicial.");
                        }
                    }
                }
            }

            error.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Runs ValidarFiltros first, so the later code can assume both dates of a pair are either
        /// present or both absent.
        /// </summary>
        public List<ContatosBoasVindasResult> ObterContatosBoasVindas(ContatosBoasVindasRequest Filtros)
        {
            ValidarFiltros(Filtros);

            // Builds the SQL condition on the CA.EMPRESA/CA.REVENDA pairs from the EmpresaRevenda
            // text. It also builds the parameter collection that is later passed to ObterLista.
            var Parameters = CNPUtils.GetSqlInClauseEmpresaRevenda(Filtros.EmpresaRevenda, "CA.EMPRESA", "CA.REVENDA", Filtros);

            string where = $@"where CA.COD_ATIVIDADE = 'RBV'
                                   and ({Parameters.Command}) ";

            // "S" keeps only activities marked as personal contact done. "N" keeps the rest, and
            // the explicit null test is needed because <> alone drops null observations. Any other
            // value adds no filter.
            if (Filtros.ContatoRealizado == "S") { where += " and CA.OBSERVACAO = 'CONTATO PESSOAL REALIZADO' "; }
            if (Filtros.ContatoRealizado == "N") { where += " and (CA.OBSERVACAO is null or CA.OBSERVACAO <> 'CONTATO PESSOAL REALIZADO') "; }

            // Values of -1 or lower mean all consultants. The :Consultor bind has to be filled
            // from Parameters.Parameter, the only parameter collection passed to the query.
            if (Filtros.Consultor > -1) { where += " and CC.USUARIO_ENCAMINHADO = :Consultor "; }

            // PrimeiraHora and UltimaHora stretch the invoice range over whole days. Because FMC
            // is left joined, this condition drops rows that have no invoice with status F.
            if (Filtros.DtaNfIni.HasValue)
            {
                if (Filtros.DtaNfFim.HasValue)
                {
                    where += $" and FMC.DTA_ENTRADA_SAIDA between {CNPUtils.DataPSql(Filtros.DtaNfIni.Value.PrimeiraHora(), BancoDados)} \n" +
                             $"                              and {CNPUtils.DataPSql(Filtros.DtaNfFim.Value.UltimaHora(), BancoDados)} ";
                }
            }

            // A row passes when its scheduled date lies in the range, or when its ficha has any
            // RBV activity marked as personal contact done. Completed contacts therefore appear
            // whatever their scheduled date.
            if (Filtros.DtaAgeIni.HasValue)
            {
                if (Filtros.DtaAgeFim.HasValue)
                {
                    where += $" and ((CA.DTA_CONTATO_AGENDADO between {CNPUtils.DataHoraPSql(Filtros.DtaAgeIni.Value.PrimeiraHora(), BancoDados)} \n" +
                             $"                                  and {CNPUtils.DataHoraPSql(Filtros.DtaAgeFim.Value.UltimaHora(), BancoDados)}\n" +
                             $"                                      ) \n" +
                             $"                                   or (exists (select DISTINCT CA.FICHA\n" +
                             $"                                                 from CAC_ATIVIDADE CA\n" +
                             $"                                                where CA.EMPRESA = CF.EMPRESA\n" +
                             $"                                                  and CA.REVENDA = CF.REVENDA\n" +
                             $"                                                  and CA.FICHA = CF.FICHA\n" +
                             $"                                                  and CA.COD_ATIVIDADE = 'RBV'\n" +
                             $"                                                  and CA.OBSERVACAO = 'CONTATO PESSOAL REALIZADO'\n" +
                             $"                                              )\n" +
                             $"                                      )\n" +
                             $"                                   )";
                }
            }
            // Each row is one RBV activity. For activities marked done, DtaContatoAgendado is the
            // scheduled date of the ficha's highest-id pending (P) RBV activity; for the rest it
            // is the row's own date. DtaEntrega is the latest realized (R) ENT activity.
            // FollowUpCancelado is SIM when any FWP activity has status C. The model comes from
            // the vehicle, then the order, then the contact's interest, whichever is found first.
            var sql = $@"select GR.EMPRESA,
                                   GR.REVENDA,
                                   GR.NOME_FANTASIA as NomeFantasia,
                                   FV.NOME as NomeVendedor,
                                   FC.NOME as NomeCliente,
                                   VM.DES_MODELO as DesModelo,
                                   CF.FICHA,
                                   case when CA.OBSERVACAO = 'CONTATO PESSOAL REALIZADO'
                                      then (select CA.DTA_CONTATO_AGENDADO
		                                      from CAC_ATIVIDADE CA
		                                     where CA.EMPRESA = CF.EMPRESA
		                                       and CA.REVENDA = CF.REVENDA
		                                       and CA.FICHA = CF.FICHA
		                                       and CA.ID_ATIVIDADE = (select max(CA.ID_ATIVIDADE)
						                                                from CAC_ATIVIDADE CA
						                                               where CA.COD_ATIVIDADE in ('RBV')
						                                                 and CA.STATUS = 'P'
						                                                 and CA.EMPRESA = CF.EMPRESA
						                                                 and CA.REVENDA = CF.REVENDA
						                                                 and CA.FICHA = CF.FICHA
					                                                 )
                                           )
                                      else CA.DTA_CONTATO_AGENDADO
                                   end as DtaContatoAgendado,
                                   CA.DTA_CONTATO_REALIZADO as DtaContatoRealizado,
                                   FMC.DTA_ENTRADA_SAIDA as DtaNota,
                                   (select max(CA.DTA_ATIVIDADE)
		                              from CAC_ATIVIDADE CA
		                             where CA.COD_ATIVIDADE = 'ENT'
		                               and CA.STATUS = 'R'
		                               and CA.EMPRESA = CF.EMPRESA
		                               and CA.REVENDA = CF.REVENDA
		                               and CA.FICHA = CF.FICHA
                                   ) as DtaEntrega,
                                   case when CA.OBSERVACAO = 'CONTATO PESSOAL REALIZADO'
                                      then 'SIM'
                                      else 'NÃO'
                                   end as ContatoRealizado,
                                   case when (select count(CA.DTA_ATIVIDADE)
		                                        from CAC_ATIVIDADE CA
		                                       where CA.COD_ATIVIDADE = 'FWP'
		                                         and CA.STATUS  = 'C'
		                                         and CA.EMPRESA = CF.EMPRESA
		                                         and CA.REVENDA = CF.REVENDA
		                                         and CA.FICHA = CF.FICHA
                                             ) > 0
                                      then 'SIM'
                                      else 'NÃO'
                                   end as FollowUpCancelado
                              from CAC_ATIVIDADE CA 
                             inner join GER_REVENDA GR on (GR.EMPRESA = CA.EMPRESA and GR.REVENDA = CA.REVENDA)
                             inner join CAC_CONTATO CC on (CC.EMPRESA = CA.EMPRESA and CC.REVENDA = CA.REVENDA and CC.CONTATO = CA.CONTATO)
                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                             inner join VEI_PROPOSTA VP on (VP.EMPRESA = CA.EMPRESA and VP.REVENDA = CA.REVENDA and VP.CONTATO = CA.CONTATO)
                             inner join CAC_FICHA CF on (CF.EMPRESA = CA.EMPRESA and CF.REVENDA = CA.REVENDA and CF.CONTATO_PRINCIPAL = CA.CONTATO)
                              left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                              left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left join CAC_INTERESSE CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
                              left join VEI_MODELO VM on (VM.EMPRESA = CC.EMPRESA and VM.MODELO = COALESCE(VV.MODELO,coalesce(VPE.MODELO,CI.MODELO)))
                              left join FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = CA.EMPRESA and FMC.REVENDA = CA.REVENDA and FMC.CONTATO = CA.CONTATO and FMC.STATUS = 'F')
                             {where}
                             order by CF.FICHA, CA.DTA_ATIVIDADE";
            // Results are sorted by ficha and then by activity date, so all activities of a ficha
            // come out together in time order.
            List<ContatosBoasVindasResult> Dados = DbContext.ObterLista<ContatosBoasVindasResult>(sql, Parameters.Parameter);

            // A null or empty list is raised as an error rather than returned.
            // HttpStatusCode.PreconditionFailed.GetHashCode() gives the enum's value, 412.
            if (Dados == null || Dados.Count <= 0)
            {
                throw new BeltaroException("Não foram encontradas Contatos de Boas Vindas.", null, HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            return Dados;
        }
        
    }
}
