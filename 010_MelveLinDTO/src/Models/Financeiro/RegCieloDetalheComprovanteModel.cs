/*
 * Holds the detail record of a sale receipt, with its anticipation records nested as a list.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro
{
    public class RegCieloDetalheComprovanteModel
    {
        public int Reg { get; set; }
        /// <summary>
        /// Estab is an int here but a decimal in RegCieloAntecipacaoModel, so moving a value
        /// between them needs a conversion that can overflow.
        /// </summary>
        public int Estab { get; set; }
        public int NumRo { get; set; }
        public string NumCartao { get; set; }
        public DateTime DtaVenda { get; set; }
        /// <summary>
        /// SinValPar is kept apart from ValPar, so the sign of the parcel amount must be applied by
        /// the caller.
        /// </summary>
        public string SinValPar { get; set; }
        public decimal ValPar { get; set; }
        public int Parcela { get; set; }
        public int TotParc { get; set; }
        public string MotRejei { get; set; }
        public string CodAuto { get; set; }
        public string Tid { get; set; }
        public string Nsu { get; set; }
        public decimal ValComp { get; set; }
        public int DigCartao { get; set; }
        public decimal ValTotal { get; set; }
        public decimal ValProx { get; set; }
        public int NumNf { get; set; }
        public int CodPais { get; set; }
        public string NumTerm { get; set; }
        public string IdTxEmb { get; set; }
        public string Referencia { get; set; }
        /// <summary>
        /// HoraTran is an int, so a time with a leading zero loses it and needs padding to be read
        /// back.
        /// </summary>
        public int HoraTran { get; set; }
        public string NumUnico { get; set; }
        public string IdPp { get; set; }
        public string ModEntrCartao { get; set; }
        public string CodVenda { get; set; }
        public string CodIntAjuste { get; set; }
        public string UsoCielo { get; set; }
        /// <summary>
        /// This class never creates the list, so it stays null until a caller assigns it, and code
        /// that adds entries must create it first.
        /// </summary>
        public List<RegCieloAntecipacaoModel> RegistroAntecipacao { get; set; }
    }
}
