/*
 * Defines the shared row shape for BuscaResgate detail reports: a ficha with its opening date, a
 * set of milestone dates, and family, model, client, salesperson and interest text.
 * BuscaResgateDetalhesResult and BuscaResgateDetalhesDadosResult both derive from it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class BuscaResgateDetalhesItemResult
    {
        public long Ficha { get; set; }
        public DateTime DtaAbertura { get; set; }
        /// <summary>
        /// Only DtaAbertura is non-nullable; this and each later date can be null when no value is
        /// supplied for the ficha.
        /// </summary>
        public DateTime? DtaAgendamento { get; set; }
        public DateTime? DtaPesquisa { get; set; }
        public DateTime? DtaReagendamento { get; set; }
        public DateTime? DtaVendaPerdida { get; set; }
        public DateTime? DtaFatura { get; set; }

        public string DesFamilia { get; set; }
        public string DesModelo { get; set; }
        public string ClienteNome { get; set; }
        public string VendedorNome { get; set; }
        public string Interesse { get; set; }
    }
}
