/*
 * Shared fields of a report schedule and the display labels built from them. Switch expressions
 * turn the codes in Frequencia, Periodo and Situacao into Portuguese labels, with a fallback label
 * for any code not listed. DiaGeracao changes meaning with Frequencia: a weekday for S, a day of
 * the month for M and an hh:mm interval for I.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAgendamentoBaseModel : GerAgendamentoRefenciaModel
    {

        [Required]
        public int Usuario { get; set; }

        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [RegularExpression("[DSMI]", ErrorMessage = "Use D = Diario, S = Semanal, M = Mensal, I = Intradiário.")]
        [Required]
        public char Frequencia { get; set; }

        [MaxLength(7)]
        public string DiaGeracao { get; set; }

        /// <summary>
        /// For M, "0" and "00" both mean the last day of the month, and any other value is shown as
        /// stored.
        /// </summary>
        public string DiaParaExibirNaTabela => Frequencia switch
        {
            'D' => "Todos",
            'I' => "Todos",
            'S' => DiaGeracao,
            'M' => (DiaGeracao == "00" || DiaGeracao == "0") ? "Último dia do mês" : DiaGeracao,
            _ => "Frequência inválida",
        };

        public string FrequenciaParaExibirNaTabela => Frequencia switch
        {
            'D' => "Diário",
            'I' => "Intradiário",
            'S' => "Semanal",
            'M' => "Mensal",
            _ => "Frequência inválida",
        };

        [Required]
        public DateTime HoraGeracao { get; set; }

        /// <summary>
        /// Intraday example: HoraGeracao 08:00 with DiaGeracao "01:30" gives "08:00:00 +
        /// n.(01:30)", a start time plus the interval that BrirazoGeracao adds.
        /// </summary>
        public string HoraParaExibirNaTabela => Frequencia == 'I'
                ? $"{HoraGeracao:HH:mm:ss} + n.({DiaGeracao})"
                : $"{HoraGeracao:HH:mm:ss}";

        [MaxLength(2)]
        [Required]
        public string Periodo { get; set; }

        public string PeriodoParaExibirNaTabela => Periodo switch
        {
            "AC" => "Acumulado geral até dia de referência",
            "AD" => "Acumulado anual até dia de referência",
            "AM" => "Acumulado anual até mês de referência",
            "AU" => "Atualizado uniformemente",
            "MD" => "Acumulado mensal até dia de referência",
            "ME" => "Mensal",
            _ => $"Configuração inválida: {Periodo}",
        };

        /// <summary>
        /// Accepts A, I, L and U, and DescricaoSituacao labels all four; only L makes
        /// GerAgendamentoModel.BrirazoGeracao return a date.
        /// </summary>
        [RegularExpression("[AILU]", ErrorMessage = "Use L para Ativo ou I para Inativo.")]
        [Required]
        public char Situacao { get; set; }

        public string DescricaoSituacao => Situacao switch
        {
            'A' => "Ativo Apollo",
            'I' => "Inativo",
            'L' => "Ativo",
            'U' => "Em execução",
            _ => "Invalido",
        };


        [MaxLength(100)]
        public string NomeConfiguracao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "Use S = Sim, N = Não.")]
        public char? CorpoNoAssunto { get; set; }

        [MaxLength(4000)]
        public string EmailDestino { get; set; }

        [MaxLength(50)]
        public string Diretorio { get; set; }

        [MaxLength(30)]
        public string Botao { get; set; }

        /// <summary>
        /// Splits the button name into words by putting a space before each later character whose
        /// code is below 'a', which covers capitals and digits; "GerarRelatorio" gives "Gerar
        /// Relatorio". A null or empty name gives "Processo Desconhecido".
        /// </summary>
        public string ProcessoExecutado {
            get
            {
                string processo = string.IsNullOrEmpty(Botao) ? "Processo Desconhecido" : Botao[0].ToString();
                if (!string.IsNullOrEmpty(Botao))
                {
                    for (int i = 1; i < Botao.Length; i++)
                    {
                        if (Botao[i] < 'a')
                            processo += ' ';
                        processo += Botao[i].ToString();
                    }
                }
                return processo;
            }
        } 

        [MaxLength(100)]
        public string Programa { get; set; }

    }
}
