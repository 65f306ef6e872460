/*
 * Builds an .xls export of welcome-contact records. GeraPlanilhaExcel names the file and hands the
 * sheet from GerarPlanilha to CarregaPlanilhaExcel. GerarPlanilha loads the records from
 * DadosContatosBoasVindasModulo and fills one cell list. Cabecalho writes seven summary rows
 * describing the filters (rows 1-7), and Linhas writes seven rows per record, starting at row 8.
 * All cells go into a single sheet named "Plan1".
 */
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Excel;
using System;
using System.Collections.Generic;
using static MelveLin.Utils.CNPComponentes.StringExtensionMethods;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public class ContatosBoasVindasReport
    {
        public RetornaPlanilhaExcel GeraPlanilhaExcel(ContatosBoasVindasRequest Filtros)
        {
            // The file name carries a timestamp in ddMMyyyyHHmmss format, so exports made in
            // different seconds get different names.
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = $"ContatosBoasVindas_{DateTime.Now.ToString("ddMMyyyyHHmmss")}.xls",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilha(Filtros), true)
            };
        }

        private PlanilhaExcel GerarPlanilha(ContatosBoasVindasRequest Filtros)
        {
            List<ContatosBoasVindasResult> listaContatos = new DadosContatosBoasVindasModulo().ObterContatosBoasVindas(Filtros);
            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();

            Cabecalho(ref Celulas, Filtros);
            // When the query returns null, the sheet still gets the seven header rows and no
            // record rows.
            if (listaContatos != null)
                Linhas(ref Celulas, listaContatos);

            return new PlanilhaExcel(
                ExcelFileExtension.xls,
                new PlanilhaModel("Plan1", Celulas)
            );
        }

        /// <summary>
        /// EmpresaRevenda must be non-null and each entry must have the form empresa.revenda. An
        /// entry without a '.' makes the [1] index throw.
        /// </summary>
        private void Cabecalho(ref List<InformacaoPlanilha> Celulas, ContatosBoasVindasRequest Filtros)
        {
            string Filial;
            string Separa = "";

            // A comma means a list. For example, "1.2,1.3" gives "Filiais: 1.2 - <name>, 1.3 -
            // <name>", with each name looked up from the parts before and after the dot.
            if (Filtros.EmpresaRevenda.Contains(','))
            {
                Filial = "Filiais: ";
                string[] empRev = Filtros.EmpresaRevenda.Split(',');
                foreach (var r in empRev)
                {
                    string[] lojas = r.Split('.');
                    Filial += Separa + r + " - " + GerRevendaModulo.BuscaGerRevenda(lojas[0].ToInt(), lojas[1].ToInt(), "NOME_FANTASIA");
                    Separa = ", ";
                }
            }
            else
            {
                Filial = "Filial: ";
                string[] empRev = Filtros.EmpresaRevenda.Split('.');

                Filial += Separa + Filtros.EmpresaRevenda + " - " + GerRevendaModulo.BuscaGerRevenda(empRev[0].ToInt(), empRev[1].ToInt(), "NOME_FANTASIA");
            }

            var linha = 1;
            var col = 1;
            // One merge object is reused, and its row is updated before each add, so each header
            // row spans columns 1 to 6 of its own row.
            var merge = new ExcelMergeCellClass { FirstRow = linha, LastRow = linha, FirstCol = col, LastCol = 6 };
            Celulas.Add(new InformacaoPlanilha(linha, col, ExcelStyle.Cabecalho, "RELATÓRIO DE CONTATO BOAS VINDAS", true, merge));
            
            linha++;
            merge.FirstRow = linha;
            merge.LastRow = linha;
            Celulas.Add(new InformacaoPlanilha(linha, col, Filial, merge));
            
            linha++;
            merge.FirstRow = linha;
            merge.LastRow = linha;
            // The date range is printed only when both ends are set. If either one is missing, the
            // row shows the open-ended text.
            if (Filtros.DtaAgeIni != null && Filtros.DtaAgeFim != null)
                Celulas.Add(new InformacaoPlanilha(linha, col, "Data Agendamento: " + Filtros.DtaAgeIni.GetValueOrDefault().ToString("dd/MM/yyyy") + " até " + Filtros.DtaAgeFim.GetValueOrDefault().ToString("dd/MM/yyyy"), merge));
            else
                Celulas.Add(new InformacaoPlanilha(linha, col, "Em aberto até hoje", merge));

            linha++;
            merge.FirstRow = linha;
            merge.LastRow = linha;
            Celulas.Add(new InformacaoPlanilha(linha, col, "Gerado por: " + GerUsuario.BuscaNome(Filtros.Usuario) + " - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm"), merge));

            linha++;
            merge.FirstRow = linha;
            merge.LastRow = linha;
            if (Filtros.DtaNfIni != null && Filtros.DtaNfFim != null)
                Celulas.Add(new InformacaoPlanilha(linha, col, "Data NF: " + Filtros.DtaNfIni.GetValueOrDefault().ToString("dd/MM/yyyy") + " até " + Filtros.DtaNfFim.GetValueOrDefault().ToString("dd/MM/yyyy"), merge));
            else
                Celulas.Add(new InformacaoPlanilha(linha, col, "Data NF até hoje", merge));

            linha++;
            merge.FirstRow = linha;
            merge.LastRow = linha;
            if (Filtros.Consultor > -1)
                Celulas.Add(new InformacaoPlanilha(linha, col, "Consultor de Vendas: " + GerUsuario.BuscaNome(Filtros.Consultor), merge));
            else
                Celulas.Add(new InformacaoPlanilha(linha, col, "Consultor de Vendas: TODOS", merge));

            linha++;
            merge.FirstRow = linha;
            merge.LastRow = linha;
            Celulas.Add(new InformacaoPlanilha(linha, col, "Contato Realizado: " + (Filtros.ContatoRealizado == "S" ? "SIM" : Filtros.ContatoRealizado == "N" ? "NÃO" : "TODOS"), merge));
        }

        private void Linhas(ref List<InformacaoPlanilha> Celulas, List<ContatosBoasVindasResult> Linhas)
        {
            // Row 8 comes right after the seven header rows written by Cabecalho.
            var linha = 8;
            // Each record uses seven rows. The first two use columns 1-4, and the rest are shifted
            // to columns 2-5. For example, the first record fills rows 8-14 and the second starts
            // at row 15, with no blank row between them.
            foreach (var t in Linhas)
            {
                Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Link, "Código Filial:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 2, $"{t.Empresa}.{t.Revenda}"));
                Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Link, "Nome Filial:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 4, t.NomeFantasia));

                linha++;
                Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Link, "Consultor Vendas:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 2, t.NomeVendedor));

                linha++;
                Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Link, "Nome Cliente:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 3, t.NomeCliente));
                Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Link, "Modelo Veículo:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 5, t.DesModelo));
                
                linha++;
                Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Link, "Data NF:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 3, t.DtaNota, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Link, "Data de Entrega:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 5, t.DtaEntrega, "dd/MM/yyyy HH:mm"));

                linha++;
                Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Link, "Ficha:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 3, t.Ficha, true));
                Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Link, "Data Agendamento:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 5, t.DtaContatoAgendado, "dd/MM/yyyy HH:mm"));

                linha++;
                Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Link, "Contato Realizado:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 3, t.ContatoRealizado));
                Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Link, "Data Contato:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 5, t.DtaContatoRealizado, "dd/MM/yyyy HH:mm"));

                linha++;
                Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Link, "Follow-up:", true));
                Celulas.Add(new InformacaoPlanilha(linha, 3, t.FollowUpCancelado));

                // This final increment moves past the follow-up row, so the next record starts on
                // a fresh row.
                linha++;
            }
        }
    }
}
