/*
 * Flat investment record for a Cliente, whose JSON form shows completion as a bool and lists the
 * related equipment.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteInvestimentoSimplesModel
    {
        public Int32 Cliente { get; set; }
        public Int32 Investimento { get; set; }
        public String? Descricao { get; set; }
        public Char? Situacao { get; set; }
        public DateTime? DtaPrevista { get; set; }
        public DateTime? DtaConclusao { get; set; }
        public Double? ValorInvestimento { get; set; }
        /// <summary>
        /// Kept out of Newtonsoft JSON, so only the derived Concluido appears in the payload.
        /// </summary>
        [JsonIgnore]
        public Char? ConcluidoBD { get; set; }
        public Boolean Concluido {
            // True only when ConcluidoBD is 'S'; a null falls back to 'N', so null, 'N' or any
            // other char gives false.
            get => ConcluidoBD.GetValueOrDefault('N') == 'S';
        }
        public Int32? Empresa { get; set; }
        public Int32? Revenda { get; set; }
        public Int64? Contato { get; set; }

        /// <summary>
        /// Public field that Newtonsoft serializes by default; it starts as an empty list on each
        /// new instance.
        /// </summary>
        public List<FatClienteInvestimentoEquipamentoSimplesModel> Equipamentos = new();
    }
}
