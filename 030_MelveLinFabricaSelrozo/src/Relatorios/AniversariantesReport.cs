/*
 * Builds an Excel workbook that lists birthday customers, with a header block describing the
 * filters used. GeraPlanilhaExcel names the file with a timestamp and passes the sheet from
 * GerarPlanilha to CarregaPlanilhaExcel. GerarPlanilha fetches the rows from
 * DadosAniversariantesModulo, then calls Cabecalho, CabecalhoColunas and Linhas in that order, all
 * writing into one cell list. The Linha property is a shared row cursor: Cabecalho resets it to 1,
 * and each later step writes at the current row and moves it forward. Because of this, the column
 * titles follow the header and the data follows the titles, so the three calls must stay in this
 * order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public class AniversariantesReport
    {
        /// <summary>
        /// Row cursor shared by the three writing methods; it is only meaningful during a
        /// GerarPlanilha call, because Cabecalho always restarts it at 1.
        /// </summary>
        private int Linha { get; set; }

        public RetornaPlanilhaExcel GeraPlanilhaExcel(AniversariantesRequest Filtros)
        {
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = $"Aniversariantes_{DateTime.Now.ToString("ddMMyyyyHHmmss")}.xls",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilha(Filtros), true)
            };
        }

        private PlanilhaExcel GerarPlanilha(AniversariantesRequest Filtros)
        {
            var infoModelo = new DadosAniversariantesModulo().ObterAniversariantes(Filtros);

            List<InformacaoPlanilha> list = new List<InformacaoPlanilha>();

            Cabecalho(ref list, Filtros);
            CabecalhoColunas(ref list);
            // A null result writes only the header and column titles; an empty list gives the same
            // sheet.
            if (infoModelo != null) Linhas(ref list, infoModelo);

            return new PlanilhaExcel(model: new PlanilhaModel("Plan1", list));
        }

        /// <summary>
        /// Writes the title and one line per filter, each merged across columns 1 to 19 to match
        /// the column count used by CabecalhoColunas.
        /// </summary>
        private void Cabecalho(ref List<InformacaoPlanilha> Celulas, AniversariantesRequest Filtros)
        {
            // EmpresaRevenda holds one or more comma-separated pairs of two numbers joined by '.';
            // a comma switches the label to the plural form.
            string filial = Filtros.EmpresaRevenda.Contains(',')
                ? "Filiais: "
                : "Filial: ", sep = "";

            if (Filtros.EmpresaRevenda.Contains(','))
                foreach (var f in Filtros.EmpresaRevenda.Split(','))
                {
                    var n = f.Split('.');
                    // The text before the dot and the text after it are turned into ints and used
                    // to look up the store's NOME_FANTASIA. For example, "1.2,1.3" gives "Filiais:
                    // 1.2 - name, 1.3 - name".
                    filial += sep + f + " - " + GerRevendaModulo.BuscaGerRevenda(n[0].ToInt(), n[1].ToInt(), "NOME_FANTASIA");
                    // The separator is empty for the first pair and ", " for every pair after it.
                    sep = ", ";
                }

            else
            {
                var n = Filtros.EmpresaRevenda.Split('.');
                filial += sep + Filtros.EmpresaRevenda + " - " + GerRevendaModulo.BuscaGerRevenda(n[0].ToInt(), n[1].ToInt(), "NOME_FANTASIA");
            }

            Linha = 1;

            int col = 1;
            // The same merge object is moved down one row before each header line is added.
            var merge = new ExcelMergeCellClass
            {
                FirstRow = Linha,
                LastRow = Linha,
                FirstCol = col,
                LastCol = 19
            };

            Celulas.Add(new InformacaoPlanilha(Linha, col, ExcelStyle.Titulo, "RELATÓRIO DE ANIVERSARIANTES", true, merge));

            merge.FirstRow = ++Linha;
            merge.LastRow = Linha;

            Celulas.Add(new InformacaoPlanilha(Linha, col, ExcelStyle.TextoAlignLeft, filial, true, merge));

            merge.FirstRow = ++Linha;
            merge.LastRow = Linha;

            // A Familia of zero or below prints TODAS; otherwise its description is looked up for
            // the chosen Empresa.
            Celulas.Add(new InformacaoPlanilha(Linha, col, ExcelStyle.TextoAlignLeft, $"Família: {(Filtros.Familia <= 0 ? "TODAS" : new VeiFamiliaModulo().ObterDescricao(Filtros.Empresa, Filtros.Familia))}", true, merge));

            merge.FirstRow = ++Linha;
            merge.LastRow = Linha;

            Celulas.Add(new InformacaoPlanilha(Linha, col, ExcelStyle.TextoAlignLeft, $"Consultor: {(Filtros.Consultor < 0 ? "TODOS" : GerUsuario.BuscaNome(Filtros.Consultor))}", true, merge));

            merge.FirstRow = ++Linha;
            merge.LastRow = Linha;

            // The day prefix appears only when DiaAniversario has a positive value. The month name
            // comes from the pt-BR culture in upper case, so day 15 and month 3 give "Aniversário
            // em:  15/MARÇO". Without a day, the text is "Aniversário em: MARÇO".
            Celulas.Add(new InformacaoPlanilha(Linha, col, ExcelStyle.TextoAlignLeft,
                $"Aniversário em: {(Filtros.DiaAniversario.GetValueOrDefault() <= 0 ? "" : $" {Filtros.DiaAniversario.Value}/")}{new CultureInfo("pt-BR").DateTimeFormat.GetMonthName(Filtros.MesAniversario).ToUpper()}", true, merge));

            merge.FirstRow = ++Linha;
            merge.LastRow = Linha;

            // The date line appears only when at least one bound is set. The cursor moves forward
            // only in those branches, so without dates the "Gerado por" line takes row 6.
            if (Filtros.DataIni.HasValue && Filtros.DataFim.HasValue)
            {
                Celulas.Add(new InformacaoPlanilha(Linha, col, ExcelStyle.TextoAlignLeft, $"Data Ficha/Pedido: DE {Filtros.DataIni.Value.ToString("dd/MM/yyyy")} ATÉ {Filtros.DataFim.Value.ToString("dd/MM/yyyy")}", true, merge));

                merge.FirstRow = ++Linha;
                merge.LastRow = Linha;
            }
            else if (Filtros.DataIni.HasValue || Filtros.DataFim.HasValue)
            {
                // When only one bound is set, exactly one of these two ifs adds a cell. The
                // DataFim call uses the shorter constructor, with no style or flag.
                if (Filtros.DataIni.HasValue)
                    Celulas.Add(new InformacaoPlanilha(Linha, col, ExcelStyle.TextoAlignLeft, $"Data Ficha/Pedido: A PARTIR DE {Filtros.DataIni.Value.ToString("dd/MM/yyyy")}", true, merge));
                if (Filtros.DataFim.HasValue)
                    Celulas.Add(new InformacaoPlanilha(Linha, col, $"Data Ficha/Pedido: ATÉ {Filtros.DataFim.Value.ToString("dd/MM/yyyy")}", merge));

                merge.FirstRow = ++Linha;
                merge.LastRow = Linha;
            }

            Celulas.Add(new InformacaoPlanilha(Linha, col, ExcelStyle.TextoAlignLeft,
                $"Gerado por: {GerUsuario.BuscaNome(Filtros.Usuario)} - {DateTime.Now.ToString("dd/MM/yyyy HH:mm")}", true, merge));

            // Without a date filter, the rows are: title 1, store 2, family 3, consultant 4,
            // birthday 5 and "Gerado por" 6. The column titles then go on row 7 and the data
            // starts on row 8. With a date filter, each of the last three moves down by one.
            Linha++;
        }

        /// <summary>
        /// The 19 titles must keep the same column numbers that Linhas uses for each field.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.Subtitulo, "Cliente"));
            Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.Subtitulo, "Dt. Anv."));
            Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.Subtitulo, "Potencial"));
            Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.Subtitulo, "Ficha"));
            Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.Subtitulo, "Modelo"));
            Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.Subtitulo, "Vendedor"));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.Subtitulo, "Tipo"));
            Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.Subtitulo, "Telefone"));
            Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.Subtitulo, "Comercial"));
            Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.Subtitulo, "Celular"));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.Subtitulo, "E-Mail"));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.Subtitulo, "Veículo"));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.Subtitulo, "Endereço"));
            Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.Subtitulo, "Bairro"));
            Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.Subtitulo, "Cidade"));
            Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.Subtitulo, "UF"));
            Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.Subtitulo, "CEP"));
            Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.Subtitulo, "Dt. Ficha"));
            Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.Subtitulo, "Dt. Proposta"));

            Linha++;
        }

        private void Linhas(ref List<InformacaoPlanilha> Celulas, List<AniversariantesResult> Linhas)
        {

            // The loop variable shadows the Linha property, which is why the cursor is written as
            // this.Linha inside the loop.
            foreach (var Linha in Linhas)
            {
                Celulas.Add(new InformacaoPlanilha(this.Linha, 1, ExcelStyle.Texto, Linha.NomeCliente));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 2, ExcelStyle.Texto, Linha.DtaNascimento, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 3, ExcelStyle.Texto, Linha.DesTemperatura));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 4, ExcelStyle.Texto, Linha.Ficha, true));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 5, ExcelStyle.Texto, Linha.DesModelo));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 6, ExcelStyle.Texto, Linha.NomeVendedor));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 7, ExcelStyle.Texto, Linha.Tipo));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 8, ExcelStyle.Texto, FormatarTelefone(Linha.Telefone)));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 9, ExcelStyle.Texto, FormatarTelefone(Linha.TelefoneComercial)));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 10, ExcelStyle.Texto, FormatarTelefone(Linha.Celular)));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 11, ExcelStyle.Texto, Linha.Email));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 12, ExcelStyle.Texto, Linha.Veiculo));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 13, ExcelStyle.Texto, Linha.Logradouro));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 14, ExcelStyle.Texto, Linha.Bairro));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 15, ExcelStyle.Texto, Linha.Municipio));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 16, ExcelStyle.Texto, Linha.Uf));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 17, ExcelStyle.Texto, Linha.Cep, true));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 18, ExcelStyle.Texto, Linha.DtaAberturaFicha, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(this.Linha, 19, ExcelStyle.Texto, Linha.DtaEmissaoProposta, "dd/MM/yyyy"));

                // Each result takes exactly one row, in the order the module returned it.
                this.Linha++;
            }
        }

        /// <summary>
        /// Puts a dot before the last four characters. For example, "1133334444" (10 characters)
        /// becomes "113333.4444". A null value or one with five or fewer characters returns null,
        /// leaving the cell without a value.
        /// </summary>
        private string FormatarTelefone(string Telefone)
        {
            string tel = null;
            if (Telefone != null && Telefone.Length > 5)
            {
                tel = $"{Telefone.Substring(0, Telefone.Length - 4)}.{Telefone.Substring(Telefone.Length - 4, 4)}";
            }

            return tel;
        }
    }
}
