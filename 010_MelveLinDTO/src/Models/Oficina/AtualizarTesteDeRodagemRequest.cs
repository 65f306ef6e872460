/*
 * Request that points at one test entry by Empresa, Revenda, NumeroOS, NumeroSolicitacao and
 * Ordem, and carries the values to update.
 */
using System;


namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizarTesteDeRodagemRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroOS { get; set; }
        public int NumeroSolicitacao { get; set; }
        public int Ordem { get; set; }
        /// <summary>
        /// Nullable, so a request can leave the conclusion date unset.
        /// </summary>
        public DateTime? DataConclusao { get; set; }
        public string Observacao { get; set; }
        public char Situacao { get; set; }
    }
}
