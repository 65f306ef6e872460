/*
 * Pairs a year-and-month request with a result type and two row types, none of them validated. Ano
 * and Mes take any int and become 0 when omitted.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class BuscarIndiceGeralAderenciaMensalRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Ano { get; set; }

        public int Mes { get; set; }
    }

    public class BuscarIndiceGeralAderenciaMensalResult
    {
        public string MensagemAviso { get; set; }

        /// <summary>
        /// IndiceAderencia is an int while each AderenciaPesoMensal row holds Aderencia as a
        /// double; the lists below have no initializers and are null until set.
        /// </summary>
        public int IndiceAderencia { get; set; }

        public List<CarregaAderenciaProcesso> ProcessoIndiceConsulta{ get; set; }

        public List<AderenciaPesoMensal> AderenciaPesoMensal{ get; set; }

        public List<CarregaAderenciaProcesso> ProcessoSelecao{ get; set; }

        public List<MelveLin.Utils.Model.DadosGraficoFormatado>  Grafico { get; set; }
    }

    public class AderenciaPesoMensal
    {
        public string AnoMes { get; set; }
        public string DescAnoMes { get; set; }
        public double Aderencia { get; set; }
        public int CodigoProcesso { get; set; }
        public string DescProcesso { get; set; }
    }

    public class ConsultaRespostasPerguntas
    {
        public int CodigoProcesso { get; set; }
        public int Peso { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Resposta is a nullable char, so a row can carry no answer at all, unlike Peso, which
        /// always holds a number.
        /// </summary>
        public char? Resposta { get; set; }
    }
}
