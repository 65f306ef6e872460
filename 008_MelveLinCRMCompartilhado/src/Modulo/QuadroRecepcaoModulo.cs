/*
 * Builds a reception board for one company and dealership: the salespeople assigned to an
 * attendance desk, their availability worked out from active application sessions, and the records
 * opened for each of them on a given day. ObterQuadroRecepcao checks its arguments, then builds
 * one SQL text with date bounds and the current-time function for the database in use, and reads
 * flat rows through DbContext. Those rows are grouped per salesperson to count records by contact
 * type and summed into board totals. Each salesperson also gets an ordered list of their records.
 * The only state the code shares is the database name read in the constructor.
 */
using System;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Results.CRM.Compartilhado;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;
using System.Data;


namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class QuadroRecepcaoModulo : BaseModulo
    {
        #region [ PROPRIEDADES ]
        /// <summary>
        /// Compared with "ORACLE" to pick the current-time function, and passed to
        /// CNPUtils.DataHoraPSql so date literals match the database in use.
        /// </summary>
        private string BancoDados { get; set; }
        #endregion


        #region [ CONSTRUTORES ]
        public QuadroRecepcaoModulo()
        {
            // Read once per instance, so every query built by this object uses the same database
            // type.
            BancoDados = ConexaoDat.BancoDados;
        }
        #endregion


        #region [ QUADRO RECEPÇÃO ]
        /// <summary>
        /// Empresa and Revenda must be positive, while Usuario only needs to be non-negative, so
        /// zero is accepted for it.
        /// </summary>
        public QuadroRecepcaoResult ObterQuadroRecepcao(int Empresa, int Revenda, int Usuario, DateTime Data)
        {
            var lExceptionList = new ExceptionList();

            if (Empresa <= 0)
            {
                lExceptionList.AddMessage("Empresa não informada.");
            }

            if (Revenda <= 0)
            {
                lExceptionList.AddMessage("Revenda não informada.");
            }

            if (Usuario < 0)
            {
                lExceptionList.AddMessage("Usuário não informado.");
            }

            // Every check runs and adds its message before this single raise call.
            lExceptionList.RaiseBeltaroException();

            // Sessions count as active while their validity is at or after the database's current
            // time. A salesperson with active sessions and no release date is OCUPADO, one with a
            // release date is LIVRE, and one with no sessions is OFFLINE. Records are matched when
            // their opening time falls between the first and last hour of Data. Empresa and
            // Revenda are integers written straight into the text.
            var dbdate = "SYSDATE";
            if (BancoDados != "ORACLE")
                dbdate = "CURRENT_TIMESTAMP";

            // Each salesperson row is repeated once per matching record of the day (left join), so
            // a salesperson with no records still appears once with null record fields. Interest
            // rows are reduced to one per contact, so each record appears once.
            var varComando = $@"select FV.EMPRESA as Empresa,
                                   FV.REVENDA as Revenda,
                                   FV.USUARIO as Vendedor,
                                   FV.NOME as VendedorNome,
                                   case
                                      when coalesce(SESS.SESSOES_ATIVAS,0) > 0 and FV.DTA_LIBERACAO is null then 'OCUPADO'
                                      when coalesce(SESS.SESSOES_ATIVAS,0) > 0 and FV.DTA_LIBERACAO is not null then 'LIVRE'
                                      else 'OFFLINE'
                                   end Disponibilidade,
                                   coalesce(SESS.SESSOES_ATIVAS,0) as SessoesAtivas,
                                   FV.MESA_ATENDIMENTO as MesaAtendimento,
                                   FICHA.FICHA as Ficha,
                                   FICHA.CONTATO as Contato,
                                   FICHA.CLIENTE as Cliente,
                                   FICHA.NOME as ClienteNome,
                                   FICHA.DES_FAMILIA as DesFamilia,
                                   FICHA.TIPO_CONTATO as TipoContato,
                                   FICHA.DES_FORMA_CONTATO as DesFormaContato,
                                   FICHA.DES_ORIGEM_TRAFEGO as DesOrigemTrafego
                              from FAT_VENDEDOR FV
                             inner join GER_USUARIO GU on (GU.USUARIO = FV.USUARIO and COALESCE(GU.ATIVO,'S') = 'S' and GU.NOME is not null)
                             inner join GER_DEPARTAMENTO DEP on (DEP.EMPRESA = FV.EMPRESA and DEP.REVENDA = FV.REVENDA and DEP.DEPARTAMENTO = FV.DEPARTAMENTO and DEP.IDENTIFICACAO = 'V')
							  left join (select count(*) as SESSOES_ATIVAS,
							                    GSU.USUARIO
							 	 	       from GER_SESSAO_USUARIO GSU
							 		      where upper(GSU.NOME_APLICATIVO) like 'MELVELINVENDAS%' and GSU.DTA_VALIDADE >= {dbdate}
							 		      group by GSU.USUARIO
							 		    ) SESS on (SESS.USUARIO = GU.USUARIO)
							  left join (select CC.EMPRESA,
							                    CC.REVENDA,
                                                CC.CONTATO,
							                    CC.USUARIO_ENCAMINHADO,
							                    CF.FICHA,
							                    FC.CLIENTE,
							                    FC.NOME,
							                    VF.DES_FAMILIA,
							                    CFC.TIPO_CONTATO,
							                    CFC.DES_FORMA_CONTATO,
							                    COT.DES_ORIGEM_TRAFEGO,
							                    CF.DTA_ABERTURA
							 	 	       from CAC_CONTATO CC
							 		      inner join CAC_FICHA CF on (CF.EMPRESA = CC.EMPRESA and CF.REVENDA = CC.REVENDA and CF.CONTATO_PRINCIPAL = CC.CONTATO and CF.DTA_ABERTURA between {CNPUtils.DataHoraPSql(Data.PrimeiraHora(), BancoDados)} and {CNPUtils.DataHoraPSql(Data.UltimaHora(), BancoDados)})
			                              inner join CAC_FORMA_CONTATO CFC on (CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO and CFC.ATIVO_PASSIVO = 'P')
			                              inner join CAC_ORIGEM_TRAFEGO COT on (COT.EMPRESA = CC.EMPRESA and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO)
			                              inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
			                              inner join (select CIX.EMPRESA, CIX.REVENDA, CIX.CONTATO, min(CIX.FAMILIA) as FAMILIA
			                                            from CAC_INTERESSE CIX
			                                           group by CIX.EMPRESA, CIX.REVENDA, CIX.CONTATO
			                                         ) CI on (CI.EMPRESA = CC.EMPRESA and CI.REVENDA = CC.REVENDA and CI.CONTATO = CC.CONTATO)
			                              left outer join VEI_FAMILIA VF on (VF.EMPRESA = CI.EMPRESA and VF.FAMILIA = CI.FAMILIA)
							 		    ) FICHA on (FICHA.EMPRESA = FV.EMPRESA and FICHA.REVENDA = FV.REVENDA and FICHA.USUARIO_ENCAMINHADO = FV.USUARIO)
                             where FV.MESA_ATENDIMENTO is not null
                               and FV.EMPRESA = {Empresa}
                               and FV.REVENDA = {Revenda} ";

            // For the "TOYO" brand, salespeople are also kept only when their USA_LDV and active
            // flags, and the user's active flag, are 'S' or null.
            var gerRevendaModulo = new GerRevendaModulo(Empresa, Revenda);
            if (gerRevendaModulo.Marca == "TOYO")
            {
                varComando += $@" and COALESCE(FV.USA_LDV, 'S') = 'S' and COALESCE(FV.ATIVO, 'S') = 'S' and  COALESCE(GU.ATIVO, 'S') = 'S' ";
            }

            // The grouping below re-sorts by availability and then by name, so this SQL order does
            // not decide the final order.
            varComando += " order by DISPONIBILIDADE, GU.USUARIO ";

            // Each row pairs a salesperson with one record, or stands for the salesperson alone
            // with the record fields left null.
            var result = DbContext.ObterLista<QuadroRecepcaoModel>(varComando);

            var lResult = new QuadroRecepcaoResult();
            lResult.Vendedores = new List<QuadroRecepcaoVendedorResult>();

            // The key holds only values from the salesperson's own row, so each salesperson forms
            // one group. Availability sorts as text: LIVRE, OCUPADO, OFFLINE. QtdTotal counts only
            // rows with Ficha > 0, so a salesperson with no records gets 0 even though they have
            // one row. For example, rows of type TELR and LEAD give QtdTelefone 1, QtdLead 1 and
            // QtdTotal 2. A record whose type matches none of the four codes adds only to
            // QtdTotal.
            foreach (var Vendedor in result.GroupBy(groupby => new { groupby.Vendedor, groupby.VendedorNome, groupby.Disponibilidade, groupby.MesaAtendimento}).OrderBy(x => x.Key.Disponibilidade).ThenBy(y => y.Key.VendedorNome).Select
                (
                    DadosItemGroup => new QuadroRecepcaoVendedorResult
                    {
                        Vendedor = DadosItemGroup.Key.Vendedor,
                        VendedorNome = DadosItemGroup.Key.VendedorNome,
                        Disponibilidade = DadosItemGroup.Key.Disponibilidade,
                        MesaAtendimento = DadosItemGroup.Key.MesaAtendimento,
                        QtdTelefone = DadosItemGroup.Sum(x => x.TipoContato == "TELR" ? 1 : 0),
                        QtdShowRoom = DadosItemGroup.Sum(x => x.TipoContato == "SHOW" ? 1 : 0),
                        QtdEMail = DadosItemGroup.Sum(x => x.TipoContato == "EMAR" ? 1 : 0),
                        QtdLead = DadosItemGroup.Sum(x => x.TipoContato == "LEAD" ? 1 : 0),
                        QtdTotal = DadosItemGroup.Sum(x => x.Ficha > 0 ? 1 : 0)
                    }
                ))
            {
                // Totals are the sums of the per-salesperson counts, so each record is counted
                // once overall.
                lResult.TotalTelefone += Vendedor.QtdTelefone;
                lResult.TotalShowRoom += Vendedor.QtdShowRoom;
                lResult.TotalEMail += Vendedor.QtdEMail;
                lResult.TotalLead += Vendedor.QtdLead;
                lResult.TotalGeral += Vendedor.QtdTotal;
                // The instance is added before its Fichas list is filled, and the list keeps a
                // reference to that same object, so the records assigned below still show up in
                // the result.
                lResult.Vendedores.Add(Vendedor);

                Vendedor.Fichas = new List<QuadroRecepcaoVendedorFichaResult>();
                // Scans every row again for each salesperson, matching on the salesperson id only,
                // and drops the placeholder row of a salesperson with no records. Records come out
                // in ascending record-number order.
                var Fichas = (from DadosItem in result where DadosItem.Vendedor == Vendedor.Vendedor && DadosItem.Ficha > 0 orderby DadosItem.Ficha select new QuadroRecepcaoVendedorFichaResult
                {
                    Empresa = DadosItem.Empresa,
                    Revenda = DadosItem.Revenda,
                    Ficha = DadosItem.Ficha,
                    Contato = DadosItem.Contato,
                    Cliente = DadosItem.Cliente,
                    ClienteNome = DadosItem.ClienteNome,
                    DesFamilia = DadosItem.DesFamilia,
                    TipoContato = DadosItem.TipoContato,
                    DesFormaContato = DadosItem.DesFormaContato,
                    DesOrigemTrafego = DadosItem.DesOrigemTrafego
                });

                // ToList runs the query now, before the loop moves on to the next salesperson.
                Vendedor.Fichas.AddRange(Fichas.ToList());
            }

            // When no rows come back, Vendedores is an empty list and no total is ever added to.
            return lResult;
        }
        #endregion
    }
}
