/*
 * Turns the synthetic quality-of-delivery data into spreadsheet cells. Each item in
 * Dados.Sintetico becomes one row of 94 InformacaoPlanilha entries, each built from a row, a
 * column, a style and a value. Most values are read straight from the item. The delivery-schedule
 * and payment-method columns come from two JSON strings, which are deserialized separately for
 * each item into their own models. The one shared state is the caller's Celulas list: rows start
 * at 10 and go up by one per item, and nothing above row 10 is written here.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public partial class QualidadeDeEntregaReport : BaseModulo
    {
        /// <summary>
        /// Adds one spreadsheet row per entry in Dados.Sintetico to Celulas, in input order. An
        /// empty Sintetico list adds nothing. Celulas is passed by ref but only appended to, so
        /// earlier cells stay in place.
        /// </summary>
        private void SinteticoLinhas(ref List<InformacaoPlanilha> Celulas, QualidadeDeEntregaModel Dados)
        {
            // Data rows start at sheet row 10, so rows above it are left for headers. With three
            // items the rows are 10, 11 and 12.
            int Linha = 10;

            // If Dados or its Sintetico list is null, the foreach throws a NullReferenceException
            // before any cell of this call is added.
            foreach (SinteticoQualidadeDeEntregaModel item in Dados.Sintetico)
            {
                // The survey score is parsed once here so column 67 can hold a number when it
                // parses and the raw text when it does not. For example "8" is written as the
                // integer 8, while "N/A" or an empty string is written unchanged.
                bool Number = int.TryParse(item.NotaPesquisa, out int nota);

                // Both JSON models start as empty instances, so an item without delivery or
                // payment JSON still fills columns 15 to 24 and 47 to 54 from default values
                // instead of failing.
                EntregaQualidadeDeEntregaModel EntregaQualidadeDeEntregaModel = new EntregaQualidadeDeEntregaModel();
                // Fresh instances are made for every item, so values parsed from one item's JSON
                // never carry over into the next row's columns.
                FormasPagamentoQualidadeDeEntregaModel FormasPagamentoQualidadeDeEntregaModel = new FormasPagamentoQualidadeDeEntregaModel();

                // The JSON is only parsed when present. Malformed JSON makes JsonConvert throw,
                // which stops the whole sheet, not just this row.
                if (!string.IsNullOrEmpty(item.JsonAgendaEntrega))
                {
                    // The text "null" deserializes to null, and the reads in columns 47 to 54
                    // would then throw.
                    EntregaQualidadeDeEntregaModel = JsonConvert.DeserializeObject<EntregaQualidadeDeEntregaModel>(item.JsonAgendaEntrega);
                }

                // The two JSON fields are checked independently, so an item may have only one of
                // them. A string of spaces is not empty under IsNullOrEmpty and is still handed to
                // the deserializer.
                if (!string.IsNullOrEmpty(item.JsonFormaPagamentos))
                {
                    // The same applies to the payment JSON, which is read by columns 15 to 24.
                    FormasPagamentoQualidadeDeEntregaModel = JsonConvert.DeserializeObject<FormasPagamentoQualidadeDeEntregaModel>(item.JsonFormaPagamentos);
                }

                // The column numbers are the sheet layout. Moving one column means renumbering
                // every later column and the header template. The trailing bool and format
                // arguments choose how InformacaoPlanilha writes the value; they are passed as
                // each column needs.
                Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Ficha, true));
                // Columns passed without a trailing argument, such as this one, use a different
                // InformacaoPlanilha overload from the columns that pass a bool or a format
                // string.
                Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.NomeCliente));
                // Columns 1 and 3 are the only cells in the row passed true. Every other bool
                // argument in the row is false.
                Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Proposta, true));
                // Columns 4 to 7 pass item text with no extra argument. So do columns 2, 62 to 66,
                // 68, 70 to 80, 82 to 89, 91 and 92.
                Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DesFamilia));
                Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DesModelo));
                Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.NomeVendedor));
                Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Chassi));
                // Most dates are shown with the day, month and year only.
                Celulas.Add(new InformacaoPlanilha(Linha, 8, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaEstoque, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 9, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaProposta, "dd/MM/yyyy"));
                // Columns 10 to 14 take the five PedVal values from the item, each passed with
                // false, between the two leading dates and the payment-method slots.
                Celulas.Add(new InformacaoPlanilha(Linha, 10, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.PedValRecursoProprio, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 11, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.PedValFinanciamento, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 12, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.PedValLeasing, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 13, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.PedValConsorcio, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 14, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.PedValUsadoNaTroca, false));
                // Columns 15 to 24 hold up to ten payment methods from the JSON, in fixed slots 01
                // to 10.
                Celulas.Add(new InformacaoPlanilha(Linha, 15, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, FormasPagamentoQualidadeDeEntregaModel.FormaPagamento01, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 16, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, FormasPagamentoQualidadeDeEntregaModel.FormaPagamento02, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 17, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, FormasPagamentoQualidadeDeEntregaModel.FormaPagamento03, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 18, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, FormasPagamentoQualidadeDeEntregaModel.FormaPagamento04, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 19, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, FormasPagamentoQualidadeDeEntregaModel.FormaPagamento05, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 20, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, FormasPagamentoQualidadeDeEntregaModel.FormaPagamento06, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 21, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, FormasPagamentoQualidadeDeEntregaModel.FormaPagamento07, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 22, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, FormasPagamentoQualidadeDeEntregaModel.FormaPagamento08, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 23, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, FormasPagamentoQualidadeDeEntregaModel.FormaPagamento09, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 24, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, FormasPagamentoQualidadeDeEntregaModel.FormaPagamento10, false));
                // Columns 25 to 34 are ten dates read from the item. They all use the same
                // day-month-year format as columns 8 and 9.
                Celulas.Add(new InformacaoPlanilha(Linha, 25, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaReserva, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 26, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaNegocioFechado, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 27, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaPrevisaoFatura, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 28, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaFatura, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 29, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaCanFatura, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 30, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaNovaFatura, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 31, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaCancelamentoPedido, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 32, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaDevolucao, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 33, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaPrevisaoEmplacamento, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 34, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaEmplacamento, "dd/MM/yyyy"));
                // Columns 35 to 38 and 39 to 42 share one layout: a number passed with false, then
                // three dates. The first block holds the Primeira fields and the second the Ultima
                // fields, so the header above each block must follow that order.
                Celulas.Add(new InformacaoPlanilha(Linha, 35, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.NumeroPrimeiraOs, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 36, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaPrimeiraOs, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 37, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaPreEncPrimeiraOs, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 38, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaEncPrimeiraOs, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 39, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.NumeroUltimaOs, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 40, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaUltimaOs, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 41, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaPreEncUltimaOs, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 42, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaEncUltimaOs, "dd/MM/yyyy"));
                // The total count sits between the two blocks of service-order dates: count in 43,
                // then the last forecast and closing dates in 44 and 45.
                Celulas.Add(new InformacaoPlanilha(Linha, 43, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.QuantidadeTotalOs, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 44, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.UltimaDtaPrevisaoOs, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 45, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.UltimaDtaEncerramentoOs, "dd/MM/yyyy"));
                // Column 46 is read from the item itself and not from the delivery JSON. It comes
                // just before the four schedule slots taken from EntregaQualidadeDeEntregaModel.
                Celulas.Add(new InformacaoPlanilha(Linha, 46, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaPrevisaoEntrega, "dd/MM/yyyy"));
                // Columns 47 to 54 alternate between a scheduled delivery date and its reschedule
                // reason, for up to four delivery schedules.
                Celulas.Add(new InformacaoPlanilha(Linha, 47, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, EntregaQualidadeDeEntregaModel.DtaPreEntAgenda1, false));
                // The reschedule reasons in 48, 50, 52 and 54 are passed with false, and so are
                // the schedule dates beside them. So the dates in these slots do not get the
                // "dd/MM/yyyy" format that other date columns get.
                Celulas.Add(new InformacaoPlanilha(Linha, 48, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, EntregaQualidadeDeEntregaModel.MotivoReagendamento1, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 49, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, EntregaQualidadeDeEntregaModel.DtaPreEntAgenda2, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 50, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, EntregaQualidadeDeEntregaModel.MotivoReagendamento2, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 51, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, EntregaQualidadeDeEntregaModel.DtaPreEntAgenda3, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 52, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, EntregaQualidadeDeEntregaModel.MotivoReagendamento3, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 53, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, EntregaQualidadeDeEntregaModel.DtaPreEntAgenda4, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 54, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, EntregaQualidadeDeEntregaModel.MotivoReagendamento4, false));
                // This is the only column that also shows hours and minutes.
                Celulas.Add(new InformacaoPlanilha(Linha, 55, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaUltimaPrevisaoEntrega, "dd/MM/yyyy HH:mm"));
                // Columns 56 to 59 are four Qtd counts from the item, each passed with false,
                // between the latest forecast in 55 and the delivery date in 60.
                Celulas.Add(new InformacaoPlanilha(Linha, 56, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.QtdAgendaEntrega, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 57, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.QtdReaCliente, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 58, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.QtdReaDealer, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 59, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.QtdReaSelrozo, false));
                // The delivery date and the survey date in columns 60 and 61 are the last
                // formatted dates before the survey answers, which run from 62 to 92.
                Celulas.Add(new InformacaoPlanilha(Linha, 60, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaEntrega, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 61, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaPesquisaIsc, "dd/MM/yyyy"));
                Celulas.Add(new InformacaoPlanilha(Linha, 62, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.ProntoAtendimento));
                Celulas.Add(new InformacaoPlanilha(Linha, 63, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.VendedorCordial));
                Celulas.Add(new InformacaoPlanilha(Linha, 64, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.EntregueDataPrometida));
                Celulas.Add(new InformacaoPlanilha(Linha, 65, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.VeiculoPerfeitasCondicoes));
                Celulas.Add(new InformacaoPlanilha(Linha, 66, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.EquipePosVendaApresentada));
                // Both branches fill column 67, so every row has that cell whether or not the
                // score is numeric.
                if (Number)
                {
                    // The int overload is used only when TryParse succeeded. With default integer
                    // parsing, " 7 " gives 7 because surrounding spaces are allowed. "7.5" and
                    // "99999999999" both fail, the first for its decimal point and the second for
                    // overflowing int, so they go to the else branch as text.
                    Celulas.Add(new InformacaoPlanilha(Linha, 67, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, nota, false));
                }
                else
                {
                    // A null NotaPesquisa makes TryParse return false, so null reaches column 67
                    // through the text path and not as zero.
                    Celulas.Add(new InformacaoPlanilha(Linha, 67, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.NotaPesquisa, false));
                }
                Celulas.Add(new InformacaoPlanilha(Linha, 68, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Recomendacao));
                // Verbalizacao in 69, VerbalizacaoOutrosAtendimento in 81 and
                // VerbalizacaoOutrosProduto in 90 are the only survey columns passed with false.
                // The answers around them use the overload with no trailing argument.
                Celulas.Add(new InformacaoPlanilha(Linha, 69, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Verbalizacao, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 70, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Documentacao));
                Celulas.Add(new InformacaoPlanilha(Linha, 71, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.AcessorioInstalado));
                Celulas.Add(new InformacaoPlanilha(Linha, 72, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Entrega));
                Celulas.Add(new InformacaoPlanilha(Linha, 73, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.VeiculoProntaEntrega));
                Celulas.Add(new InformacaoPlanilha(Linha, 74, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Esclarecimento));
                Celulas.Add(new InformacaoPlanilha(Linha, 75, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Atendimento));
                Celulas.Add(new InformacaoPlanilha(Linha, 76, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.TestDrive));
                Celulas.Add(new InformacaoPlanilha(Linha, 77, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.InsatisfacaoPreco));
                Celulas.Add(new InformacaoPlanilha(Linha, 78, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.BaixaPrecoAvaliacaoUsado));
                Celulas.Add(new InformacaoPlanilha(Linha, 79, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.InstalacoesConcessionaria));
                Celulas.Add(new InformacaoPlanilha(Linha, 80, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.FaltaPromocoes));
                Celulas.Add(new InformacaoPlanilha(Linha, 81, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.VerbalizacaoOutrosAtendimento, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 82, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Design));
                Celulas.Add(new InformacaoPlanilha(Linha, 83, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Qualidade));
                Celulas.Add(new InformacaoPlanilha(Linha, 84, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Conforto));
                Celulas.Add(new InformacaoPlanilha(Linha, 85, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Equipamentos));
                Celulas.Add(new InformacaoPlanilha(Linha, 86, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.EspacoInterno));
                Celulas.Add(new InformacaoPlanilha(Linha, 87, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DesempenhoMotor));
                Celulas.Add(new InformacaoPlanilha(Linha, 88, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.PortaMalas));
                Celulas.Add(new InformacaoPlanilha(Linha, 89, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Visibilidade));
                Celulas.Add(new InformacaoPlanilha(Linha, 90, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.VerbalizacaoOutrosProduto, false));
                Celulas.Add(new InformacaoPlanilha(Linha, 91, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.Interesse));
                Celulas.Add(new InformacaoPlanilha(Linha, 92, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.FilialEntrega));
                // Columns 93 and 94 hold the direct-sale order number, passed with false, and its
                // date, formatted like the other day-month-year columns.
                Celulas.Add(new InformacaoPlanilha(Linha, 93, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.NumeroPedVenDireta, false));
                // Column 94 is the last cell of the row, so a new column added after it takes 95.
                // The row counter is only increased after this call, so every cell of one item
                // shares the same Linha.
                Celulas.Add(new InformacaoPlanilha(Linha, 94, ExcelStyle.NAOPROTEGIDO_CENTRALIZADO, item.DtaPedVenDireta, "dd/MM/yyyy"));

                // Moves to the next sheet row after all 94 columns of this item are added.
                Linha += 1;
            }
        }
    }
}
