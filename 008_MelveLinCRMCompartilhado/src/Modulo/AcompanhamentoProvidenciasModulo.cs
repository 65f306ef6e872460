/*
 * Searches CAC_PROVIDENCIA rows for one company within a whole-day period and returns them joined
 * with their contact, client, user and traffic data. PesquisarProvidencias checks the period and
 * builds a single SQL string. The column syntax depends on the database, the event columns and
 * joins depend on AgruparPorListaDeEventos, and one WHERE condition is added for each filled
 * filter. Code lists from the model go through ApenasCodigos before being spliced into IN lists.
 * The rows returned by DbContext then pass through MarcarAniversariantes, which fills the
 * Aniversariante column that the query leaves blank. An empty result is reported by throwing
 * rather than by returning an empty list.
 */
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    /// <summary>
    /// Holds no fields of its own, so each search builds and runs a fresh query.
    /// </summary>
    public class AcompanhamentoProvidenciasModulo : BaseModulo
    {
        /// <summary>
        /// empresa is bound as the :empresa parameter. Revendas is always spliced into an IN list,
        /// while the other filters are added only when filled and can only narrow the result.
        /// Throws BeltaroException when the period is missing or inverted and when no row matches.
        /// </summary>
        public List<AcompanhamentoProvidenciasResultadoModel> PesquisarProvidencias(AcompanhamentoProvidenciasConsultaModel model, int empresa)
        {
            // Decided once and reused for the birthday syntax below and for the period literals
            // produced by DataHoraPSql.
            var db = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // Only used for the time-de-vendas composite key.
            FuncoesGerais funcoesGerais = new FuncoesGerais();

            // Both bounds are required; neither side of the period is ever left open.
            if (!model.DataInicial.HasValue || !model.DataFinal.HasValue)
                throw new BeltaroException("Preencha o período de abertura dos contatos para continuar!");

            if (DateTime.Compare(model.DataInicial.Value, model.DataFinal.Value) > 0)
                throw new BeltaroException("Data inicial não pode ser maior que a data final!");

            // Widens the period to whole days so that BETWEEN includes every time on both end
            // days. A start at 14:30 becomes 00:00:00, and an end at 08:00 becomes 23:59:59 of
            // that day. The model is changed in place, so the caller sees the normalized values.
            model.DataInicial = new DateTime(model.DataInicial.Value.Year, model.DataInicial.Value.Month, model.DataInicial.Value.Day, 0, 0, 0);
            model.DataFinal = new DateTime(model.DataFinal.Value.Year, model.DataFinal.Value.Month, model.DataFinal.Value.Day, 23, 59, 59);

            // The CASE blocks turn single-letter codes into labels inside the query. Iniciativa is
            // 'Receptivo' for any value other than 'A', including NULL, and FalouCliente is 'N'
            // for anything but 'S'. An ORIGEM or AGENDA_TIPO_PROV code with no WHEN branch yields
            // NULL. Each correlated subquery gives NULL when no row matches, and Proposta takes
            // the lowest proposal number when a contact has several.
            string sql = @"SELECT PROV.EMPRESA AS Empresa, 
                                   PROV.REVENDA AS Revenda, 
                                   PROV.CONTATO AS Contato, 
                                   PROV.PROVIDENCIA AS Providencia, 
                                   PROV.DES_PROVIDENCIA AS DescricaoAtendimento, 
                                   CAC.CLIENTE AS Cliente, 
                                   CAC.USUARIO_ENCAMINHADO UsuarioEncaminhadoContato, 
                                   PROV.DTA_PROVIDENCIA AS DataProvidencia, 
                                   PROV.DTA_NOVO_CONTATO AS DataHoraAgendada, 
                                   CFC.DES_FORMA_CONTATO AS FormaDeContato, 
                                   COT.DES_ORIGEM_TRAFEGO AS OrigemDeTrafego, 
                                   CASE CAC.ATIVO_PASSIVO 
                                     WHEN 'A' THEN 
                                       'Ativo' 
                                     ELSE 
                                       'Receptivo' 
                                   END Iniciativa, 
                                   CASE PROV.TENTATIVA_VALIDA 
                                     WHEN 'S' THEN 
                                       'S' 
                                     ELSE 
                                       'N' 
                                   END FalouCliente, 
                                   CASE CAC.ORIGEM 
                                     WHEN 'A' THEN 
                                       'Mensagem SMS' 
                                     WHEN 'C' THEN 
                                       'Consórcio' 
                                     WHEN 'E' THEN 
                                       'Entradas' 
                                     WHEN 'G' THEN 
                                       'Seguro' 
                                     WHEN 'M' THEN 
                                       'Manual' 
                                     WHEN 'O' THEN 
                                       'Oficina' 
                                     WHEN 'P' THEN 
                                       'Peças' 
                                     WHEN 'R' THEN 
                                       'Revisão' 
                                     WHEN 'S' THEN 
                                       'Pesquisa Satisfação' 
                                     WHEN 'T' THEN 
                                       'Telefone' 
                                     WHEN 'V' THEN 
                                       'Veículos' 
                                     WHEN 'K' THEN 
                                       'Atualização de KM' 
                                     END OrigemContato, 
                                     PROV.USUARIO UsuarioProvidencia, 
                                     CAC.DDD_1 DDD1, 
                                     CAC.TELEFONE_1 Telefone1, 
                                     CAC.DDD_2 DDD2, 
                                     CAC.TELEFONE_2 Telefone2, 
                                     CAC.DDD_3 DDD3, 
                                     CAC.TELEFONE_3 Telefone3, 
                                     PROV.USUARIO_ENCAMINHADO AS UsuarioEncaminhadoProvidencia, 
                                     CASE PROV.AGENDA_TIPO_PROV
                                     WHEN 'V' THEN 
                                       'Proposta Veículo' 
                                     WHEN 'O' THEN 
                                       'Abertura de O.S.' 
                                     WHEN 'P' THEN 
                                       'Atend. Balcão' 
                                     WHEN 'A' THEN 
                                       'Agendamento/Atendimento Oficina' 
                                     WHEN 'T' THEN 
                                       'Venda Perdida' 
                                     WHEN 'R' THEN 
                                       'Inclusão Ciclo' 
                                     WHEN '2' THEN 
                                       'Agend. Lembrado' 
                                     WHEN '1' THEN 
                                       'Agend. Confirmado' 
                                     WHEN 'M' THEN 
                                       'Atendimento' 
                                     END Tipo, 
                                     (SELECT MOT.DES_MOTIVO 
                                        FROM GER_MOTIVO MOT 
                                      WHERE MOT.EMPRESA = PROV.EMPRESA 
                                        AND MOT.REVENDA = PROV.REVENDA 
                                        AND MOT.MOTIVO = PROV.MOTIVO) MotivoDeVendaPerdida, 
                                     (SELECT MIN(PROP.PROPOSTA) 
                                        FROM VEI_PROPOSTA PROP 
                                       WHERE PROP.EMPRESA = CAC.EMPRESA 
                                        AND PROP.REVENDA = CAC.REVENDA 
                                        AND PROP.CONTATO = CAC.CONTATO) Proposta, 
                                     (SELECT GU.LOGIN 
                                        FROM GER_USUARIO GU 
                                       WHERE GU.USUARIO = CAC.USUARIO_ABRIU) AbertoPor, 
                                     (SELECT GU.NOME 
                                        FROM GER_USUARIO GU 
                                       WHERE GU.USUARIO = CAC.USUARIO_ENCAMINHADO_ORIGINAL) PrimeiroEncaminhado, 
                                     GUR.NOME Usuario, 
                                     CLI.NOME NomeCliente, ";

            // Oracle takes EXTRACT while SQL Server takes DAY/MONTH, and both branches produce the
            // same aliases. FPF is left-joined, so a client without a FAT_PESSOA_FISICA row gets
            // NULL birthday parts.
            if (db == "ORACLE")
            {
                sql += @" EXTRACT(DAY FROM FPF.DTA_NASCIMENTO) DiaAniversario, 
                           EXTRACT(MONTH FROM FPF.DTA_NASCIMENTO) MesAniversario, ";
            }
            else
            {
                sql += @" DAY(FPF.DTA_NASCIMENTO) DiaAniversario, 
                           MONTH(FPF.DTA_NASCIMENTO) MesAniversario, ";
            }

            // Aniversariante is an empty placeholder that MarcarAniversariantes fills after the
            // query. MotivoNaoFechouNegocio comes from the GMNV left join, so it is NULL when no
            // reason is recorded, and COALESCE turns a NULL RECLAMACAO into 'N'.
            sql += @" CAST('' AS VARCHAR(3)) Aniversariante,
                      GMNV.DES_MOTIVO MotivoNaoFechouNegocio, 
                      (SELECT STT.DES_SUBTIPO 
                         FROM CAC_SUBTIPO_TRAFEGO STT 
                        WHERE STT.EMPRESA = CAC.EMPRESA 
                         AND STT.ORIGEM_TRAFEGO = CAC.ORIGEM_TRAFEGO 
                         AND STT.SUBTIPO = CAC.SUBTIPO_TRAFEGO) SubtipoDeTrafego, 
                      COALESCE(PROV.RECLAMACAO, 'N') AcaoCorretiva ";

            // Both branches emit a DescricaoEvento column, so the result has the same shape either
            // way; without grouping it holds a single space.
            if (model.AgruparPorListaDeEventos)
            {
                sql += ", CLE.DESCRICAO DescricaoEvento ";
            }
            else
            {
                sql += ", CAST(' ' AS VARCHAR(1)) DescricaoEvento ";
            }

            // Mixes comma-listed tables, which are joined in the WHERE clause below, with ANSI
            // LEFT JOINs. Each LEFT JOIN attaches to the table just before it, which is why the
            // event joins are inserted right after CAC_CONTATO CAC, whose columns their ON
            // conditions use.
            sql += @" FROM GER_USUARIO GUR, 
                           FAT_CLIENTE CLI 
                      LEFT JOIN FAT_PESSOA_FISICA FPF 
                        ON FPF.CLIENTE = CLI.CLIENTE, 
                           CAC_FORMA_CONTATO CFC, 
                           CAC_ORIGEM_TRAFEGO COT, 
                           CAC_CONTATO CAC ";

            // With grouping, a client with several events yields one row per event for the same
            // providência. A client with no events keeps a single row with a NULL description.
            if (model.AgruparPorListaDeEventos)
            {
                sql += @" LEFT JOIN FAT_CLIENTE_EVENTOS FCE 
                            ON FCE.EMPRESA = CAC.EMPRESA 
                            AND FCE.REVENDA = CAC.REVENDA
                            AND FCE.CLIENTE = CAC.CLIENTE 
                          LEFT JOIN CAC_LISTA_EVENTOS CLE 
                            ON CLE.EMPRESA = FCE.EMPRESA 
                            AND CLE.EVENTO = FCE.EVENTO ";
            }

            // Inner-join conditions for the comma-listed tables: a providência whose user, client,
            // contact form or traffic origin has no matching row is dropped from the result.
            sql += @", CAC_PROVIDENCIA PROV 
                       LEFT JOIN GER_MOTIVO GMNV 
                         ON GMNV.EMPRESA = PROV.EMPRESA 
                         AND GMNV.REVENDA = PROV.REVENDA 
                         AND GMNV.MOTIVO = PROV.MOTIVO_NAO_VENDA 
                       WHERE PROV.EMPRESA = CAC.EMPRESA 
                         AND PROV.REVENDA = CAC.REVENDA 
                         AND PROV.CONTATO = CAC.CONTATO 
                         AND PROV.USUARIO = GUR.USUARIO 
                         AND CAC.CLIENTE = CLI.CLIENTE 
                         AND PROV.EMPRESA = CFC.EMPRESA
                         AND PROV.FORMA_CONTATO = CFC.FORMA_CONTATO 
                         AND CAC.EMPRESA = COT.EMPRESA 
                         AND CAC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO 
                         AND PROV.EMPRESA = :empresa
                         AND PROV.REVENDA IN (" + ApenasCodigos(model.Revendas) + ") ";

            // An empty Usuarios means no user restriction.
            if (!string.IsNullOrEmpty(model.Usuarios))
            {
                sql += @" AND PROV.USUARIO IN (" + ApenasCodigos(model.Usuarios) + ") ";
            }
            // Subtipo takes precedence, so OrigemDeTrafego is ignored when it is filled. Each
            // composite key already pairs CAC.ORIGEM_TRAFEGO with CAC.SUBTIPO_TRAFEGO.
            if (!string.IsNullOrEmpty(model.SubtipoDeTrafego))
            {
                sql += @" AND " + CNPUtils.SQLChaveCompostaCNPUtils(model.SubtipoDeTrafego, $"CAC.ORIGEM_TRAFEGO;CAC.SUBTIPO_TRAFEGO");
            }
            else if (!string.IsNullOrEmpty(model.OrigemDeTrafego))
            {
                sql += @" AND CAC.ORIGEM_TRAFEGO IN (" + ApenasCodigos(model.OrigemDeTrafego) + ") ";
            }
            // Keeps a providência only when its user is a FAT_VENDEDOR of the same company in one
            // of the selected revenda/time pairs.
            if (!string.IsNullOrEmpty(model.TimeDeVendas))
            {
                sql += @" AND EXISTS (SELECT VENDEDOR FROM FAT_VENDEDOR 
                                         WHERE EMPRESA = PROV.EMPRESA 
                                           AND USUARIO = PROV.USUARIO 
                                           AND (" + funcoesGerais.SQLChaveCompostaCNPUtilsV2(model.TimeDeVendas, $"REVENDA;TIME_VENDA") + ")) ";
            }
            // Applies whether or not AgruparPorListaDeEventos is set. This check matches company
            // and client but not revenda, unlike the grouping join.
            if (!string.IsNullOrEmpty(model.ListaDeEventos))
            {
                sql += @" AND EXISTS (SELECT EVENTO FROM FAT_CLIENTE_EVENTOS 
                            WHERE EMPRESA = PROV.EMPRESA 
                                AND CLIENTE = CAC.CLIENTE 
                                AND EVENTO IN (" + ApenasCodigos(model.ListaDeEventos) + "))";
            }

            // DataHoraPSql renders the normalized bounds as literals for the chosen database, so
            // the period is written into the SQL text itself.
            sql += @$" AND PROV.DTA_PROVIDENCIA BETWEEN 
                           {CNPUtils.DataHoraPSql(model.DataInicial, db)} 
                           AND {CNPUtils.DataHoraPSql(model.DataFinal, db)} ";

            // Starts as null, and string concatenation treats null as empty, so the chain builds
            // the list from nothing. For example, ticking Manual and Pecas gives "'M','P',".
            string? manutencoesSelecionadas = null;
            if (model.Manual)
            {
                manutencoesSelecionadas += $"'M',";
            }
            if (model.Pecas)
            {
                manutencoesSelecionadas += $"'P',";
            }
            if (model.Veiculos)
            {
                manutencoesSelecionadas += $"'V',";
            }
            if (model.Oficina)
            {
                manutencoesSelecionadas += $"'O',";
            }
            if (model.Telefone)
            {
                manutencoesSelecionadas += $"'T',";
            }
            if (model.Revisao)
            {
                manutencoesSelecionadas += $"'R',";
            }
            if (model.Seguro)
            {
                manutencoesSelecionadas += $"'G',";
            }
            if (model.Consorcio)
            {
                manutencoesSelecionadas += $"'C',";
            }
            if (model.AtualizacaoKM)
            {
                manutencoesSelecionadas += $"'K',";
            }

            // Drops the trailing comma, so "'M','P'," becomes "'M','P'". With no box ticked the
            // same nine origins are used. Origins A, E and S, though labelled in the CASE above,
            // therefore never appear in the result.
            if (!string.IsNullOrEmpty(manutencoesSelecionadas))
            {
                manutencoesSelecionadas = manutencoesSelecionadas.Substring(0, manutencoesSelecionadas.Length - 1);
                sql += @" AND CAC.ORIGEM IN (" + manutencoesSelecionadas + ") ";
            }
            else
            {
                sql += @" AND CAC.ORIGEM IN ('M', 'P', 'V', 'O', 'T', 'R', 'G', 'C', 'K') ";
            }

            // Each Apenas flag adds one more AND condition, so ticking several keeps only rows
            // that meet all of them.
            if (model.ApenasResgate)
            {
                sql += @" AND RESGATE IS NOT NULL ";
            }
            if (model.ApenasProvComAcaoCorretiva)
            {
                sql += @" AND PROV.RECLAMACAO = 'S' ";
            }
            if (model.ApenasProvDeTentativasValidas)
            {
                sql += @" AND PROV.TENTATIVA_VALIDA = 'S' ";
            }

            // Chronological by providência time, which is the order the caller receives the list
            // in.
            sql += @" ORDER BY PROV.DTA_PROVIDENCIA ";

            // Runs the assembled query, with :empresa taken from the anonymous object.
            var lRetorno = DbContext.ObterLista<AcompanhamentoProvidenciasResultadoModel>
                (sql, new { empresa, model.Revendas, model.Usuarios, model.OrigemDeTrafego, model.ListaDeEventos, manutencoesSelecionadas });

            // MarcarAniversariantes only runs on a non-empty list. An empty one becomes an
            // exception for the caller.
            if (lRetorno.Count > 0)
            {
                MarcarAniversariantes(lRetorno);
                return lRetorno;
            }
            else
            {
                throw new BeltaroException("Nenhum registro encontrado para os parâmetros informados.");
            }
        }

        /// <summary>
        /// Removes every character other than digits, commas, hyphens and whitespace; for example,
        /// "1, 2;3a" becomes "1, 23". Null or empty input is returned as it is.
        /// </summary>
        private static string ApenasCodigos(string lista)
        {
            return string.IsNullOrEmpty(lista) ? lista : Regex.Replace(lista, @"[^0-9,\-\s]", "");
        }

        /// <summary>
        /// Método criado para marcar com "cliente aniversariante" os registros resultantes da consulta
        /// Iniciado pelo método PesquisarProvidencias após a consulta no BD ter êxito
        /// </summary>
        /// <param name="models">Lista de resultados da pesquisa no BD</param>
        public void MarcarAniversariantes(List<AcompanhamentoProvidenciasResultadoModel> models)
        {
            // Read once, so every row is compared with the same local day; the birth year plays no
            // part.
            DateTime hoje = DateTime.Today;

            // Compared as text: a row with DiaAniversario 5 and MesAniversario 3 matches on the
            // 5th of March, since both sides read "5" and "3".
            string day = hoje.Day.ToString();
            string month = hoje.Month.ToString();

            foreach(AcompanhamentoProvidenciasResultadoModel resultado in models)
            {
                // Rows without both birthday parts get "Não", which includes clients with no
                // FAT_PESSOA_FISICA row. Every row is overwritten one way or the other.
                if (resultado.DiaAniversario.HasValue && resultado.MesAniversario.HasValue
                    && resultado.DiaAniversario.ToString().Equals(day) && resultado.MesAniversario.ToString().Equals(month))
                {
                    resultado.Aniversariante = "Sim";
                }
                else
                {
                    resultado.Aniversariante = "Não";
                }
            }

        }
    }
}
