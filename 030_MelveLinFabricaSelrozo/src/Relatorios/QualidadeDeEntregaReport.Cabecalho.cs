/*
 * Builds the spreadsheet header of the summary (sintético) quality-of-delivery report as a list of
 * positioned cells. `Cabecalho` writes a seven-line filter summary in column 1, rows 1 to 7.
 * `SinteticoCabecalhoColunas` writes the bold, bordered column titles on row 9, columns 1 to 94,
 * which leaves row 8 empty between the two blocks. Both methods only append `InformacaoPlanilha`
 * entries to the caller's list, so the order of the two calls does not change where any cell
 * lands. Each cell carries its own row and column.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public partial class QualidadeDeEntregaReport : BaseModulo
    {
        #region SINTETICO
        /// <summary>
        /// Appends the title and filter summary lines to `Celulas`, one cell per row in column 1.
        /// `Filtros.EmpresaRevenda` must be non-null. Each entry in it must have the form number,
        /// dot, number, because both sides of the dot are indexed and converted with `ToInt`. An
        /// entry with no dot makes `emprev[1]` throw `IndexOutOfRangeException`.
        /// </summary>
        private void Cabecalho(ref List<InformacaoPlanilha> Celulas, QualidadeDeEntregaRequest Filtros)
        {
            // `filiais` accumulates the branch line. `_and` is the separator placed before each
            // entry: it starts empty so the first entry gets no leading comma.
            string filiais = "",
                   _and = "";
            // A comma in the filter means several branches were chosen, so the plural label
            // "Filiais" is used. Otherwise the singular "Filial" is used and no split on commas
            // happens.
            if (Filtros.EmpresaRevenda.Contains(','))
            {
                filiais = "Filiais: ";
                // Each comma-separated entry is written back verbatim followed by the name looked
                // up for it. For example, "1.2,1.5" becomes "Filiais: 1.2 - <name>, 1.5 - <name>".
                // A trailing comma yields an empty entry, which then fails the dot split below.
                foreach (string filReq in Filtros.EmpresaRevenda.Split(','))
                {
                    // `emprev[0]` and `emprev[1]` are the two numeric keys on either side of the
                    // dot. Extra dots are ignored, since only the first two pieces are read.
                    string[] emprev = filReq.Split('.');
                    // The two parsed numbers and the field name "NOME_FANTASIA" are passed to the
                    // lookup. Its result is concatenated as text after " - ".
                    filiais += _and + filReq + " - " + GerRevendaModulo.BuscaGerRevenda(emprev[0].ToInt(), emprev[1].ToInt(), "NOME_FANTASIA");
                    // Set only after the first entry is written, so the ", " separator appears
                    // between entries and never at the start.
                    _and = ", ";
                }
            }
            else
            {
                filiais = "Filial: ";
                // With a single branch the whole filter string is shown as is. The same two-part
                // dot format is required.
                string[] emprev = Filtros.EmpresaRevenda.Split('.');
                filiais += Filtros.EmpresaRevenda + " - " + GerRevendaModulo.BuscaGerRevenda(emprev[0].ToInt(), emprev[1].ToInt(), "NOME_FANTASIA");
            }
            // `_row` starts at 1 for the title. Every later line uses pre-increment, so the six
            // filter lines fall on rows 2 through 7 with no gaps.
            int _row = 1, _col = 1;
            Celulas.Add(new InformacaoPlanilha(_row, _col, "RELATÓRIO QUALIDADE DE ENTREGA SELROZO"));
            Celulas.Add(new InformacaoPlanilha(++_row, _col, filiais));
            // `GetValueOrDefault` turns a null start or end date into `DateTime.MinValue`, which
            // prints as 01/01/0001 instead of throwing. The "/" in the format string is the
            // culture's date separator, so the output follows the current culture.
            Celulas.Add(new InformacaoPlanilha(++_row, _col, "Período: " + Filtros.DataIni.GetValueOrDefault().ToString("dd/MM/yyyy") + " até " + Filtros.DataFim.GetValueOrDefault().ToString("dd/MM/yyyy")));
            // A family code of zero or below means no family filter and prints "TODAS". Any
            // positive code is resolved to its description for `Filtros.Empresa` through a new
            // `VeiFamiliaModulo` instance.
            Celulas.Add(new InformacaoPlanilha(++_row, _col, "Família: " + (Filtros.Familia <= 0 ? "TODAS" : new VeiFamiliaModulo().ObterDescricao(Filtros.Empresa, Filtros.Familia))));
            // The user id from the filter is turned into a display name. The raw id is not
            // printed.
            Celulas.Add(new InformacaoPlanilha(++_row, _col, "Gerado por: " + GerUsuario.BuscaNome(Filtros.Usuario)));
            // The report type and interest codes are converted to text by this class's `TipoFicha`
            // and `Interesse` methods before being written on rows 6 and 7.
            Celulas.Add(new InformacaoPlanilha(++_row, _col, "Ficha: " + TipoFicha(Filtros.TipoFicha)));
            Celulas.Add(new InformacaoPlanilha(++_row, _col, "Interesse: " + Interesse(Filtros.Interesse)));
        }
        /// <summary>
        /// Writes the 94 column titles of the summary table on row 9. Every cell uses the same
        /// bold, bordered style and is marked copiable. Positions are literal integers, so
        /// inserting or removing a column means renumbering every later title by hand. Two columns
        /// share the title "Outros", so titles do not identify columns uniquely; only the column
        /// number does.
        /// </summary>
        private void SinteticoCabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            // Row 9 sits one blank row below the last filter line that `Cabecalho` writes on row
            // 7.
            int _row = 9;
            // Columns 1 to 9 identify the record: report type, customer, order, family, model,
            // consultant, chassis, and stock and order dates.
            Celulas.Add(new InformacaoPlanilha(_row, 1, ExcelStyle.Bold_All_Border_Color, "Ficha", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 2, ExcelStyle.Bold_All_Border_Color, "Cliente", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 3, ExcelStyle.Bold_All_Border_Color, "Pedido", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 4, ExcelStyle.Bold_All_Border_Color, "Família", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 5, ExcelStyle.Bold_All_Border_Color, "Modelo", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 6, ExcelStyle.Bold_All_Border_Color, "Consultor", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 7, ExcelStyle.Bold_All_Border_Color, "Chassi", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 8, ExcelStyle.Bold_All_Border_Color, "Data Estoque", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 9, ExcelStyle.Bold_All_Border_Color, "Data Pedido", isCellCopiable: true));
            // Columns 10 to 14 are the order's payment conditions, split by source of funds, one
            // column per source.
            Celulas.Add(new InformacaoPlanilha(_row, 10, ExcelStyle.Bold_All_Border_Color, "Cond. Pagto. Pedido - Recurso Próprio", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 11, ExcelStyle.Bold_All_Border_Color, "Cond. Pagto. Pedido - Financiamento", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 12, ExcelStyle.Bold_All_Border_Color, "Cond. Pagto. Pedido - Leasing", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 13, ExcelStyle.Bold_All_Border_Color, "Cond. Pagto. Pedido - Consórcio", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 14, ExcelStyle.Bold_All_Border_Color, "Cond. Pagto. Pedido - Usado na Troca", isCellCopiable: true));
            // Columns 15 to 24 are ten fixed payment-method slots, numbered with two digits, _01
            // to _10, so they sort in order when the titles are compared as text.
            Celulas.Add(new InformacaoPlanilha(_row, 15, ExcelStyle.Bold_All_Border_Color, "Forma Pagto_01", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 16, ExcelStyle.Bold_All_Border_Color, "Forma Pagto_02", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 17, ExcelStyle.Bold_All_Border_Color, "Forma Pagto_03", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 18, ExcelStyle.Bold_All_Border_Color, "Forma Pagto_04", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 19, ExcelStyle.Bold_All_Border_Color, "Forma Pagto_05", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 20, ExcelStyle.Bold_All_Border_Color, "Forma Pagto_06", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 21, ExcelStyle.Bold_All_Border_Color, "Forma Pagto_07", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 22, ExcelStyle.Bold_All_Border_Color, "Forma Pagto_08", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 23, ExcelStyle.Bold_All_Border_Color, "Forma Pagto_09", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 24, ExcelStyle.Bold_All_Border_Color, "Forma Pagto_10", isCellCopiable: true));
            // Columns 25 to 34 follow the order through reservation, closed deal, expected and
            // actual invoicing, invoice and order cancellation, reissue, return, and expected and
            // actual plate registration.
            Celulas.Add(new InformacaoPlanilha(_row, 25, ExcelStyle.Bold_All_Border_Color, "Data Reserva", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 26, ExcelStyle.Bold_All_Border_Color, "Dt Neg.Fechado", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 27, ExcelStyle.Bold_All_Border_Color, "Prev.Fatur.", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 28, ExcelStyle.Bold_All_Border_Color, "Data Fatur.", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 29, ExcelStyle.Bold_All_Border_Color, "Data Canc. Fatura", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 30, ExcelStyle.Bold_All_Border_Color, "Data Nova Fatura", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 31, ExcelStyle.Bold_All_Border_Color, "Data Canc. Pedido", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 32, ExcelStyle.Bold_All_Border_Color, "Data Devolução Fatura/Pedido", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 33, ExcelStyle.Bold_All_Border_Color, "Prev. Emplac.", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 34, ExcelStyle.Bold_All_Border_Color, "Dt. Emplac.", isCellCopiable: true));
            // Columns 35 to 46 describe service orders. The first OS and the last OS each get four
            // columns: number, date, expected close and actual close. These are followed by the OS
            // count, two final-date columns and the informed forecast.
            Celulas.Add(new InformacaoPlanilha(_row, 35, ExcelStyle.Bold_All_Border_Color, "Nro. 1a. OS", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 36, ExcelStyle.Bold_All_Border_Color, "Dt. 1a.OS", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 37, ExcelStyle.Bold_All_Border_Color, "Prev.Enc.1a.OS", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 38, ExcelStyle.Bold_All_Border_Color, "Dt.Enc.1a.OS", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 39, ExcelStyle.Bold_All_Border_Color, "Nro. Ult. OS", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 40, ExcelStyle.Bold_All_Border_Color, "Dt. Ult.OS", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 41, ExcelStyle.Bold_All_Border_Color, "Prev.Enc.Ult.OS", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 42, ExcelStyle.Bold_All_Border_Color, "Dt.Enc.Ult.OS", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 43, ExcelStyle.Bold_All_Border_Color, "Quant.OS", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 44, ExcelStyle.Bold_All_Border_Color, "Prev. Última Data Final", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 45, ExcelStyle.Bold_All_Border_Color, "Dt.Final OS", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 46, ExcelStyle.Bold_All_Border_Color, "Previsão Informada FO", isCellCopiable: true));
            // Columns 47 to 54 pair each of four scheduled delivery dates with its rescheduling
            // reason. Column 55 holds the last scheduled date, whatever the count.
            Celulas.Add(new InformacaoPlanilha(_row, 47, ExcelStyle.Bold_All_Border_Color, "1a. Dt.Entrega Agendada", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 48, ExcelStyle.Bold_All_Border_Color, "Motivo Reagendamento 1", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 49, ExcelStyle.Bold_All_Border_Color, "2a.Dt.Entrega  Agendada", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 50, ExcelStyle.Bold_All_Border_Color, "Motivo Reagendamento 2", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 51, ExcelStyle.Bold_All_Border_Color, "3a.Dt.Entrega  Agendada", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 52, ExcelStyle.Bold_All_Border_Color, "Motivo Reagendamento 3", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 53, ExcelStyle.Bold_All_Border_Color, "4a.Dt. Entrega Agendada", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 54, ExcelStyle.Bold_All_Border_Color, "Motivo Reagendamento 4", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 55, ExcelStyle.Bold_All_Border_Color, "Ult. Dt. Entrega Agendada", isCellCopiable: true));
            // Column 56 is the reschedule count. Columns 57 to 59 split it by who asked for the
            // change: customer, dealer or Selrozo.
            Celulas.Add(new InformacaoPlanilha(_row, 56, ExcelStyle.Bold_All_Border_Color, "Quant. Reag.", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 57, ExcelStyle.Bold_All_Border_Color, "Reag . Cliente", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 58, ExcelStyle.Bold_All_Border_Color, "Reag. Dealer", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 59, ExcelStyle.Bold_All_Border_Color, "Reag. Selrozo", isCellCopiable: true));
            // Column 60 is the actual delivery date and column 61 the survey date. The survey
            // answers start in column 62.
            Celulas.Add(new InformacaoPlanilha(_row, 60, ExcelStyle.Bold_All_Border_Color, "Data Entrega", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 61, ExcelStyle.Bold_All_Border_Color, "Data Pesq. ISC", isCellCopiable: true));
            // Columns 62 to 90 are survey answer headings, starting with service and delivery
            // items and moving on to vehicle attributes.
            Celulas.Add(new InformacaoPlanilha(_row, 62, ExcelStyle.Bold_All_Border_Color, "Pront. Atendido", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 63, ExcelStyle.Bold_All_Border_Color, "Vend. Cordial", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 64, ExcelStyle.Bold_All_Border_Color, "Entrega Data", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 65, ExcelStyle.Bold_All_Border_Color, "Veic. Perf. Cond.", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 66, ExcelStyle.Bold_All_Border_Color, "Apres. Pós-Venda", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 67, ExcelStyle.Bold_All_Border_Color, "Satisf. Geral", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 68, ExcelStyle.Bold_All_Border_Color, "Recomendação", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 69, ExcelStyle.Bold_All_Border_Color, "Verbalização", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 70, ExcelStyle.Bold_All_Border_Color, "Documentação", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 71, ExcelStyle.Bold_All_Border_Color, "Aces. Inst.", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 72, ExcelStyle.Bold_All_Border_Color, "Entrega (Atraso/Avaria)", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 73, ExcelStyle.Bold_All_Border_Color, "Veíc. Pronta Entrega", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 74, ExcelStyle.Bold_All_Border_Color, "Esclarec. Expl.", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 75, ExcelStyle.Bold_All_Border_Color, "Atendimento", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 76, ExcelStyle.Bold_All_Border_Color, "Test-Drive", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 77, ExcelStyle.Bold_All_Border_Color, "Preço Veíc.", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 78, ExcelStyle.Bold_All_Border_Color, "Aval. Usado", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 79, ExcelStyle.Bold_All_Border_Color, "Inst. Concess.", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 80, ExcelStyle.Bold_All_Border_Color, "Promoções", isCellCopiable: true));
            // This first "Outros" (column 81) closes the group that runs from column 72 to 81. The
            // second one, in column 90, closes the vehicle attribute group that starts at column
            // 82.
            Celulas.Add(new InformacaoPlanilha(_row, 81, ExcelStyle.Bold_All_Border_Color, "Outros", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 82, ExcelStyle.Bold_All_Border_Color, "Design", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 83, ExcelStyle.Bold_All_Border_Color, "Qualidade", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 84, ExcelStyle.Bold_All_Border_Color, "Conforto", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 85, ExcelStyle.Bold_All_Border_Color, "Equip.", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 86, ExcelStyle.Bold_All_Border_Color, "Espaço Interno", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 87, ExcelStyle.Bold_All_Border_Color, "Desemp. Motor", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 88, ExcelStyle.Bold_All_Border_Color, "Porta Malas", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 89, ExcelStyle.Bold_All_Border_Color, "Visibilidade", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 90, ExcelStyle.Bold_All_Border_Color, "Outros", isCellCopiable: true));
            // Columns 91 to 94 close the table with interest, delivering branch, the "VD" order
            // and its date. Column 94 is the last column with a title.
            Celulas.Add(new InformacaoPlanilha(_row, 91, ExcelStyle.Bold_All_Border_Color, "Interesse", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 92, ExcelStyle.Bold_All_Border_Color, "Filial Entrega", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 93, ExcelStyle.Bold_All_Border_Color, "Pedido VD", isCellCopiable: true));
            Celulas.Add(new InformacaoPlanilha(_row, 94, ExcelStyle.Bold_All_Border_Color, "Data Ped.", isCellCopiable: true));
        }
        #endregion

    }
}
