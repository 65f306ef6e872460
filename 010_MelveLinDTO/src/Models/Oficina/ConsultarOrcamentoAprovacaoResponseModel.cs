/*
 * Approval-status response. The raw database columns are excluded from Newtonsoft JSON, and only
 * Aprovado and Mensagens are serialized.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultarOrcamentoAprovacaoResponseModel
    {
        [JsonIgnore]
        public char? AprovadoDB { get; set; }

        /// <summary>
        /// True only when AprovadoDB is the character 'S'; a null value or any other character
        /// yields false.
        /// </summary>
        public bool Aprovado
        {
            get
            {
                if (this.AprovadoDB.HasValue && this.AprovadoDB.Value == 'S')
                    return true;
                else
                    return false;
            }
        }

        [JsonIgnore]
        public string? DesMotivoDB { get; set; }

        [JsonIgnore]
        public string? DesMotivoNaoAprovacaoDB { get; set; }

        /// <summary>
        /// Starts empty, so callers can add messages without a null check.
        /// </summary>
        public List<string> Mensagens { get; set; } = new List<string>();
    }
}
