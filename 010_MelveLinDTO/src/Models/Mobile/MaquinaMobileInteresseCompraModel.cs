/*
 * A purchase interest recorded for a contact. It exposes a derived Novo flag in place of its raw
 * char.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Mobile
{
    public class MaquinaMobileInteresseCompraModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public long ContatoOrigem { get; set; }

        public string Modelo { get; set; }

        public int? Torre { get; set; }

        /// <summary>
        /// Kept out of JSON; callers see only the Novo form below.
        /// </summary>
        [JsonIgnore]
        public char? PretendidoNU { get; set; }

        /// <summary>
        /// Null defaults to 'N', so null or 'N' gives true and any other char, such as 'U', gives
        /// false. Newtonsoft writes this getter out but cannot set it when reading.
        /// </summary>
        public bool Novo { get { return PretendidoNU.GetValueOrDefault('N') == 'N'; } }
    }
}
