/*
 * Supplies filter data and input checks for a test-drive report: a fixed list of three occurrence
 * options coded 0 to 2, a static lookup that turns one of those codes back into its label, and
 * validation of a TestDriveRequest. The constructor copies the database name from ConexaoDat when
 * the module is created. ValidarFiltros collects the message of each failed check in one list,
 * then passes it to RaiseBeltaroException with HTTP status 412 Precondition Failed.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Utils.Geral;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public partial class DadosTestDriveModulo : BaseModulo
    {
        /// <summary>
        /// Pipe-separated count column names, in three groups: reception, prospection, then overall
        /// totals and reasons.
        /// </summary>
        private const string ColunasPesquisa = "QTDFICHASRECEPCAO|QTDRECEPCAOPASSAGEM|QTDRECEPCAOREALIZADO|QTDRECEPCAOFATURADOCOM|QTDRECEPCAOFATURADOSEM|" +
                                               "QTDFICHASPROSPECCAO|QTDPROSPECCAOPASSAGEM|QTDPROSPECCAOREALIZADO|QTDPROSPECCAOFATURADOCOM|QTDPROSPECCAOFATURADOSEM|" +
                                               "QTDFICHAS|QTDPASSAGEM|QTDREALIZADO|QTDFATURADOCOM|QTDFATURADOSEM|QTDVEIIND|QTDCONVEI|QTDPOSVEI|QTDRECCLI|" +
                                               "QTDRECUSATESTDRIVE|QTDNAOINFORMADO";

        private string BancoDados { get; set; }

        public DadosTestDriveModulo()
        {
            this.BancoDados = ConexaoDat.BancoDados;
        }

        /// <summary>
        /// The codes and labels here must match the switch in Ocorrencia, or a selected option will
        /// map to the wrong label.
        /// </summary>
        public List<RelatorioFiltroGenericoResult> ObterOcorrencias()
        {
            return new List<RelatorioFiltroGenericoResult>() {
                new RelatorioFiltroGenericoResult(0, "ABERTURA DA FICHA"),
                new RelatorioFiltroGenericoResult(1, "FATURA OCORRIDA"),
                new RelatorioFiltroGenericoResult(2, "TEST DRIVE REALIZADO")
                };
        }

        public static String Ocorrencia(int Ocorrencia)
        {
            string op = "";
            // Any code outside 0 to 2 falls through every case and returns an empty string; for
            // example, Ocorrencia(3) gives "".
            switch (Ocorrencia)
            {
                case 0:
                    op = "ABERTURA DA FICHA";
                    break;
                case 1:
                    op = "FATURA OCORRIDA";
                    break;
                case 2:
                    op = "TEST DRIVE REALIZADO";
                    break;
            }
            return op;
        }

        public static void ValidarFiltros(TestDriveRequest Filtros)
        {
            var lstEx = new ExceptionList();

            if (Filtros.Empresa <= 0)
            {
                lstEx.AddMessage("Empresa não informada.");
            }

            if (Filtros.Revenda <= 0)
            {
                lstEx.AddMessage("Revenda não informada.");
            }

            // Only negative users are rejected, so zero passes here, while Empresa and Revenda
            // must be positive.
            if (Filtros.Usuario < 0)
            {
                lstEx.AddMessage("Usuário não informado.");
            }

            // The format check only looks for at least one dot, so both "1.1,1.2" and "1.x" pass.
            if (string.IsNullOrEmpty(Filtros.EmpresaRevenda))
            {
                lstEx.AddMessage("Ao menos uma filial deve ser selecionada.");
            }
            else if (!Filtros.EmpresaRevenda.Contains('.'))
            {
                lstEx.AddMessage($"Filtro de Empresa/Revenda informado [{Filtros.EmpresaRevenda}], formato esperado [1.1,1.2,1.3]");
            }

            if (!Filtros.DataIni.HasValue || !Filtros.DataFim.HasValue)
            {
                lstEx.AddMessage("Período deve ser informado por completo.");
            }

            if (Filtros.DataIni.HasValue && Filtros.DataFim.HasValue)
            {
                // Comparing Date drops the time, so a same-day range with an earlier end time
                // still passes.
                if (Filtros.DataFim.Value.Date < Filtros.DataIni.Value.Date)
                {
                    lstEx.AddMessage("Data final de Abertura da Ficha não pode ser menor que a data inicial."); // qdo data forem informadas, a inicial necessariamente tem que ser menor ou igual a final
                }
            }

            // All checks run before this call, so the caller sees every problem at once.
            lstEx.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }
    }
}
