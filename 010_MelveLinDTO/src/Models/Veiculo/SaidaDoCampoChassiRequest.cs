/*
 * Input sent when the chassis field is left. It carries the company context, the chassis and
 * model, the operation's codes, the note number and dates, the operation model, and the question
 * text about reusing an evaluated vehicle's data.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SaidaDoCampoChassiRequest // correspondente a procedure mouseExit
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string ChassiVeiculo { get; set; }
        public bool RecVeiTransito { get; set; }
        public string TransacaoOperacao { get; set; }
        public string TributacaoOperacao { get; set; }
        public string CodigoCfoOperacao { get; set; }
        public char NovoUsadoVeiculo { get; set; }
        public string ModeloVeiculo { get; set; }
        /// <summary>
        /// A non-nullable long, so it reads 0 when the note number is absent.
        /// </summary>
        public long NumeroNotaFiscalVeiculo { get; set; }
        /// <summary>
        /// Both dates are nullable and stay null when they are not supplied.
        /// </summary>
        public DateTime? DataEntrada { get; set; }
        public DateTime? DataDocumento { get; set; }

        public OperacaoRecebimentoVeiculoModel InfoOperacao { get; set; }
        public string PerguntaReaproveitarDadosVeiculoJaAvaliado { get; set; } //  GrvRcFrmGerenciador.perguntaCancela(Label23.Caption)
    }
}
