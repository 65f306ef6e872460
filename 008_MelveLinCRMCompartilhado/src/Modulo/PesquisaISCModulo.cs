/*
 * Lists pending ISC survey activities and records the outcome of a survey for a contact.
 * ObterPesquisa builds extra WHERE clauses from the filter and runs SQL_DADOS_PESQUISAISC through
 * the shared Conexao instance. RegistraPesquisaISC reads the contact's latest answer and always
 * inserts a providência. It then marks the ficha's ISC activity as done only when that answer
 * shows a completed survey. VerificaEmpresaSelrozo registers a questionnaire for each company
 * returned by a GER_REVENDA parameter lookup.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class PesquisaISCModulo
    {
        /// <summary>
        /// Activity code that fills placeholder {2} of the listing query and tags the providência
        /// created in RegistraPesquisaISC.
        /// </summary>
        private const string ATIVIDADE = "ISC";
        /// <summary>
        /// Placeholders are {0} empresa, {1} revenda, {2} activity code (already inside quotes) and
        /// {3} extra "and ..." conditions. Only pending (STATUS 'P') activities whose ID_ATIVIDADE
        /// is the highest for their ficha and code are returned, and clients with
        /// DIREITO_ESQUECIMENTO = 'S' are dropped; a missing LGPD row counts as 'N'. Tentativa
        /// counts distinct providências on the contact for that code. DtaEntrega comes from the
        /// highest realized 'ENT' activity of the ficha. DesModelo is aggregated with max because
        /// several proposals of the main contact can match.
        /// </summary>
        public const string SQL_DADOS_PESQUISAISC = @"   select CA.FICHA Ficha,
                                                                CA.CONTATO Contato,
                                                                CC.CLIENTE Cliente,
                                                                count(distinct CP.PROVIDENCIA) Tentativa,
                                                                FC.NOME NomeCliente,
                                                                CA2.DTA_ATIVIDADE DtaEntrega,
                                                                CA.DTA_CONTATO_AGENDADO DtaContatoAgendado,
                                                                max(VM.DES_MODELO) DesModelo,
                                                                CA.ID_ATIVIDADE Atividade
                                                           from CAC_ATIVIDADE CA
                                                          inner join CAC_CONTATO CC on (CC.EMPRESA = CA.EMPRESA and
                                                                                        CC.REVENDA = CA.REVENDA and
                                                                                        CC.CONTATO = CA.CONTATO)
                                                           left join CAC_PROVIDENCIA CP on (CP.EMPRESA = CA.EMPRESA and
                                                                                            CP.REVENDA = CA.REVENDA and
                                                                                            CP.CONTATO = CA.CONTATO and
                                                                                            CP.COD_ATIVIDADE = CA.COD_ATIVIDADE)
                                                          inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                                                          inner join CAC_FICHA CF on (CF.EMPRESA = CA.EMPRESA and
                                                                                      CF.REVENDA = CA.REVENDA and
                                                                                      CF.FICHA = CA.FICHA)
                                                          left join VEI_PROPOSTA VP on (VP.EMPRESA = CA.EMPRESA and
                                                                                        VP.REVENDA = CA.REVENDA and
                                                                                        VP.CONTATO = CF.CONTATO_PRINCIPAL)
                                                          left join (select MAX(ID_ATIVIDADE) ID_ATIVIDADE, EMPRESA, REVENDA, FICHA 
                                                                       from CAC_ATIVIDADE
                                                                      where COD_ATIVIDADE = 'ENT'
                                                                        and STATUS = 'R'
                                                                     group by EMPRESA, REVENDA, FICHA) CA3 on (CA3.EMPRESA = CA.EMPRESA and
                                                                                                               CA3.REVENDA = CA.REVENDA and
                                                                                                               CA3.FICHA = CA.FICHA)
                                                          left join CAC_ATIVIDADE CA2 on (CA2.EMPRESA = CA.EMPRESA and
                                                                                          CA2.REVENDA = CA.REVENDA and
                                                                                          CA2.FICHA = CA.FICHA and
                                                                                          CA2.ID_ATIVIDADE = CA3.ID_ATIVIDADE)
                                                          left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                                                          left join VEI_MODELO VM on (VM.EMPRESA = VV.EMPRESA and VM.MODELO = VV.MODELO)
                                                          left join FAT_CLIENTE_LGPD FCL on (FCL.EMPRESA = CA.EMPRESA and FCL.REVENDA = CA.REVENDA AND CC.CLIENTE = FCL.CLIENTE)
                                                         where CA.EMPRESA = {0}
                                                           and CA.REVENDA = {1}
                                                           and CA.COD_ATIVIDADE = '{2}'
                                                           and CA.STATUS = 'P'
                                                           and COALESCE(FCL.DIREITO_ESQUECIMENTO, 'N') <> 'S'
                                                           and CA.ID_ATIVIDADE = (select max(CA4.ID_ATIVIDADE)
                                                                                    from CAC_ATIVIDADE CA4
                                                                                   where CA4.EMPRESA = CA.EMPRESA
                                                                                     and CA4.REVENDA = CA.REVENDA
                                                                                     and CA4.FICHA = CA.FICHA
                                                                                     and CA4.COD_ATIVIDADE = CA.COD_ATIVIDADE)
                                                           {3}
                                                         group by CA.FICHA,
                                                                  CA.CONTATO,
                                                                  CC.CLIENTE,
                                                                  FC.NOME,
                                                                  CA2.DTA_ATIVIDADE,
                                                                  CA.DTA_CONTATO_AGENDADO,
                                                                  CA.ID_ATIVIDADE";

        /// <summary>
        /// Returns one PesquisaISCModel per row, with the optional filters appended into
        /// placeholder {3}.
        /// </summary>
        public List<PesquisaISCModel> ObterPesquisa(ObterPesquisaISCModel filtro)
        {
            string condicao = "";

            // A Ficha of zero or less means no ficha filter; Ficha 123 appends " and CA.FICHA =
            // 123".
            if (filtro.Ficha > 0)
            {
                condicao += $" and CA.FICHA = {filtro.Ficha}";
            }

            // The date range applies only when both ends are filled; with only one date, no date
            // filter is added at all.
            if (!string.IsNullOrEmpty(filtro.DtaInicio) && !string.IsNullOrEmpty(filtro.DtaFim))
            {
                System.DateTime? dataInicial = filtro.DtaInicio.ToDateTime();
                System.DateTime? dataFim = filtro.DtaFim.ToDateTime();

                // BETWEEN includes both limits, and DataHoraPSql formats each date as a literal
                // for the database type that Conexao.BancoDados() reports.
                condicao += " and CA.DTA_ATIVIDADE between " + dataInicial.DataHoraPSql(Conexao.BancoDados()) + " and " + dataFim.DataHoraPSql(Conexao.BancoDados());
            }

            // Argument order must match the placeholders {0} to {3} in SQL_DADOS_PESQUISAISC.
            return Conexao.GetInstance().ObterLista<PesquisaISCModel>(string.Format(SQL_DADOS_PESQUISAISC, filtro.Empresa, filtro.Revenda, ATIVIDADE, condicao));
        }

        /// <summary>
        /// Needs Empresa, Revenda and Contato to read the answer and create the providência, and
        /// Ficha to find the ISC activity that gets concluded.
        /// </summary>
        public void RegistraPesquisaISC(FiltroPesquisaISCModel pFiltro)
        {
            // Takes MOTIVO from the answer with the highest RESPOSTA number for the contact, so
            // only the most recent answer decides the outcome.
            string sqltext = @"select CR.MOTIVO
                                 from CAC_RESPOSTA CR
                                where CR.EMPRESA = " + pFiltro.Empresa.ToString() + @"
                                  and CR.REVENDA = " + pFiltro.Revenda.ToString() + @"
                                  and CR.CONTATO = " + pFiltro.Contato.ToString() + @"
                                  and CR.RESPOSTA = (select max(CR1.RESPOSTA)
                                                       from CAC_RESPOSTA CR1
                                                      where CR1.EMPRESA = CR.EMPRESA 
                                                        and CR1.REVENDA = CR.REVENDA 
                                                        and CR1.CONTATO = CR.CONTATO) ";

            DataTable dtMotivo = Conexao.GetInstance().GetData(sqltext, null).Tables[0];

            // With no answer recorded for the contact, nothing is written: no providência and no
            // activity change.
            if (dtMotivo.Rows.Count > 0)
            {
                string motivoNota = dtMotivo.Rows[0]["MOTIVO"].ToString();
                string observacao = "Pesquisa ISC realizada";
                // Stays false when MOTIVO holds text, so the activity is left pending and can be
                // tried again.
                bool concluir = false;

                // Validado que se a pesquisa no campo da motivo estiver vazio, null ou com algum número,
                // significa que a pesquisa foi realizada normalmente por isso concluimos a providência e atividade
                if (string.IsNullOrEmpty(motivoNota) ||
                    int.TryParse(motivoNota, out _))
                {
                    concluir = true;
                }
                else
                {
                    // Caso no campo motivo tenha algum texto, significa que foi executado a providência
                    // e registrado no campo serial nota fiscal mas a pesquisa não foi realizada com sucesso
                    observacao = "Tentativa de realizar a Pesquisa ISC registrada.";
                }

                sqltext = @"select FORMA_CONTATO
                              from CAC_CONTATO
                             where EMPRESA = " + pFiltro.Empresa.ToString() + @"
                               and REVENDA = " + pFiltro.Revenda.ToString() + @"
                               and CONTATO = " + pFiltro.Contato.ToString();

                // The first row is read directly, so the contact is expected to exist; its
                // FORMA_CONTATO is passed twice to the providência.
                int formaContato = Conexao.GetInstance().GetData(sqltext, null).Tables[0].Rows[0][0].ToString().ToInt();

                var cacProvidenciaModulo = new CacProvidenciaModulo();

                // The providência is inserted for both completed and attempted surveys, with the
                // observation chosen above. Its returned number is later linked to the activity,
                // so this call has to come first.
                var providencia = cacProvidenciaModulo.IncluirProvidencia(
                                            pFiltro.Empresa,
                                            pFiltro.Revenda,
                                            pFiltro.Contato,
                                            pFiltro.CodigoUsuario,
                                            -1,
                                            formaContato,
                                            formaContato,
                                            observacao,
                                            null,
                                            -1,
                                            false,
                                            ATIVIDADE,
                                            "S",
                                            "S",
                                            "M"
                                        );

                // Example: MOTIVO "7" or an empty value concludes the activity, while MOTIVO
                // "Cliente não atendeu" only records the attempt.
                if (concluir)
                {
                    var cacAtividadeModulo = new CacAtividadeModulo();

                    // The activity code is passed with its own quotes ("'ISC'"), unlike the
                    // unquoted ATIVIDADE constant.
                    var model = cacAtividadeModulo.GetCacAtividade(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha, "'ISC'");

                    // Status "R" moves the activity out of the listing query, which selects only
                    // STATUS 'P'.
                    model.Status = "R";
                    model.DtaAtividade = System.DateTime.Now;
                    model.DtaContatoRealizado = System.DateTime.Now;
                    model.Integrado = "S";
                    model.Observacao = observacao;
                    model.Providencia = providencia;

                    cacAtividadeModulo.PutCacAtividade(model);
                }
            }
        }

        /// <summary>
        /// Reads EMPRESA from GER_REVENDA rows with MARCA = 'TOYO' and calls CadastraQuestionario
        /// for each row.
        /// </summary>
        public void VerificaEmpresaSelrozo()
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            DataTable dtEmpSelrozo = funcoesGerais.BuscaParametros(new string[] { "EMPRESA" }, "GER_REVENDA", new string[] { "MARCA = 'TOYO'" }).Tables[0];

            CacQuestionarioModulo cacQuestionarioModulo = new CacQuestionarioModulo();

            foreach (DataRow Empresa in dtEmpSelrozo.Rows)
            {
                // The call is made once per revenda row, so a company with several matching
                // revendas is passed more than once.
                cacQuestionarioModulo.CadastraQuestionario(Empresa["EMPRESA"].ToString().ToInt());
            }
        }
    }
}
