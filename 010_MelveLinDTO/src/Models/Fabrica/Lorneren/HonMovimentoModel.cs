/*
 * One movement row with validation annotations and derived read-only properties. Status is mapped
 * through a static dictionary to DesStatus, and Dc is mapped the same way to DesDebitoCredito.
 * Either getter returns null when its char is null or not a key. Ordem gives the position of
 * Status among that dictionary's keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class HonMovimentoModel
    {
        [Required]
        public int Id { get; set; }

        public int? Empresa { get; set; }

        public int? Revenda { get; set; }

        public DateTime? DtaPagamento { get; set; }

        public int? NumeroDn { get; set; }

        [StringLength(30)]
        public string Documento { get; set; }

        [StringLength(100)]
        public string CodHistorico { get; set; }

        [StringLength(100)]
        public string Historico { get; set; }

        public decimal? Valor { get; set; }

        public decimal? NumeroNotaFiscal { get; set; }

        [StringLength(5)]
        public string SerieNotaFiscal { get; set; }

        public long? Titulo { get; set; }

        [StringLength(2)]
        public string Duplicata { get; set; }

        public int Cliente { get; set; }

        [StringLength(2)]
        public string Tipo { get; set; }

        /// <summary>
        /// The attribute checks the char through its string form, so only "D" or "C" passes, and a
        /// null Dc is treated as valid.
        /// </summary>
        [RegularExpression("[DC]", ErrorMessage = "Valores possíveis: D -> Débito  C -> Crédito")]
        public char? Dc { get; set; }

        public DateTime? DtaMovimento { get; set; }

        [RegularExpression("[APNHGBCR]", ErrorMessage = "Confira os valores possíveis para o Status.")]
        public char? Status { get; set; } = 'H';

        /// <summary>
        /// Ordem reads positions from this dictionary's key sequence. Adding, removing or
        /// reordering entries changes the Ordem reported for existing statuses.
        /// </summary>
        private static readonly Dictionary<string, string> status = new Dictionary<string, string>
        {
            { "H", "Histórico não configurado." },
            { "N", "Título não encontrado." },
            { "P", "Pronto para executar ação." },
            { "G", "Pronto para gerar Adiantamento." },
            { "C", "Pronto para lançamento Bancário." },
            { "B", "Título Baixado com sucesso." },
            { "A", "Adiantamento gerado com sucesso." },
            { "R", "Lançamento Bancário gerado com sucesso." }
        };
        public string DesStatus
        {
            get
            {
                if (!Status.HasValue)
                    return null;
                if (!status.TryGetValue(Status.Value.ToString(), out string desStatus))
                {
                    return null;
                }
                return desStatus;
            }
        }

        private static readonly Dictionary<string, string> debitoCredito = new Dictionary<string, string> { { "D", "Débito" }, { "C", "Crédito" } };

        public string DesDebitoCredito
        {
            get
            {
                if (!Dc.HasValue)
                    return null;
                if (!debitoCredito.TryGetValue(Dc.Value.ToString(), out string desDebitoCredito))
                {
                    return null;
                }
                return desDebitoCredito;
            }
        }

        public int? Departamento { get; set; }

        public int? Operacao { get; set; }

        /// <summary>
        /// A null Status makes ToString give null, which IndexOf never finds, so Ordem is -1, and
        /// the same happens for an unknown char. Example: with the keys enumerated as listed, 'B'
        /// sits after H, N, P, G and C, giving 5.
        /// </summary>
        public int Ordem => status.Keys.OfType<string>().Select(x => x).ToList().IndexOf(Status?.ToString());
    }
}
