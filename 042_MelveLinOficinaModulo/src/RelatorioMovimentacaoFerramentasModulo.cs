/*
 * Builds the tool-movement report as a PDF. GeraRelatorio fills a fresh dataset with one header
 * row and one row per tool movement, then hands it to RelatoriosModulo for rendering.
 * PopulaDataSet builds one SQL text for either database dialect, adds optional date and tool
 * filters, and loads the rows. CalculaDadosRelatorio turns those rows into running quantities per
 * tool, using the two static helpers for the opening balance and the signed movement. The dataset
 * field is shared by these steps, so it must exist before either populate method runs.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{

    public class RelatorioMovimentacaoFerramentasModulo : BaseModulo
    {

        private const string NOME_RELATORIO = "RelMovimentacaoFerramentas";

        /// <summary>
        /// Rebuilt at the start of each GeraRelatorio call, so rows never carry over between
        /// reports.
        /// </summary>
        private RelMovimentacaoFerramentasDS DataSet;

        public byte[] GeraRelatorio(RequestRelMovimentacaoFerramentasModel request)
        {
            DataSet = new();
            PopulaDataSetDadosIniciais(request.Empresa, request.Revenda, request.Usuario);
            PopulaDataSet(request);
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.Pdf);
        }

        private void PopulaDataSetDadosIniciais(int empresa, int revenda, int usuario)
        {
            // Each lookup creates its own module instance; the three values form the single header
            // row.
            var datasetDadosIniciais = new DadosIniciaisRelatoriosModel
            {
                RazaoSocial = new GerRevendaModulo().RetornaRazaoSocial(empresa, revenda),
                NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(empresa, revenda),
                UserName = new GerUsuarioModulo().ObterNomeUsuario(usuario),

            };
            GerenciadorDataSet.Insere(DataSet.DadosIniciais, datasetDadosIniciais);
        }

        private void PopulaDataSet(RequestRelMovimentacaoFerramentasModel parametro)
        {
            var itens = new List<DadosRelMovimentacaoFerramentas>();

            // Movement dates come back as text in dd/MM/yyyy HH:mm form, through FORMAT on SQL
            // Server and TO_CHAR otherwise. The trailing comma is needed because the fragment is
            // spliced between other columns.
            string formatoParaData = DbContext.IsSqlServer() ? @" FORMAT(OFE.DTA_ULTIMA_REQUISICAO, 'dd/MM/yyyy HH:mm') as DtaUltimaRequisicao,
                                                            FORMAT(OMF.DTA_MOVIMENTO, 'dd/MM/yyyy HH:mm') as DtaMovimento," : @" TO_CHAR(OFE.DTA_ULTIMA_REQUISICAO, 'dd/MM/yyyy hh24:mi') as DtaUltimaRequisicao,
                                                            TO_CHAR(OMF.DTA_MOVIMENTO, 'dd/MM/yyyy hh24:mi') as DtaMovimento,";
            // The left joins keep every tool of the company and resale even when it has no
            // movement; such rows come back with null movement and mechanic columns.
            var sqlRelatorio = string.Concat(@"Select OFE.FERRAMENTA as Ferramenta, 
                                OFE.DES_FERRAMENTA as DesFerramenta, 
                                OFE.QTD_REAL as QtdReal,
                                OFE.QTD_ALOCADA as QtdAlocada,
                                ", formatoParaData, @"
                                OMF.TIPO_TRANSACAO as TipoTransacao, 
                                OMF.MECANICO as Mecanico,
                                OMF.NRO_OS as NroOs, 
                                OMF.QUANTIDADE as Quantidade, 
                                OMF.QTD_REAL_ANT as QtdRealAnt,
                                OMF.QTD_ALOCADA_ANT as QtdAlocadaAnt, 
                                OMF.QTD_DEVOLVIDA as QtdDevolvida, 
                                OME.NOME as Nome
                           from OFI_FERRAMENTA OFE
                                left outer join OFI_MOVIMENTO_FERRAMENTA OMF 
                             on (OFE.EMPRESA = OMF.EMPRESA) 
                            and (OFE.REVENDA = OMF.REVENDA) 
                            and (OFE.FERRAMENTA = OMF.FERRAMENTA)
                                left outer join OFI_MECANICO OME 
                             on (OMF.EMPRESA = OME.EMPRESA) 
                            and (OMF.REVENDA = OME.REVENDA) 
                            and (OMF.MECANICO = OME.MECANICO)
                          where OFE.EMPRESA = :Empresa
                            and OFE.REVENDA = :Revenda");

            // Widens the dates to whole days: the start moves to 00:00:01 of its day and the end
            // to 23:59:00. The new values overwrite the caller's request object.
            if (parametro.DataInicio != null || parametro.DataFim != null)
            {
                if (parametro.DataInicio != null)
                    parametro.DataInicio = new DateTime(parametro.DataInicio.Value.Year, parametro.DataInicio.Value.Month, parametro.DataInicio.Value.Day, 00, 00, 01);
                if (parametro.DataFim != null)
                    parametro.DataFim = new DateTime(parametro.DataFim.Value.Year, parametro.DataFim.Value.Month, parametro.DataFim.Value.Day, 23, 59, 00);

                string filtroDatas = string.Empty;
                if (parametro.DataInicio != null && parametro.DataFim != null)
                    filtroDatas = $"(DTA_MOVIMENTO >= :DataInicio and DTA_MOVIMENTO <= :DataFim)";
                else
                    filtroDatas = (parametro.DataInicio != null) ?
                                    "DTA_MOVIMENTO >= :DataInicio" :
                                    "DTA_MOVIMENTO <= :DataFim";

                // The date filter sits in the movement join, so tools without movements in the date
                // range stay in the report with empty movement columns.
                sqlRelatorio = sqlRelatorio.Replace("and (OFE.FERRAMENTA = OMF.FERRAMENTA)", $"and (OFE.FERRAMENTA = OMF.FERRAMENTA) and ({ filtroDatas })");
            }


            if (!string.IsNullOrEmpty(parametro.Ferramenta))
            {
                // Turns the text into an upper-case prefix match, so 'chave' becomes 'CHAVE%', and
                // writes it back into the request. Because the where clause tests the movement
                // column, rows without a matching movement drop out whenever this filter is set.
                parametro.Ferramenta += "%";
                parametro.Ferramenta = parametro.Ferramenta.ToUpper();
                sqlRelatorio += " and OMF.FERRAMENTA like :Ferramenta";
            }

            sqlRelatorio += " order by OFE.FERRAMENTA, OMF.DTA_MOVIMENTO ";

            var movimentacaoFerramentas = DbContext.ObterLista<DadosRelMovimentacaoFerramentas>(sqlRelatorio,
                                                                    new
                                                                    {
                                                                        parametro.Empresa,
                                                                        parametro.Revenda,
                                                                        parametro.DataInicio,
                                                                        parametro.DataFim,
                                                                        parametro.Ferramenta
                                                                    });
            CalculaDadosRelatorio(ref itens, movimentacaoFerramentas);

            GerenciadorDataSet.Insere(DataSet.MovimentacaoFerramentas, itens.ToArray());
        }

        /// <summary>
        /// Only the first row of each tool carries the opening balance plus its own movement. Later
        /// rows carry only their movement, so summing QtdDisponivelTot down a tool gives its
        /// balance. Example: a first row with QtdRealAnt 10, QtdAlocadaAnt 2 and a requisition of 3
        /// gets 8 + (-3) = 5. A following return of 1 gets 1, so the sum is 6.
        /// </summary>
        private void CalculaDadosRelatorio(ref List<DadosRelMovimentacaoFerramentas> itens, List<DadosRelMovimentacaoFerramentas> movimentacaoFerramentas)
        {
            string ferramenta = "";

            // OrderBy is stable, so the movement-date order from the SQL is kept inside each tool.
            foreach (var item in movimentacaoFerramentas.OrderBy(p => p.Ferramenta).ToList())
            {
                item.QtdRequisitadaTot = 0;

                // A null name means the left join found no movement or no mechanic for the row.
                item.Nome = item.Nome ?? "** SEM MOVIMENTO NO PERIODO **";
                item.NroOsStr = item.NroOs != null ? $"{item.NroOs}" : "";
                item.QtdCntabil = (item.QtdRealAnt > 0) ? item.QtdRealAnt : item.QtdReal;
                item.QtdDisponivel = CalcularDetalheGrupoFerramenta(item.TipoTransacao, item.Quantidade);

                // Codes are compared trimmed, so a new group starts only when the trimmed code
                // changes.
                if (ferramenta != item.Ferramenta.Trim())
                {
                    ferramenta = item.Ferramenta.Trim();
                    item.QtdDisponivelAg = CalcularAgrupamentoFerramenta(item.QtdRealAnt, item.QtdReal, item.QtdAlocadaAnt);
                    item.QtdDisponivelTot = item.QtdDisponivelAg + item.QtdDisponivel;
                }
                else
                {
                    item.QtdDisponivelAg = 0;
                    item.QtdDisponivelTot = item.QtdDisponivel;

                }

                itens.Add(item);
            }
            //Preenche Grupos
            foreach (var item in itens.GroupBy(p => p.Ferramenta).Select(g => new { g.Key, Sum = g.Sum(p => p.QtdDisponivelTot), Qtd = g.FirstOrDefault()?.QtdReal }))
            {
                // Only the first row of each tool gets QtdRequisitadaTot: that row's QtdReal minus
                // the group's sum. In the example above, with QtdReal 10, it is 10 - 6 = 4. Other
                // rows keep the 0 set in the first loop.
                var d = itens[itens.IndexOf(itens.First(p => p.Ferramenta == item.Key))];
                d.QtdRequisitadaTot = item.Qtd - item.Sum;
            }
        }

        /// <summary>
        /// The opening balance is the previous real quantity if it is positive, else the current
        /// one, minus the previous allocated quantity (null counts as 0). Example: (0, 7, 2) gives
        /// 7 - 2 = 5. A null result is returned as 0.
        /// </summary>
        public static int? CalcularAgrupamentoFerramenta(int? qtdRealAnt, int? qtdReal, int? qtdAlocadaAnt)
        {
            int? resultado = ((qtdRealAnt > 0) ? qtdRealAnt : qtdReal) - (qtdAlocadaAnt ?? 0);

            return (resultado != null) ? resultado : 0;
        }

        /// <summary>
        /// Gives the signed effect of one movement: type 'R' subtracts its quantity, so ('R', 3)
        /// gives -3. Any other type adds its quantity only when it is positive: 3 gives 3, while -2
        /// or null gives 0.
        /// </summary>
        public static int? CalcularDetalheGrupoFerramenta(string tipoTransacao, int? quantidade)
        {
            int? resultado = 0;//default

            if (tipoTransacao == "R")
                //Requisitado
                resultado = quantidade * -1;

            else if (quantidade > 0)
                //Devolvido
                resultado = quantidade;

            return (resultado != null) ? resultado : 0;
        }
    }
}
