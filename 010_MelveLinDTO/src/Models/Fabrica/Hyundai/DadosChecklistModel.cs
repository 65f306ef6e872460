/*
 * Carries optional header strings and a check-in time together with a list of
 * CheckListConsultorModel groups.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class DadosChecklistModel
    {
        public string? NomeCliente { get; set; }
        public DateTime? DtaHoraCheckin { get; set; }
        public string? NomeVendedor { get; set; }
        public string? NomeFantasia { get; set; }
        public string? DesMobelo { get; set; }
        public string? Placa { get; set; }
        /// <summary>
        /// A public field rather than a property; the constructor starts it as an empty list, not
        /// null.
        /// </summary>
        public List<CheckListConsultorModel> Etapas;

        public DadosChecklistModel()
        {
            this.Etapas = new List<CheckListConsultorModel>();
        }
    }
}
